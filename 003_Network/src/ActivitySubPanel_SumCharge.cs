/*
 * Builds the tier list for a cumulative-recharge activity from config 3 and keeps it in step with
 * server flags. InitGrids parses money=gift pairs and clones the hidden Grid template under
 * Panel.Table for each pair whose gift exists, tagging each clone with its 1-based position.
 * SetGridData draws the amount as digit sprites and fills up to four reward slots. OnSumChargeInfo
 * restyles each clone from charge_sum_flag and charge_sum_got_flag, HaveRedFlag checks the same
 * masks, and the click handler returns the tier position.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 累计充值活动
/// </summary>
public class ActivitySubPanel_SumCharge : SubPanelBase
{
    #region constant define

    public const int MaxAwardItemNum = 4;

    #endregion

    #region protected members

    GameObject m_ChargeGridObj = null; // 充值档位格子
    GameObject m_ChargeParentObj = null; // 充值档位格子父物体
    GameObject m_YuanGridObj = null; // 充值数字样式
    /// <summary>
    /// Temporary item ids created for reward slots. ClearData removes them and destroys the clones,
    /// and InitGrids calls it first.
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
        UIControlUtil.RepositionTable(m_ChargeParentObj);
        // m_ChargeParentObj comes from _Init in Awake, which Unity runs before OnEnable.
        UIControlUtil.RepositionUIScrollView(m_ChargeParentObj.transform.parent.gameObject);
    }

    #endregion

    #region private methods

    void _Init()
    {
        // The lazy lookups let InitGrids call _Init again without finding the objects twice.
        if (null == m_ChargeGridObj)
        {
            m_ChargeGridObj = CoreUtility.findGameObject(gameObject, "Grid");
            m_ChargeGridObj.SetActive(false);
        }

        if (null == m_ChargeParentObj)
        {
            m_ChargeParentObj = CoreUtility.findGameObjectX(gameObject, "Panel.Table");
        }

        if (null == m_YuanGridObj)
        {
            m_YuanGridObj = CoreUtility.findGameObject(gameObject, "YuanGrid");
        }
    }

    #endregion

    #region public methods

    public void ClearData()
    { // 清理一些数据
        for (int i = 0, icnt = m_TempThisIds.Count; i < icnt; i++)
        {
            TSingleton<ItemManager>.Me.RemoveTempItem(m_TempThisIds[i]);
        }

        m_TempThisIds.Clear();
        CoreUtility.DestroyAllChildrenImmediate(m_ChargeParentObj);
    }

    public void InitGrids()
    { // 初始化档位格子
        _Init();
        ClearData();

        ActivityConfig ac = RCD.ActivityConfig(3u);
        // Pairs are ';'-separated; for "50=8;200=9" the grids get tags 1 and 2.
        string[] pos0s = ac.Param1.Split(';');
        for (int i = 0, icnt = pos0s.Length; i < icnt; i++)
        {
            uint[] pos1s = CoreStringTools.StringToUInts(pos0s[i], '=');
            // Malformed pairs and missing gifts are skipped but still advance i, so a tag always
            // equals its position in Param1.
            if (2 == pos1s.Length)
            { // [money]=[receive_id]
                GiftDataEntry gde = RCD.GiftDataEntry(pos1s[1]);
                if (null != gde)
                { // 找到奖励
                    GameObject goGrid = NGUITools.AddChild(m_ChargeParentObj, m_ChargeGridObj);
                    goGrid.SetActive(true);
                    NGUIX_UIUserData userData = CoreUtility.AttachUniqueComponent<NGUIX_UIUserData>(goGrid);
                    // Tag n selects bit n - 1 of the charge flags; tag 2, for example, tests mask
                    // 2.
                    userData.IntValue = i + 1; // 1开始计数
                    SetGridData(goGrid, gde, pos1s[0]);
                }
            }
        }

        // 结束
        UIControlUtil.RepositionTable(m_ChargeParentObj);
        UIControlUtil.RepositionUIScrollView(m_ChargeParentObj.transform.parent.gameObject);
    }

    void SetGridData(GameObject obj, GiftDataEntry entry, uint money)
    { // 初始化档位格子
        if (null == obj || null == entry)
        {
            return;
        }

        // 充值钱
        UITable moneyTable = CoreUtility.findGameObjectComponent<UITable>(obj, "MoneyTable");
        // The configured money amount is drawn; each value returned picks a sprite by suffix, so 3
        // gives number_honor_03.
        List<uint> nums = ColorStringUtil.UintToNumList(money);
        foreach (uint item in nums)
        {
            int numIndex = (int)item;
            GameObject goGrid = NGUITools.AddChild(moneyTable.gameObject, m_YuanGridObj);
            goGrid.SetActive(true);

            UISprite yuanNum = goGrid.GetComponent<UISprite>();
            yuanNum.spriteName = "number_honor_0" + numIndex.ToString();
            yuanNum.depth = 10;
            yuanNum.MakePixelPerfect();
        }

        moneyTable.Reposition();

        // 奖励
        List<AwardItem> awardItems = null;
        // When RandMutex is empty the gift's own award list is shown. Otherwise a single slot
        // shows the gift entry's id as an item with count 1.
        if (string.IsNullOrEmpty(entry.RandMutex))
        {
            awardItems = entry.AwardItems;
        }
        else 
        {
            awardItems = new List<AwardItem>();
            AwardItem awardItem = new AwardItem();
            awardItem.item_id = entry.id;
            awardItem.item_num = 1;
            awardItems.Add(awardItem);
        }


        // awardItems is null only when the gift's own list is null, and then all slots keep the
        // template state.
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
                cid.ServerData.item_base.num = awardItems[i].item_num;
                m_TempThisIds.Add(cid.ItemThisID);

                // 设置格子
                UIItemGrid uiItemGrid = CoreUtility.findGameObjectComponent<UIItemGrid>(obj, "Item_" + i);
                uiItemGrid.gameObject.SetActive(true);
                uiItemGrid.SetGridItem(cid);
                uiItemGrid.ClickCallBack = UIItemGrid.ItemGridClickCallback_ShowTempTips;
            }

            // 失效的grid
            for (int i = awardItems.Count, icnt = MaxAwardItemNum; i < icnt; i++)
            {
                // Hides slots from the award count up to Item_3; in the RandMutex case that hides
                // Item_1 to Item_3.
                GameObject itemObj = CoreUtility.findGameObject(obj, "Item_" + i);

                itemObj.SetActive(false); // 隐藏
            }
        }
    }

    public void OnSumChargeInfo(RetChargeSumActivityInfo info)
    {
        // Inactive grids are included, so all tiers update.
        NGUIX_UIUserData[] gridDataArray = m_ChargeParentObj.GetComponentsInChildren<NGUIX_UIUserData>(true);
        for (int i = 0, icnt = gridDataArray.Length; i < icnt; i++)
        {
            UISprite stateSprite = CoreUtility.findGameObjectComponent<UISprite>(gridDataArray[i].gameObject, "GetButton");
            BoxCollider box = CoreUtility.findGameObjectComponent<BoxCollider>(gridDataArray[i].gameObject, "GetButton");
            // Tag 4, for example, tests mask 8 in charge_sum_flag, then the same bit in
            // charge_sum_got_flag.
            bool done = 0 != (info.charge_sum_flag & (1 << (gridDataArray[i].IntValue - 1)));
            if (done)
            { // 达成
                bool isReceive = 0 != (info.charge_sum_got_flag & (1 << (gridDataArray[i].IntValue - 1)));
                if (!isReceive)
                { // 未领取
                    // The state digit goes into the name (0 claimable, 1 not reached, 2 claimed),
                    // and the table is repositioned after the loop.
                    gridDataArray[i].gameObject.name = "Grid_0_" + gridDataArray[i].IntValue;

                    stateSprite.spriteName = "button_huge_02";
                    // Only this branch leaves the collider enabled, so only claimable tiers accept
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
        UIControlUtil.RepositionTable(m_ChargeParentObj);
        UIControlUtil.RepositionUIScrollView(m_ChargeParentObj.transform.parent.gameObject);
    }

    public static bool HaveRedFlag(RetChargeSumActivityInfo info)
    {
        // 该活动是否开启
        ActivityConfig ac = RCD.ActivityConfig(3u);
        // A missing or closed config means no red flag.
        if (null == ac || !ActivityPanel.CheckActivityConfig(ac))
        { // 不开启
            return false;
        }

        // 存在可提取的奖励
        for (int i = 0; i < 32; i++)
        {
            // All 32 bits are scanned, however many tiers are configured; any reached bit without
            // its claimed bit returns true.
            if (0 != (info.charge_sum_flag & (1 << i)) && (0 == (info.charge_sum_got_flag & (1 << i))))
            {
                return true;
            }
        }

        return false;
    }

    #endregion

    #region custom event response

    void OnSumChargeAwardButtonClick(GameObject obj)
    {
        // Sends the grid's 1-based tag, found above the clicked button, as charge_sum_index.
        NGUIX_UIUserData ud = obj.GetComponentInParent<NGUIX_UIUserData>();
        GetChargeSumActivityItem req = new GetChargeSumActivityItem();
        req.charge_sum_index = (uint)ud.IntValue;
        Network.Message.SendCommand(ClientCmdFirstNumber.CHARGE_CLIENTCMD, charge_command.GET_CHARGE_SUM_ACTIVITY_ITEM_C, req);
    }

    #endregion
}
