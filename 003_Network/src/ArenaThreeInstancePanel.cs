/*
 * Drives the in-battle and result screens of a three-versus-three instance. Server messages and
 * global events feed it. Instance status schedules a final sixty-second countdown. OnSync3V3Player
 * builds the m_PlayerData list, which a 100 ms timer uses to refresh HP bars and detect deaths.
 * OnSync3V3Result switches to the result view and starts a ten-second timer that leaves the
 * instance. A roster that arrives before the panel's game object exists is held in
 * m_Sync3V3PlayerClientCmd and replayed by ShowPanel. The countdown state in m_LeaveTime,
 * m_SyncTime and m_ShowLeaveTime is shared by the status handler and the timer.
 */
using Network.MsgDataHolder;
using System;
using System.Collections.Generic;
using UnityEngine;

public class ArenaThreeInstancePanel : PanelBase
{
    #region InstanceMemberLimit
    /// <summary>
    /// One roster slot: the UI grid row it draws into, the player record from the roster message,
    /// and a flag. Once the flag is set, the 100 ms refresh skips the slot until the roster is
    /// rebuilt.
    /// </summary>
    public class PlayerDataInfo
    {
        public GameObject playerGridObj;
        public Sync3V3PlayerClientCmd.Player player;
        public bool isDead = false;
    }
    /// <summary>
    /// Slots per team; it bounds the indexes into players1 and players2 and the _0 to _2 suffixes
    /// of the grid object names.
    /// </summary>
    public const int MaxShowPlayerNum = 3;

    public static ArenaThreeInstancePanel Me = null;

    /// <summary>
    /// Roster received while gameObject was null; ShowPanel replays it once and then clears it.
    /// </summary>
    Sync3V3PlayerClientCmd m_Sync3V3PlayerClientCmd = null;
    GameObject m_InstanceInObj = null;
    GameObject m_InstanceResultObj = null;
    GameObject m_TeamMateObj = null;
    GameObject m_EnemyObj = null;
    GameObject m_SucceedPlayerInfoObj = null;
    GameObject m_FalidPlayerInfoObj = null;
    GameObject m_VictoryObj = null;
    GameObject m_FaildObj = null;
    UILabel m_LastTimeLabel = null;
    UILabel m_TimeCountDownLabel = null;
    UISprite m_Team1FlagSpr = null;
    UISprite m_Team2FlagSpr = null;
    /// <summary>
    /// Seconds left before RetCityLastTime returns to town; it counts down in 0.2 steps from 10.
    /// </summary>
    float m_LastTime = 0.0f;
    /// <summary>
    /// Countdown seconds remaining at the moment m_SyncTime was taken. The shown value is this
    /// minus the server time elapsed since then, rather than a value decremented on each tick.
    /// </summary>
    float m_LeaveTime = 0.0f;
    /// <summary>
    /// Gates the label refresh in OnTimer100ms; it is cleared when the countdown passes zero or the
    /// panel is disabled.
    /// </summary>
    bool m_ShowLeaveTime = false;
    /// <summary>
    /// Main player's name, set before the result rows are filled so _ResetResultPlayerData can
    /// highlight the matching row.
    /// </summary>
    string m_TempPlayerName = string.Empty;
    /// <summary>
    /// Team 1 entries first, then team 2, in slot order; cleared and refilled by each roster
    /// message.
    /// </summary>
    List<PlayerDataInfo> m_PlayerData = new List<PlayerDataInfo>();
    DateTime m_SyncTime = DateTime.MinValue;

    /// <summary>
    /// The status and map-enter handlers are registered here for the object's whole life, while the
    /// death handler is registered only while the panel is enabled.
    /// </summary>
    public ArenaThreeInstancePanel()
    {
        Me = this;
        UtilGlobalEvent._RegisterEvent((int)GlobalEvent.RunHandler_Enter, OnRunHandlerEnter);
        UtilGlobalEvent._RegisterEvent((int)GlobalEvent.OnSyncInstanceStatus, OnSyncInstanceStatus);
    }

    protected override void OnPanelAttach()
    {
        IsNeedShowPlayerCurrency = false;
        base.OnPanelAttach();

        m_InstanceInObj = CoreUtility.findGameObject(gameObject, "InstanceIn");
        m_InstanceResultObj = CoreUtility.findGameObject(gameObject, "InstanceResult");

        m_TeamMateObj = CoreUtility.findGameObject(m_InstanceInObj, "TeamMate");
        m_EnemyObj = CoreUtility.findGameObject(m_InstanceInObj, "Enemy");

        m_SucceedPlayerInfoObj = CoreUtility.findGameObject(gameObject, "SucceedPlayerInfo");
        m_FalidPlayerInfoObj = CoreUtility.findGameObject(gameObject, "FalidPlayerInfo");

        m_VictoryObj = CoreUtility.findGameObject(gameObject, "battleVitory");
        m_FaildObj = CoreUtility.findGameObject(gameObject, "battleFaild");

        m_LastTimeLabel = CoreUtility.findGameObjectComponent<UILabel>(gameObject, "lastTime");
        m_TimeCountDownLabel = CoreUtility.findGameObjectComponent<UILabel>(m_InstanceInObj, "TimeCountDown");

        m_Team1FlagSpr = CoreUtility.findGameObjectComponent<UISprite>(m_SucceedPlayerInfoObj, "Winflag");
        m_Team2FlagSpr = CoreUtility.findGameObjectComponent<UISprite>(m_FalidPlayerInfoObj, "Winflag");
    }

    public override void OnEnable()
    {
        base.OnEnable();
        // Removing before adding keeps repeated enables from stacking the same 100 ms callback.
        UtilGlobalTimer._RemoveTimer(OnTimer100ms);
        UtilGlobalTimer._AddTimer(0.1f, OnTimer100ms);
        UtilGlobalEvent._RegisterEvent((int)GlobalEvent.OnPlayerDeadGlobal, OnPlayerDeadGlobal);
        // The countdown label stays hidden until _OnStartCountDown runs.
        m_TimeCountDownLabel.gameObject.SetActive(false);
    }

    public override void OnDisable()
    {
        UtilGlobalEvent._UnregisterEvent((int)GlobalEvent.OnPlayerDeadGlobal, OnPlayerDeadGlobal);
        // This also drops a pending return-to-town countdown, so disabling the panel stops the
        // automatic ExitInstance in RetCityMap.
        UtilGlobalTimer._RemoveTimer(RetCityLastTime);
        UtilGlobalTimer._RemoveTimer(OnTimer100ms);
        base.OnDisable();
        m_ShowLeaveTime = false;
    }

    void OnSyncInstanceStatus(object arg)
    {
        SyncInstanceStatusClientCmd cmd = (SyncInstanceStatusClientCmd)arg;
        // Only a 3v3 instance opens the panel, but the countdown below runs for any status that is
        // not a finish step.
        if ((int)SceneType.SceneType_PVP_3V3 == (int)cmd.fb_type && !visible)
        {
            ShowPanel();
        }

        if (!cmd.is_finish_step)
        {
            // leave_time is in milliseconds. For example, 45000 gives 45 seconds and starts the
            // countdown now. 90000 gives 90 seconds, so a one-shot timer fires after 30 seconds
            // and OnStartCountDown begins a 60-second countdown.
            float leaveTime = (float)cmd.leave_time / 1000.0f;
            if (leaveTime < 60.0f)
            {
                _OnStartCountDown(leaveTime);
            }
            else
            {
                // Each status message replaces any earlier scheduled start instead of adding a
                // second one.
                UtilGlobalTimer._RemoveTimer(OnStartCountDown);
                UtilGlobalTimer._AddOnceTimer(leaveTime - 60.0f, OnStartCountDown);
            }
        }
    }

    void OnStartCountDown()
    {
        _OnStartCountDown(60.0f);
    }

    void _OnStartCountDown(float leaveTime)
    {
        m_LeaveTime = leaveTime;
        m_ShowLeaveTime = true;
        // The start moment is taken in server time, so SetLeaveTimeLabel can compute the remainder
        // from it.
        m_SyncTime = TimeMsg.Me.GetServerTime();

        if (null != m_TimeCountDownLabel)
        {
            m_TimeCountDownLabel.gameObject.SetActive(true);
        }

        SetLeaveTimeLabel();
    }

    void SetLeaveTimeLabel()
    {
        DateTime now = TimeMsg.Me.GetServerTime();
        TimeSpan span = now.Subtract(m_SyncTime);
        float deltaTime = (float)span.TotalSeconds;
        // Example: the countdown started with 60, and 25.4 seconds have passed. leaveTime is 34.6,
        // rounded to 35 and shown as 00:35 in the colour used above 30 seconds. From 30 down, the
        // other colour is used.
        float leaveTime = m_LeaveTime - deltaTime;
        // Once the remainder is negative, the countdown ends, the label is hidden and OnTimer100ms
        // stops calling here.
        if (leaveTime < 0.0f)
        {
            m_ShowLeaveTime = false;
            if (null != m_TimeCountDownLabel)
            {
                m_TimeCountDownLabel.gameObject.SetActive(false);
            }
        }
        else
        {
            int showTime = Mathf.RoundToInt(leaveTime);
            string color = "[FFFFFF]";
            if (showTime <= 30)
            {
                color = "[C32900]";
            }
            else
            {
                color = "[F5C901]";
            }

            // The minutes are fixed at 00 because the countdown only starts from values of at most
            // sixty seconds.
            string text = "00:{0:00}";
            text = string.Format(text, showTime);
            if (null != m_TimeCountDownLabel)
            {
                // Re-activates the label in case it was hidden, for example by OnEnable after the
                // countdown had started.
                if (!m_TimeCountDownLabel.gameObject.activeInHierarchy)
                {
                    m_TimeCountDownLabel.gameObject.SetActive(true);
                }
                m_TimeCountDownLabel.text = color + text;
            }
        }
    }

    void OnRunHandlerEnter(object arg)
    {
        // Closes only on entering a map of the Rest field type; other map types leave the panel
        // open.
        if (MapFieldType.Rest == RunHandler.CurrentMapFieldType)
        {
            ClosePanel();
        }
    }

    void OnPlayerDeadGlobal(object arg)
    {
        // arg is the dead player's uint id. Only the first matching slot is changed: it is flagged
        // dead, its head icon is swapped to the disabled variant for its role and its HP bar is
        // set to zero. An unknown id changes nothing.
        uint id = (uint)arg;
        for (int i = 0, icnt = m_PlayerData.Count; i < icnt; ++i)
        {
            if (m_PlayerData[i].player.id == id)
            {
                m_PlayerData[i].isDead = true;
                if (null != gameObject)
                {
                    UISprite headIconSpr = CoreUtility.findGameObjectComponent<UISprite>(m_PlayerData[i].playerGridObj, "PlayerIcon");
                    headIconSpr.spriteName = ItemUtil.GetHeadDisableIcon((Role)(int)m_PlayerData[i].player.role);
                    UIControlUtil.SetProgressBarPercent(m_PlayerData[i].playerGridObj, "HP_progress", 0.0f);
                }
                break;
            }
        }
    }

    /// <summary>
    /// Runs every 0.1 s while enabled. Each live slot whose entity can no longer be found is
    /// treated as dead. Every slot that was live at the start of its check then has its HP bar
    /// refreshed. The countdown label is refreshed after the slots.
    /// </summary>
    void OnTimer100ms()
    {
        for (int i = 0, icnt = m_PlayerData.Count; i < icnt; ++i)
        {
            if (!m_PlayerData[i].isDead)
            {
                ulong entityId = EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_Player, m_PlayerData[i].player.id);
                GameObject entity = EntityManager.Me.GetEntity(entityId);
                if (null == entity && !m_PlayerData[i].isDead)
                {
                    OnPlayerDeadGlobal(m_PlayerData[i].player.id);
                }

                // This also runs for a slot just marked dead above. _ResetPlayerData then finds no
                // component and calls OnPlayerDeadGlobal again, which applies the same settings.
                _ResetPlayerData(m_PlayerData[i]);
            }
        }
        if (m_ShowLeaveTime)
        {
            SetLeaveTimeLabel();
        }
    }

    /// <summary>
    /// Sets the slot's HP bar to HP over MaxHP, read from the entity's base component; for example,
    /// 750 of 1000 gives 0.75. A slot whose entity has no component is handled as a death.
    /// </summary>
    void _ResetPlayerData(PlayerDataInfo info)
    {
        if (null == gameObject)
        {
            return;
        }

        ulong entityId = EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_Player, info.player.id);
        EntityBaseComponent comp = EntityManager.Me.GetEntityComponent<EntityBaseComponent>(entityId);
        if (null == comp)
        {
            OnPlayerDeadGlobal(info.player.id);
            return;
        }
        uint HP = comp.GetValueT<uint>("HP", 0);
        uint MaxHP = comp.GetValueT<uint>("MaxHP", 0);

        UIControlUtil.SetProgressBarPercent(info.playerGridObj, "HP_progress", (float)HP / (float)MaxHP);
    }

    public override void ShowPanel()
    {
        base.ShowPanel();

        // When base.ShowPanel leaves gameObject null, the view is not set up here and the cached
        // roster stays for a later call.
        if (null == gameObject)
        {
            return;
        }

        if (null != m_InstanceInObj)
        {
            m_InstanceInObj.SetActive(true);
        }

        if (null != m_InstanceResultObj)
        {
            m_InstanceResultObj.SetActive(false);
        }

        // Applies a roster that arrived before the panel existed, then drops it so it is applied
        // only once.
        if (null != m_Sync3V3PlayerClientCmd)
        {
            OnSync3V3Player(m_Sync3V3PlayerClientCmd);
            m_Sync3V3PlayerClientCmd = null;
        }
    }

    /// <summary>
    /// Fills one in-battle grid row. An id of 0 marks an empty slot and hides the row. A filled row
    /// starts at full HP until the 100 ms refresh reads the real values.
    /// </summary>
    void _ResetPlayerData(GameObject obj, Sync3V3PlayerClientCmd.Player player)
    {

        if (0 == player.id)
        {
            obj.SetActive(false);
        }
        else
        {
            obj.SetActive(true);
            UIControlUtil.SetLabelText(obj, "PlayerLevel", player.level.ToString());
            UISprite headIconSpr = CoreUtility.findGameObjectComponent<UISprite>(obj, "PlayerIcon");
            headIconSpr.spriteName = ItemUtil.GetHeadIcon((Role)(int)player.role);
            UIControlUtil.SetLabelText(obj, "PlayerName", player.name_str);
            UIControlUtil.SetProgressBarPercent(obj, "HP_progress", 1.0f);
        }
    }

    public void OnSync3V3Player(Sync3V3PlayerClientCmd cmd)
    {
        // Without a game object, the message is cached for ShowPanel. Otherwise m_PlayerData is
        // rebuilt: players1 goes into the TeamMate rows and players2 into the Enemy rows, and the
        // main player is matched by entity name.
        if (null == gameObject)
        {
            m_Sync3V3PlayerClientCmd = cmd;
            return;
        }
        {
            string playerName = string.Empty;
            EntityBaseComponent mainPlayerComponet = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
            if (null != mainPlayerComponet)
            {
                playerName = mainPlayerComponet.GetValueT<string>("EntityName", string.Empty);
            }
            bool bFindMainPlayerAtTeam1 = false;
            {
                m_PlayerData.Clear();
                for (int i = 0; i < MaxShowPlayerNum; ++i)
                {
                    GameObject obj = CoreUtility.findGameObject(m_TeamMateObj, "TeamMate_" + i.ToString());
                    // A missing grid object or a null slot ends the whole method here, so later
                    // slots, team 2 and the bar sprites are left as they were.
                    if (null == obj || null == cmd.players1[i])
                    {
                        return;
                    }
                    PlayerDataInfo info = new PlayerDataInfo();
                    info.playerGridObj = obj;
                    info.player = cmd.players1[i];
                    m_PlayerData.Add(info);

                    if (info.player.name_str == playerName)
                    {
                        bFindMainPlayerAtTeam1 = true;
                    }
                    _ResetPlayerData(obj, cmd.players1[i]);
                }

                // The team holding the main player gets bar_hp_01 and the other team gets
                // bar_hp_02. For example, a main player in players2 gives team 1 bar_hp_02 and
                // team 2 bar_hp_01. If the name matches in neither team, both get bar_hp_02.
                string progressBarFore = string.Empty;
                if (bFindMainPlayerAtTeam1)
                {
                    progressBarFore = "bar_hp_01";
                }
                else
                {
                    progressBarFore = "bar_hp_02";
                }

                CoreUtility.findGameObjectComponentX<UISprite>(m_TeamMateObj, "TeamMate_0.HP_progress.Foreground").spriteName = progressBarFore;
                CoreUtility.findGameObjectComponentX<UISprite>(m_TeamMateObj, "TeamMate_1.HP_progress.Foreground").spriteName = progressBarFore;
                CoreUtility.findGameObjectComponentX<UISprite>(m_TeamMateObj, "TeamMate_2.HP_progress.Foreground").spriteName = progressBarFore;

            }

            {
                bool bFindMainPlayerAtTeam2 = false;
                for (int i = 0; i < MaxShowPlayerNum; ++i)
                {
                    GameObject obj = CoreUtility.findGameObject(m_EnemyObj, "Enemy_" + i.ToString());
                    if (null == obj || null == cmd.players2[i])
                    {
                        return;
                    }
                    PlayerDataInfo info = new PlayerDataInfo();
                    info.playerGridObj = obj;
                    info.player = cmd.players2[i];
                    m_PlayerData.Add(info);

                    _ResetPlayerData(obj, cmd.players2[i]);

                    if (info.player.name_str == playerName)
                    {
                        bFindMainPlayerAtTeam2 = true;
                    }
                }

                string progressBarFore = string.Empty;
                if (bFindMainPlayerAtTeam2)
                {
                    progressBarFore = "bar_hp_01";
                }
                else
                {
                    progressBarFore = "bar_hp_02";
                }

                CoreUtility.findGameObjectComponentX<UISprite>(m_EnemyObj, "Enemy_0.HP_progress.Foreground").spriteName = progressBarFore;
                CoreUtility.findGameObjectComponentX<UISprite>(m_EnemyObj, "Enemy_1.HP_progress.Foreground").spriteName = progressBarFore;
                CoreUtility.findGameObjectComponentX<UISprite>(m_EnemyObj, "Enemy_2.HP_progress.Foreground").spriteName = progressBarFore;

            }
        }
    }

    /// <summary>
    /// Switches to the result view. The main player's team is found by name: 1, 2, or 0 if absent.
    /// The winner's flag shows the win sprite. The victory banner appears only when cmd.winer
    /// equals that team; any other winer value, 0 included, shows the failure banner. Example:
    /// winer 2 with the main player in players2 gives team 2 the win flag and shows the victory
    /// banner.
    /// </summary>
    public void OnSync3V3Result(Sync3V3ResultClientCmd cmd)
    {
        m_InstanceResultObj.SetActive(true);
        EntityBaseComponent mainPlayerComponet = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
        if (null != mainPlayerComponet)
        {
            // If the component is missing, the name from the previous result is kept.
            m_TempPlayerName = mainPlayerComponet.GetValueT<string>("EntityName", string.Empty);
        }

        uint winTeam = 0;
        for (int i = 0; i < MaxShowPlayerNum; ++i)
        {
            GameObject succeedObj = CoreUtility.findGameObject(m_SucceedPlayerInfoObj, "Player_" + i.ToString());
            // players1 fills the SucceedPlayerInfo rows and players2 fills the FalidPlayerInfo
            // rows, whatever cmd.winer says.
            _ResetResultPlayerData(succeedObj, cmd.players1[i]);
            GameObject falidObj = CoreUtility.findGameObject(m_FalidPlayerInfoObj, "Player_" + i.ToString());
            _ResetResultPlayerData(falidObj, cmd.players2[i]);

            if (null != cmd.players1[i] && cmd.players1[i].name_str == m_TempPlayerName)
            {
                winTeam = 1;
            }
            if (null != cmd.players2[i] && cmd.players2[i].name_str == m_TempPlayerName)
            {
                winTeam = 2;
            }
        }

        m_VictoryObj.SetActive(false);
        m_FaildObj.SetActive(false);
        m_Team1FlagSpr.spriteName = "text_lose_01";
        m_Team2FlagSpr.spriteName = "text_lose_01";
        if (1 == cmd.winer)
        {
            m_Team1FlagSpr.spriteName = "text_win_01";
            if (1 == winTeam)
            {
                m_VictoryObj.SetActive(true);
            }
            else
            {
                m_FaildObj.SetActive(true);
            }
        }
        else if (2 == cmd.winer)
        {
            m_Team2FlagSpr.spriteName = "text_win_01";
            if (2 == winTeam)
            {
                m_VictoryObj.SetActive(true);
            }
            else
            {
                m_FaildObj.SetActive(true);
            }
        }
        else
        {
            m_FaildObj.SetActive(true);
        }

        m_InstanceInObj.SetActive(false);

        if (FightingPanel.Me != null)
        {
            FightingPanel.Me.ClosePanel();
        }

        // Ten seconds until the automatic return to town; BackTownTimeCountDown shows the value
        // and starts the 0.2 s ticks.
        m_LastTime = 10f;
        BackTownTimeCountDown();
    }

    /// <summary>
    /// Null rows or players are skipped, so a short team leaves its extra rows with their previous
    /// contents.
    /// </summary>
    void _ResetResultPlayerData(GameObject obj, Sync3V3ResultClientCmd.Player player)
    {
        if (null == obj || null == player)
        {
            return;
        }

        string playerName = player.name_str;
        UIControlUtil.SetLabelText(obj, "Name", playerName);
        UIControlUtil.SetLabelText(obj, "Level", player.level.ToString());
        UIControlUtil.SetLabelText(obj, "Power", player.power.ToString());
        UIControlUtil.SetLabelText(obj, "Honor", player.honor.ToString());
        GameObject isMe = CoreUtility.findGameObject(obj, "IsMe");
        if (null != isMe)
        {
            isMe.SetActive(m_TempPlayerName == playerName); // 自己就高光显示
        }
    }


    /// <summary>
    /// Shows the full starting value, then adds the 0.2 s timer whose ticks count down in
    /// RetCityLastTime.
    /// </summary>
    void BackTownTimeCountDown()
    {
        string content = Localization.Get("Result_LastSecond");
        content = string.Format(content, (uint)m_LastTime);
        m_LastTimeLabel.text = content;

        TSingletonX<UtilGlobalTimer>.Me.AddTimer(0.2f, RetCityLastTime);
    }
    /// <summary>
    /// Removing the tick timer keeps RetCityLastTime from calling this again after the panel
    /// closes.
    /// </summary>
    public void RetCityMap()
    {
        ClosePanel();
        UtilGlobalTimer._RemoveTimer(RetCityLastTime);
        InstanceUtil.ExitInstance();
    }
    /// <summary>
    /// Each tick subtracts 0.2, and the label shows the truncated whole seconds, so after the first
    /// tick 9.8 is shown as 9. After about fifty ticks, the value falls below zero and RetCityMap
    /// runs instead of the label update.
    /// </summary>
    public void RetCityLastTime()
    {
        m_LastTime -= 0.2f;
        if (m_LastTime < 0f)
        {
            RetCityMap();
            return;
        }

        string content = Localization.Get("Result_LastSecond");
        content = string.Format(content, (uint)m_LastTime);
        m_LastTimeLabel.text = content;

    }
    #endregion InstanceMemberLimit
}
