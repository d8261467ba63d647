/*
 * Shows the bid details for one guild-battle castle and lets the player set and submit a bid. A
 * castle sync reply fills m_CastleInfo with one entry per castle id. ShowThisCastleBidInfo then
 * picks an entry as m_CurClickedInfo, works out the minimum and starting bid, and redraws the
 * panel. Holding the Add or Minus button starts a repeating timer that moves m_CurBidMoney in
 * steps of 10, kept between m_MinBidMoney and the guild's money. OnStartBid checks the amount and
 * sends it, and OnResultBidCastleClient stores the server's updated entry. OnDisable stops the
 * timers, frees the temporary award items and removes the button handlers.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GuildBattleSubPanel_Bid : SubPanelBase
{
    /// <summary>
    /// Bid info cached by castle id. The sync reply seeds it and replaces its entries, a bid result
    /// replaces one entry, and OnPanelDisable empties it.
    /// </summary>
    private Dictionary<uint, GUILDPVP_BID_INFO> m_CastleInfo = new Dictionary<uint, GUILDPVP_BID_INFO>();

    /// <summary>
    /// The castle currently shown. Whenever the matching dictionary entry is replaced, this is
    /// swapped to the same new object so that a redraw shows fresh data.
    /// </summary>
    private GUILDPVP_BID_INFO m_CurClickedInfo;

    private uint m_CurBidMoney;                          //显示在界面上出价数量

    /// <summary>
    /// Ids of temporary items made only to draw the award grids. They are removed through
    /// ItemManager before the list is cleared, so none outlive the panel or a castle switch.
    /// </summary>
    private List<uint> m_TempItemThisIds = new List<uint>();

    /// <summary>
    /// Number of award slots, Award_0 to Award_3; slots with no award are hidden.
    /// </summary>
    private uint MaxShowItemNum = 4;

    private const uint MoneyMinusStep = 10;
    private const uint MoneyAddStep = 10;
    /// <summary>
    /// Bid floor taken from the castle type's config LowBid, or 0 when there is no config.
    /// </summary>
    private uint m_MinBidMoney;

    /// <summary>
    /// Number of star objects, Star_0 to Star_2.
    /// </summary>
    public const uint MaxCastleStarNum = 3;

    //出价面板
    private GameObject m_PriceSelectObj;

    public override void Awake()
    {
        base.Awake();
        // Container of the price widgets used below: MyPrice, CurPrice, BidButton and BidLastTime.
        m_PriceSelectObj = CoreUtility.findGameObjectX(this.gameObject, "BidBg");
    }

    public override void OnPanelDisable()
    {
        // Emptying the cache makes the next sync rebuild every entry from scratch.
        m_CastleInfo.Clear();
        base.OnPanelDisable();
    }

    //申请所有城堡竞价帮会返回
    public void OnRequestSyncCastleBidInfoClient(ResultSyncCastleBidInfoClientCmd cmd)
    {
        var guildPvp = RCD.GuildPvp();
        if (guildPvp == null)
        {
            return;
        }
        // Seeds an entry with its castle_id for every known castle, so castles with no bid yet can
        // still be selected and drawn.
        var castleIds = guildPvp.CastleIds;
        for (int i = 0, imax = castleIds.Count; i < imax; ++i)
        {
            if (!m_CastleInfo.ContainsKey(castleIds[i]))
            {
                m_CastleInfo.Add(castleIds[i], new GUILDPVP_BID_INFO());
            }
            m_CastleInfo[castleIds[i]].castle_id = castleIds[i];
        }
        // Only castle ids already seeded are replaced; bid info for unknown ids is ignored. The
        // loop runs over bid_info.Length once num is positive.
        if (cmd.num > 0)
        {
            for (int i = 0, imax = cmd.bid_info.Length; i < imax; ++i)
            {
                if (m_CastleInfo.ContainsKey(cmd.bid_info[i].castle_id))
                {
                    m_CastleInfo[cmd.bid_info[i].castle_id] = cmd.bid_info[i];
                    // Keeps the selection pointing at the new object, not the stale one.
                    if (m_CurClickedInfo != null && m_CurClickedInfo.castle_id == cmd.bid_info[i].castle_id)
                    {
                        m_CurClickedInfo = cmd.bid_info[i];
                    }
                }
            }
        }
        // Redraws only while the panel is visible; otherwise the cache alone is updated.
        if (this.gameObject.activeInHierarchy)
        {
            ResetBidPanelData();
        }
    }

    //选择城堡后得到出价信息
    public void ShowThisCastleBidInfo(uint id)
    {
        if (m_CastleInfo.ContainsKey(id))
        {
            m_CurClickedInfo = m_CastleInfo[id];
        }
        this.gameObject.SetActive(true);

        var guildPvp = RCD.GuildPvp();
        GuildPvpConfig guildPvpConfig = RCD.GuildPvpConfig(guildPvp.GetCastleType(m_CurClickedInfo.castle_id));
        if (guildPvpConfig != null)
        {
            m_MinBidMoney = guildPvpConfig.LowBid;
        }
        else
        {
            m_MinBidMoney = 0;
        }
        // Starting amount is min(max(floor, current highest bid), guild money). Example: LowBid
        // 100, MaxBidPrice 250 and money 200 give max 250, then min 200.
        m_CurBidMoney = Math.Min(Math.Max(m_MinBidMoney, m_CurClickedInfo.MaxBidPrice), TSingleton<GuildManager>.Me.m_MyGuildInfo.money);
        ResetBidPanelData();
        // Hooks the +/- buttons; that method adds them only for members who pass the sub-leader
        // power check.
        this._RegiestPressCallBack(true);
    }

    public override void OnDisable()
    {
        // Stops the countdown and frees the award items created for display.
        UtilGlobalTimer._RemoveTimer(OnTimer30Second);
        for (int i = 0, imax = m_TempItemThisIds.Count; i < imax; ++i)
        {
            TSingleton<ItemManager>.Me.RemoveTempItem(m_TempItemThisIds[i]);
        }
        m_TempItemThisIds.Clear();
        this._RegiestPressCallBack(false);
        base.OnDisable();
    }

    public void CloseBidPanel()
    {
        // Handlers are removed before hiding. OnDisable removes them again, but removing a handler
        // that is not attached leaves the delegate unchanged.
        this._RegiestPressCallBack(false);
        this.gameObject.SetActive(false);
    }

    //重置竞价面板
    private void ResetBidPanelData()
    {
        if (m_CurClickedInfo == null)
        {
            return;
        }

        var guildPvp = RCD.GuildPvp();

        //城堡类型
        GameObject houseBg = CoreUtility.findGameObject(this.gameObject, "HouseBg");
        // Castle name key is built from the castle id.
        string castleName = Localization.Get("GuildBattle_House_" + m_CurClickedInfo.castle_id.ToString());
        UIControlUtil.SetLabelText(houseBg, "Type", castleName);

        //城堡星级
        if (guildPvp != null)
        {
            // Castle type is used as the star count: stars with an index below it are shown.
            // Example: type 2 shows Star_0 and Star_1 and hides Star_2.
            uint starNum = guildPvp.GetCastleType(m_CurClickedInfo.castle_id);
            for (int i = 0; i < MaxCastleStarNum; ++i)
            {
                GameObject star = CoreUtility.findGameObject(houseBg, "Star_" + i.ToString());
                if (null != star)
                {
                    star.SetActive(i < starNum);
                }
            }
        }

        //开战时间
        System.DateTime dt1 = GuildBattlePanel.Me.NextGuildBattleTime;
        System.DateTime dtNow = TSingleton<Network.MsgDataHolder.TimeMsg>.Me.GetServerTime();
        // Sunday is 0 in DayOfWeek and is mapped to 7, so the day keys run 1 to 7 from Monday to
        // Sunday.
        uint dayOfWeek1 = (uint)dt1.DayOfWeek;     //周日===0
        if (dayOfWeek1 == 0)
        {
            dayOfWeek1 = 7;
        }

        castleName = Localization.Get("GuildBattle_LastTime2");
        castleName = string.Format(castleName,
            Localization.Get("DragonTwoer_" + dayOfWeek1.ToString()), dt1.Hour, dt1.Minute);
        UIControlUtil.SetLabelText(houseBg, "StartTime", castleName);

        bool bOnGuildBattleDay = GuildBattlePanel.Me.IsGuildBattleDay;

        //帮会信息
        GameObject guildInfo = CoreUtility.findGameObject(this.gameObject, "GuildInfo_1");
        GameObject noGuildObj = CoreUtility.findGameObject(guildInfo, "GuildInfoNo");
        GameObject haveObj = CoreUtility.findGameObject(guildInfo, "Have");
        // A zero guild id marks the first slot as empty, so the placeholder is shown instead of
        // the guild details.
        if (m_CurClickedInfo.guild_id[0] == 0)
        {
            haveObj.SetActive(false);
            noGuildObj.SetActive(true);
        }
        else
        {
            haveObj.SetActive(true);
            noGuildObj.SetActive(false);
            UIControlUtil.SetLabelText(guildInfo, "Name", m_CurClickedInfo.guild_name_str1);
            UIControlUtil.SetLabelText(guildInfo, "Level", "Lv." + m_CurClickedInfo.guild_level[0].ToString());
            UIControlUtil.SetLabelText(guildInfo, "Num",
                m_CurClickedInfo.guild_cur_player_num[0].ToString() + "/" + m_CurClickedInfo.guild_max_player_num[0].ToString());
            UISprite sprite = CoreUtility.findGameObjectComponent<UISprite>(guildInfo, "Icon");
            if (null != sprite)
            {
                sprite.spriteName = GuildIcon.GetGuildIcon((int)m_CurClickedInfo.guild_icon[0]);
            }

            //竞价情况
            if (!bOnGuildBattleDay && dtNow > GuildBattlePanel.Me.GuildBattleEndTime)
            {
                UIControlUtil.SetLabelText(guildInfo, "BidState", Localization.Get("GuildBattle_Victor"));
            }
            else
            {
                string bidstr = "";
                if (m_CurClickedInfo.bid_num[0] == m_CurClickedInfo.MaxBidPrice)
                {
                    bidstr = Localization.Get("GuildBattle_Bid1");
                }
                else
                {
                    bidstr = Localization.Get("GuildBattle_Bid2");
                }
                bidstr = string.Format(bidstr, m_CurClickedInfo.bid_num[0].ToString());
                UIControlUtil.SetLabelText(guildInfo, "BidState", bidstr);
            }
        }
        GameObject guildInfo1 = CoreUtility.findGameObject(this.gameObject, "GuildInfo_2");
        GameObject noGuildObj1 = CoreUtility.findGameObject(guildInfo1, "GuildInfoNo");
        GameObject haveObj1 = CoreUtility.findGameObject(guildInfo1, "Have");
        // Second slot, same layout as the first but with index 1 and guild_name_str2.
        if (m_CurClickedInfo.guild_id[1] == 0)
        {
            haveObj1.SetActive(false);
            noGuildObj1.SetActive(true);
        }
        else
        {
            haveObj1.SetActive(true);
            noGuildObj1.SetActive(false);
            UIControlUtil.SetLabelText(guildInfo1, "Name", m_CurClickedInfo.guild_name_str2);
            UIControlUtil.SetLabelText(guildInfo1, "Level", "Lv." + m_CurClickedInfo.guild_level[1].ToString());
            UIControlUtil.SetLabelText(guildInfo1, "Num",
                m_CurClickedInfo.guild_cur_player_num[1].ToString() + "/" + m_CurClickedInfo.guild_max_player_num[1].ToString());
            UISprite sprite = CoreUtility.findGameObjectComponent<UISprite>(guildInfo1, "Icon");
            if (null != sprite)
            {
                sprite.spriteName = GuildIcon.GetGuildIcon((int)m_CurClickedInfo.guild_icon[1]);
            }

            //竞价情况
            if (!bOnGuildBattleDay && dtNow > GuildBattlePanel.Me.GuildBattleEndTime)
            {
                UIControlUtil.SetLabelText(guildInfo1, "BidState", Localization.Get("GuildBattle_Loser"));
            }
            else
            {
                string bidstr = "";
                if (m_CurClickedInfo.bid_num[1] == m_CurClickedInfo.MaxBidPrice)
                {
                    bidstr = Localization.Get("GuildBattle_Bid1");
                }
                else
                {
                    bidstr = Localization.Get("GuildBattle_Bid2");
                }
                bidstr = string.Format(bidstr, m_CurClickedInfo.bid_num[1].ToString());
                UIControlUtil.SetLabelText(guildInfo1, "BidState", bidstr);
            }
        }

        // Shows the guild's available money next to the bid amount.
        if (TSingleton<GuildManager>.Me.m_MyGuildInfo != null)
        {
            UIControlUtil.SetLabelText(m_PriceSelectObj, "MyPrice", TSingleton<GuildManager>.Me.m_MyGuildInfo.money.ToString());
        }

        // Refreshes the button and countdown, then the bid amount, then the award grids.
        ResetBidButtonAndTime();

        ResetBidMoney();

        ResetGuildBattleAward();
    }

    private void ResetBidButtonAndTime()
    {
        BoxCollider button = CoreUtility.findGameObjectComponent<BoxCollider>(m_PriceSelectObj, "BidButton");
        UISprite sprite = CoreUtility.findGameObjectComponent<UISprite>(m_PriceSelectObj, "BidButton");

        bool bOnGuildBattleDay = GuildBattlePanel.Me.IsGuildBattleDay;
        // On a battle day bidding is closed: the countdown is cleared, the collider is turned off
        // so clicks do nothing, and a different sprite is shown. Otherwise the 30-second countdown
        // runs and is also called at once, so the label is filled without waiting.
        if (bOnGuildBattleDay)
        {
            UIControlUtil.SetLabelText(m_PriceSelectObj, "BidLastTime", "");
            button.enabled = false;
            sprite.spriteName = "button_huge_03";
        }
        else
        {
            UtilGlobalTimer._AddTimer(30, OnTimer30Second, false);
            OnTimer30Second();
            button.enabled = true;
            sprite.spriteName = "button_huge_01";
        }
    }

    //30秒定时器
    private void OnTimer30Second()
    {
        System.DateTime dt1 = GuildBattlePanel.Me.NextGuildBattleTime;
        // Cuts the battle time to midnight, so the countdown runs to the start of battle day, not
        // to the battle hour. Example: battle Saturday 20:00, now Thursday 18:30, gives 1 day 5 h
        // 30 min.
        dt1 = new System.DateTime(dt1.Year, dt1.Month, dt1.Day);
        var timespan = dt1 - TSingleton<Network.MsgDataHolder.TimeMsg>.Me.GetServerTime();

        string remainTimeStr = Localization.Get("GuildBattle_LastTime3");
        remainTimeStr = string.Format(remainTimeStr,
            timespan.Days, timespan.Hours, timespan.Minutes);
        UIControlUtil.SetLabelText(m_PriceSelectObj, "BidLastTime", remainTimeStr);
    }

    private void ResetGuildBattleAward()
    {
        if (m_CurClickedInfo == null)
        {
            return;
        }
        int i, imax;
        // Frees the previous castle's award items first, so switching castles does not pile up
        // temporary items.
        for (i = 0, imax = m_TempItemThisIds.Count; i < imax; ++i)
        {
            TSingleton<ItemManager>.Me.RemoveTempItem(m_TempItemThisIds[i]);
        }
        m_TempItemThisIds.Clear();

        var guildPvp = RCD.GuildPvp();
        // Awards come from the config of the castle type; with no pvp data or no config the method
        // stops here.
        GuildPvpConfig guildPvpConfig = guildPvp == null ? null : RCD.GuildPvpConfig(guildPvp.GetCastleType(m_CurClickedInfo.castle_id));
        if (guildPvpConfig == null)
        {
            return;
        }

        List<AwardItem> awards = guildPvpConfig.Awards;
        for (i = 0, imax = awards.Count; i < imax; ++i)
        {
            // Makes a temporary item from the award's base id and overwrites its count with the
            // award amount. Only items that GetTempItem returns are kept and shown.
            uint thisId = TSingleton<ItemManager>.Me.AddTempItemByBaseId(awards[i].item_id);
            ClientItemData data = TSingleton<ItemManager>.Me.GetTempItem(thisId);
            if (data != null)
            {
                data.ServerData.item_base.num = awards[i].item_num;
                m_TempItemThisIds.Add(thisId);
            }
        }

        // The i-th kept item fills slot Award_i; a slot that is not found is skipped.
        for (i = 0, imax = m_TempItemThisIds.Count; i < imax; ++i)
        {
            UIItemGrid grid = CoreUtility.findGameObjectComponentX<UIItemGrid>(this.gameObject,
                "Background.DailyAward.Award_" + i.ToString());
            if (null == grid)
            {
                continue;
            }
            grid.gameObject.SetActive(true);
            ClientItemData data = TSingleton<ItemManager>.Me.GetTempItem(m_TempItemThisIds[i]);
            if (data != null)
            {
                grid.SetGridItem(data);
            }
        }

        // Hides the slots left over. Example: 2 awards hide Award_2 and Award_3.
        for (i = m_TempItemThisIds.Count; i < MaxShowItemNum; ++i)
        {
            GameObject item = CoreUtility.findGameObjectX(this.gameObject, "Background.DailyAward.Award_" + i.ToString());
            if (null != item)
            {
                item.SetActive(false);
            }
        }
    }

    //重置出价数目
    private void ResetBidMoney()
    {
        UIControlUtil.SetLabelText(m_PriceSelectObj, "CurPrice", m_CurBidMoney.ToString());
    }

    //增加数目，长按
    private void OnAddBidMoney()
    {
        // If the guild cannot afford even the floor, a warning is shown and nothing changes. If
        // one more step would exceed the guild's money, the amount is clamped to it with a
        // warning. Example: money 205 and bid 200 give 205.
        if (TSingleton<GuildManager>.Me.m_MyGuildInfo.money < m_MinBidMoney)
        {
            TSingleton<ChatManager>.Me.AddSystemChannelMessage(
                "[C9AC80]" + Localization.Get("GuildBattle_Error_2"));
            return;
        }
        else if (m_CurBidMoney + MoneyAddStep > TSingleton<GuildManager>.Me.m_MyGuildInfo.money)
        {
            TSingleton<ChatManager>.Me.AddSystemChannelMessage(
                "[C9AC80]" + Localization.Get("GuildBattle_Error_2"));
            m_CurBidMoney = TSingleton<GuildManager>.Me.m_MyGuildInfo.money;
        }
        else
        {
            m_CurBidMoney += MoneyAddStep;
        }
        ResetBidMoney();
    }

    //减少数目，长按
    private void OnMinusBidMoney()
    {
        // Below floor+10 the amount snaps to the floor with a warning. Example: floor 100 and bid
        // 105 give 100. Checking first also keeps the unsigned subtraction from wrapping.
        if (TSingleton<GuildManager>.Me.m_MyGuildInfo.money < m_MinBidMoney)
        {
            TSingleton<ChatManager>.Me.AddSystemChannelMessage(
                "[C9AC80]" + Localization.Get("GuildBattle_Error_2"));
            return;
        }
        else if (m_CurBidMoney < m_MinBidMoney + MoneyMinusStep)
        {
            TSingleton<ChatManager>.Me.AddSystemChannelMessage(
                "[C9AC80]" + Localization.Get("GuildBattle_Error_3"));
            m_CurBidMoney = m_MinBidMoney;
        }
        else
        {
            m_CurBidMoney -= MoneyMinusStep;
        }
        ResetBidMoney();
    }

    private void OnMinusPress(GameObject go, bool state)
    {
        // On press, any running timer is removed before a new one is added, so a repeated press
        // never stacks two timers. On release the timer is stopped.
        if (state)
        {
            UtilGlobalTimer._RemoveTimer(OnMinusTimer);
            UtilGlobalTimer._AddTimer((float)0.08, OnMinusTimer, false);
        }
        else
        {
            UtilGlobalTimer._RemoveTimer(OnMinusTimer);
        }
    }

    private void OnAddPress(GameObject go, bool state)
    {
        if (state)
        {
            UtilGlobalTimer._RemoveTimer(OnAddTimer);
            UtilGlobalTimer._AddTimer((float)0.08, OnAddTimer, false);
        }
        else
        {
            UtilGlobalTimer._RemoveTimer(OnAddTimer);
        }
    }

    /// <summary>
    /// Repeating step for holding Minus: the same clamping to the floor as the single step, but
    /// with no chat message, so holding the button does not flood chat.
    /// </summary>
    private void OnMinusTimer()
    {
        if (m_CurBidMoney < m_MinBidMoney + MoneyMinusStep)
        {
            m_CurBidMoney = m_MinBidMoney;
        }
        else
        {
            m_CurBidMoney -= MoneyMinusStep;
        }
        ResetBidMoney();
    }

    /// <summary>
    /// Repeating step for holding Add: clamps to the guild's money with no message.
    /// </summary>
    private void OnAddTimer()
    {
        if (m_CurBidMoney + MoneyAddStep > TSingleton<GuildManager>.Me.m_MyGuildInfo.money)
        {
            m_CurBidMoney = TSingleton<GuildManager>.Me.m_MyGuildInfo.money;
        }
        else
        {
            m_CurBidMoney += MoneyAddStep;
        }
        ResetBidMoney();
    }

    private void OnStartBid()
    {
        var castleInfo = GuildBattlePanel.Me.MyGuildCastle;
        // A guild that already holds a castle may not bid on a different one.
        if (castleInfo != null && castleInfo.castleInfo.castle_id != m_CurClickedInfo.castle_id)
        {
            TSingleton<ChatManager>.Me.AddSystemChannelMessage(
                "[C9AC80]" + Localization.Get("GuildBattle_Error_5"));
            return;
        }
        // Below the floor the bid is refused, and the quick-get panel for guild money is opened.
        if (m_CurBidMoney < m_MinBidMoney)
        {
            TSingleton<ChatManager>.Me.AddSystemChannelMessage(
                "[C9AC80]" + Localization.Get("GuildBattle_Error_2"));
            ItemFastGotPanel.Me.Show(ItemFastGotType.GuildMoney);
            return;
        }
        // The bid must be strictly above the current highest bid. Example: with a highest bid of
        // 250, 250 is refused and 260 is sent.
        if (m_CurBidMoney <= m_CurClickedInfo.MaxBidPrice)
        {
            TSingleton<ChatManager>.Me.AddSystemChannelMessage(
                "[C9AC80]" + Localization.Get("GuildBattle_Error_4"));
            ItemFastGotPanel.Me.Show(ItemFastGotType.GuildMoney);
            return;
        }
        RequestBidCastleClientCmd cmd;
        cmd = new RequestBidCastleClientCmd();
        cmd.castle_id = m_CurClickedInfo.castle_id;
        cmd.bid_num = m_CurBidMoney;
        // Sends the castle id and amount; nothing local changes until a result arrives.
        Network.Message.SendCommand(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.REQUEST_BID_CASTLE_C, cmd);
    }

    //出价得结果
    public void OnResultBidCastleClient(ResultBidCastleClientCmd cmd)
    {
        GUILDPVP_BID_INFO info = null;
        // The cache entry is replaced only if the castle is already cached. The selection is
        // updated whenever it matches, and the panel is redrawn only on success.
        m_CastleInfo.TryGetValue(cmd.castle_id, out info);
        if (info != null)
        {
            m_CastleInfo[cmd.castle_id] = cmd.info;
        }
        if (m_CurClickedInfo != null && m_CurClickedInfo.castle_id == cmd.castle_id)
        {
            m_CurClickedInfo = cmd.info;
        }

        if (cmd.result)
        {
            ResetBidPanelData();
        }
    }

    private void _RegiestPressCallBack(bool reg)
    {
        if (reg)
        {
            // Members below sub-leader power get no +/- handlers, so the amount stays at its
            // starting value for them.
            if (!GuildPanel.Me.GuildPowerCheck(GuildMemberJob.GuildMemberJob_SubLeader, null))
            {
                return;
            }

            GameObject minusBtn = CoreUtility.findGameObject(this.gameObject, "MinusBtn");
            UIEventListener listener = UIEventListener.Get(minusBtn);
            listener.onPress += OnMinusPress;

            GameObject addBtn = CoreUtility.findGameObject(this.gameObject, "AddBtn");
            listener = UIEventListener.Get(addBtn);
            listener.onPress += OnAddPress;
        }
        else
        {
            // Removal runs without the power check; removing a handler that was never added does
            // nothing.
            GameObject minusBtn = CoreUtility.findGameObject(this.gameObject, "MinusBtn");
            UIEventListener listener = UIEventListener.Get(minusBtn);
            listener.onPress -= OnMinusPress;

            GameObject addBtn = CoreUtility.findGameObject(this.gameObject, "AddBtn");
            listener = UIEventListener.Get(addBtn);
            listener.onPress -= OnAddPress;
        }
    }
}
