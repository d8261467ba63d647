/*
 * Builds and refreshes the tiered reward list for a cumulative-spend activity. InitGrids reads
 * money=gift pairs from activity config 4. It clones the hidden Grid template under Panel.Table
 * once per usable pair, tags each clone with its 1-based position, and fills in the spend amount
 * and up to four reward slots backed by temporary items. OnSumConsumeInfo then restyles every
 * clone from the server's reached and claimed bitmasks, and the click handler sends the clicked
 * tier's position back. ClearData runs first on each rebuild, so temporary items and old clones
 * are released.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 累计消费返利
/// </summary>
public class ActivitySubPanel_Consume : SubPanelBase
{
    #region constant define

    /// <summary>
    /// Number of reward slots, named Item_0 to Item_3, in each tier grid; awards past this count
    /// get no slot.
    /// </summary>
    public const int MaxAwardItemNum = 4;

    #endregion

    #region protected members
    GameObject m_ConsumeGridObj = null; // 消费档位格子
    GameObject m_ConsumeParentObj = null; // 消费档位格子父物体
    /// <summary>
    /// Ids of the temporary items created for reward slots, kept so ClearData can remove them again
    /// when the grids are rebuilt.
    /// </summary>
    List<uint> m_TempThisIds = new List<uint>();
    #endregion

    #region override methods

    public override void Awake()
    {
        base.Awake();
        _Init();
    }

    public override void OnEnable()
    {
        base.OnEnable();
        // m_ConsumeParentObj is set in Awake, which Unity runs before OnEnable. Laying out the
        // table and then its parent scroll view keeps the grids positioned when the panel is shown
        // again.
        UIControlUtil.RepositionTable(m_ConsumeParentObj);
        UIControlUtil.RepositionUIScrollView(m_ConsumeParentObj.transform.parent.gameObject);
    }

    #endregion

    #region private methods

    void _Init()
    {
        // The null checks let InitGrids call _Init again without repeating the lookups. The
        // template is hidden so that only its clones show.
        if (null == m_ConsumeGridObj)
        {
            m_ConsumeGridObj = CoreUtility.findGameObject(gameObject, "Grid");
            m_ConsumeGridObj.SetActive(false);
        }

        if (null == m_ConsumeParentObj)
        {
            m_ConsumeParentObj = CoreUtility.findGameObjectX(gameObject, "Panel.Table");
        }
    }

    #endregion

    #region public methods

    public void ClearData()
    { // 清理一些数据
        // Releases every temporary item from the last build before the id list is cleared, then
        // destroys all cloned grids, so a rebuild starts empty.
        for (int i = 0, icnt = m_TempThisIds.Count; i < icnt; i++)
        {
            TSingleton<ItemManager>.Me.RemoveTempItem(m_TempThisIds[i]);
        }

        m_TempThisIds.Clear();
        CoreUtility.DestroyAllChildrenImmediate(m_ConsumeParentObj);
    }

    public void InitGrids()
    { // 初始化档位格子
        _Init();
        ClearData();

        ActivityConfig ac = RCD.ActivityConfig(4u);
        // Param1 is a ';' list of money=gift pairs; for "100=5;300=7" this yields two tiers tagged
        // 1 and 2.
        string[] pos0s = ac.Param1.Split(';');
        for (int i = 0, icnt = pos0s.Length; i < icnt; i++)
        {
            uint[] pos1s = CoreStringTools.StringToUInts(pos0s[i], '=');
            // Entries without exactly two numbers, or whose gift entry is missing, make no grid
            // but still advance i. A tag therefore always equals its position in Param1, not its
            // count among the shown grids.
            if (2 == pos1s.Length)
            { // [money]=[receive_id]
                GiftDataEntry gde = RCD.GiftDataEntry(pos1s[1]);
                if (null != gde)
                { // 找到奖励
                    GameObject goGrid = NGUITools.AddChild(m_ConsumeParentObj, m_ConsumeGridObj);
                    goGrid.SetActive(true);
                    NGUIX_UIUserData userData = CoreUtility.AttachUniqueComponent<NGUIX_UIUserData>(goGrid);
                    // This tag selects bit (tag - 1) in the server flags and is sent back on
                    // click; tag 2, for example, tests mask 2.
                    userData.IntValue = i + 1; // 1开始计数
                    SetGridData(goGrid, gde, pos1s[0]);
                }
            }
        }

        // 结束
        UIControlUtil.RepositionTable(m_ConsumeParentObj);
        // Layout runs once after all clones are added, not once per grid.
        UIControlUtil.RepositionUIScrollView(m_ConsumeParentObj.transform.parent.gameObject);
    }

    void SetGridData(GameObject obj, GiftDataEntry entry, uint money)
    { // 初始化档位格子
        if (null == obj || null == entry)
        {
            return;
        }

        // 消费钱
        UIControlUtil.SetLabelText(obj, "CostNum", money.ToString());

        // 奖励
        List<AwardItem> awardItems = entry.AwardItems;
        if (null != awardItems)
        {
            for (int i = 0, icnt = awardItems.Count; i < icnt; i++)
            {
                if (i >= MaxAwardItemNum)
                {
                    break;
                }

                // 添加临时物体
                ClientItemData cid = TSingleton<ItemManager>.Me.AddTempItemByBaseId1(awardItems[i].item_id);
                // Each temporary item is created from the award's item id, its count is
                // overwritten with the award count, and its id is recorded for ClearData.
                m_TempThisIds.Add(cid.ItemThisID);
                cid.ServerData.item_base.num = awardItems[i].item_num;

                // 设置格子
                UIItemGrid uiItemGrid = CoreUtility.findGameObjectComponent<UIItemGrid>(obj, "Item_" + i);
                uiItemGrid.gameObject.SetActive(true);
                uiItemGrid.SetGridItem(cid);
                uiItemGrid.ClickCallBack = UIItemGrid.ItemGridClickCallback_ShowTempTips;
            }

            // 失效的grid
            for (int i = awardItems.Count, icnt = MaxAwardItemNum; i < icnt; i++)
            {
                // Hides the slots beyond the award count; two awards leave Item_2 and Item_3
                // hidden. With four or more awards this loop does nothing, and a null award list
                // leaves every slot as the template had it.
                GameObject itemObj = CoreUtility.findGameObject(obj, "Item_" + i);
                itemObj.SetActive(false); // 隐藏
            }
        }
    }

    public void OnSumConsumeInfo(RetChargeSumActivityInfo info)
    {
        // Passing true includes inactive grids, so every tier is restyled even while it is hidden.
        NGUIX_UIUserData[] gridDataArray = m_ConsumeParentObj.GetComponentsInChildren<NGUIX_UIUserData>(true);
        for (int i = 0, icnt = gridDataArray.Length; i < icnt; i++)
        {
            UISprite stateSprite = CoreUtility.findGameObjectComponent<UISprite>(gridDataArray[i].gameObject, "GetButton");
            BoxCollider box = CoreUtility.findGameObjectComponent<BoxCollider>(gridDataArray[i].gameObject, "GetButton");
            // The grid's tag picks its bit: tag 3 tests mask 4 in consume_sum_flag and, if that
            // bit is set, the same bit in consume_sum_got_flag.
            bool done = 0 != (info.consume_sum_flag & (1 << (gridDataArray[i].IntValue - 1)));
            if (done)
            { // 达成
                bool isReceive = 0 != (info.consume_sum_got_flag & (1 << (gridDataArray[i].IntValue - 1)));
                if (!isReceive)
                { // 未领取
                    // The name encodes the state digit (0 claimable, 1 not reached, 2 claimed)
                    // before the tier tag, for example Grid_0_3. The table is repositioned after
                    // the loop, so any name-based order picks this up.
                    gridDataArray[i].gameObject.name = "Grid_0_" + gridDataArray[i].IntValue;

                    stateSprite.spriteName = "button_huge_02";
                    // Only this branch enables the button collider, so only claimable tiers accept
                    // clicks.
                    box.enabled = true;
                    UIControlUtil.SetLabelText(gridDataArray[i].gameObject, "State", Localization.Get("Activity_CanAward"));
                }
                else
                { // 已领取
                    gridDataArray[i].gameObject.name = "Grid_2_" + gridDataArray[i].IntValue;

                    stateSprite.spriteName = "button_huge_03";
                    box.enabled = false;
                    UIControlUtil.SetLabelText(gridDataArray[i].gameObject, "State", Localization.Get("Activity_HasAward"));
                }
            }
            else
            { // 未达成
                gridDataArray[i].gameObject.name = "Grid_1_" + gridDataArray[i].IntValue;

                stateSprite.spriteName = "button_huge_03";
                box.enabled = false;
                UIControlUtil.SetLabelText(gridDataArray[i].gameObject, "State", Localization.Get("Activity_CanAward"));
            }
        }

        // 重置
        UIControlUtil.RepositionTable(m_ConsumeParentObj);
        UIControlUtil.RepositionUIScrollView(m_ConsumeParentObj.transform.parent.gameObject);
    }

    public static bool HaveRedFlag(RetChargeSumActivityInfo info)
    {
        // 该活动是否开启
        ActivityConfig ac = RCD.ActivityConfig(4u);
        // A missing or closed activity config never shows a red flag, whatever the flags say.
        if (null == ac || !ActivityPanel.CheckActivityConfig(ac))
        { // 不开启
            return false;
        }

        // 存在可提取的奖励
        for (int i = 0; i < 32; i++)
        {
            // All 32 bits are scanned, however many tiers the config lists; any bit set in the
            // reached mask but clear in the claimed mask returns true.
            if (0 != (info.consume_sum_flag & (1 << i)) && (0 == (info.consume_sum_got_flag & (1 << i))))
            {
                return true;
            }
        }

        return false;
    }

    #endregion

    #region custom event response

    void OnSumConsumeAwardButtonClick(GameObject obj)
    {
        // Walks up from the clicked button to the grid's tag and sends that 1-based tier position
        // as consume_sum_index.
        NGUIX_UIUserData ud = obj.GetComponentInParent<NGUIX_UIUserData>();
        GetChargeSumActivityItem req = new GetChargeSumActivityItem();
        req.consume_sum_index = (uint)ud.IntValue;
        Network.Message.SendCommand(ClientCmdFirstNumber.CHARGE_CLIENTCMD, charge_command.GET_CHARGE_SUM_ACTIVITY_ITEM_C, req);
    }

    #endregion
}
