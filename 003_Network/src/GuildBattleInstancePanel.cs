/*
 * Runs the in-battle HUD for a guild battle instance: inspiration buffs that raise attack and hp,
 * and a relive countdown after the main player dies. Buff state lives in m_SelectBuff, one
 * BuffInfo per SelectBuff entry of the current instance; slot 0 feeds the attack figures and slot
 * 1 the hp figures. Clicking a buff checks guild money and the VIP inspire limit, then sends a
 * selection request. Layer counts change only when the server confirms a selection or sends a full
 * layout. Global events, registered in the constructor, show the panel when a matching instance
 * status arrives and drive the death countdown from server time.
 */
using UnityEngine;

public class GuildBattleInstancePanel : PanelBase
{
    /// <summary>
    /// This is the slot count summed by CurInspireNum. A slot that m_SelectBuff doesn't hold (the
    /// slots are cleared on disable, and an instance may offer fewer buffs) counts as empty.
    /// </summary>
    private const uint m_MaxSelectGrid = 2;
    /// <summary>
    /// Pairs a buff key from the instance table with the InstBuff that carries its slot index and
    /// its current layer count.
    /// </summary>
    class BuffInfo
    {
        public HashKey buff = null;
        public InstBuff floor = null;
    }
    public static GuildBattleInstancePanel Me;
    private GameObject m_BuffSelectPanelObj;
    private GameObject m_RelivePanelObj;

    private GameObject m_HpAddObj;
    private GameObject m_AttackObj;
    /// <summary>
    /// m_DeadTime is the server time of death, m_LastDeadTimes is the full wait in seconds, and
    /// m_TempLastTime is the remaining wait shown on the relive panel.
    /// </summary>
    private System.DateTime m_DeadTime = new System.DateTime();
    private float m_LastDeadTimes;

    private float m_TempLastTime;

    /// <summary>
    /// The list index equals the buff's position in the instance's SelectBuff list and its
    /// InstBuff.idx. Server messages address slots by that same index.
    /// </summary>
    private System.Collections.Generic.List<BuffInfo> m_SelectBuff = new System.Collections.Generic.List<BuffInfo>();

    /// <summary>
    /// Layer count of the hp buff in slot 1. It is 0 while fewer than two slots exist.
    /// </summary>
    uint CurHpAddFloor
    {
        get
        {
            BuffInfo tempBuffInfo = m_SelectBuff.Count > 1 ? m_SelectBuff[1] : null;
            if (tempBuffInfo == null)
            {
                return 0;
            }
            return tempBuffInfo.floor.num;
        }
    }

    /// <summary>
    /// The first status value of slot 1's (hp) buff at its level. It is 0 when there is no table entry
    /// or no elements.
    /// </summary>
    uint CurHpAddValue
    {
        get
        {
            BuffInfo tempBuffInfo = m_SelectBuff.Count > 1 ? m_SelectBuff[1] : null;
            if (tempBuffInfo == null )
            {
                return 0;
            }
            SkillStatusEntry entry = RCD.SkillStatusEntry(tempBuffInfo.buff.id, tempBuffInfo.buff.level);
            if (entry == null)
            {
                return 0;
            }
            if (entry.StatusElements.Count <= 0)
            {
                return 0;
            }
            return entry.StatusElements[0].value;
        }
    }

    /// <summary>
    /// First status value of the attack buff in slot 0 at its current level. It is 0 if there is no
    /// slot, no table entry or no elements.
    /// </summary>
    uint CurAttackAddValue
    {
        get
        {
            BuffInfo tempBuffInfo = m_SelectBuff.Count > 0 ? m_SelectBuff[0] : null;
            if (tempBuffInfo == null)
            {
                return 0;
            }
            SkillStatusEntry entry = RCD.SkillStatusEntry(tempBuffInfo.buff.id, tempBuffInfo.buff.level);
            if (entry == null )
            {
                return 0;
            }
            if (entry.StatusElements.Count <= 0)
            {
                return 0;
            }
            return entry.StatusElements[0].value;
        }
    }

    /// <summary>
    /// Layer count of the attack buff in slot 0. It is 0 when the list is empty.
    /// </summary>
    uint CurAttackAddFloor
    {
        get
        {
            BuffInfo tempBuffInfo = m_SelectBuff.Count > 0 ? m_SelectBuff[0] : null;
            if (tempBuffInfo == null)
            {
                return 0;
            }
            return tempBuffInfo.floor.num;
        }
    }

    uint CurInspireNum
    {
        get
        {
            uint tempInpireNum = 0;
            for (int i = 0; i < m_MaxSelectGrid; ++i)
            {
                BuffInfo tempBuffInfo = i < m_SelectBuff.Count ? m_SelectBuff[i] : null;
                if (tempBuffInfo != null && tempBuffInfo.floor != null)
                {
                    tempInpireNum += tempBuffInfo.floor.num;
                }
            }
            return tempInpireNum;
        }
    }

    /// <summary>
    /// Cost of the next inspiration for the player's VIP level, indexed by the total layers bought
    /// so far and clamped to the last entry. With three costs and CurInspireNum = 5, the index
    /// becomes 2. It is 0 when no VIP row or no costs exist.
    /// </summary>
    uint InspireMoney
    {
        get
        {
            EntityBaseComponent tempComp = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
            uint level = tempComp.GetValueT<uint>("VipLevel", 0u);
            VIP viplevel = RCD.Vip(level);
            if (viplevel == null || viplevel.InspireCosts.Count <= 0)
            {
                return 0;
            }
            int index = (int)CurInspireNum;
            if (index >= viplevel.InspireCosts.Count)
            {
                index = viplevel.InspireCosts.Count - 1;
            }
            return viplevel.InspireCosts[index];
        }
    }

    /// <summary>
    /// Inspiration limit from the player's VIP row, with 0 when the row is missing.
    /// </summary>
    int MaxInspireNum
    {
        get
        {
            EntityBaseComponent tempComp = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
            uint level = tempComp.GetValueT<uint>("VipLevel", 0u);
            VIP viplevel = RCD.Vip(level);
            if (viplevel == null)
            {
                return 0;
            }
            return (int)viplevel.InspireNum;
        }
    }

    /// <summary>
    /// Relive wait for the current death count, read from ReliveTimes at DeadTimes − 1, with the
    /// count capped at the list length. With four entries and DeadTimes = 6, the count becomes 4
    /// and ReliveTimes[3] is used.
    /// </summary>
    float RebornTime
    {
        get
        {
            EntityBaseComponent tempComp = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
            uint level = tempComp.GetValueT<uint>("VipLevel", 0u);
            VIP viplevel = RCD.Vip(level);
            if (viplevel == null || viplevel.ReliveTimes.Count <= 0)
            {
                return 0;
            }
            byte deadtimes = tempComp.GetValueT<byte>("DeadTimes", 0);
            if (deadtimes > viplevel.ReliveTimes.Count)
            {
                deadtimes = (byte)viplevel.ReliveTimes.Count;
            }
            return viplevel.ReliveTimes[deadtimes-1];
        }
    }

    /// <summary>
    /// Sets the static instance and subscribes to death, instance-status and relive events as soon
    /// as the panel object is created.
    /// </summary>
    public GuildBattleInstancePanel()
    {
        Me = this;

        TSingletonX<UtilGlobalEvent>.Me.RegisterEvent(GlobalEvent.OnMainPlayerDeath, OnMainPlayerDeath);
        TSingletonX<UtilGlobalEvent>.Me.RegisterEvent(GlobalEvent.OnSyncInstanceStatus, OnSyncInstanceStatus);
        TSingletonX<UtilGlobalEvent>.Me.RegisterEvent(GlobalEvent.OnRelivePlayerDeathReliveClientCmd, OnRelivePlayerDeathReliveClient);
    }

    protected override void OnPanelAttach()
    {
        IsNeedShowPlayerCurrency = false;
        base.OnPanelAttach();
        m_BuffSelectPanelObj = CoreUtility.findGameObject(gameObject, "BuffSelectPanel");
        m_RelivePanelObj = CoreUtility.findGameObject(gameObject, "RelievePanel");

        m_HpAddObj = CoreUtility.findGameObjectX(m_BuffSelectPanelObj, "Background.HpSelectGrid");
        m_AttackObj = CoreUtility.findGameObjectX(m_BuffSelectPanelObj, "Background.AttackSelectGrid");
    }

    /// <summary>
    /// Calls base.ShowPanel rather than this class's override, so the override's gameObject null
    /// check is not applied on this path before _ShowPanel refreshes the data.
    /// </summary>
    protected override void WantShowPanel()
    {
        base.ShowPanel();
        _ShowPanel();
    }

    /// <summary>
    /// Clearing the slots makes the next refresh rebuild them from whichever instance the player is
    /// in. The sub-panel is closed only when the gameObject still exists.
    /// </summary>
    public override void OnDisable()
    {
        base.OnDisable();
        if (null == gameObject)
        {
            return;
        }
        m_SelectBuff.Clear();
        OnCloseInspirePanel();
    }

    /// <summary>
    /// Appends one BuffInfo per SelectBuff entry of the player's current instance, with floor.idx
    /// set to the position and cast to byte. It does not clear the list first, so every caller runs
    /// it only while m_SelectBuff is empty. Nothing is added if the player component, the instance
    /// entry or its list is missing.
    /// </summary>
    void CreateBuffInfo()
    {
        MainPlayerBaseComponent tempMainComp = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
        if (null != tempMainComp)
        {
            uint tempInstId = tempMainComp.GetValueT<uint>("InstanceId", 0u);
            InstanceEntry entry = RCD.InstanceEntry((ushort)tempInstId);
            if (entry != null)
            {
                System.Collections.Generic.List<HashKey> tempSkillIdList = entry.SelectBuff;
                if (null != tempSkillIdList)
                {
                    for (int i = 0, icnt = tempSkillIdList.Count; i < icnt; ++i)
                    {
                        BuffInfo tempBuffInfo = new BuffInfo();
                        tempBuffInfo.buff = tempSkillIdList[i];
                        tempBuffInfo.floor = new InstBuff();
                        tempBuffInfo.floor.idx = (byte)i;
                        m_SelectBuff.Add(tempBuffInfo);
                    }
                }
            }
        }
    }

    void OnGuildInfoClient()
    {
        if (m_SelectBuff.Count <= 0)
        {
            CreateBuffInfo();
        }
        string text = Localization.Get("GuildBattle_HpInspireTips");
        text = string.Format(text, CurHpAddValue);
        UIControlUtil.SetLabelText(m_BuffSelectPanelObj, "HpAddPercent", text);

        text = Localization.Get("GuildBattle_AttackInspireTips");
        text = string.Format(text, CurAttackAddValue);
        UIControlUtil.SetLabelText(m_BuffSelectPanelObj, "AttackAddPercent", text);

        // The IntValue stored on each grid becomes select_idx in OnBuffClick: the attack grid
        // sends 0 and the hp grid sends 1, matching the slot layout. A grid is tagged only when
        // its slot exists.
        NGUIX_UIUserData data = m_AttackObj.GetComponent<NGUIX_UIUserData>();
        if (null != data)
        {
            if (m_SelectBuff.Count > 0 && m_SelectBuff[0] != null)
            {
                data.IntValue = 0;
            }
        }

        data = m_HpAddObj.GetComponent<NGUIX_UIUserData>();
        if (null != data)
        {
            if (m_SelectBuff.Count > 1 && m_SelectBuff[1] != null)
            {
                data.IntValue = 1;
            }
        }
    }

    public override void ShowPanel()
    {
        base.ShowPanel();
        if ( null == gameObject )
        {
            return;
        }
        _ShowPanel();
    }

    /// <summary>
    /// Refreshes the buff labels, hides the buff-select and relive sub-panels, then redraws counts
    /// and costs.
    /// </summary>
    private void _ShowPanel()
    {
        OnGuildInfoClient();
        m_BuffSelectPanelObj.SetActive(false);
        m_RelivePanelObj.SetActive(false);
        ResetInspirePanelData();
    }

    void OnSyncInstanceStatus( object arg )
    {
        SyncInstanceStatusClientCmd cmd = (SyncInstanceStatusClientCmd)arg;
        // Only an instance status with fb_type 10 is handled here, and only while the panel is
        // hidden, so repeated status messages do not resend the two requests.
        if (10 == cmd.fb_type)
        {
            if (!visible)
            {
                ShowPanel();
                // 请求公会信息
                RequestGuildInfoClientCmd cc = new RequestGuildInfoClientCmd();
                cc.gid = 0;
                cc.guild_name[0] = 0;
                cc.flag = 4;
                Network.Message.SendCommand(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.REQUEST_GUILD_INFO_CLIENTCMD_C, cc);
                // Also asks for the current buff layout, so the layer counts can be filled from
                // server data instead of the local defaults.
                Network.Message.SendCommand(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.REQUEST_SYNC_INSTANCE_BUFF_LAYOUT_C, new RequestSyncInstanceBuffLayoutClientCmd());
            }
        }
    }

    void OnInspireButtonClick()
    {
        // Members below the sub-leader rank get the InspireError3 message from GuildPowerCheck,
        // and the buff-select panel stays closed.
        if (!GuildPanel.Me.GuildPowerCheck(GuildMemberJob.GuildMemberJob_SubLeader, "GuildBattle_InspireError3"))
        {
            return;
        }
        m_BuffSelectPanelObj.SetActive(true);
    }

    // 重置buff鼓舞面板
    void ResetInspirePanelData()
    {
        UIControlUtil.SetLabelText(gameObject, "HpNum", CurHpAddFloor.ToString());
        UIControlUtil.SetLabelText(gameObject, "AttackNum", CurAttackAddFloor.ToString());

        string text = Localization.Get("GuildBattle_GuildMoneyCost");
        text = string.Format(text, InspireMoney);

        // Both cost labels show the same text because the price depends on the total layers
        // bought, not on which buff is chosen.
        UIControlUtil.SetLabelText(m_BuffSelectPanelObj, "HpInspireCost", text);
        UIControlUtil.SetLabelText(m_BuffSelectPanelObj, "AttackInspireCost", text);

        ResetLastRespireNum();
    }

    void OnCloseInspirePanel()
    {
        if (null != m_BuffSelectPanelObj)
        {
            m_BuffSelectPanelObj.SetActive(false);
        }
    }

    // 点击鼓舞按钮
    void OnBuffClick( GameObject obj )
    {
        // Money is checked before the inspire limit, so a player short on both sees only the money
        // error. The panel closes right after sending; the layer count changes only when the
        // server confirmation arrives.
        if ( !_CheckGuildMoney(InspireMoney) )
        {
            return;
        }
        if (!_CheckInspireNum())
        {
            return;
        }
        NGUIX_UIUserData data = obj.GetComponent<NGUIX_UIUserData>();
        if (null == data)
        {
            return;
        }
        SelectInstBuffAddClientCmd cmd = new SelectInstBuffAddClientCmd();
        cmd.select_idx = (byte)data.IntValue;

        Network.Message.SendCommand(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.SELECT_INST_BUFF_ADD_CLIENT_C, cmd);
        OnCloseInspirePanel();
    }

    // 返回选择buff成功的消息
    public void OnSyncAddGuildPVPBuffClient( SyncAddGuildPVPBuffClientCmd cmd )
    {
        // An idx equal to the slot count passes this check but skips the increment, so only the
        // labels are redrawn. Any larger idx is dropped.
        if (cmd.idx > m_SelectBuff.Count)
        {
            return;
        }
        if (cmd.idx < m_SelectBuff.Count)
        {
            BuffInfo tempInfo = m_SelectBuff[(int)cmd.idx];
            tempInfo.floor.num = (byte)(tempInfo.floor.num + 1);
        }
        // The slot data is updated even when the panel has no gameObject; only the UI refresh
        // needs it.
        if (null == gameObject)
        {
            return;
        }
        ResetInspirePanelData();

        // Confirmation on idx 1 (hp) posts Tips_1 with the slot-1 value, and idx 0 (attack) posts
        // Tips_0 with the slot-0 value.
        if (cmd.idx == 1)
        {
            string text = Localization.Get("GuildBattle_Tips_1");
            text = string.Format(text, CurHpAddValue);
            TSingleton<ChatManager>.Me.AddSystemChannelMessage("[C9AC80]" + text);
        }
        else if (0 == cmd.idx)
        {
            string text = Localization.Get("GuildBattle_Tips_0");
            text = string.Format(text, CurAttackAddValue);
            TSingleton<ChatManager>.Me.AddSystemChannelMessage("[C9AC80]" + text);
        }

        ResetLastRespireNum();
    }

    /// <summary>
    /// Shows the remaining inspirations, floored at 0. The int minus uint subtraction is done in
    /// long, so with a limit of 5 and 7 layers the result is −2, which is shown as 0.
    /// </summary>
    void ResetLastRespireNum()
    {
        string text = Localization.Get("GuildBattle_Tips_3");
        text = string.Format(text, System.Math.Max(0, MaxInspireNum - CurInspireNum));
        UIControlUtil.SetLabelText(m_BuffSelectPanelObj, "InsppireLastNum", text);
    }

    /// <summary>
    /// Increments DeadTimes on the main player component, then records the server time of death and
    /// the VIP-based wait, and fills the relive panel. The relive panel is activated only if it
    /// carries a UIPanel. The killer's name is set only when the killer entity is known locally.
    /// </summary>
    void OnMainPlayerDeath( object arg )
    {
        MainPlayerBaseComponent comp = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
        byte deadtime = 0;
        if (null != comp)
        {
            deadtime = comp.GetValueT<byte>("DeadTimes", 0);
            deadtime++;
            comp.SetValueT<byte>("DeadTimes", deadtime);
        }
        DiePlayerDeathReliveClientCmd cmd = (DiePlayerDeathReliveClientCmd)arg;
        m_DeadTime = TSingleton<Network.MsgDataHolder.TimeMsg>.Me.GetServerTime();
        m_LastDeadTimes = RebornTime;
        m_TempLastTime = m_LastDeadTimes;
        if (null != m_RelivePanelObj)
        {
            UIPanel panel = m_RelivePanelObj.GetComponent<UIPanel>();
            if (null != panel)
            {
                m_RelivePanelObj.SetActive(true);
            }
        }
        EntityBaseComponent killerComp = EntityManager.Me.GetEntityComponent<EntityBaseComponent>(cmd.killer.GetEntityID());
        if ( null != killerComp )
        {
            string killerName = killerComp.GetValueT<string>("EntityName", string.Empty);
            UIControlUtil.SetLabelText(m_RelivePanelObj, "KillerName", killerName);
        }        
        _ResetRebornText();
        // Removing the timer before adding it keeps one countdown registered even when deaths come
        // in quick succession.
        UtilGlobalTimer._RemoveTimer(OnRebornCountDownTimer);
        UtilGlobalTimer._AddTimer(0.5f, OnRebornCountDownTimer, false);
    }

    /// <summary>
    /// A relive zeroes the wait, stops the countdown and hides the relive panel.
    /// </summary>
    void OnRelivePlayerDeathReliveClient(object arg)
    {
        m_LastDeadTimes = 0;
        UtilGlobalTimer._RemoveTimer(OnRebornCountDownTimer);
        if (null != m_RelivePanelObj)
        {
            m_RelivePanelObj.SetActive(false);
        }
    }

    /// <summary>
    /// The remaining time is recomputed from server time on each tick instead of being decremented,
    /// so missed ticks do not skew it. With a wait of 10 and 3.4 seconds elapsed, m_TempLastTime is
    /// 6.6 and the label shows 7; once the time is past, it stays at 0.
    /// </summary>
    void OnRebornCountDownTimer()
    {
        System.DateTime curTime = TSingleton<Network.MsgDataHolder.TimeMsg>.Me.GetServerTime();

        System.TimeSpan timeSpan = curTime - m_DeadTime;

        float passTimes = (float)timeSpan.TotalSeconds;
        m_TempLastTime = m_LastDeadTimes - passTimes;
        if (m_TempLastTime <= 0)
        {
            m_TempLastTime = 0;
        }
        _ResetRebornText();
    }

    void OnRebornButtonClick()
    {
    }

    void _ResetRebornText()
    {
        if (m_TempLastTime >= 0)
        {
            string text = Localization.Get("GuildBattle_WillReborn");
            text = string.Format(text, Mathf.RoundToInt(m_TempLastTime));
            UIControlUtil.SetLabelText(m_RelivePanelObj, "ReturnLabel", text);
        }
    }

    /// <summary>
    /// Compares the guild's money, not the player's own, with the cost, and posts the InspireError
    /// message to the system channel when it falls short.
    /// </summary>
    bool _CheckGuildMoney( uint money )
    {
        if (TSingleton<GuildManager>.Me.m_MyGuildInfo.money < money)
        {
            TSingleton<ChatManager>.Me.AddSystemChannelMessage("[C9AC80]" + Localization.Get("GuildBattle_InspireError"));
            return false;
        }
        return true;
    }

    /// <summary>
    /// When MaxInspireNum is 0 because the VIP row is missing, any count including 0 fails this
    /// check and further inspiration is blocked.
    /// </summary>
    bool _CheckInspireNum()
    {
        if (CurInspireNum >= MaxInspireNum)
        {
            TSingleton<ChatManager>.Me.AddSystemChannelMessage("[C9AC80]" + Localization.Get("GuildBattle_InspireError2"));
            return false;
        }
        return true;
    }

    /// <summary>
    /// When the server reports buffs, slots are built if missing and each received InstBuff
    /// replaces the floor object at its idx. Entries whose idx has no slot are ignored. The loop
    /// runs over cmd.buff.Length, not cmd.num.
    /// </summary>
    public void OnRepondSyncInstanceBuffLayoutClient( RepondSyncInstanceBuffLayoutClientCmd cmd )
    {
        if (cmd.num > 0)
        {
            if (m_SelectBuff.Count <= 0)
            {
                CreateBuffInfo();
            }
            for (int i = 0; i < cmd.buff.Length; ++i )
            {
                if (cmd.buff[i].idx < m_SelectBuff.Count)
                {
                    m_SelectBuff[cmd.buff[i].idx].floor = cmd.buff[i];
                }
            }
        }
        if (null == gameObject)
        {
            return;
        }
        ResetInspirePanelData();
    }
}
