/*
 * Runs a matchmaking queue panel in which the player picks any mix of 1v1 arena, 3v3 arena and
 * team instances, and then sends one combined auto-match request to the server. The choices are
 * held in m_Select1V1, m_Select3V3 and m_SelectMulIns. StartQueue packs them into an
 * AutoMatchTotalClientCmd, and FinishQueue sends the same command with every field zeroed to
 * cancel. The server's reply reaches OnRetAutoMatchTotalClientCmd, which stores it as MatchInfo
 * (null means not matching), copies the selection back and redraws. Global events for login,
 * entering a rest map, instance first pass and level-up reset state, re-query award counts or
 * restart matching. The 3v3 info reply is where a pending auto-match restarts and where the
 * first-login HUD flag is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class QueuePanel : PanelBase
{
    /// <summary>
    /// Set to the last constructed instance; FinishQueue reads Me.IsInMatch rather than this.
    /// </summary>
    public static QueuePanel Me;

    /// <summary>
    /// True if any team instance has its entry bit set, or if 1v1 or 3v3 still has awards left and
    /// the player's level has reached that mode's open level. For example, at level 20 with
    /// SingleOpenLevel 25, remaining 1v1 awards are ignored.
    /// </summary>
    public bool HaveAward
    {
        get
        {
            uint curLevel = 0;
            // Without the player component, curLevel stays 0, so 1v1 and 3v3 count only when their
            // open level is 0.
            EntityBaseComponent comp = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
            if (null != comp)
            {
                curLevel = comp.GetValueT<uint>("Level",0);
            }

            Some config = RCD.Some();

            if (!MulInsHaveAward)
            {
                if (!m_1V1HaveAward || (curLevel < config.SingleOpenLevel))
                {
                    if (!m_3V3HaveAward || (curLevel < config.ArenaThreeOpenLevel))
                    {
                        return false;
                    }
                }
            }

            return true;
        }
    }

    /// <summary>
    /// MatchInfo is set by a server reply and is cleared by the cancel reply, by login or by
    /// OnCancelMatch.
    /// </summary>
    public bool IsInMatch
    {
        get
        {
            return null != MatchInfo;
        }
    }

    public bool Is1V1InMatch
    {
        get
        {
            if (MatchInfo == null)
            {
                return false;
            }
            return MatchInfo.match_1v1 != 0;
        }
    }

    public bool Is3V3InMatch
    {
        get
        {
            if (MatchInfo == null)
            {
                return false;
            }
            return MatchInfo.match_3v3 != 0;
        }
    }

    /// <summary>
    /// Linear search of the team instance ids in the current match; it returns false when there is
    /// no match or no id array.
    /// </summary>
    public bool IsMulInstanceInMatch(uint insId)
    {
        if (MatchInfo == null || MatchInfo.match_team_instance_fb_id == null)
        {
            return false;
        }

        int count = MatchInfo.match_team_instance_fb_id.Length;
        for (int i = 0; i < count; ++i)
        {
            if(insId == MatchInfo.match_team_instance_fb_id[i])
            {
                return true;
            }
        }

        return false;
    }
    /// <summary>
    /// Number of "Instance_N" slots the grid uses; slots past the filled ones are cleared and
    /// hidden.
    /// </summary>
    public int MaxMulInstanceGrid = 5;
    private bool m_Select1V1;
    private bool m_Select3V3;
    /// <summary>
    /// Team instance ids chosen for matching; the click handler adds no duplicates, but a server
    /// reply replaces the whole list.
    /// </summary>
    private List<uint> m_SelectMulIns = new List<uint>();
    /// <summary>
    /// Team instances unlocked by first passing their prerequisite instance; while it is non-empty,
    /// entering a rest map triggers OnNewFunctionOpen.
    /// </summary>
    private List<uint> m_DelayStartInsMatch = new List<uint>();
    /// <summary>
    /// Last non-cancel match reply from the server; null whenever no match is running.
    /// </summary>
    private RetAutoMatchTotalClientCmd MatchInfo;
    /// <summary>
    /// Loaded from LineupLockTime in OnPanelAttach; OnStartQueue refuses to start within this many
    /// seconds of TopDepthPanel.RefuseStartTime.
    /// </summary>
    private float RefuseSecond;
    /// <summary>
    /// Starts as an empty instance so MulInsHaveAward can be read before any reply;
    /// RefreshMulInstanceLeftCount replaces it.
    /// </summary>
    private RetTeamInstanceLeftCountClientCmd leftCountCmd = new RetTeamInstanceLeftCountClientCmd();

    bool m_AutoMatchState = false;          //解锁后，定时检查是否满足条件，开始匹配任务
    bool m_1V1HaveAward = false;
    bool m_3V3HaveAward = false;
    /// <summary>
    /// True when any bit of can_into_flag is set, meaning at least one team instance can still be
    /// entered.
    /// </summary>
    bool MulInsHaveAward
    {
        get
        {
            return 0 != leftCountCmd.can_into_flag;
        }
    }
    bool m_NeedCheckFlag = false;              //第一次登陆，检测有无可领取奖励的队列
    bool m_StartOpen1V1Match = false;       //首次开通1V1玩法
    bool m_StartOpen3V3Match = false;       //首次开通3V3玩法

    /// <summary>
    /// Registers its event handlers and immediately queries award counts; m_NeedCheckFlag makes the
    /// 3v3 reply set the HUD flag.
    /// </summary>
    public QueuePanel()
    {
        Me = this;
        UtilGlobalEvent._RegisterEvent(GlobalEvent.LoginHandler_Enter, OnLoginHandler_Enter);

        UtilGlobalEvent._RegisterEvent(GlobalEvent.RunHandler_Enter, OnRunHandler_Enter);
        UtilGlobalEvent._RegisterEvent(GlobalEvent.RunHandler_Leave, OnRunHandler_Leave);

        UtilGlobalEvent._RegisterEvent(GlobalEvent.OnAutoMatchEnd, OnAutoMatchEnd);
        UtilGlobalEvent._RegisterEvent(GlobalEvent.OnInterruptAutoMatch, OnInterruptAutoMatch);

        UtilGlobalEvent._RegisterEvent(GlobalEvent.OnSingleInsFirstPass, OnSingleInsFirstPass);

        UtilGlobalEvent._RegisterEvent(GlobalEvent.OnMainPlayerLevelUp, OnMainPlayerLevelUp);

        CheckAutoMatchHaveAward();
        m_NeedCheckFlag = true;
    }

    protected override void OnPanelAttach()
    {
        IsNeedAdjustPanelDepth = true;
        IsNeedShowPlayerCurrency = false;

        base.OnPanelAttach();
        Some config = RCD.Some();
        if (config != null)
        {
            RefuseSecond = config.LineupLockTime;
        }
        // Found by child name; ResetButtonText and the _Select methods use these without null
        // checks, so they depend on this having run.
        m_TeamInsBgObj = CoreUtility.findGameObject(gameObject, "TeamInstance");
        m_ArenaButtonObj = CoreUtility.findGameObject(gameObject, "ArenaButton");
        m_ArenaThreeButtonObj = CoreUtility.findGameObject(gameObject, "ArenaThreeButton");
        m_StartButtonObj = CoreUtility.findGameObject(gameObject, "Start");
        m_FinishButtonObj = CoreUtility.findGameObject(gameObject, "Finish");
    }

    /// <summary>
    /// On login every local selection and match flag is reset, and a deferred instance entry is
    /// dropped.
    /// </summary>
    void OnLoginHandler_Enter(object arg)
    {
        m_NeedCheckFlag = true;
        m_AutoMatchState = false;

        InstanceUtil.DelayIntoInsId = 0;
        m_StartOpen1V1Match = false;
        m_StartOpen3V3Match = false;
        m_DelayStartInsMatch.Clear();

        m_Select1V1 = false;
        m_Select3V3 = false;
        m_SelectMulIns.Clear();
        // Clearing MatchInfo makes IsInMatch false for the UI refresh that follows.
        MatchInfo = null;

        UpdateQueueUIState();

        FinishQueue();          //重置一下匹配状态
    }

    /// <summary>
    /// Acts only on rest maps. Announcing newly opened modes takes priority over re-checking
    /// awards.
    /// </summary>
    void OnRunHandler_Enter(object arg)
    {
        if(MapFieldType.Rest != RunHandler.CurrentMapFieldType)
        {
            return;
        }

        if (m_StartOpen1V1Match
                || m_StartOpen3V3Match
                || m_DelayStartInsMatch.Count > 0)
        {
            OnNewFunctionOpen();
            return;
        }

        if (m_AutoMatchState
                || m_NeedCheckFlag)
        {
            CheckAutoMatchHaveAward();
        }
    }

    void OnRunHandler_Leave(object arg)
    { }

    /// <summary>
    /// Raised by OnRetAutoMatchTotalClientCmd when a cancel is confirmed; a deferred instance entry
    /// is sent once and then cleared.
    /// </summary>
    void OnAutoMatchEnd(object arg)
    {
        //优先处理，需求进入副本的请求
        if (InstanceUtil.DelayIntoInsId != 0)
        {
            InstanceUtil.RequestIntoInstance(InstanceUtil.DelayIntoInsId);
            InstanceUtil.DelayIntoInsId = 0;
        }
    }

    /// <summary>
    /// arg is a bool: true (hide) cancels a running match, and false (show) restarts matching if
    /// auto-match is on and nothing is running.
    /// </summary>
    void OnInterruptAutoMatch(object arg)
    {
        bool isHide = (bool)arg;

        if (isHide)
        {
            if (IsInMatch)
            {
                FinishQueue();
            }
        }
        else
        {
            //显示出来时，再次匹配
            if (!IsInMatch && m_AutoMatchState)
            {
                StartQueue();
            }
        }
    }

    /// <summary>
    /// Queues every team instance whose pre equals the passed instance, skipping ids already
    /// queued.
    /// </summary>
    void OnSingleInsFirstPass(object arg)
    {
        uint preInstanceId = (uint)arg;

        foreach (TeamInstance data in RCD.m_TeamInstance.Values)
        {
            if(data.pre == preInstanceId && !m_DelayStartInsMatch.Contains((uint)data.id))
            {
                m_DelayStartInsMatch.Add((uint)data.id);
            }
        }

        if(m_DelayStartInsMatch.Count > 0 && MapFieldType.Rest == RunHandler.CurrentMapFieldType)
        {
            //弹玩法开通的提示
            OnNewFunctionOpen();
        }
    }

    /// <summary>
    /// Uses exact equality, so only the level-up that lands on an open level sets a flag. For
    /// example, with SingleOpenLevel 10, reaching 10 sets it and reaching 11 does not.
    /// </summary>
    void OnMainPlayerLevelUp(object arg)
    {
        UpdateLevelExpDataClientCmd levelCmd = (UpdateLevelExpDataClientCmd)arg;

        Some config = RCD.Some();
        if (levelCmd.level == config.SingleOpenLevel)
        {
            m_StartOpen1V1Match = true;
        }

        if (levelCmd.level == config.ArenaThreeOpenLevel)
        {
            m_StartOpen3V3Match = true;
        }

        if(m_StartOpen1V1Match || m_StartOpen3V3Match)
        {
            if(MapFieldType.Rest == RunHandler.CurrentMapFieldType)
            {
                //弹提示
                OnNewFunctionOpen();
            }
        }
    }

    void OnNewFunctionOpen()
    {
        
    }

    /// <summary>
    /// A locked mode gets the button_04 sprite, a disabled collider and a level-limit label; an
    /// unlocked mode gets the no-award suffix when m_1V1HaveAward or m_3V3HaveAward is false.
    /// </summary>
    void ResetButtonText()
    {
        uint curLevel = 0;
        EntityBaseComponent comp = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
        if (null != comp)
        {
            curLevel = comp.GetValueT<uint>("Level", 0);
        }

        Some config = RCD.Some();

        if (curLevel < config.SingleOpenLevel)
        {
            UISprite bg = m_ArenaButtonObj.GetComponent<UISprite>();
            bg.spriteName = "button_04";
            Collider bt = m_ArenaButtonObj.GetComponent<BoxCollider>();
            bt.enabled = false;
            UIControlUtil.SetLabelText(m_ArenaButtonObj, "Name", "[C32900]" + Localization.Get("Queue_1V1") + Localization.Get("Queue_LevelLimit"));
        }
        else
        {
            Collider bt = m_ArenaButtonObj.GetComponent<BoxCollider>();
            bt.enabled = true;

            string txt = Localization.Get("Queue_1V1");
            if (!m_1V1HaveAward)
            {
                txt += Localization.Get("Queue_NoAward");
            }
            UIControlUtil.SetLabelText(m_ArenaButtonObj, "Name", txt);
        }

        if (curLevel < config.ArenaThreeOpenLevel)
        {
            
            UISprite bg = m_ArenaThreeButtonObj.GetComponent<UISprite>();
            bg.spriteName = "button_04";
            Collider bt = m_ArenaThreeButtonObj.GetComponent<BoxCollider>();
            bt.enabled = false;
            UIControlUtil.SetLabelText(m_ArenaThreeButtonObj, "Name", "[C32900]" + Localization.Get("Queue_3V3") + Localization.Get("Queue_LevelLimit"));
        }
        else
        {
            Collider bt = m_ArenaThreeButtonObj.GetComponent<BoxCollider>();
            bt.enabled = true;
            string txt = Localization.Get("Queue_3V3");
            if (!m_3V3HaveAward)
            {
                txt += Localization.Get("Queue_NoAward");
            }
            UIControlUtil.SetLabelText(m_ArenaThreeButtonObj, "Name", txt);
        }
    }

    /// <summary>
    /// Three requests go out; the arena replies land in OnRepondArenaInfoClientCmd and
    /// OnRetArena3v3InfoClientCmd, and the latter drives auto-restart and the HUD flag.
    /// </summary>
    void CheckAutoMatchHaveAward()
    {
        //查多人副本剩余可领取奖励数量
        Network.Message.SendCommand(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, (ushort)instance_command.GET_TEAM_INSTANCE_LEFT_COUNT_CLIENT_C);
        //查询“疯狂比武“剩余可领取奖励数量
        Network.Message.SendCommand(ClientCmdFirstNumber.BATTLEFIELD_CLIENTCMD, (ushort)(ushort)battlefield_command.REQUEST_ARENA_INFO_CLIENTCMD_C, new RequestArenaInfoClientCmd());
        //查询“擂台赛”剩余可领取奖励数量
        Network.Message.SendCommand(ClientCmdFirstNumber.BATTLEFIELD_CLIENTCMD, (ushort)battlefield_command.GET_ARENA_3V3_INFO_CLIENTCMD_C, new GetArena3v3InfoClientCmd());
    }

    /// <summary>
    /// Order: button text, then selection visuals and the instance grid, then the start/finish
    /// buttons; the HUD queue flag is cleared because the panel is now open.
    /// </summary>
    public override void OnEnable()
    {
        base.OnEnable();
        ResetButtonText();
        ResetPanelData();
        UpdateQueueUIState();

        if (HUDPanel.Me != null)
        {
            HUDPanel.Me.EnableQueueFlag(false);
        }
    }

    /// <summary>
    /// Walks the configured team instances in dictionary order and fills consecutive Instance_N
    /// slots. For example, three instances with entries fill slots 0 to 2, and slots 3 and 4 are
    /// cleared and hidden. Instances that can no longer be entered are removed from the selection.
    /// </summary>
    public void RefreshMulInstanceLeftCount()
    {
        if (!visible)
        {
            return;
        }
        // Takes the latest count held by MulPlayerPreparePanel.
        leftCountCmd = MulPlayerPreparePanel.Me.TeamInstanceLeftCount;

        int num = 0;

        foreach (TeamInstance data in RCD.m_TeamInstance.Values)
        {
            InstanceEntry insData = RCD.InstanceEntry((ushort)data.id);
            if (insData == null)
            {
                continue;
            }

            // If a slot is missing, num does not advance, so the next instance tries the same
            // slot.
            GameObject obj = CoreUtility.findGameObject(m_TeamInsBgObj, "Instance_" + num.ToString());
            if (null == obj)
            {
                continue;
            }
            ++num;

            NGUIX_UIUserData userdata = CoreUtility.AttachUniqueComponent<NGUIX_UIUserData>(obj);
            userdata.IntValue = data.id;

            // The instance is selectable only if its BitIndex bit is set in can_into_flag.
            bool enable = MathTools.has_bit(leftCountCmd.can_into_flag, data.BitIndex);
            if (!enable)
            {
                m_SelectMulIns.Remove((uint)data.id);
            }
            userdata.BoolValue = m_SelectMulIns.Contains((uint)data.id);

            _SelectMulInstance(obj, m_SelectMulIns.Contains((uint)insData.Id), enable);
            UIControlUtil.SetLabelText(obj, "Name", insData.Name);
        }

        // Leftover slots get IntValue 0, which marks them as empty.
        for (int i = num; i < MaxMulInstanceGrid; ++i)
        {
            GameObject obj = CoreUtility.findGameObject(m_TeamInsBgObj, "Instance_" + i.ToString());
            if (null == obj)
            {
                continue;
            }
            NGUIX_UIUserData userdata = CoreUtility.AttachUniqueComponent<NGUIX_UIUserData>(obj);
            userdata.IntValue = 0;
            obj.SetActive(false);
        }
    }

    /// <summary>
    /// Does nothing while hidden; the selection state is redrawn when OnEnable calls it again.
    /// </summary>
    void ResetPanelData()
    {
        if (!visible)
        {
            return;
        }

        _Select1V1();
        _Select3V3();

        RefreshMulInstanceLeftCount();
    }

    /// <summary>
    /// The slot's IntValue holds the team instance id. If its award was already taken, a tip is
    /// shown, but the selection still toggles.
    /// </summary>
    void OnMulInstanceClick(GameObject obj)
    {
        NGUIX_UIUserData userdata = obj.GetComponent<NGUIX_UIUserData>();
        TeamInstance teamData = RCD.SelectDic<int, TeamInstance>(userdata.IntValue);
        if(teamData == null)
        {
            return;
        }

        uint gotFlag = MulPlayerPreparePanel.Me.TeamInstanceLeftCount.got_prise_flag;
        if(MathTools.has_bit(gotFlag, teamData.BitIndex))
        {
            if(BroadcastPanel.Me)
            {
                BroadcastPanel.Me.AddBroadcastText("[C9AC80]" + Localization.Get("MulInstance_NoAwardNeedResetTips"));
            }
        }

        userdata.BoolValue = !userdata.BoolValue;
        if (userdata.BoolValue)
        {
            //选择
            if (!m_SelectMulIns.Contains((uint)userdata.IntValue))
            {
                m_SelectMulIns.Add((uint)userdata.IntValue);
            }
        }
        else
        {
            //取消选择
            m_SelectMulIns.Remove((uint)userdata.IntValue);
        }
        // Changing the selection cancels any running match, so the server does not keep matching
        // the old set.
        FinishQueue();

        _SelectMulInstance(obj, userdata.BoolValue, true);
    }

    /// <summary>
    /// Enabled slots use button_02 when selected and button_03 when not; disabled slots use
    /// button_04 and lose their collider.
    /// </summary>
    void _SelectMulInstance(GameObject obj, bool select, bool enable)
    {
        UISprite bg = obj.GetComponent<UISprite>();
        if (enable)
        {
            bg.spriteName = select ? "button_02" : "button_03";
        }
        else
        {
            bg.spriteName = "button_04";
        }
        Collider bt = obj.GetComponent<BoxCollider>();
        bt.enabled = enable;
    }

    /// <summary>
    /// Uses GetComponent, so it relies on _Select1V1 having attached the user data earlier (through
    /// OnEnable and ResetPanelData).
    /// </summary>
    void On1V1ButtonClick()
    {
        NGUIX_UIUserData userdata = m_ArenaButtonObj.GetComponent<NGUIX_UIUserData>();
        userdata.BoolValue = !userdata.BoolValue;
        m_Select1V1 = userdata.BoolValue;
        _Select1V1();
        FinishQueue();
    }
    /// <summary>
    /// Draws the button from m_Select1V1 and writes the flag back to the user data, so the next
    /// click toggles from the current state.
    /// </summary>
    void _Select1V1()
    {
        UISprite bg = m_ArenaButtonObj.GetComponent<UISprite>();
        bg.spriteName = m_Select1V1 ? "button_02" : "button_03";

        UILabel text = CoreUtility.findGameObjectComponent<UILabel>(m_ArenaButtonObj, "Name");
        if (m_Select1V1)
        {
            text.color = NGUIText.ParseColor("[FFFFFF]");
        }
        else
        {
            text.color = NGUIText.ParseColor("[4C4C4C]", 1);
        }

        NGUIX_UIUserData userdata = CoreUtility.AttachUniqueComponent<NGUIX_UIUserData>(m_ArenaButtonObj);
        userdata.BoolValue = m_Select1V1;
    }
    /// <summary>
    /// Same toggle flow as the 1v1 button, applied to the 3v3 button.
    /// </summary>
    void On3V3ButtonClick()
    {
        NGUIX_UIUserData userdata = m_ArenaThreeButtonObj.GetComponent<NGUIX_UIUserData>();
        userdata.BoolValue = !userdata.BoolValue;
        m_Select3V3 = userdata.BoolValue;
        _Select3V3();
        FinishQueue();
    }
    void _Select3V3()
    {
        UISprite bg = m_ArenaThreeButtonObj.GetComponent<UISprite>();
        bg.spriteName = m_Select3V3 ? "button_02" : "button_03";

        UILabel text = CoreUtility.findGameObjectComponent<UILabel>(m_ArenaThreeButtonObj, "Name");
        if (m_Select3V3)
        {
            text.color = NGUIText.ParseColor("[FFFFFF]");
        }
        else
        {
            text.color = NGUIText.ParseColor("[4C4C4C]", 1);
        }

        NGUIX_UIUserData userdata = CoreUtility.AttachUniqueComponent<NGUIX_UIUserData>(m_ArenaThreeButtonObj);
        userdata.BoolValue = m_Select3V3;
    }

    /// <summary>
    /// A reply with all three fields zero confirms a cancel. Any other reply replaces the local
    /// selection with what the server is matching.
    /// </summary>
    public void OnRetAutoMatchTotalClientCmd(RetAutoMatchTotalClientCmd cmd)
    {
        if(cmd.match_1v1 == 0 && cmd.match_3v3 == 0 && cmd.match_team_instance_num == 0)
        {
            //取消匹配成功
            MatchInfo = null;
            UpdateQueueUIState();

            //清除匹配的相关信息
            UtilGlobalEvent._TriggerEvent(GlobalEvent.OnAutoMatchEnd);
            return;
        }

        MatchInfo = cmd;
        // Only a value of exactly 1 counts as selected.
        m_Select1V1 = 1 == cmd.match_1v1;
        m_Select3V3 = 1 == cmd.match_3v3;
        m_SelectMulIns.Clear();
        if (cmd.match_team_instance_num > 0 && cmd.match_team_instance_fb_id != null)
        {
            m_SelectMulIns.AddRange(cmd.match_team_instance_fb_id);
        }
        UpdateQueueUIState();
        ResetPanelData();
    }

    /// <summary>
    /// The HUD state updates even while hidden; the start and finish buttons swap only while the
    /// panel is visible.
    /// </summary>
    void UpdateQueueUIState()
    {
        EnableQueueAnimation();

        if (visible)
        {
            bool inMatch = IsInMatch;
            m_StartButtonObj.SetActive(!inMatch);
            m_FinishButtonObj.SetActive(inMatch);
        }
    }

    /// <summary>
    /// For example, with RefuseSecond 30 and 12 seconds passed, the tip shows 18 and nothing is
    /// sent.
    /// </summary>
    void OnStartQueue()
    {
        float passSeconds = Time.realtimeSinceStartup - TopDepthPanel.Me.RefuseStartTime;
        if(passSeconds < RefuseSecond)
        {
            string s = Localization.Get("Queue_RefuseFormat");
            s = string.Format(s, Mathf.RoundToInt(RefuseSecond - passSeconds));
            BroadcastPanel.Me.AddBroadcastText("[C9AC80]" + s);
            return;
        }
        StartQueue();

        ClosePanel();

        // Set after the request so that hiding and showing, and later 3v3 info replies, restart
        // matching.
        m_AutoMatchState = true;

        if (ArenaPanel.Me != null)
        {
            ArenaPanel.Me.CloseDirectly();
        }
    }

    /// <summary>
    /// At least one choice is needed; each arena flag is sent as 0 or 1, and the id array only when
    /// instances are chosen.
    /// </summary>
    void StartQueue()
    {
        if (!m_Select1V1 && !m_Select3V3 && m_SelectMulIns.Count <= 0)
        {
            //至少选择一个匹配项
            return;
        }

        AutoMatchTotalClientCmd cmd = new AutoMatchTotalClientCmd();
        cmd.match_1v1 = (uint)(m_Select1V1 ? 1 : 0);
        cmd.match_3v3 = (uint)(m_Select3V3 ? 1 : 0);
        cmd.match_team_instance_num = (uint)m_SelectMulIns.Count;
        if (m_SelectMulIns.Count > 0)
        {
            cmd.match_team_instance_fb_id = m_SelectMulIns.ToArray();
        }
        Network.Message.SendCommand(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, (ushort)instance_command.AUTO_MATCH_TOTAL_CLIENT_C, cmd);
    }

    /// <summary>
    /// The finish button also turns auto-match off, unlike plain FinishQueue, which other handlers
    /// use to cancel just the current request.
    /// </summary>
    void OnFinishQueue()
    {
        FinishQueue();
        m_AutoMatchState = false;
    }

    /// <summary>
    /// Clears the match locally without sending anything to the server.
    /// </summary>
    public void OnCancelMatch()
    {
        m_AutoMatchState = false;

        MatchInfo = null;
        UpdateQueueUIState();
    }

    /// <summary>
    /// Sends only while matching. The all-zero command is the cancel request, and its all-zero
    /// reply clears MatchInfo.
    /// </summary>
    public void FinishQueue()
    {
        if (!Me.IsInMatch)
        {
            return;
        }
        AutoMatchTotalClientCmd cmd = new AutoMatchTotalClientCmd();
        cmd.match_1v1 = (uint)0;
        cmd.match_3v3 = (uint)0;
        cmd.match_team_instance_num = 0;
        cmd.match_team_instance_fb_id = null;
        Network.Message.SendCommand(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, (ushort)instance_command.AUTO_MATCH_TOTAL_CLIENT_C, cmd);
    }

    /// <summary>
    /// While matching and visible, the QueueState animation runs and is tinted yellow; the HUD
    /// button is refreshed in every case.
    /// </summary>
    void EnableQueueAnimation()
    {
        bool inMatch = IsInMatch;

        if (visible)
        {
            UISpriteAnimation anim = CoreUtility.findGameObjectComponent<UISpriteAnimation>(gameObject, "QueueState");
            if (null != anim)
            {
                anim.enabled = inMatch;
            }

            UISprite bg = CoreUtility.findGameObjectComponent<UISprite>(gameObject, "QueueState");
            if (inMatch)
            {
                bg.color = NGUIText.ParseColor("[F5C901]", 1);
            }
            else
            {
                bg.color = NGUIText.ParseColor("[FFFFFF]");
            }
        }

        if(HUDPanel.Me != null)
        {
            HUDPanel.Me.UpdateQueueButtonState();
        }
    }

    /// <summary>
    /// Awards remain while used_times is below can_got_prise_times; for example, 3 used of 3 gives
    /// false and drops a 1v1 selection.
    /// </summary>
    public void OnRepondArenaInfoClientCmd(RepondArenaInfoClientCmd cmd)
    {
        m_1V1HaveAward = cmd.info.used_times < cmd.info.can_got_prise_times;

        if (m_Select1V1 && !m_1V1HaveAward)
        {
            m_Select1V1 = false;
        }
    }

    /// <summary>
    /// Updates 3v3 award availability the same way, then restarts matching if auto-match is on.
    /// </summary>
    public void OnRetArena3v3InfoClientCmd(ref RetArena3v3InfoClientCmd cmd)
    {
        m_3V3HaveAward = cmd.used_times < cmd.total_times;

        if (m_Select3V3 && !m_3V3HaveAward)
        {
            m_Select3V3 = false;
        }

        if (m_AutoMatchState)
        {
            StartQueue();
        }

        // Only the first reply after construction or login shows the HUD flag from HaveAward;
        // later replies clear it.
        if (m_NeedCheckFlag)
        {
            m_NeedCheckFlag = false;
            //第一次登陆，检测有无可领取奖励的队列
            if (HUDPanel.Me != null)
            {
                Some config = RCD.Some();
                HUDPanel.Me.EnableQueueFlag(HaveAward);
            }
        }
        else
        {
            if (HUDPanel.Me != null)
            {
                HUDPanel.Me.EnableQueueFlag(false);
            }
        }
    }

    public void OnAutoMatchSuccessClientCmd()
    {
    }

    /// <summary>
    /// If 1v1 is already being matched, the panel only opens; otherwise the current match is
    /// cancelled, 1v1 is preselected and the panel opens.
    /// </summary>
    public void OnSelect1V1Match()
    {
        if(IsInMatch && m_Select1V1)
        {
            ShowPanel();
            return;
        }

        FinishQueue();
        m_Select1V1 = true;
        ShowPanel();
    }

    /// <summary>
    /// Found by name in OnPanelAttach.
    /// </summary>
    GameObject m_TeamInsBgObj;
    GameObject m_ArenaButtonObj;
    GameObject m_ArenaThreeButtonObj;
    GameObject m_StartButtonObj;
    GameObject m_FinishButtonObj;
}
