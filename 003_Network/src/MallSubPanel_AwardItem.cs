/*
 * Drives two reward-tier carousels in the mall, one for cumulative spending (the AwardSale root,
 * thresholds from StarNum) and one for cumulative recharge (the AwardRecharge root, thresholds
 * from Rmb). Awake builds one cloned grid per configured tier and registers the server handlers.
 * Each sum reply marks which tiers are already claimed and then auto-centers a tier. Centering,
 * whether automatic or by scrolling, runs RefreshCenter, which fills one status block and up to
 * four reward slots shared by the whole carousel. Claim requests go out for the centered tier, and
 * the claim reply marks it claimed, re-centers, and asks MallNewPanel for fresh sums.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MallSubPanel_AwardItem : SubPanelBase
{
    /// <summary>
    /// Root of the spending carousel; its Awarded, CanAward and CanNotAward objects and its Item_0
    /// to Item_3 slots describe whichever tier is currently centered.
    /// </summary>
    GameObject AwardSale;
    UITable SumConsumeLayoutTable;
    GameObject templateSumConsumeGrid;

    /// <summary>
    /// Maps tier id to the user data on that tier's grid: IntValue holds the id, BoolValue is true
    /// for recharge tiers, and a nonzero LongValue means the tier is already claimed.
    /// </summary>
    Dictionary<ushort, NGUIX_UIUserData> UISumConsumeList = new Dictionary<ushort, NGUIX_UIUserData>();

    GameObject AwardRecharge;
    UITable SumRechargeLayoutTable;
    GameObject templateSumRechargeGrid;

    Dictionary<ushort, NGUIX_UIUserData> UISumRechargeList = new Dictionary<ushort, NGUIX_UIUserData>();

    /// <summary>
    /// Instance ids of temporary items made for the reward slots, kept so RemoveTempWatchItem can
    /// release them when the panel is disabled.
    /// </summary>
    List<uint> m_TempWatchItems = new List<uint>();

    public override void Awake()
    {
        base.Awake();
        Network.Message.RegisterCommandHandler(RetChargeInfoMsg, ClientCmdFirstNumber.MALL_CLIENTCMD, mall_command.RESPOND_SUM_RECHARGE_CLIENTCMD_S);
        Network.Message.RegisterCommandHandler(RetConsumeInfoMsg, ClientCmdFirstNumber.MALL_CLIENTCMD, mall_command.RESPOND_SUM_CONSUME_CLIENTCMD_S);
        Network.Message.RegisterCommandHandler(RetGiftGetResultMsg, ClientCmdFirstNumber.MALL_CLIENTCMD, mall_command.REFRESH_SUM_CLIENTCMD_S);

        AwardSale = CoreUtility.findGameObject(this.gameObject, "AwardSale");
        SumConsumeLayoutTable = CoreUtility.findGameObjectComponentX<UITable>(AwardSale, "ClipPanel1.LayoutTable");
        // onCenter fires when the scroll view snaps a child to the center, so manual scrolling
        // refreshes the status block and reward slots.
        SumConsumeLayoutTable.GetComponent<UICenterOnChild>().onCenter += CenterOnSumConsume;
        templateSumConsumeGrid = CoreUtility.findGameObjectX(AwardSale, "ClipPanel1.templateSumGrid");
        // The template is only a clone source; each clone is activated in InitSumLayoutTable.
        templateSumConsumeGrid.SetActive(false);

        AwardRecharge = CoreUtility.findGameObject(this.gameObject, "AwardRecharge");
        SumRechargeLayoutTable = CoreUtility.findGameObjectComponentX<UITable>(AwardRecharge, "ClipPanel1.LayoutTable");
        SumRechargeLayoutTable.GetComponent<UICenterOnChild>().onCenter += CenterOnSumRecharge;
        templateSumRechargeGrid = CoreUtility.findGameObjectX(AwardRecharge, "ClipPanel1.templateSumGrid");
        templateSumRechargeGrid.SetActive(false);

        //预置面板里的头像
        UIItemGridAgent[] root = gameObject.GetComponentsInChildren<UIItemGridAgent>(true);
        foreach (UIItemGridAgent i in root)
        {
            // Gives each UIItemGridAgent under the panel a single UIItemGrid copied from it, which
            // shows a temporary tip when clicked.
            UIItemGrid hi = CoreUtility.AttachUniqueComponent<UIItemGrid>(i.gameObject);
            hi.CopyFromAgent();
            hi.ClickCallBack = UIItemGrid.ItemGridClickCallback_ShowTempTips;
        }
        // Must run after both tables and templates are found above, because it clones into them.
        InitLayoutTable();
    }

    void InitLayoutTable()
    {
        // Maps tier id to its threshold. Rows with id 0 are skipped because RefreshCenter and the
        // claim methods treat IntValue 0 as no tier.
        Dictionary<ushort, uint> SumConsume_id_StarNum = new Dictionary<ushort, uint>();
        foreach (var i in RCD.m_SumConsume.Values)
        {
            if (i.id != 0)
            {
                SumConsume_id_StarNum[i.id] = i.StarNum;
            }
        }
        InitSumLayoutTable(SumConsumeLayoutTable, templateSumConsumeGrid, UISumConsumeList, SumConsume_id_StarNum, false);

        // The map reuses the StarNum name, but for recharge tiers it holds Rmb.
        Dictionary<ushort, uint> SumRecharge_id_StarNum = new Dictionary<ushort, uint>();
        foreach (var i in RCD.m_SumRecharge.Values)
        {
            if (i.id != 0)
            {
                SumRecharge_id_StarNum[i.id] = i.Rmb;
            }
        }
        InitSumLayoutTable(SumRechargeLayoutTable, templateSumRechargeGrid, UISumRechargeList, SumRecharge_id_StarNum, true);
    }

    public override void OnEnable()
    {
        base.OnEnable();
    }

    public override void OnDisable()
    {
        base.OnDisable();
        // Clearing the last spending selection means the next centering of any spending tier, even
        // the same one, passes the check in CenterOnSumConsume and refreshes again.
        LastSelSumConsume = 0;
        RemoveTempWatchItem();
    }

    /// <summary>
    /// Rebuilds one carousel. It clears the id map and the old grids, clones the template once per
    /// entry in dictionary enumeration order, tags each clone with its id and kind, and writes the
    /// threshold into its Cost label. It then repositions the outer table and resets the parent
    /// scroll view.
    /// </summary>
    void InitSumLayoutTable(UITable layoutTable, 
        GameObject tmpGrid, 
        Dictionary<ushort, NGUIX_UIUserData> UIlist, 
        Dictionary<ushort, uint> id_cost,
        bool isRecharge)
    {
        UIlist.Clear();
        // The children are destroyed immediately so that the Reposition calls below do not lay out
        // the old grids alongside the new ones.
        CoreUtility.DestroyAllChildrenImmediate(layoutTable.gameObject); ;
        foreach (var item in id_cost)
        {
            GameObject grid = NGUITools.AddChild(layoutTable.gameObject, tmpGrid);
            grid.SetActive(true);
            NGUIX_UIUserData userData = CoreUtility.AttachUniqueComponent<NGUIX_UIUserData>(grid);
            userData.IntValue = item.Key;
            userData.BoolValue = isRecharge;
            UIlist[item.Key] = userData;
            CoreUtility.findGameObjectComponent<UILabel>(grid, "Cost").text = item.Value.ToString();
            // Each grid's inner Table is laid out before the outer table, so the outer layout sees
            // final grid sizes.
            CoreUtility.findGameObjectComponent<UITable>(grid, "Table").Reposition();
        }
        layoutTable.Reposition();
        layoutTable.GetComponentInParent<UIScrollView>().ResetPosition();
    }

    /// <summary>
    /// Applies claimed flags from the server. Every tier is first reset to unclaimed, then array
    /// position i sets the tier whose id is i+1. For example, awarded {1,0,1} marks ids 1 and 3 as
    /// claimed and leaves id 2 unclaimed. Positions with no matching grid are ignored, and a null
    /// array leaves every tier unclaimed.
    /// </summary>
    void OnMessageReturn(Dictionary<ushort, NGUIX_UIUserData> uiList, uint cost, uint[] awarded)
    {
        foreach (var item in uiList.Values)
        {
            item.LongValue = 0;
        }
        if (awarded != null)
        {
            for (int i = 0; i < awarded.Length; i++)
            {
                NGUIX_UIUserData userData = null;
                uiList.TryGetValue((ushort)(i + 1), out userData);
                if (userData)
                {
                    userData.LongValue = awarded[i];
                }
            }
        }
    }

    /// <summary>
    /// Puts the reward string for the player's role into items and returns whether the cumulative
    /// total reaches the tier's threshold. It returns false with an empty string when the player
    /// component or the tier row is missing. Roles other than Warrior and Rabbi get an empty
    /// string.
    /// </summary>
    bool CheckCenterItem(ushort id, out string items,bool isRecharge)
    {
        items = "";
        MainPlayerBaseComponent mpc = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
        if (null == mpc)
        {
            return false;
        }
        Role roleType = mpc.GetValueT<Role>("Role", Role.Role_Num);
        bool canGet = false;
        if (isRecharge)
        {
            SumRecharge sumRechargeItem = RCD.SumRecharge(id);
            if (sumRechargeItem == null)
            {
                return false;
            }
            switch (roleType)
            {
                case Role.Role_Warrior:
                    items = sumRechargeItem.ItemListWarrior;
                    break;
                case Role.Role_Rabbi:
                    items = sumRechargeItem.ItemListRabbi;
                    break;
            }
            // For example, with SumRechargeVal 500 and Rmb 300 the result is true. A total exactly
            // equal to the threshold also counts as reached.
            canGet = MallNewPanel.Me.SumRechargeVal >= sumRechargeItem.Rmb;
        }
        else
        {
            SumConsume sumConsumeItem = RCD.SumConsume(id);
            if (sumConsumeItem == null)
            {
                return false;
            }
            switch (roleType)
            {
                case Role.Role_Warrior:
                    items = sumConsumeItem.ItemListWarrior;
                    break;
                case Role.Role_Rabbi:
                    items = sumConsumeItem.ItemListRabbi;
                    break;
            }
            canGet = MallNewPanel.Me.SumConsumeVal >= sumConsumeItem.StarNum;
        }
        
        return canGet;
    }

    void RemoveTempWatchItem()
    {
        for (int i = 0, imax = m_TempWatchItems.Count; i < imax; i++)
        {
            TSingleton<ItemManager>.Me.RemoveTempItem(m_TempWatchItems[i]);
        }
        m_TempWatchItems.Clear();
    }

    /// <summary>
    /// Redraws the shared status block and reward slots for one tier and records it as the last
    /// selection. Ids of 0 or null data are ignored.
    /// </summary>
    void RefreshCenter(NGUIX_UIUserData userData)
    {
        if (null == userData || userData.IntValue == 0)
        {
            return;
        }
        string items = "";
        bool canGet = CheckCenterItem((ushort)userData.IntValue, out items, userData.BoolValue);
        GameObject itemRoot = (userData.BoolValue == true ? AwardRecharge : AwardSale);
        // A reached tier shows Awarded if it is claimed and CanAward if not. An unreached tier
        // shows only CanNotAward, whatever its claimed flag.
        if (canGet)
        {
            CoreUtility.findGameObject(itemRoot, "Awarded").SetActive(0 != userData.LongValue);
            CoreUtility.findGameObject(itemRoot, "CanAward").SetActive(0 == userData.LongValue);
            CoreUtility.findGameObject(itemRoot, "CanNotAward").SetActive(false);
        }
        else
        {
            CoreUtility.findGameObject(itemRoot, "Awarded").SetActive(false);
            CoreUtility.findGameObject(itemRoot, "CanAward").SetActive(false);
            CoreUtility.findGameObject(itemRoot, "CanNotAward").SetActive(true);
        }
        // The reward string is read as entries like "id=num" separated by ';'. At most four slots
        // are filled. Entries that do not split into exactly two numbers, and items that fail to
        // create, do not use up a slot. For example, "101=2;bad;205=1" fills Item_0 and Item_1.
        string[] itemArr = items.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
        int index = 0;
        for (int i = 0; i < itemArr.Length; i++)
        {
            if (index >= 4)
            {
                break;
            }
            uint[] id_num = CoreStringTools.StringToUInts(itemArr[i], '=');
            if (2 == id_num.Length)
            {
                UIItemGrid itemGrid = CoreUtility.findGameObjectComponentX<UIItemGrid>(itemRoot, "Item_" + index.ToString());
                if (itemGrid)
                {
                    ClientItemData item = TSingleton<ItemManager>.Me.AddTempItemByBaseId1(id_num[0]);
                    if (item != null)
                    {
                        ++index;
                        // Overrides the stack count on the temporary item so the slot shows the
                        // reward quantity.
                        item.ServerData.item_base.num = id_num[1];
                        itemGrid.gameObject.SetActive(true);
                        itemGrid.SetGridItem(item);
                        m_TempWatchItems.Add(item.ItemThisID);
                    }
                }
            }
        }
        // Hides the unused slots from index up to Item_3, so rewards from a previously centered
        // tier do not remain.
        for (int i = index; i < 4; i++)
        {
            UIItemGrid emptyGrid = CoreUtility.findGameObjectComponentX<UIItemGrid>(itemRoot, "Item_" + i.ToString());
            if (emptyGrid)
            {
                emptyGrid.gameObject.SetActive(false);
            }
        }
        // The stored id lets the onCenter handlers skip a refresh when the same tier is centered
        // again.
        if (userData.BoolValue)
        {
            LastSelSumRecharge = (ushort)userData.IntValue;
        }
        else
        {
            LastSelSumConsume = (ushort)userData.IntValue;
        }
    }

    /// <summary>
    /// Picks the recharge tier to center. It walks the config in enumeration order and keeps the
    /// last tier whose Rmb the total reaches, stopping at the first one it does not. This assumes
    /// ascending thresholds. For example, with thresholds 100, 300 and 600 and a total of 350, it
    /// picks the 300 tier. If no tier is reached, it falls back to the first entry.
    /// </summary>
    void AutoCenterRecharge()
    {
        ushort toCenterId = 0;
        uint curSumRecharge = MallNewPanel.Me.SumRechargeVal;
        foreach (SumRecharge sr in RCD.m_SumRecharge.Values)
        {
            if (curSumRecharge < sr.Rmb)
            {
                break;
            }
            toCenterId = sr.id;
        }
        if (toCenterId == 0)
        {
            foreach (SumRecharge sr in RCD.m_SumRecharge.Values)
            {
                toCenterId = sr.id;
                break;
            }
        }
        NGUIX_UIUserData to = null;
        UISumRechargeList.TryGetValue(toCenterId, out to);
        if (null == to)
        {
            return;
        }
        int maxIndex = to.IntValue;
        // If the chosen tier is already claimed, it switches to an unclaimed tier with a lower id,
        // the last one met in enumeration order. If there is none, it keeps the chosen tier.
        if (0 != to.LongValue)
        {
            foreach (var item in UISumRechargeList.Values)
            {
                if (item.IntValue < maxIndex && 0 == item.LongValue)
                {
                    to = item;
                }
            }
        }
        SumRechargeLayoutTable.GetComponent<UICenterOnChild>().CenterOn(to.transform);
        // RefreshCenter is called directly so the display and LastSelSumRecharge update right
        // away, without waiting for the onCenter callback.
        RefreshCenter(to);
    }

    /// <summary>
    /// Same selection as AutoCenterRecharge, but for spending tiers, compared against StarNum and
    /// SumConsumeVal.
    /// </summary>
    void AutoCenterConsume()
    {
        ushort toCenterId = 0;
        uint curSumConsume = MallNewPanel.Me.SumConsumeVal;
        foreach (SumConsume sr in RCD.m_SumConsume.Values)
        {
            if (curSumConsume < sr.StarNum)
            {
                break;
            }
            toCenterId = sr.id;
        }
        if (toCenterId == 0)
        {
            foreach (SumConsume sr in RCD.m_SumConsume.Values)
            {
                toCenterId = sr.id;
                break;
            }
        }
        NGUIX_UIUserData to = null;
        UISumConsumeList.TryGetValue(toCenterId, out to);
        if (null == to)
        {
            return;
        }
        int maxIndex = to.IntValue;
        if (0 != to.LongValue)
        {
            foreach (var item in UISumConsumeList.Values)
            {
                if (item.IntValue < maxIndex && 0 == item.LongValue)
                {
                    to = item;
                }
            }
        }
        SumConsumeLayoutTable.GetComponent<UICenterOnChild>().CenterOn(to.transform);
        RefreshCenter(to);
    }

    void RetChargeInfoMsg(Network.Message msg)
    {
        // Replies that arrive while the panel is inactive are dropped, so no claimed flags change
        // until a later reply comes in.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        RespondSumRechargeClientCmd cmd = new RespondSumRechargeClientCmd();
        msg.ReadClass(cmd);
        OnMessageReturn(UISumRechargeList, cmd.rmb, cmd.data);
        AutoCenterRecharge();
    }
    /// <summary>
    /// Id of the recharge tier last shown by RefreshCenter; 0 means none has been shown yet.
    /// </summary>
    ushort LastSelSumRecharge = 0;
    /// <summary>
    /// onCenter callback for the recharge carousel. It refreshes only when the centered grid
    /// carries user data and its id differs from the last one shown.
    /// </summary>
    void CenterOnSumRecharge(GameObject obj)
    {
        if (null == obj)
        {
            return;
        }
        NGUIX_UIUserData user = obj.GetComponent<NGUIX_UIUserData>();
        if (null == user)
        {
            return;
        }
        if (user.IntValue == LastSelSumRecharge)
        {
            return;
        }
        RefreshCenter(user);
    }

    /// <summary>
    /// Centers the recharge grid whose id is one less than the centered one. If there is no such
    /// grid, for example at the first tier, it does nothing.
    /// </summary>
    void OnPreSumRecharge()
    {
        UICenterOnChild co = SumRechargeLayoutTable.GetComponent<UICenterOnChild>();
        if (null != co)
        {
            NGUIX_UIUserData centeredUD = co.centeredObject.GetComponent<NGUIX_UIUserData>();
            if (null == centeredUD)
            {
                return;
            }
            int preIndex = centeredUD.IntValue - 1;
            NGUIX_UIUserData[] items = SumRechargeLayoutTable.GetComponentsInChildren<NGUIX_UIUserData>();
            for (int i = 0, imax = items.Length; i < imax; i++)
            {
                if (items[i].IntValue == preIndex)
                {
                    co.CenterOn(items[i].gameObject.transform);
                }
            }
        }
    }

    /// <summary>
    /// Centers the recharge grid whose id is one more than the centered one, and does nothing past
    /// the last tier.
    /// </summary>
    void OnNextSumRecharge()
    {
        UICenterOnChild co = SumRechargeLayoutTable.GetComponent<UICenterOnChild>();
        if (null != co)
        {
            NGUIX_UIUserData centeredUD = co.centeredObject.GetComponent<NGUIX_UIUserData>();
            if (null == centeredUD)
            {
                return;
            }
            int nextIndex = centeredUD.IntValue + 1;
            NGUIX_UIUserData[] items = SumRechargeLayoutTable.GetComponentsInChildren<NGUIX_UIUserData>();
            for (int i = 0, imax = items.Length; i < imax; i++)
            {
                if (items[i].IntValue == nextIndex)
                {
                    co.CenterOn(items[i].gameObject.transform);
                }
            }
        }
    }

    /// <summary>
    /// Sends a claim request for the centered recharge tier. The result comes back through
    /// RetGiftGetResultMsg.
    /// </summary>
    private void GetChargeGift()
    {
        GameObject obj = SumRechargeLayoutTable.GetComponent<UICenterOnChild>().centeredObject;
        if (null == obj)
        {
            return;
        }
        NGUIX_UIUserData data = obj.GetComponent<NGUIX_UIUserData>();
        if (null == data || data.IntValue == 0)
        {
            return;
        }
        AwardSumRechargeGiftClientCmd cmd = new AwardSumRechargeGiftClientCmd();
        cmd.id = (uint)data.IntValue;
        Network.Message.SendCommand(ClientCmdFirstNumber.MALL_CLIENTCMD, mall_command.AWARD_SUM_RECHARGE_GIFT_CLIENTCMD_C, cmd);
    }

    /// <summary>
    /// Handles a claim result. Flag 1 marks a recharge tier as claimed and flag 2 a spending tier.
    /// Each path flips that carousel's status objects and re-centers, which may move to a lower
    /// unclaimed tier.
    /// </summary>
    void RetGiftGetResultMsg(Network.Message msg)
    {
        RefreshSumClientCmd cmd = new RefreshSumClientCmd();
        msg.ReadStruct(ref cmd);
        if (1 == cmd.flag)
        {
            NGUIX_UIUserData data = null;
            UISumRechargeList.TryGetValue((ushort)cmd.id, out data);
            data.LongValue = 1;
            CoreUtility.findGameObject(AwardRecharge, "CanAward").SetActive(false);
            CoreUtility.findGameObject(AwardRecharge, "Awarded").SetActive(true);
            AutoCenterRecharge();
        }
        else if (2 == cmd.flag)
        {
            NGUIX_UIUserData data = null;
            UISumConsumeList.TryGetValue((ushort)cmd.id, out data);
            data.LongValue = 1;
            CoreUtility.findGameObject(AwardSale, "CanAward").SetActive(false);
            CoreUtility.findGameObject(AwardSale, "Awarded").SetActive(true);
            AutoCenterConsume();
        }
        // Runs for every flag value. The fresh sums come back through RetChargeInfoMsg and
        // RetConsumeInfoMsg, which rewrite every claimed flag.
        MallNewPanel.Me.RequestSumInfo();
    }

    /// <summary>
    /// Id of the spending tier last shown by RefreshCenter; it is reset to 0 in OnDisable.
    /// </summary>
    ushort LastSelSumConsume = 0;
    /// <summary>
    /// onCenter callback for the spending carousel; it refreshes only when the centered tier's id
    /// differs from LastSelSumConsume.
    /// </summary>
    void CenterOnSumConsume(GameObject obj)
    {
        if (null == obj)
        {
            return;
        }
        NGUIX_UIUserData user = obj.GetComponent<NGUIX_UIUserData>();
        if (null == user)
        {
            return;
        }
        if (user.IntValue == LastSelSumConsume)
        {
            return;
        }
        RefreshCenter(user);
    }

    /// <summary>
    /// Centers the spending grid whose id is one less than the centered grid's id, if such a grid
    /// exists.
    /// </summary>
    void OnPreSumConsume()
    {
        UICenterOnChild co = SumConsumeLayoutTable.GetComponent<UICenterOnChild>();
        if (null != co)
        {
            NGUIX_UIUserData centeredUD = co.centeredObject.GetComponent<NGUIX_UIUserData>();
            if (null == centeredUD)
            {
                return;
            }
            int preIndex = centeredUD.IntValue - 1;
            NGUIX_UIUserData[] items = SumConsumeLayoutTable.GetComponentsInChildren<NGUIX_UIUserData>();
            for (int i = 0, imax = items.Length; i < imax; i++)
            {
                if (items[i].IntValue == preIndex)
                {
                    co.CenterOn(items[i].gameObject.transform);
                }
            }
        }
    }

    /// <summary>
    /// Centers the spending grid whose id is one more than the centered grid's id, if such a grid
    /// exists.
    /// </summary>
    void OnNextSumConsume()
    {
        UICenterOnChild co = SumConsumeLayoutTable.GetComponent<UICenterOnChild>();
        if (null != co)
        {
            NGUIX_UIUserData centeredUD = co.centeredObject.GetComponent<NGUIX_UIUserData>();
            if (null == centeredUD)
            {
                return;
            }
            int nextIndex = centeredUD.IntValue + 1;
            NGUIX_UIUserData[] items = SumConsumeLayoutTable.GetComponentsInChildren<NGUIX_UIUserData>();
            for (int i = 0, imax = items.Length; i < imax; i++)
            {
                if (items[i].IntValue == nextIndex)
                {
                    co.CenterOn(items[i].gameObject.transform);
                }
            }
        }
    }

    /// <summary>
    /// Spending counterpart of RetChargeInfoMsg. It applies claimed flags, then auto-centers, and
    /// ignores the reply while the panel is inactive.
    /// </summary>
    void RetConsumeInfoMsg(Network.Message msg)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        RespondSumConsumeClientCmd cmd = new RespondSumConsumeClientCmd();
        msg.ReadClass(cmd);
        OnMessageReturn(UISumConsumeList, cmd.starnum, cmd.data);
        AutoCenterConsume();
    }

    /// <summary>
    /// Sends a claim request for the centered spending tier. The result is handled in
    /// RetGiftGetResultMsg under flag 2.
    /// </summary>
    void GetConsumeGift()
    {
        GameObject obj = SumConsumeLayoutTable.GetComponent<UICenterOnChild>().centeredObject;
        if (null == obj)
        {
            return;
        }
        NGUIX_UIUserData data = obj.GetComponent<NGUIX_UIUserData>();
        if (null == data || data.IntValue == 0)
        {
            return;
        }
        AwardSumConsumeGiftClientCmd cmd = new AwardSumConsumeGiftClientCmd();
        cmd.id = (uint)data.IntValue;
        Network.Message.SendCommand(ClientCmdFirstNumber.MALL_CLIENTCMD, mall_command.AWARD_SUM_CONSUME_GIFT_CLIENTCMD_C, cmd);
    }
}
