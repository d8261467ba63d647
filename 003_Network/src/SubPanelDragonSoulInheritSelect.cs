/*
 * Lists the player's dragon souls as a selectable grid and returns the chosen one's this_id
 * through a callback. SelectDragoulSoul stores the exclude list, callback and base flag, then
 * activates the object. OnEnable collects the souls, sorts them by the active order toggle and
 * clones a hidden template row per soul. Clicking a row records its id and, when the soul holds
 * stones or skills, asks for confirmation through NoticeDialogPanel first. After the callback runs
 * the panel hides itself, and OnDisable clears all selection state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SubPanelDragonSoulInheritSelect : SubPanelBase
{
    List<DragonSoulData> m_ShowingDragonSoul = new List<DragonSoulData>(); 
    /// <summary>
    /// Replaced by the caller's list reference in SelectDragoulSoul. Because the field holds that
    /// same list, OnDisable clearing it also empties the caller's list.
    /// </summary>
    List<ushort> ExcludeSoulId = new List<ushort>();
    private GameObject templateDragonSoulGrid;
    private UITable TableContent;
    private UIToggle tglOrderByQulity;

    public delegate void OnDragonSoulSelected(ushort id);
    OnDragonSoulSelected SelectedCallback;

    /// <summary>
    /// When true, equipped souls are left out of the list.
    /// </summary>
    bool IsSelectBase;
    /// <summary>
    /// 0 means no soul is selected.
    /// </summary>
    ushort CurSelId;

    public override void Awake()
    {
        base.Awake();
		
		// The template stays inactive and carries an NGUIX_UIUserData component, so each clone can
		// store its soul id.
		templateDragonSoulGrid = CoreUtility.findGameObjectX(gameObject, "ClipPanel.DragonSoulGrid");
		templateDragonSoulGrid.AddComponent<NGUIX_UIUserData>();
		templateDragonSoulGrid.SetActive(false);
		
		TableContent = CoreUtility.findGameObjectComponent<UITable>(gameObject, "TableContent");
		tglOrderByQulity = CoreUtility.findGameObjectComponent<UIToggle>(gameObject, "OrderByQulity");
		
		NGUIX_ToggleGroupValueChanged tglChangedGroup = GetComponent<NGUIX_ToggleGroupValueChanged>();
		tglChangedGroup.onGroupValueChange.Add(new EventDelegate(() => { OnOrderToggleGroupChanged(tglChangedGroup.CurrentActiveToggle); }));
    }
	
    /// <summary>
    /// Activating the object runs OnEnable if it was inactive, so the fields must be set before
    /// that.
    /// </summary>
    public void SelectDragoulSoul(List<ushort> excludeList, OnDragonSoulSelected callback, bool selBase)
    {
        ExcludeSoulId = excludeList;
        SelectedCallback = callback;
        IsSelectBase = selBase;
        gameObject.SetActive(true);
    }
	
    public override void OnEnable()
    {
        EnumDragonSoul();
		// If the quality toggle is already on, the list is sorted and built here. Otherwise only
		// the toggle is switched on, and sorting and building are left to
		// OnOrderToggleGroupChanged.
		if(tglOrderByQulity.value)
		{
			OrderByStar();
			CreateDragonSoulTable();
		}else{
			tglOrderByQulity.value = true;
		}
        base.OnEnable();
    }
	
    public override void OnDisable()
    {
        m_ShowingDragonSoul.Clear();
        ExcludeSoulId.Clear();
        SelectedCallback = null;
        CurSelId = 0;
        base.OnDisable();
    }
	
    //整理龙魂扩展背包中可显示的龙魂  
    private void EnumDragonSoul()
    {
        m_ShowingDragonSoul.Clear();
        foreach (DragonSoulData data in TSingleton<DragonSoulManager>.Me.DragonSoulData.Values)
        {
            if (!ExcludeSoulId.Contains(data.this_id))
            {
                // With IsSelectBase false, both equipped and unequipped souls are kept.
                if (!IsSelectBase || !data.IsEquiped)
                {
                    m_ShowingDragonSoul.Add(data);
                }
            }
        }        
                
        // Equipped souls come first, because soul2equip.CompareTo(soul1equip) ranks true before
        // false. Ties are ordered by ascending power. OnEnable then re-sorts with an OrderBy
        // method before building.
        m_ShowingDragonSoul.Sort((soul1, soul2) => 
        {
            bool soul1equip = soul1.IsEquiped; 
            bool soul2equip = soul2.IsEquiped;
            if (soul1equip != soul2equip)
            {
                return soul2equip.CompareTo(soul1equip);
            }
            else
            {
                return soul1.power.CompareTo(soul2.power);
            }
        });
    }

    private void SetDragonSoulGrid(GameObject goGrid, DragonSoulData soul)
    {
        string qcolor = soul.QualityColor;
        // White quality text is replaced by a fixed color tag.
        if (qcolor == ColorStringUtil.White)
        {
            qcolor = "[4C4C4C]";
        }

        // The soul id stored here is what OnDragonSoulClick reads back.
        goGrid.GetComponent<NGUIX_UIUserData>().IntValue = soul.this_id;
        CoreUtility.findGameObjectComponent<UILabel>(goGrid, "Name").text = qcolor + soul.Entry.Name;
        CoreUtility.findGameObjectComponent<UISprite>(goGrid, "DragonMask").spriteName = ItemUtil.dragonSoul_groupMask[(int)soul.Entry.Group];
        CoreUtility.findGameObjectComponent<UILabel>(goGrid, "StarCount").text = qcolor + soul.StarNum.ToString();
        CoreUtility.findGameObjectComponent<UILabel>(goGrid, "AttackPower").text = soul.power.ToString();
        CoreUtility.findGameObjectComponent<UILabel>(goGrid, "Level1").text = "Lv " + soul.level.ToString();
        CoreUtility.findGameObjectComponent<UILabel>(goGrid, "Step1").text = Localization.Get("Soul_Quality" + soul.quality.ToString());
        CoreUtility.findGameObjectComponent<UISprite>(goGrid, "DragonSoulIcon").spriteName = soul.Entry.IconImage;
        CoreUtility.findGameObjectComponent<UISprite>(goGrid, "DragonSoulCover").spriteName = ItemUtil.dragonSoul_groupBg[(int)soul.Entry.Group];
        CoreUtility.findGameObject(goGrid, "IsChoosedIcon").SetActive(soul.IsEquiped);
    }

    private void OnOrderToggleGroupChanged(UIToggle tgl)
    {
        NGUIX_UIUserData userData = tgl.GetComponent<NGUIX_UIUserData>();
        if (null == userData)
        {
            return;
        }

        // The toggle's IntValue picks the order: 0 by stars, 1 by level, 2 by power. Any other
        // value returns without rebuilding.
        switch (userData.IntValue)
        {
            case 0:
                OrderByStar();
                break;
            case 1:
                OrderByLevel();
                break;
            case 2:
                OrderByPower();
                break;
            default:
                return;
        }
        CreateDragonSoulTable();
    }

    void CreateDragonSoulTable()
    {
        // Old rows are destroyed before cloning, so repeated builds do not stack rows. New rows
        // are named DragonSoulGrid_0, DragonSoulGrid_1 and so on.
        CoreUtility.DestroyAllChildrenImmediate(TableContent.gameObject);
        int i = 0;
        foreach (DragonSoulData soul in m_ShowingDragonSoul)
        {
            GameObject goGrid = NGUITools.AddChild(TableContent.gameObject, templateDragonSoulGrid);
            goGrid.name = "DragonSoulGrid_" + i.ToString();
            i++;
            goGrid.SetActive(true);
            SetDragonSoulGrid(goGrid, soul);
        }
        TableContent.Reposition();
        // The table's parent object is passed as the scroll view to reposition.
        UIControlUtil.RepositionUIScrollView(TableContent.transform.parent.gameObject);
    }

    void OnConfirmInheritHasStoneAndSkill()
    {
        if (NoticeDialogPanel.Me.visible)
        {
            NoticeDialogPanel.Me.ClosePanel();
        }

        // With no callback this returns before clearing CurSelId.
        if (SelectedCallback == null)
        {
            return;
        }

        if (CurSelId != 0)
        {
            SelectedCallback(CurSelId);
            // Deactivating the object triggers OnDisable, which clears the callback and the
            // selection.
            gameObject.SetActive(false);
        }
        CurSelId = 0;
    }

    void OnDragonSoulClick(GameObject go)
    {
        NGUIX_UIUserData userData = go.GetComponent<NGUIX_UIUserData>();
        if(null == userData)
        {
            return;
        }

        // Rows with id 0 are ignored, matching the "no selection" meaning of CurSelId.
        if (userData.IntValue == 0)
        {
            return;
        }

        DragonSoulData soul = TSingleton<DragonSoulManager>.Me.getDsDataByThisId((ushort)userData.IntValue);
        if (soul == null)
        {
            return;
        }

        CurSelId = soul.this_id;
        // Stones are checked before skills, so a soul with both shows only the stone warning.
        // Confirming either dialog calls OnConfirmInheritHasStoneAndSkill.
        if (soul.HasStone)
        {
            NoticeDialogPanel.Me.ShowNoticeDialog(Localization.Get("ChatChannelTips"), Localization.Get("Text_DragonInheritHasStone"), new NoticeDelegate(OnConfirmInheritHasStoneAndSkill), null);
            return;
        }

        if (soul.HasSkill)
        {
            NoticeDialogPanel.Me.ShowNoticeDialog(Localization.Get("ChatChannelTips"), Localization.Get("Text_DragonInheritHasSkill"), new NoticeDelegate(OnConfirmInheritHasStoneAndSkill), null);
            return;
        }

        OnConfirmInheritHasStoneAndSkill();
    }

    /// <summary>
    /// Descending by star count. List.Sort is not stable, so souls with equal stars may not keep
    /// their earlier order.
    /// </summary>
    void OrderByStar()
    {
        m_ShowingDragonSoul.Sort((DragonSoulData lho, DragonSoulData rho) =>
            { return rho.StarNum.CompareTo(lho.StarNum); });
    }

    void OrderByLevel()
    {
        // Descending by level.
        m_ShowingDragonSoul.Sort((lho, rho) => { return rho.level.CompareTo(lho.level); });
    }

    void OrderByPower()
    {
        // Descending by power, the reverse of the tie order used in EnumDragonSoul.
        m_ShowingDragonSoul.Sort((lho, rho) => { return rho.power.CompareTo(lho.power); });
    }
}
