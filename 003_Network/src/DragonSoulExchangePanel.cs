/*
 * Builds three grouped lists of dragon-soul chip exchange cells from config data, shows how many
 * cost items the player owns against how many are needed, and sends an exchange command when there
 * are enough. On every enable it subscribes to item and money change events and rebuilds all three
 * tables. CollectDragonChipGridInfo filters and sorts the chips for one group, SetChipTableList
 * clones the hidden template for each chip and stores the chip id on the cell, and
 * ResetExchangedNum fills in counts and button visibility. Later item events only refresh the
 * counts, reading the stored ids back. ShowPanel returns without opening when the level
 * requirement fails.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Protocol;

public class DragonSoulExchangePanel : PanelBase
{
    /// <summary>
    /// Static handle that the constructor points at the most recently created instance.
    /// </summary>
    public static DragonSoulExchangePanel Me;

    /// <summary>
    /// Holds the values used to sort the chips before the cells are built; nothing keeps it after
    /// SetChipTableList.
    /// </summary>
    private class DragonChipGridInfo
    {
        public DragonSoulChip chip = null;
        public uint StarNum = 0;
        public bool CanExchange = false;
    }

    /// <summary>
    /// Cell prefab cloned once per chip. It is deactivated on attach, so every clone has to be
    /// activated explicitly.
    /// </summary>
    private GameObject m_DragonSoulChipGrid_template = null;
    private UITable m_Group_1_Table = null;
    private UITable m_Group_2_Table = null;
    private UITable m_Group_3_Table = null;
    private UIScrollView m_ChipClipPanel = null;
    private bool m_InitChipTable = false;

    public DragonSoulExchangePanel()
    {
        Me = this;
    }

    protected override void OnPanelAttach()
    {
        IsNeedAdjustPanelDepth = true;
        IsNeedCullColliderEvent = true;
        IsCoverPanelStack = true;

        base.OnPanelAttach();

        // The template and the three tables are looked up under the scroll view, so this lookup
        // must succeed first.
        m_ChipClipPanel = CoreUtility.findGameObjectComponent<UIScrollView>(gameObject, "ChipClipPanel");
        m_DragonSoulChipGrid_template = CoreUtility.findGameObject(m_ChipClipPanel.gameObject, "DragonSoulChipGrid");
        m_DragonSoulChipGrid_template.SetActive(false);

        m_Group_1_Table = CoreUtility.findGameObjectComponent<UITable>(m_ChipClipPanel.gameObject, "Group_1_Table");
        m_Group_2_Table = CoreUtility.findGameObjectComponent<UITable>(m_ChipClipPanel.gameObject, "Group_2_Table");
        m_Group_3_Table = CoreUtility.findGameObjectComponent<UITable>(m_ChipClipPanel.gameObject, "Group_3_Table");
    }

    public override void ShowPanel()
    {
        UIControlEnable rkControlEnable = RCD.UIControlEnable(UIControl.UIControl_DragonExchange);
        // If no control entry exists for this feature, the level check is skipped and the panel
        // opens.
        if (rkControlEnable != null && !rkControlEnable.CheckLevelValid())
        {
            string szMsg = "[C9AC80]" + String.Format(Localization.Get("DragonExchangeLevelLimit"), rkControlEnable.Level);
            BroadcastPanel.Me.AddBroadcastText(szMsg);
            return;
        }

        base.ShowPanel();
    }

    public override void OnEnable()
    {
        base.OnEnable();

        // Both events go to the same handler, which refreshes counts and buttons but does not
        // re-sort or rebuild the cells.
        TSingletonX<UtilGlobalEvent>.Me.RegisterEvent(GlobalEvent.ItemManager_UpdateItem, OnItemManagerChange);
        TSingletonX<UtilGlobalEvent>.Me.RegisterEvent(GlobalEvent.ItemManager_RefreshMoney, OnItemManagerChange);

        // Rebuilding on each enable means the sort order reflects item counts at the moment the
        // panel opens.
        InitChipTableList();
    }

    public override void OnDisable()
    {
        base.OnDisable();

        if (TSingletonX<UtilGlobalEvent>.Me != null)
        {
            TSingletonX<UtilGlobalEvent>.Me.UnregisterEvent(GlobalEvent.ItemManager_UpdateItem, OnItemManagerChange);
            TSingletonX<UtilGlobalEvent>.Me.UnregisterEvent(GlobalEvent.ItemManager_RefreshMoney, OnItemManagerChange);
        }
    }

    private List<DragonChipGridInfo> CollectDragonChipGridInfo(int group)
    {
        List<DragonChipGridInfo> rkInfoList = new List<DragonChipGridInfo>();
        // A chip is skipped when its cost item has no item entry, when its ItemOne has no dragon
        // soul entry, or when that entry belongs to another group.
        foreach (DragonSoulChip rkChip in RCD.m_DragonSoulChip)
        {
            ItemDataEntry spItemData = RCD.ItemDataEntry(rkChip.CostItem);
            if (spItemData != null)
            {
                DragonSoulEntry rkEntry = RCD.DragonSoulEntryByActiveID((int)rkChip.ItemOne);
                if (rkEntry != null && rkEntry.Group == group)
                {
                    DragonChipGridInfo rkInfo = new DragonChipGridInfo();
                    rkInfo.chip = rkChip;
                    rkInfo.StarNum = rkEntry.MaxStarNum;
                    // Only the common package is counted against CostNum.
                    rkInfo.CanExchange = TSingleton<ItemManager>.Me.GetItemCount(rkChip.CostItem, PackageSubType.PackageSubType_Common) >= rkChip.CostNum;
                    rkInfoList.Add(rkInfo);
                }
            }
        }

        // 排序：可以兑换的 > 其他，星级高 > 星级低，Id 小 > Id 大
        rkInfoList.Sort(delegate (DragonChipGridInfo info0, DragonChipGridInfo info1)
        {
            // For example, take A (exchangeable, 3 stars, id 7), B (not exchangeable, 5 stars, id
            // 2) and C (exchangeable, 3 stars, id 4). The order is C, A, B: exchangeability puts B
            // last, and the id breaks the tie between C and A.
            if (info0.CanExchange != info1.CanExchange)
            {
                if (info0.CanExchange)
                {
                    return -1;
                }
                else if (info1.CanExchange)
                {
                    return 1;
                }
            }

            if (info0.StarNum != info1.StarNum)
            {
                // The operands are reversed so that higher star counts sort first.
                return info1.StarNum.CompareTo(info0.StarNum);
            }
            return info0.chip.id.CompareTo(info1.chip.id);
        });

        return rkInfoList;
    }

    private void InitChipTableList()
    {
        // Destroying immediately, rather than deferred, removes the old cells before
        // ResetExchangedNum scans the tables for user data components.
        CoreUtility.DestroyAllChildrenImmediate(m_Group_1_Table.gameObject);
        CoreUtility.DestroyAllChildrenImmediate(m_Group_2_Table.gameObject);
        CoreUtility.DestroyAllChildrenImmediate(m_Group_3_Table.gameObject);

        List<DragonChipGridInfo> rkInfoList_1 = CollectDragonChipGridInfo(1);
        List<DragonChipGridInfo> rkInfoList_2 = CollectDragonChipGridInfo(2);
        List<DragonChipGridInfo> rkInfoList_3 = CollectDragonChipGridInfo(3);

        SetChipTableList(m_Group_1_Table, rkInfoList_1);
        SetChipTableList(m_Group_2_Table, rkInfoList_2);
        SetChipTableList(m_Group_3_Table, rkInfoList_3);

        // Moves the scroll view back to its start after its content has been replaced.
        m_ChipClipPanel.ResetPosition();
        ResetExchangedNum();
    }

    private void SetChipTableList(UITable table, List<DragonChipGridInfo> list)
    {
        foreach (DragonChipGridInfo rkInfo in list)
        {
            GameObject spGrid = NGUITools.AddChild(table.gameObject, m_DragonSoulChipGrid_template);
            spGrid.SetActive(true);

            // IntValue carries the chip id, which the refresh and click handlers use to look the
            // chip up again in config.
            NGUIX_UIUserData rkUserData = CoreUtility.AttachUniqueComponent<NGUIX_UIUserData>(spGrid);
            rkUserData.IntValue = (int)rkInfo.chip.id;             // Id
            rkUserData.LongValue = (long)rkInfo.chip.CostNum;      // 消耗品数量

            CoreUtility.findGameObjectComponent<UILabel>(spGrid, "StarNum").text = rkInfo.StarNum.ToString();
            UISprite rkIcon = CoreUtility.findGameObjectComponent<UISprite>(spGrid, "Icon");
            // The icon shows the cost item. When it has no icon source, the sprite is cleared.
            IconSource rkIconSource = RCD.IconSouce(rkInfo.chip.CostItem);
            if (rkIconSource != null)
            {
                var scrIconAtlas = PanelManager.GetAtlas(rkIconSource.Imageset);
                if (null != scrIconAtlas)
                {
                    rkIcon.atlas = scrIconAtlas;
                }
                else
                {
                    // When the atlas is not loaded yet, it is requested by name. The sprite name
                    // is assigned either way.
                    rkIcon.requestAtlas(rkIconSource.Imageset);
                }
                rkIcon.spriteName = rkIconSource.Image;
            }
            else
            {
                rkIcon.atlas = null;
                rkIcon.spriteName = "";
            }
        }
        // Lays out the newly added children.
        table.Reposition();
    }

    private void ResetExchangedNum()
    {
        if (!visible)
        {
            return;
        }

        _ResetExchangedNum(m_Group_1_Table);
        _ResetExchangedNum(m_Group_2_Table);
        _ResetExchangedNum(m_Group_3_Table);
    }

    private void _ResetExchangedNum(UITable table)
    {
        NGUIX_UIUserData[] aUserDataList = table.GetComponentsInChildren<NGUIX_UIUserData>();
        foreach (NGUIX_UIUserData rkUserData in aUserDataList)
        {
            // The chip is re-read from config by its stored id. If it is missing, the count is
            // blanked and the button is hidden.
            DragonSoulChip spChip = RCD.DragonSoulChip((uint)rkUserData.IntValue);
            if (spChip == null)
            {
                CoreUtility.findGameObjectComponent<UILabel>(rkUserData.gameObject, "Count").text = "";
                CoreUtility.findGameObject(rkUserData.gameObject, "ExchangeButton").SetActive(false);
            }
            else
            {
                UInt32 itemCount = TSingleton<ItemManager>.Me.GetItemCount(spChip.CostItem, PackageSubType.PackageSubType_Common);
                // For example, owning 3 with a cost of 5 shows "3/5" and hides the button. At 5 or
                // more, the button shows.
                CoreUtility.findGameObjectComponent<UILabel>(rkUserData.gameObject, "Count").text = itemCount.ToString() + "/" + spChip.CostNum.ToString();
                CoreUtility.findGameObject(rkUserData.gameObject, "ExchangeButton").SetActive(itemCount >= spChip.CostNum);
            }
        }
    }

    private void OnItemManagerChange(object rkArg)
    {
        if (!visible)
        {
            return;
        }
        ResetExchangedNum();
    }

    private void OnExchangeButtonClick(GameObject obj)
    {
        // The button sits inside the cell, and the user data lives on the cell root, so the search
        // goes up the parents.
        NGUIX_UIUserData rkUserData = obj.GetComponentInParent<NGUIX_UIUserData>();
        if (null == rkUserData)
        {
            return;
        }

        DragonSoulChip spChip = RCD.DragonSoulChip((uint)rkUserData.IntValue);
        if (spChip == null)
        {
            return;
        }

        // The count is re-checked at click time, because the button state may be older than the
        // current inventory.
        uint num = TSingleton<ItemManager>.Me.GetItemCount(spChip.CostItem, PackageSubType.PackageSubType_Common);
        if (num < spChip.CostNum)
        {
            return;
        }

        UseDragonSoulGiftClientCmd rkCmd = new UseDragonSoulGiftClientCmd();
        rkCmd.id = spChip.id;
        rkCmd.dragon_ball_id = spChip.ItemOne;
        // Sends the chip id, with its ItemOne as the dragon ball id.
        Network.Message.SendCommand(ClientCmdFirstNumber.DRAGON_SOUL_CLIENTCMD, (uint)dragon_soul_command.USE_DRAGON_SOUL_CHIP_CLIENTCMD_C, rkCmd);
    }

    private void OnDragonChipIconClick(GameObject obj)
    {
        NGUIX_UIUserData rkUserData = obj.GetComponentInParent<NGUIX_UIUserData>();
        if (null == rkUserData)
        {
            return;
        }

        DragonSoulChip spChip = RCD.DragonSoulChip((uint)rkUserData.IntValue);
        if (spChip == null)
        {
            return;
        }

        // The tooltip only appears when the tooltip panel exists and a shared temp item can be
        // made for the cost item.
        if (ToolTipPanel.Me)
        {
            ClientItemData itemData = ItemUtil.GetSharedTempItem(spChip.CostItem);
            if (itemData != null)
                ToolTipPanel.Me.ShowItemTipsPanel(itemData,NeedTipsSourceType.NeedTipsSourceType_None,ItemToolTipsLayout.Middle);
        }
    }
}
