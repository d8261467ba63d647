/*
 * Lists the recharge tiers of a double-reward first-charge activity and shows which ones can be
 * claimed. InitGrids takes the distinct prices from the pairs in config 2. It then clones the
 * hidden Grid template once for each stone in the First_Pay_2 list whose price is among them,
 * tagging the clone with the stone's Id and price. SetGridData draws the price as digit sprites
 * and fills up to four reward slots with temporary items. OnOnceChargeInfo and HaveRedFlag test
 * bit (Id - 1) of the server flags, and the click handler sends that Id back.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActivitySubPanel_OnceCharge : SubPanelBase
{
    #region constant define

    public const int MaxAwardItemNum = 4;

    #endregion

    #region protected members

    GameObject m_ChargeGridObj = null; // 充值档位格子
    GameObject m_ChargeParentObj = null; // 充值档位格子父物体
    GameObject m_YuanGridObj = null; // 充值数字样式
    /// <summary>
    /// Ids of temporary reward items from the last build; ClearData removes them before the grids
    /// are rebuilt.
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
        // Relies on Awake having set m_ChargeParentObj through _Init, which Unity does before
        // OnEnable.
        UIControlUtil.RepositionTable(m_ChargeParentObj);
        UIControlUtil.RepositionUIScrollView(m_ChargeParentObj.transform.parent.gameObject);
    }

    #endregion

    #region private methods

    public void ClearData()
    { // 清理一些数据
        for (int i = 0, icnt = m_TempThisIds.Count; i < icnt; i++)
        {
            TSingleton<ItemManager>.Me.RemoveTempItem(m_TempThisIds[i]);
        }

        m_TempThisIds.Clear();
        CoreUtility.DestroyAllChildrenImmediate(m_ChargeParentObj);
    }

    void _Init()
    {
        if (null == m_ChargeGridObj)
        {
            m_ChargeGridObj = CoreUtility.findGameObject(gameObject, "Grid");
            m_ChargeGridObj.SetActive(false);
        }

        if (null == m_ChargeParentObj)
        {
            m_ChargeParentObj = CoreUtility.findGameObjectX(gameObject, "Panel.Table");
        }

        // YuanGrid is the template for each digit sprite of a price. Unlike Grid it is not
        // deactivated here; each clone is activated explicitly instead.
        if (null == m_YuanGridObj)
        {
            m_YuanGridObj = CoreUtility.findGameObject(gameObject, "YuanGrid");
        }
    }

    #endregion

    #region public methods

    public void InitGrids()
    { // 初始化档位格子
        _Init();
        ClearData();

        // The stone list is read before the config check but only used after that check passes.
        List<BuyStarStone> stones = RCD.BuyStarStoneList((int)(Recharge_Activity.First_Pay_2));
        ActivityConfig ac = RCD.ActivityConfig(2u);
        if (null == ac)
        {
            return;
        }

        List<uint> doublePayMonys = new List<uint>();
        // Param1 is a ';' list of pairs. Only the first number of each pair with at least two
        // numbers is kept, and only once; for "6=1;6=2;30=3" the set is 6 and 30.
        string[] pos0s = ac.Param1.Split(';');
        for (int i = 0, icnt = pos0s.Length; i < icnt; i++)
        {
            uint[] pos1s = CoreStringTools.StringToUInts(pos0s[i], '=');
            if (pos1s.Length >= 2 && !doublePayMonys.Contains(pos1s[0]))
            {
                doublePayMonys.Add(pos1s[0]);
            }
        }

        // Grids follow the stone list order, not the Param1 order. A stone is shown whenever its
        // price is in the set, so two stones with the same listed price both get grids.
        for (int i = 0, icnt = stones.Count; i < icnt; i++)
        {
            BuyStarStone stone = stones[i];
            if (doublePayMonys.Contains(stone.Price))
            {
                GameObject goGrid = NGUITools.AddChild(m_ChargeParentObj, m_ChargeGridObj);
                goGrid.SetActive(true);
                NGUIX_UIUserData userData = CoreUtility.AttachUniqueComponent<NGUIX_UIUserData>(goGrid);
                // The stone Id, not a list position, is the tag: it picks bit (Id - 1) in the
                // flags and is sent as the request id.
                userData.IntValue = (int)stone.Id;
                userData.LongValue = stone.Price;
                SetGridData(goGrid, stone);
            }
        }

        // 结束
        UIControlUtil.RepositionTable(m_ChargeParentObj);
        UIControlUtil.RepositionUIScrollView(m_ChargeParentObj.transform.parent.gameObject);
    }

    void SetGridData(GameObject obj, BuyStarStone stone)
    { // 初始化档位格子
        if (null == obj || null == stone)
        {
            return;
        }

        // 充值钱
        UITable moneyTable = CoreUtility.findGameObjectComponent<UITable>(obj, "MoneyTable");
        // Each value from UintToNumList becomes one digit sprite, named by appending the value to
        // the prefix; 5 gives number_honor_05. The table is repositioned after the loop to lay the
        // digits out.
        List<uint> nums = ColorStringUtil.UintToNumList(stone.Price);
        foreach (uint item in nums)
        {
            int numIndex = (int)item;
            GameObject goGrid = NGUITools.AddChild(moneyTable.gameObject, m_YuanGridObj);
            goGrid.SetActive(true);

            UISprite yuanNum = goGrid.GetComponent<UISprite>();
            yuanNum.spriteName = "number_honor_0" + numIndex.ToString();
            yuanNum.depth = 10;
            // MakePixelPerfect resizes the sprite to its atlas size, so digits of different widths
            // keep their proportions.
            yuanNum.MakePixelPerfect();
        }

        moneyTable.Reposition();

        // 奖励
        List<AwardItem> awardItems = stone.ActivityItems;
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
            uiItemGrid.ClickCallBack = UIItemGrid.ItemGridClickCallback_ShowTempTips;
            uiItemGrid.gameObject.SetActive(true);
            uiItemGrid.SetGridItem(cid);
        }

        // 失效的grid
        for (int i = awardItems.Count, icnt = MaxAwardItemNum; i < icnt; i++)
        {
            // Hides slots past the award count; with four or more awards nothing is hidden.
            GameObject itemObj = CoreUtility.findGameObject(obj, "Item_" + i);

            itemObj.SetActive(false); // 隐藏
        }
    }

    public void OnOnceChargeInfo(FirstChargeFlagCommand cmd)
    {
        // Includes inactive grids so that every tier is restyled.
        NGUIX_UIUserData[] gridDataArray = m_ChargeParentObj.GetComponentsInChildren<NGUIX_UIUserData>(true);
        for (int i = 0, icnt = gridDataArray.Length; i < icnt; i++)
        {
            UISprite stateSprite = CoreUtility.findGameObjectComponent<UISprite>(gridDataArray[i].gameObject, "GetButton");
            BoxCollider box = CoreUtility.findGameObjectComponent<BoxCollider>(gridDataArray[i].gameObject, "GetButton");
            // For a stone with Id 3 this tests mask 4 in first_charge_double_item_flag, then the
            // same bit in the claimed flag.
            bool done = 0 != (cmd.first_charge_double_item_flag & (1 << (gridDataArray[i].IntValue - 1)));
            if (done)
            { // 达成
                bool isReceive = 0 != (cmd.first_charge_double_item_got_flag & (1 << (gridDataArray[i].IntValue - 1)));
                if (!isReceive)
                { // 未领取
                    // The digit after Grid_ encodes the state (0 claimable, 2 claimed, 1 not
                    // reached); the reposition after the loop lays the table out again with these
                    // names.
                    gridDataArray[i].gameObject.name = "Grid_0_" + gridDataArray[i].IntValue;

                    stateSprite.spriteName = "button_huge_02";
                    // Only a reached, unclaimed tier gets an enabled collider, so only it accepts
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

    public static bool HaveRedFlag(FirstChargeFlagCommand cmd)
    {
        // 该活动是否开启
        ActivityConfig ac = RCD.ActivityConfig(2u);
        // A closed or missing config means no red flag.
        if (null == ac || !ActivityPanel.CheckActivityConfig(ac))
        { // 不开启
            return false;
        }

        // 获取档次
        List<uint> doublePayMonys = new List<uint>();
        // Rebuilds the same price set as InitGrids, so the check covers the same listed prices.
        string[] pos0s = ac.Param1.Split(';');
        for (int i = 0, icnt = pos0s.Length; i < icnt; i++)
        {
            uint[] pos1s = CoreStringTools.StringToUInts(pos0s[i], '=');
            if (pos1s.Length >= 2 && !doublePayMonys.Contains(pos1s[0]))
            {
                doublePayMonys.Add(pos1s[0]);
            }
        }

        // 档次对应的bit
        List<BuyStarStone> stones = RCD.BuyStarStoneList((int)(Recharge_Activity.First_Pay_2));
        int index = 0;
        foreach (var item in doublePayMonys)
        {
            index = 0;
            // The bit tested is the matching stone's Id minus one, as in OnOnceChargeInfo. For
            // example, a matching stone with Id 1 tests mask 1. Prices not found give -1 and
            // are skipped.
            index = stones.FindIndex((stone) => { return stone.Price == item; });

            // Only the first stone with each price is tested, since FindIndex stops at the first
            // match.
            if (index >= 0 && 0 != (cmd.first_charge_double_item_flag & (1 << ((int)stones[index].Id - 1))) &&
                (0 == (cmd.first_charge_double_item_got_flag & (1 << ((int)stones[index].Id - 1)))))
            { // 存在可提取的奖励
                return true;
            }
        }

        // False when no listed price has a reached, unclaimed bit, which includes an empty price
        // set.
        return false;
    }

    #endregion

    #region custom event response

    void OnOnceAwardButtonClick(GameObject obj)
    {
        // Finds the grid's tag above the clicked button and sends the stone Id as req.id.
        NGUIX_UIUserData ud = obj.GetComponentInParent<NGUIX_UIUserData>();
        GetFirstChargeDoubleItem req = new GetFirstChargeDoubleItem();
        req.id = (uint)ud.IntValue;
        Network.Message.SendCommand(ClientCmdFirstNumber.CHARGE_CLIENTCMD, charge_command.GET_FIRST_CHARGE_DOUBLE_ITEM_C, req);
    }

    #endregion
}
