/*
 * Shows the new-year blessing activity. InitGrids reads the gift id from the config's Param1,
 * creates temporary items for up to four of the gift's award items and shows them in slots Item_0
 * to Item_3, and OnNewYearBlessInfo enables or disables the claim button from the reply's have
 * flag. The temporary item ids are kept so ClearData can remove them from ItemManager; InitGrids
 * calls it first, and ActivityPanel.ClosePanel calls it too.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Network;
using Cmd = ClientCmdFirstNumber;

// 元宵祈福
public class ActivitySubPanel_NewYearBless : SubPanelBase
{
    /// <summary>
    /// Ids of the temporary items made by InitGrids, kept only so ClearData can remove them.
    /// </summary>
    private List<uint> m_TempThisIds = new List<uint>();
    /// <summary>
    /// Number of Item_n slots; award items after the fourth are not shown.
    /// </summary>
    public const int MaxAwardItemNum = 4;


    public override void Awake()
    {
        base.Awake();
    }

    public void ClearData()
    {
        for (int i = 0, count = m_TempThisIds.Count; i < count; i++)
        {
            TSingleton<ItemManager>.Me.RemoveTempItem(m_TempThisIds[i]);
        }
        m_TempThisIds.Clear();
    }

	public void InitGrids()
	{
        ClearData();

		ActivityConfig config = RCD.ActivityConfig((uint)ActivityPanel.ShowSubPanelType.ShowSubPanelType_NewYearBless);

        // Param1 must split on '=' into exactly two numbers, and the first is the gift id, so a
        // value such as 12=3 gives gift 12; any other count returns before the grids change.
        uint[] array = CoreStringTools.StringToUInts(config.Param1, '=');
        if (2 != array.Length)
        {
            return;
        }

        // giftid
        uint giftId = array[0];
        GiftDataEntry gift = RCD.GiftDataEntry(giftId);
        if (null == gift)
        {
            return;
        }
        // giftcell
        List<AwardItem> gifts = gift.AwardItems;
        if (null != gifts)
        {
            for (int i = 0, count = gifts.Count; i < count; i++)
            {
                if (i >= MaxAwardItemNum)
                {
                    break;
                }
                // Each temporary item gets the award's count written into its server data so the
                // grid shows that amount.
                ClientItemData itemData = TSingleton<ItemManager>.Me.AddTempItemByBaseId1(gifts[i].item_id);
                itemData.ServerData.item_base.num = gifts[i].item_num;
                m_TempThisIds.Add(itemData.ItemThisID);
                UIItemGrid itemGrid = CoreUtility.findGameObjectComponent<UIItemGrid>(gameObject, "Item_" + i.ToString());
                itemGrid.gameObject.SetActive(true);
                itemGrid.SetGridItem(itemData);
                itemGrid.ClickCallBack = UIItemGrid.ItemGridClickCallback_ShowTempTips;    
            }

            // Hides the slots that no award filled; with two awards Item_2 and Item_3 are hidden,
            // and with six the loop starts at 6 and hides none.
            for (int i = gifts.Count, count = MaxAwardItemNum; i < count; i++)
            {
                GameObject itemObj = CoreUtility.findGameObject(gameObject, "Item_" + i.ToString());
                itemObj.SetActive(false);
            }
        }
	}
	
	public void OnNewYearBlessInfo(RetNewYearGiftStatus cmd)
	{
        UISprite buttonSprite = CoreUtility.findGameObjectComponent<UISprite>(gameObject, "GetButton");
        BoxCollider buttonCollider = CoreUtility.findGameObjectComponent<BoxCollider>(gameObject, "GetButton");

        // have equal to 1 means the gift can be claimed, so the button gets the active sprite and
        // its collider; any other value shows the claimed state and turns the collider off so
        // clicks do nothing.
        if (1 == cmd.have)
        {
            UIControlUtil.SetLabelText(gameObject, "State", Localization.Get("Activity_CanAward"));
            buttonSprite.spriteName = "button_huge_02";
            buttonCollider.enabled = true;
        }
        else
        {
            UIControlUtil.SetLabelText(gameObject, "State", Localization.Get("Activity_HasAward"));
            buttonSprite.spriteName = "button_huge_03";
            buttonCollider.enabled = false;
        }
	}

    /// <summary>
    /// Returns true only when the activity's config exists, CheckActivityConfig passes and have
    /// equals 1.
    /// </summary>
    public static bool HaveRedFlag(RetNewYearGiftStatus cmd)
    {
        ActivityConfig config = RCD.ActivityConfig((uint)ActivityPanel.ShowSubPanelType.ShowSubPanelType_NewYearBless);
        if (null == config || !ActivityPanel.CheckActivityConfig(config))
        {
            return false;
        }
        return (1 == cmd.have);
    }

	/// <summary>
	/// Sends the claim command with no data besides the command number.
	/// </summary>
	void OnNewYearBlessAwardButtonClick()
	{
        Message.SendCommand(Cmd.ACTIVITY_CLIENTCMD, (byte)activity_command.GET_NEW_YEAR_GIFT_C);
	}

}
