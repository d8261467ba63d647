/*
 * Runs the in-instance HUD. It shows itself only on Fight and FightRace maps, then switches
 * between an animated scene-name banner and the countdown area. Handlers registered in the
 * constructor react to instance status sync, dropped items, timeouts, NPC refresh requests and the
 * end of a run. Buff and debuff icons are BuffInfo records kept in two lists, fed by skill-state
 * commands, sorted by remaining time, laid out in UI tables and recycled through a spare list.
 * Status sync can start a timer-driven mm:ss countdown and load transmit effects once per stay.
 * OnDisable and ClosePanel reset the shared fields SceneID, IsFinishStep, WaitLevelUpEffect and
 * the countdown start time.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class InstancePanel : PanelBase
{
    /// <summary>
    /// Static handle to the panel, set by the constructor to the most recently constructed
    /// instance.
    /// </summary>
    public static InstancePanel Me = null;
    /// <summary>
    /// Used both as the resource key for the transmit effect and as the name given to each
    /// instantiated copy.
    /// </summary>
    public const string InstanceTransmitEffectName = "Scene_ChuanSongZhen";
    GameObject m_InsNameObj = null;
    GameObject m_CountDownObj = null;
    GameObject m_MultiBatchMonsterPanel = null;

    /// <summary>
    /// Starts true and is cleared at the end of ShowPanel. The first show therefore goes straight
    /// to the instance UI, and every later show plays the scene-name banner first.
    /// </summary>
    bool IsOffLine = true;

    /// <summary>
    /// Copied from the is_finish_step flag of each status sync; a true value triggers loading of
    /// the transmit effects.
    /// </summary>
    bool IsFinishStep = false;
    uint SceneID = 0;

    UILabel coutDownText = null;

    List<GameObject> m_TransEffectList = new List<GameObject>();

    PickUpShow m_PickUpShow = null;

    /// <summary>
    /// Number of fixed BuffIcon_N slots (0 to 3) that ResetPlayerBuffIcon fills or hides.
    /// </summary>
    const int MaxPlayerIconNum = 4;
    /// <summary>
    /// Seconds left in the balance countdown; OnStartingBalance sets it to 3 and changeTime
    /// decrements it once per tick.
    /// </summary>
    float m_time = 2;
    public const float balance_time = 3f;
    
    /// <summary>
    /// Guards LoadSceneTransmintEffect so effects are requested only once until OnDisable clears
    /// the flag.
    /// </summary>
    bool m_TransmitActirve = false;

    GameObject m_startBalance;

    public enum ResultType
    {
        ResultType_None = 0,
        ResultType_Ins = 1,
        ResultType_Tower = 2,
    }

    public ResultType InsResutlType = ResultType.ResultType_None;

    public const string InsResultTimeScale = "InsResultTimeScale";

    GameObject m_BuffGridObj;
    GameObject m_BuffParentObj;
    GameObject m_DebuffParentObj;

    /// <summary>
    /// Flicker period in milliseconds; a fading icon switches between visible and near-invisible
    /// every 350 ms.
    /// </summary>
    const float Flicker = 350; // 闪烁变化频率

    UILabel m_PaokuCountDownLabel = null;
    /// <summary>
    /// realtimeSinceStartup value, in seconds, when the countdown started; -1 means no countdown,
    /// and OnPanelAttach hides the label in that case.
    /// </summary>
    float m_StartCountDonwTime = -1f;
    /// <summary>
    /// Total countdown length in seconds, measured from m_StartCountDonwTime.
    /// </summary>
    float m_CountDownTime;
    /// <summary>
    /// Status sync that WantShowPanel replays when its fb_id is nonzero, after which it is replaced
    /// by a default value.
    /// </summary>
    private SyncInstanceStatusClientCmd m_SyncInstanceStatusClientCmd;

    public bool WaitLevelUpEffect = false;        //有玩家升级特效，所以要推迟等升级特效播放完再飘结算界面
    public const float	SlowTime = 5f;				//仙武官阶副本结束飘结算界面的延迟，和InsResultTimeScale配置一样
    public const float WaitLevelUpTime = 3f;           //如果玩家有升级特效要等待的时间

    /// <summary>
    /// Sets Me and hooks the global events, so handlers can fire before the panel has a gameObject;
    /// several of them check for that.
    /// </summary>
    public InstancePanel()
    {
        Me = this;

        //注册server event
        TSingletonX<UtilGlobalEvent>.Me.RegisterEvent((int)GlobalEvent.RunHandler_Enter, OnRunHandlerEnter);
        TSingletonX<UtilGlobalEvent>.Me.RegisterEvent((int)GlobalEvent.OnSyncInstanceStatus, OnSyncInstanceStatus);
        TSingletonX<UtilGlobalEvent>.Me.RegisterEvent((int)GlobalEvent.OnInstanceLostItem, OnInstanceLostItem);
        TSingletonX<UtilGlobalEvent>.Me.RegisterEvent((int)GlobalEvent.OnInstanceTimeoutClient, OnInstanceTimeoutClient);
        TSingletonX<UtilGlobalEvent>.Me.RegisterEvent((int)GlobalEvent.OnRequestFreshNpc, OnRequestFreshNpc);
        TSingletonX<UtilGlobalEvent>.Me.RegisterEvent((int)GlobalEvent.OnInstanceEnd, OnInstanceEnd);//only end pao ku
    }

    /// <summary>
    /// Finds child widgets by name. The multi-batch panel and the PaokuCountDown label are used
    /// without null checks, so both must exist under the panel.
    /// </summary>
    protected override void OnPanelAttach()
    {
        IsNeedShowPlayerCurrency = false;

        base.OnPanelAttach();

        m_InsNameObj = CoreUtility.findGameObject(gameObject, "InstanceNameLabel");
        TweenAlpha tw;
        if (null != m_InsNameObj)
        {
            tw = m_InsNameObj.GetComponent<TweenAlpha>();
            // When the name banner's fade finishes, OnInstanceNameEnd requests an NPC refresh and
            // switches to the instance UI.
            EventDelegate.Add(tw.onFinished, OnInstanceNameEnd);
        }

        m_CountDownObj = CoreUtility.findGameObject(gameObject, "CountDownBack");
        if (null != m_CountDownObj)
        {
            coutDownText = CoreUtility.findGameObjectComponent<UILabel>(m_CountDownObj, "CountDownLabel");
        }

        GameObject PickUpShowObj = CoreUtility.findGameObject(gameObject, "PickupShowPanel");
        if (null != PickUpShowObj)
        {
            m_PickUpShow = CoreUtility.AttachUniqueComponent<PickUpShow>(PickUpShowObj);
        }

        m_MultiBatchMonsterPanel = CoreUtility.findGameObject(gameObject, "MultiBatchMonsterPanel");
        m_MultiBatchMonsterPanel.SetActive(false);

        m_startBalance = CoreUtility.findGameObject(gameObject, "StartBalance");

        m_BuffGridObj = CoreUtility.findGameObjectX(gameObject, "BuffIcon.BuffGrid");
        m_BuffParentObj = CoreUtility.findGameObjectX(gameObject, "BuffIcon.Buff");
        m_DebuffParentObj = CoreUtility.findGameObjectX(gameObject, "BuffIcon.Debuff");

        m_PaokuCountDownLabel = CoreUtility.findGameObjectComponent<UILabel>(gameObject, "PaokuCountDown");
        m_PaokuCountDownLabel.gameObject.SetActive(m_StartCountDonwTime > 0f);
    }

    protected override void WantShowPanel()
    {
        base.WantShowPanel();

        // Replays a stored status sync so the countdown and effects match the server state once
        // the panel is shown.
        if (m_SyncInstanceStatusClientCmd.fb_id != 0)
        {
            OnSyncInstanceStatus(m_SyncInstanceStatusClientCmd);
            m_SyncInstanceStatusClientCmd = new SyncInstanceStatusClientCmd();  // 清理
        }
    }

    /// <summary>
    /// Timer callback; skips the flicker work while both icon lists are empty.
    /// </summary>
    void BuffIconUpdate()
    {
        if (m_PlayerBuff.Count > 0 || m_PlayerDebuff.Count > 0)
            FlickerBuffIcon();
    }

    /// <summary>
    /// Sorts in descending order of remaining time. For example, times 5000 and 2000 put the 5000
    /// record first. A null on either side compares as equal.
    /// </summary>
    private int BuffInfoCompare(BuffInfo left, BuffInfo right)
    {
        if (left == null || right == null)
            return 0;

        return right.time.CompareTo(left.time);
    }

    /// <summary>
    /// Fills the fixed BuffIcon_N slots from the buff list only (not debuffs), stopping after
    /// MaxPlayerIconNum slots, then hides the unused ones.
    /// </summary>
    void ResetPlayerBuffIcon()
    {
        int iconIndex = 0;
        for (int i = 0, imax = m_PlayerBuff.Count; i < imax; ++i)
        {
            BuffInfo info = m_PlayerBuff[i];
            // The slot index advances only for buffs whose slot exists, so a missing slot is
            // skipped without using up a position.
            UISprite iconSpr = CoreUtility.findGameObjectComponent<UISprite>(gameObject, "BuffIcon_" + iconIndex);
            if (null == iconSpr)
                continue;

            if (info.icon != null)
            {
                UIAtlas at = PanelManager.GetAtlas(info.icon.Imageset);
                iconSpr.gameObject.SetActive(true);
                if (info.icon != null && null != at)
                {
                    iconSpr.atlas = at;
                    iconSpr.spriteName = info.icon.Image;
                }
            }

            UISprite iconMask = CoreUtility.findGameObjectComponent<UISprite>(iconSpr.gameObject, "Mask");
            if (null != iconMask)
            {
                // Fill is the elapsed share of the buff's duration, all in milliseconds. With
                // max_time 10000, time 6000 at sync and 1000 ms passed since syncTime: (10000 -
                // 6000 + 1000) / 10000 = 0.5.
                iconMask.fillAmount = (info.max_time - info.time + Time.realtimeSinceStartup * 1000.0f - info.syncTime) / info.max_time;
            }

            if (++iconIndex >= MaxPlayerIconNum)
                break;
        }

        // Slots from iconIndex up to 3 are deactivated, so a shrinking list leaves no stale icons
        // behind.
        for (int i = iconIndex; i < MaxPlayerIconNum; ++i)
        {
            GameObject iconObj = CoreUtility.findGameObject(gameObject, "BuffIcon_" + i);
            if (null != iconObj)
                iconObj.SetActive(false);
        }
    }

    // 闪烁操作
    void FlickerBuffIcon()
    {
        // Current time in seconds; it is multiplied by 1000 below to compare with syncTime and
        // time, which are in milliseconds.
        float curTime = Time.realtimeSinceStartup;
        for (int i = 0, imax = m_PlayerBuff.Count; i < imax; ++i)
        {
            BuffInfo info = m_PlayerBuff[i];
            // syncTime + time is the moment the effect ends. Example: synced at 10000 ms with 5000
            // ms left, it ends at 15000. At 12.5 s, 2500 ms remain, which is under 3000, so the
            // icon flickers.
            if (info.syncTime + info.time - curTime * 1000.0f < 3000f)
            {
                // Counts 350 ms periods since sync; continuing the example, (12500 - 10000) / 350
                // = 7, which is odd, so alpha is 0.01.
                int ratio = (int)((curTime * 1000.0f - info.syncTime) / Flicker);
                bool evenCompare = 0 == ratio % 2;
                info.iconSpr.alpha = evenCompare ? 1.0f : 0.01f;
            }
            else
                info.iconSpr.alpha = 1.0f;
        }

        // Same flicker rule applied to debuff icons.
        for (int i = 0, imax = m_PlayerDebuff.Count; i < imax; ++i)
        {
            BuffInfo info = m_PlayerDebuff[i];
            if (info.syncTime + info.time - curTime * 1000.0f < 3000f)
            {
                int ratio = (int)((curTime * 1000.0f - info.syncTime) / Flicker);
                bool evenCompare = 0 == ratio % 2;
                info.iconSpr.alpha = evenCompare ? 1.0f : 0.01f;
            }
            else
                info.iconSpr.alpha = 1.0f;
        }
    }

    /// <summary>
    /// For each listed state with an icon entry, it finds an existing record by hash_key in either
    /// list or takes a recycled or new one. It refreshes the timing of every matched record, then
    /// re-sorts both lists and relays out both tables.
    /// </summary>
    public void OnFreshStateIconListSkillClient(FreshStateIcoListSkillClientCmd cmd)
    {
        if (cmd.num >= 1)
        {
            for (int i = 0; i < cmd.num; ++i )
            {
                StatusProperty property = cmd.state_list[i];
                SkillStatusEntry entry = RCD.SkillStatusEntry(property.status_key.id, property.status_key.level);
                if (null != entry && entry.Icon)
                {
                    // Searches buffs first and debuffs second; hash_key is the identity shared
                    // with OnCancelStateIconListSkillClient and RemoveBuff.
                    BuffInfo info = m_PlayerBuff.Find(new Predicate<BuffInfo>((testInfo) => { return testInfo.id == property.status_key.hash_key; }));
                    if (null == info)
                        info = m_PlayerDebuff.Find(new Predicate<BuffInfo>((testInfo) => { return testInfo.id == property.status_key.hash_key; }));

                    BuffInfo newInfo = null;
                    if (null == info)
                    {
                        newInfo = GenerateBuffInfo();
                        newInfo.id = property.status_key.hash_key;
                        newInfo.icon = RCD.IconSouce((uint)(entry.IconID));
                        newInfo.max_time = property.max_time;
                        // Skill status BuffType 2 or 3 puts the record in the debuff list and
                        // table; any other type counts as a buff.
                        newInfo.IsDebuff = 2 == entry.BuffType || 3 == entry.BuffType;
                        // Puts the record into its list and gives it a sprite, either by
                        // reparenting a recycled one or by cloning the grid template.
                        AddBuff(newInfo);
                    }
                    else
                        newInfo = info;
                    // Records the local receipt time in milliseconds; remaining time is then time
                    // minus the milliseconds elapsed since this moment.
                    newInfo.syncTime = Time.realtimeSinceStartup * 1000.0f;
                    newInfo.time = property.time;
                }
            }
        }

        // Sorting before ResetBuffTable makes the index-based object names follow the order of
        // remaining time.
        m_PlayerBuff.Sort(BuffInfoCompare);
        m_PlayerDebuff.Sort(BuffInfoCompare);

        if (null != gameObject)
        {
            ResetBuffTable(true);
            ResetBuffTable(false);
        }
    }

    /// <summary>
    /// Only the table of the list the record came from is relaid out; if hash_key is unknown,
    /// nothing changes.
    /// </summary>
    public void OnCancelStateIconListSkillClient(CancelStateIcoListSkillClientCmd cmd)
    {
        BuffInfo info = RemoveBuff(cmd.key.hash_key);
        if (null != info)
            ResetBuffTable(info.IsDebuff);
    }

    /// <summary>
    /// Renames each icon object to its list index and then repositions the matching table.
    /// </summary>
    void ResetBuffTable(bool isDebuff)
    {
        if (null == gameObject)
            return;

        if (isDebuff)
        {
            for (int i = 0, imax = m_PlayerDebuff.Count; i < imax; ++i)
                m_PlayerDebuff[i].iconSpr.gameObject.name = i.ToString();
            UIControlUtil.RepositionTable(m_DebuffParentObj);
        }
        else
        {
            for (int i = 0, imax = m_PlayerBuff.Count; i < imax; ++i)
                m_PlayerBuff[i].iconSpr.gameObject.name = i.ToString();
            UIControlUtil.RepositionTable(m_BuffParentObj);
        }
    }

    /// <summary>
    /// Chooses the list and parent table from IsDebuff, then makes the icon visible under that
    /// parent.
    /// </summary>
    void AddBuff(BuffInfo info)
    {
        if (null == info)
            return;

        if (null == gameObject)
            return;

        GameObject rootObject = null;
        if (info.IsDebuff)
        {
            m_PlayerDebuff.Add(info);
            rootObject = m_DebuffParentObj;
        }
        else
        {
            m_PlayerBuff.Add(info);
            rootObject = m_BuffParentObj;
        }

        GameObject go = null;
        if (null != info.iconSpr)
        {
            go = info.iconSpr.gameObject;
            go.SetActive(true);
            // Resets alpha because a recycled sprite may have been left at the faded value.
            info.iconSpr.alpha = 1f;
            info.iconSpr.gameObject.transform.parent = rootObject.transform;
        }
        else
        {
            // NGUITools.AddChild instantiates a copy of the m_BuffGridObj template under the
            // chosen parent.
            go = NGUITools.AddChild(rootObject, m_BuffGridObj);
            go.SetActive(true);
            info.iconSpr = go.GetComponent<UISprite>();
        }

        if (info.icon != null)
        {
            UISprite spr = go.GetComponent<UISprite>();
            if (null != spr)
            {
                spr.spriteName = info.icon.Image;
            }
        }
    }

    /// <summary>
    /// Removes the first record with the given id, searching buffs before debuffs. It hides the
    /// record's sprite, keeps the record in the spare list for GenerateBuffInfo, and returns it, or
    /// null when nothing matches.
    /// </summary>
    BuffInfo RemoveBuff(uint id)
    {
        BuffInfo iterInfo = null;
        for (int i = 0; i < m_PlayerBuff.Count; ++i)
        {
            if (m_PlayerBuff[i].id == id)
            {
                iterInfo = m_PlayerBuff[i];
                m_PlayerBuff.RemoveAt(i);
                break;
            }
        }
        if (null == iterInfo)
        {
            for (int i = 0; i < m_PlayerDebuff.Count; ++i)
            {
                if (m_PlayerDebuff[i].id == id)
                {
                    iterInfo = m_PlayerDebuff[i];
                    m_PlayerDebuff.RemoveAt(i);
                    break;
                }
            }
        }

        if (null != iterInfo && null != gameObject)
        {
            // Resets alpha before hiding so a reused sprite never starts half-faded.
            iterInfo.iconSpr.alpha = 1.0f;
            iterInfo.iconSpr.gameObject.SetActive(false);
            m_PlayerBuffUnEnable.Add(iterInfo);
        }

        return iterInfo;
    }

    /// <summary>
    /// Takes the oldest spare record if there is one; its old iconSpr is kept so AddBuff can
    /// reparent it instead of cloning a new one.
    /// </summary>
    BuffInfo GenerateBuffInfo()
    {
        BuffInfo info = null;
        if (m_PlayerBuffUnEnable.Count > 0)
        {
            info = m_PlayerBuffUnEnable[0];
            m_PlayerBuffUnEnable.RemoveAt(0);
        }
        else
        {
            info = new BuffInfo();
        }

        return info;
    }

    #region void UpdateBuff(float dt)
    /// <summary>
    /// time is the remaining milliseconds at syncTime, max_time is the full duration in
    /// milliseconds, and iconSpr is the UI sprite that moves with the record between lists.
    /// </summary>
    private class BuffInfo
    {
        public uint id;
        public float time;
        public float syncTime;
        public float max_time;
        public IconSource icon;
        public UISprite iconSpr;
        public bool IsDebuff;
    }

    private List<BuffInfo> m_PlayerBuff = new List<BuffInfo>();
    private List<BuffInfo> m_PlayerDebuff = new List<BuffInfo>();
    /// <summary>
    /// Removed records wait here with their sprites inactive until GenerateBuffInfo hands them out
    /// again.
    /// </summary>
    private List<BuffInfo> m_PlayerBuffUnEnable = new List<BuffInfo>();

    #endregion
    List<uint> m_TempList = new List<uint>();

    public override void OnEnable()
    {
        base.OnEnable();

        // Registers the flicker update with the global timer and also runs it once right away so
        // the icons are correct on the first frame.
        UtilGlobalTimer._AddTimer(0.01f, BuffIconUpdate);
        BuffIconUpdate();

        m_MultiBatchMonsterPanel.SetActive(false);
    }

    /// <summary>
    /// Stops both timers and clears the per-stay state, so the next entry reloads transmit effects
    /// and starts with no countdown.
    /// </summary>
    public override void OnDisable()
    {
        m_StartCountDonwTime = -1f;
        WaitLevelUpEffect = false;
        UtilGlobalTimer._RemoveTimer(ResetPaokuText);
        UtilGlobalTimer._RemoveTimer(BuffIconUpdate);

        IsFinishStep = false;
        SceneID = 0;

        if (null != m_PickUpShow)
            m_PickUpShow.Clear();

        base.OnDisable();

        // Destroys effect objects that are still alive and empties the list, then re-arms
        // LoadSceneTransmintEffect.
        foreach (GameObject effectObj in m_TransEffectList)
        {
            if (null != effectObj)
                GameObject.DestroyImmediate(effectObj);
        }
        m_TransEffectList.Clear();
        m_TransmitActirve = false;
    }

    /// <summary>
    /// Does the same resets as OnDisable except for the effects, and also blanks the countdown
    /// label text.
    /// </summary>
    public override void ClosePanel()
    {
        base.ClosePanel();

        m_StartCountDonwTime = -1f;

        WaitLevelUpEffect = false;
        UtilGlobalTimer._RemoveTimer(ResetPaokuText);
        UtilGlobalTimer._RemoveTimer(BuffIconUpdate);
        
        IsFinishStep = false;
        SceneID = 0;

        if((bool)m_PaokuCountDownLabel)
            m_PaokuCountDownLabel.text = "";

        if (null != m_PickUpShow)
            m_PickUpShow.Clear();
    }

    #region 进入副本流程
    void OnRunHandlerEnter(object arg)
    {
        ShowPanel();
        // Outside Fight and FightRace, ShowPanel returns without showing, so here the dragon
        // listener is dropped and the buff and debuff lists cleared.
        if (MapFieldType.Fight != RunHandler.CurrentMapFieldType && MapFieldType.FightRace != RunHandler.CurrentMapFieldType)
        {
            EntityBaseComponent baseComponent = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
            if (baseComponent)
            {
                baseComponent.DisconnectProperty("DragsoulTransId", OnMainPlayerTransDragonChanged);
                // Each RemoveBuff call takes the record at index 0, so the loop runs until the
                // list is empty and every record ends up in the spare list.
                while (m_PlayerBuff.Count > 0)
                    RemoveBuff(m_PlayerBuff[0].id);
                while (m_PlayerDebuff.Count > 0)
                    RemoveBuff(m_PlayerDebuff[0].id);
            }
        }
    }

    /// <summary>
    /// Returns early outside Fight and FightRace maps. Otherwise it hooks the dragon-transform
    /// property, reads the current MapID into SceneID and chooses which UI part to show.
    /// </summary>
    public override void ShowPanel()
    {
        if (MapFieldType.Fight != RunHandler.CurrentMapFieldType && MapFieldType.FightRace != RunHandler.CurrentMapFieldType)
            return;

        base.ShowPanel();
        if (null == gameObject)
            return;

        EntityBaseComponent mainPlayerComponent = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
        // Disconnecting before connecting keeps repeated shows from attaching the handler twice.
        mainPlayerComponent.DisconnectProperty("DragsoulTransId", OnMainPlayerTransDragonChanged);
        mainPlayerComponent.ConnectProperty("DragsoulTransId", OnMainPlayerTransDragonChanged);
        uint dragsoulTransId = mainPlayerComponent.GetValueT<uint>("DragsoulTransId", 0);
        // Applies the current property value at once, because the handler only fires on later
        // changes.
        OnMainPlayerTransDragonChanged("DragsoulTransId", 0, dragsoulTransId);

        SceneID = mainPlayerComponent.GetValueT<uint>("MapID", 0);
        // On every show after the first, the countdown is hidden and the map name fades in;
        // OnInstanceNameEnd later brings the instance UI back.
        if (!IsOffLine)
        {
            ShowInstanceUi(false);
            if (null != mainPlayerComponent)
            {
                MapData mapData = RCD.MapData(SceneID);
                if (mapData != null)
                    ShowSceneName(mapData.Name);
            }
        }
        else
        {
            ShowInstanceUi(true);
        }

        IsOffLine = false;
    }
    #endregion 

    #region 副本状态 用于显示血量、伤害值、时间
    /// <summary>
    /// Handles a status sync: optionally loads transmit effects, then starts or stops the countdown
    /// depending on the instance's logic type.
    /// </summary>
    void OnSyncInstanceStatus(object arg)
    {
        EntityBaseComponent PlayerComponent = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
        if (null == PlayerComponent)
            return;

        SyncInstanceStatusClientCmd cmd = (SyncInstanceStatusClientCmd)arg;

        IsFinishStep = cmd.is_finish_step;
        if (IsFinishStep)
        {
            LoadSceneTransmintEffect();
        }

        // Ancient-type instances load the transmit effect even when the step is not finished.
        SceneType sceneType = PlayerComponent.GetValueT<SceneType>("InstanceType", SceneType.SceneType_Normal);
        if (SceneType.SceneType_Ancient == sceneType)
        {
            LoadSceneTransmintEffect();
        }

        uint instanceId = PlayerComponent.GetValueT<uint>("InstanceId", 0);
        InstanceEntry entry = RCD.InstanceEntry((ushort)instanceId);
        // Logic type 2 gets the countdown label; every other type stops the countdown and hides
        // the label.
        if (2 == entry.LogicType)
        {
            // leave_time is in milliseconds; for example, 90000 gives a 90-second countdown.
            CountDownPaoku(true, cmd.leave_time / 1000f);
            if ((bool)m_PaokuCountDownLabel)
                m_PaokuCountDownLabel.gameObject.SetActive(true);
        }
        else
        {
            CountDownPaoku(false, 0);
            if ((bool)m_PaokuCountDownLabel)
                m_PaokuCountDownLabel.gameObject.SetActive(false);
        }
    }

    void OnInstanceEnd(object arg)
    {
        CountDownPaoku(false, 0);
    }

    /// <summary>
    /// Always removes the existing timer first, so a restart never leaves two updaters running.
    /// With enable false this only stops the countdown.
    /// </summary>
    private void CountDownPaoku(bool enable, float lastTime)
    {
        UtilGlobalTimer._RemoveTimer(ResetPaokuText);
        if (enable)
        {
            m_StartCountDonwTime = Time.realtimeSinceStartup;
            m_CountDownTime = lastTime;

            // Refreshes the label every 200 ms.
            UtilGlobalTimer._AddTimer(200f / 1000f, ResetPaokuText);
        }
    }

    /// <summary>
    /// Example: 90 s total and 65.3 s passed leaves 24.7; the int cast gives 24, so minute 0 and
    /// second 24, shown as 00:24 in the under-30 color.
    /// </summary>
    private void ResetPaokuText()
    {
        float passtime = Time.realtimeSinceStartup - m_StartCountDonwTime;
        float leavetime = m_CountDownTime - passtime;
        int minute = (int)leavetime / 60;
        int second = (int)leavetime % 60;
        // After expiry, leavetime is negative (for example -3, giving second -3), so both parts
        // are clamped and the label shows 00:00.
        if (minute < 0) minute = 0;
        if (second < 0) second = 0;

        if (null == gameObject)
            return;

        string CountDownTime = string.Format("{0:00}:{1:00}", minute, second);

        // NGUI color tag written in front of the text; the last 30 seconds use [C32900] and any
        // other time uses [F5C901].
        string strColor = "[FFFFFF]";
        if(minute <= 0 && second < 30)
        {
            strColor = "[C32900]";
        }
        else 
        {
            strColor = "[F5C901]";
        }

        m_PaokuCountDownLabel.text = strColor + CountDownTime;
    }
    #endregion

    #region 进入副本之后的传送阵加载
    /// <summary>
    /// Instantiates the loaded effect and places it at the position passed as userData, which is
    /// the region's XYZ from LoadSceneTransmintEffect.
    /// </summary>
    void OnInstanceTransmitEffectLoaded(ResourceState resState, object userData)
    {
        if (null == resState || null == resState.resObject)
            return;
        GameObject go = UnityEngine.Object.Instantiate(resState.resObject) as GameObject;
        if (go)
        {
            go.name = InstanceTransmitEffectName;
            go.transform.position = (Vector3)userData;
            go.SetActive(true);
        }
    }

    /// <summary>
    /// Requests one effect for each region of type 5 in the scene config for SceneID. The flag is
    /// set only when such a region exists, so scenes without one try again on the next sync.
    /// </summary>
    void LoadSceneTransmintEffect()
    {
        if (m_TransmitActirve == true)
            return;

        SceneConfig scene = TSingleton<NpcConfigManager>.Me.GetSceneConfig((int)SceneID);
        if (null != scene)
        {
            foreach (RegionDef regionDef in scene.PosZone)
            {
                if (5 == regionDef.type)
                {
                    m_TransmitActirve = true;
                    EffectResourceDatabase.Me.RequestResource(InstanceTransmitEffectName, OnInstanceTransmitEffectLoaded, regionDef.XYZ);
                }
            }
        }
    }
    #endregion

    #region 副本中所有捡取东西都是临时放在背包里的 待副本结束后 把这些东西添加到玩家产量中
    /// <summary>
    /// 副本中获取的捡落物
    /// visual effect --- instantiate
    /// destroy ---- gui destroy it
    /// count data , at panel and instance data
    /// </summary>
    /// <param name="arg"></param>
    void OnInstanceLostItem(object arg)
    {
        if (null == m_PickUpShow)
            return;

        if (null == arg)
            return;

        // Pickups are shown only on Fight maps, not on FightRace maps.
        if (null == RunHandler.Me || MapFieldType.Fight != RunHandler.CurrentMapFieldType)
            return;
        // The payload must be an ItemLostInfo array; any other type is ignored.
        ItemLostInfo[] itemlostinfo = arg as ItemLostInfo[];
        if (itemlostinfo == null) 
            return;
        foreach (ItemLostInfo item in itemlostinfo)
        {
            m_PickUpShow.AddPickUpItem(item.item_baseid, item.item_num);
        }
    }
    #endregion

    #region //副本超时，客户端直接提示副本失败
    /// <summary>
    /// Stops the player's follow movement and then leaves the instance through ShowFaileAni.
    /// </summary>
    void OnInstanceTimeoutClient(object arg)
    {
        InstanceTimeoutClientCmd cmd = (InstanceTimeoutClientCmd)arg;

        EntityTransComponent trans = EntityManager.Me.GetPlayerComponent<EntityTransComponent>();
        if (null != trans)
        {
            trans.FollowDirStop();
        }

        ShowFaileAni();
    }
    #endregion

    #region //刷新场景NPC
    void OnRequestFreshNpc(object arg)
    {
        if (null == RunHandler.Me || MapFieldType.Fight != RunHandler.CurrentMapFieldType)
            return;

        _SendFreshNpcMessage();
    }

    void ShowFaileAni()
    {
        InstanceUtil.ExitInstance();
    }

    /// <summary>
    /// Skips the request while the main player's OperaId is nonzero; if that component is missing,
    /// the request is still sent.
    /// </summary>
    private void _SendFreshNpcMessage()
    {
        MainPlayerBaseComponent baseComponent = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
        if (null != baseComponent && 0 != baseComponent.GetValueT<uint>("OperaId", 0))
            return;

        RequestFreshNpcClientCmd cmd = new RequestFreshNpcClientCmd();
        Network.Message.SendCommand(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.REQUEST_FRESH_NPC_CLIENT_C, cmd);
    }
    #endregion

    

    #region 界面控制
    /// <summary>
    /// Runs when the name banner's fade ends: it requests an NPC refresh, broadcasts
    /// OnInstanceAniEnd and shows the countdown area.
    /// </summary>
    public void OnInstanceNameEnd()
    {
        _SendFreshNpcMessage();
        TSingletonX<UtilGlobalEvent>.Me.TriggerEvent((int)GlobalEvent.OnInstanceAniEnd, null);

        ShowInstanceUi(true);
    }
    
    /// <summary>
    /// Expects a TweenAlpha and a UILabel on the banner object; resetting the tween first lets the
    /// fade replay on every show.
    /// </summary>
    void ShowSceneName(string name)
    {
        if (null == m_InsNameObj)
            return;

        TweenAlpha tw = m_InsNameObj.GetComponent<TweenAlpha>();
        UILabel label = m_InsNameObj.GetComponent<UILabel>();
        label.text = name;
        tw.ResetToBeginning();
        tw.PlayForward();
    }

    /// <summary>
    /// The name banner and the countdown area are always set to opposite visibility.
    /// </summary>
    void ShowInstanceUi(bool bActive)
    {
        if (null != m_InsNameObj)
        {
            m_InsNameObj.SetActive(!bActive);
        }
        if (null != m_CountDownObj)
        {
            m_CountDownObj.SetActive(bActive);
        }
    }

    #endregion

    #region 龙的buff显示
    /// <summary>
    /// Moves BuffIconBack between two fixed local positions depending on whether the transform id
    /// is zero; newValue must be a boxed uint.
    /// </summary>
    private void OnMainPlayerTransDragonChanged(string PropertyID, object oldValue, object newValue)
    {
        uint value = (uint)newValue;
        GameObject go = CoreUtility.findGameObject(gameObject, "BuffIconBack");
        if (null == go)
            return;

        if (0 == value)
        {
            go.transform.localPosition = new Vector3(-373, 170, 0);
        }
        else
        {
            go.transform.localPosition = new Vector3(-349, 135, 0);
        }
    }
    #endregion

    #region 开始吐血份额
    /// <summary>
    /// Shows the balance overlay and decrements m_time once per second through changeTime.
    /// </summary>
    void OnStartingBalance()
    {
        m_startBalance.SetActive(true);
        m_time = 3;
        UILabel balanceTime = CoreUtility.findGameObjectComponent<UILabel>(m_startBalance, "time");
        balanceTime.text = "";
        TSingletonX<UtilGlobalTimer>.Me.AddTimer(1f, changeTime, true);

    }

    void DoBalance()
    {
        m_startBalance.SetActive(false);
    }

    /// <summary>
    /// Starting from 3, ticks give 2, 1, 0 and then -1; only at -1 is the timer removed and the
    /// overlay hidden, so it stays up for about four ticks.
    /// </summary>
    void changeTime()
    {
        m_time -= 1;
        if (m_time < 0)
        {
            UtilGlobalTimer._RemoveTimer(changeTime);
            DoBalance();
        }
    }

    /// <summary>
    /// Returns true only when the overlay was visible and this call hid it and stopped its timer.
    /// </summary>
    public bool CancelBalancePanel()
    {
        if (null == gameObject)
            return false;

        if (m_startBalance.activeSelf)
        {
            m_startBalance.SetActive(false);
            UtilGlobalTimer._RemoveTimer(changeTime);
            return true;
        }
        return false;
    }

	/// <summary>
	/// 开始道庭结算副本结束特效
	/// </summary>
	public void PlayerInstanceResultEffect( OnInsResultTimeScaleCallBack callback)
	{		
		EffectResourceDatabase.Me.RequestResource(InsResultTimeScale, OnInsResultTimeScaleLoaded);
        if (null != callback)
        {
            // The delay is 5 + 3 = 8 s when a level-up effect is pending and 5 + 2 = 7 s
            // otherwise; the flag is consumed here.
            float delay = SlowTime + (WaitLevelUpEffect ? WaitLevelUpTime : 2);
            WaitLevelUpEffect = false;
            TSingletonX<UtilGlobalTimer>.Me.AddOnceTimer(delay, () => callback(), false);
        }
	}
	
	
	/// <summary>
	/// Moves the instance's NcAutoDestruct settings onto a new wrapper object and removes the
	/// original component, so the wrapper controls the lifetime. The tracker makes the wrapper
	/// follow the main player.
	/// </summary>
	void OnInsResultTimeScaleLoaded(ResourceState resState, object userData)
	{
		if (null == resState || null == resState.resObject)
			return;
		GameObject go = UnityEngine.Object.Instantiate(resState.resObject) as GameObject;
		if (go)
		{
			GameObject effectGo = new GameObject();
			NcAutoDestruct autoDestruct = go.GetComponent<NcAutoDestruct>();
			SDFXUtil.AttachNcAutoDestruct(effectGo, autoDestruct.m_fLifeTime, autoDestruct.m_fSmoothDestroyTime, autoDestruct.m_bSmoothHide, autoDestruct.m_bMeshFilterOnlySmoothHide);
			UnityEngine.Object.DestroyImmediate(autoDestruct);
			SDEntityEffectTracker tracker = effectGo.AddComponent<SDEntityEffectTracker>();
			go.transform.parent = effectGo.transform;
			tracker.TargetId = EntityManager.Me.GetPlayerId();
			go.SetActive(true);
		}
	}
    #endregion

    #region 多批次刷怪显示
    /// <summary>
    /// Shows the localized batch text, then rebuilds a sprite row: text_di_01, one number_honor_0
    /// sprite per value from UintToNumList(curBatch), and then text_bo_01.
    /// </summary>
    public void OnMultiBatchMonsterValue(uint curBatch, uint totalBatch)
    {
        if (null == gameObject)
            return;

        m_MultiBatchMonsterPanel.SetActive(true);

        CoreUtility.findGameObjectComponent<UILabel>(m_MultiBatchMonsterPanel, "MultiBatchText").text =
            string.Format(Localization.Get("Text_MultiBatchMonsterTips"),
                         curBatch,
                         totalBatch);

        //动画
        GameObject ani = CoreUtility.findGameObject(m_MultiBatchMonsterPanel, "MultiBatchAniRoot");
        UIAtlas atlas = PanelManager.GetAtlas("CommonUI_3_Atlas");
        // Without the atlas, only the animation root is hidden; the text label set above stays
        // visible.
        if (null == atlas)
        {
            ani.SetActive(false);
            return;
        }
        ani.SetActive(true);
        
        UITable table = CoreUtility.findGameObjectComponent<UITable>(ani, "LayoutTable");
        // Clears the previous row so repeated calls do not pile up sprites.
        CoreUtility.DestroyAllChildrenImmediate(table.gameObject);

        List<uint> list = ColorStringUtil.UintToNumList(curBatch);
        List<string> spriteNameList = new List<string>();
        spriteNameList.Add("text_di_01");
        foreach (uint i in list)
        {
            spriteNameList.Add("number_honor_0" + i);
        }
        spriteNameList.Add("text_bo_01");

        foreach (string s in spriteNameList)
        {
            UISprite sprite = NGUITools.AddSprite(table.gameObject, atlas, s);
            sprite.depth = 10;
            sprite.MakePixelPerfect();
        }

        table.Reposition();

        UIControlUtil.PlaySpriteAnimationAndTweener(ani);

        // Hides the animation root after 2 seconds; the batch panel itself stays active until
        // OnEnable hides it.
        UtilGlobalTimer._AddOnceTimer(2f, () => { ani.SetActive(false); });
    }
    #endregion
}
