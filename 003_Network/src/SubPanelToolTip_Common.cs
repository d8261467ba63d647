/*
 * Fills an item tooltip with icon, quality-coloured name, description and sell price, then chooses
 * which action buttons appear. Show must run before CurUseMaxNum is read, because it resets that
 * count and ShowUseButton raises it for stackable usable items. Dragon skill books get a separate
 * button, shown when some dragon soul reaches a configured level.
 */
using System;
using UnityEngine;
using Network;

public class SubPanelToolTip_Common : SubPanelBase
{
    /// <summary>
    /// Minimum stack size before the multi-use button appears.
    /// </summary>
    public const int NeedShowNum = 2;
	/// <summary>
	/// Upper limit on how many items one multi-use press consumes.
	/// </summary>
	public const int MaxUseNum = 5;
    public GameObject m_SellObject = null;

    GameObject m_UseOneObj;
    GameObject m_UseMulObj;
    GameObject m_DragonSkillLinWu;
    uint m_CurUseItemMaxNum = 0;
    public uint CurUseMaxNum
    {
        get
        {
            return m_CurUseItemMaxNum;
        }
    }

    public override void Awake()
    {
        base.Awake();

        m_UseOneObj = CoreUtility.findGameObject(gameObject, "OpUseOneButton");
        m_UseMulObj = CoreUtility.findGameObject(gameObject, "OpUseFiveButton");
        m_SellObject = CoreUtility.findGameObject(gameObject, "SaleText");
        m_DragonSkillLinWu = CoreUtility.findGameObject(gameObject, "DragonSkillLinWuButton");
    }


    /// <summary>
    /// The sale button is shown only for items in the common package, whatever their sell price.
    /// </summary>
    public void Show(ClientItemData item)
    {
        m_CurUseItemMaxNum = 1;
        gameObject.SetActive(true);
        //显示装备Icon
        CoreUtility.findGameObject(gameObject, "Icon").GetComponent<UIItemGrid>().SetGridItem(item);
        //显示装备名
        string nameHeader = ColorStringUtil.GetColorByPropQualityType((ItemQualityType)item.ClientData.Quality);
        // A white quality colour is swapped for the grey used elsewhere in this UI.
        if ("[FFFFFF]" == nameHeader)
        {
            nameHeader = "[4C4C4C]";
        }
        CoreUtility.findGameObject(gameObject, "ItemName").GetComponent<UILabel>().text = nameHeader + item.ClientData.Name;
        //显示装备介绍
        CoreUtility.findGameObject(gameObject, "ItemDesc").GetComponent<UILabel>().text = item.ClientData.Explain;
        //销售的钱
        if (item.ClientData.SellPrice > 0)
        {
            m_SellObject.SetActive(true);
            CoreUtility.findGameObject(gameObject, "SaleText").GetComponent<UILabel>().text = item.ClientData.SellPrice.ToString();
        }
        else
        {
            m_SellObject.SetActive(false);
        }

        ShowUseButton(item);
        CoreUtility.findGameObject(gameObject, "SaleButton").SetActive(item.GetPackageSubType() == PackageSubType.PackageSubType_Common);
     
    }

    /// <summary>
    /// True once any dragon soul's level reaches the level set in UI control entry 110. It is false
    /// when there are no dragon souls.
    /// </summary>
    bool CheckLinWuButtonShow()
    {
        int level = RCD.UIControlEnable(110).Level;
        foreach (var data in TSingleton<DragonSoulManager>.Me.DragonSoulData.Values)
        {
            if (data.level >= level)
            {
                return true;
            }
        }
        return false;
    }
    void ShowUseButton(ClientItemData item)
    {
        if (item == null)
            return;
        // Non-usable items hide both use buttons. A dragon skill book in the common package may
        // show the dragon-skill button instead.
        m_DragonSkillLinWu.SetActive(false);
        bool isUseCommItem = ItemUtil.ItemCanUseInCommonPackage(item);
        if (!isUseCommItem)
        {
            m_UseOneObj.SetActive(false);
            m_UseMulObj.SetActive(false);
            if (item.GetItemSubType() == ItemSubType.ItemSubType_DragonSkillBook1 && PackageSubType.PackageSubType_Common == item.GetPackageSubType())
            {
                m_DragonSkillLinWu.SetActive(CheckLinWuButtonShow());
            }
        }
        else
        {
            ItemSubType itemSubType = item.GetItemSubType();

            // A stack of at least two usable items shows both buttons, mirrored about x = 0. The
            // multi count is capped, so a stack of 8 gives 5 and a stack of 3 gives 3.
            if (ItemSubType.ItemSubType_PlayerUseCommItem == itemSubType && item.ServerData.item_base.num >= NeedShowNum)
            { 
                m_UseOneObj.SetActive(true);
                m_UseMulObj.SetActive(true);

                Vector3 oneVector = m_UseOneObj.transform.localPosition;
                oneVector.x = -m_UseMulObj.transform.localPosition.x;
                m_UseOneObj.transform.localPosition = oneVector;

				m_CurUseItemMaxNum = Math.Min(item.ServerData.item_base.num, MaxUseNum);

				string useMaxWord = Localization.Get("ToolTips_UseMul");
				useMaxWord = string.Format(useMaxWord, m_CurUseItemMaxNum);

				UIControlUtil.SetLabelText( m_UseMulObj, "Label", useMaxWord );
            }
            else
            {
                // Otherwise only the single-use button shows, centred at x = 0, and the count
                // stays at 1.
                m_UseMulObj.SetActive(false);
                m_UseOneObj.SetActive(true);
                Vector3 oneVector = m_UseOneObj.transform.localPosition;
                oneVector.x = 0;
                m_UseOneObj.transform.localPosition = oneVector;
            }
        }
    }
}
