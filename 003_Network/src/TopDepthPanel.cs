/*
 * Runs a top-layer panel with four jobs: a scrolling bar of system announcements, labels for money
 * and strength with floating change animations, a strip of runtime icons (guild invite and month
 * card), and a countdown prompt after an auto-match succeeds. The constructor sets the static Me
 * and registers global event handlers before any GameObject exists, so most handlers first check
 * gameObject for null. OnPanelAttach caches the child objects that later methods use without null
 * checks. Announcements go from OnRetSysInfo to AddSysInfo, then LoopPlay and PlayingCurInfo, and
 * the scroll tween's finish calls InfoFinish, which plays the next one or schedules AfterTime.
 * Money events and strength callbacks write labels directly until their init flag is set, and
 * after that spawn floating clones.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

internal class TopDepthPanel : PanelBase
{
    /// <summary>
    /// Pairs a formatted announcement with its receive time in ticks, which PriorityCompare uses to
    /// order announcements that share an id.
    /// </summary>
    class InfoStruct
    {
        public long revcTime;
        public SysInfo data;
    }

    /// <summary>
    /// Scroll speed in label units per second. PlayingCurInfo divides the travel distance by it, so
    /// a 400 wide clip plus a 200 wide label gives 600 / 100 = 6 seconds.
    /// </summary>
    const float m_speed = 100;
    /// <summary>
    /// Seconds InfoFinish waits, once the queue is empty, before AfterTime hides the bar.
    /// </summary>
    const float m_time = 0.5f;
    const string defaultColor = "[FFFFFF]";
    /// <summary>
    /// Seconds the match prompt stays up before OnTimerMatch declines the match on its own.
    /// </summary>
    const float m_AutoMatchTime = 13.0f;
    /// <summary>
    /// Points at the last constructed instance. ShowPanel calls ShowGuildInviteIcon through it.
    /// </summary>
    public static TopDepthPanel Me;
    /// <summary>
    /// Cached "PlayerCurrency" object. IsShowPlayerCurrent reads its activeInHierarchy.
    /// </summary>
    GameObject m_PlayerCurrent = null;
    GameObject m_ZouMaDeng = null;
    UILabel m_ZouMaDengContent = null;
    TweenPosition m_ZouMaDengContentTweenPosition = null;
    /// <summary>
    /// The announcement now scrolling. Null means the bar is idle, and OnRetSysInfo uses that to
    /// decide whether to start playback itself.
    /// </summary>
    InfoStruct curInfo = null;
    GameObject m_RunTimeButtonObj = null;
    GameObject m_GuildInviteIconObj = null;
    GameObject m_MonthCardIconObj = null;
    GameObject m_QueueResultObj = null;
    /// <summary>
    /// Last visibility asked for through SetPlayerCurrencyVisible. WantShowPanel reapplies it, so a
    /// request made while the panel object was missing still takes effect.
    /// </summary>
    bool cacheShowCurrent = false;

    // 货币变动
    GameObject m_MoneyGrid = null;
    GameObject m_RealMoneyGrid = null;
    GameObject m_StrengthGrid = null;
    GameObject m_TweenParent = null;
    /// <summary>
    /// Tweeners found under the on-screen money, real money and strength labels. The
    /// floating-change callbacks play them forward as a "jump" once a clone finishes.
    /// </summary>
    UITweener[] m_TweenMoney = null;
    UITweener[] m_TweenRealMoney = null;
    UITweener[] m_TweenStrength = null;

    /// <summary>
    /// Stay false until the first event of each kind after login. That first event only writes the
    /// label, with no floating animation, and OnLoginHandlerEnter sets them back to false.
    /// </summary>
    bool m_IsMoneyInit = false;
    bool m_IsRealMoneyInit = false;
    bool m_IsStrengthInit = false;

	private AutoMatchSuccessClientCmd MatchInfo;

	#region Runtime buttons

	/// <summary>
	/// Runtime icons now shown. Contains checks keep each icon in the list at most once.
	/// </summary>
	List<GameObject> m_RunTimeList = new List<GameObject>();
	/// <summary>
	/// Last record given to ResetMonthCardData. The 60-second timer and ShowPanel evaluate it
	/// again.
	/// </summary>
	MonthCardRecord m_MothCardRecord = new MonthCardRecord();
    /// <summary>
    /// realtimeSinceStartup at the last decline sent by OnCancelMatch. OnLoginHandlerEnter resets
    /// it to 0.
    /// </summary>
    public float RefuseStartTime = float.MinValue;

    #endregion

    List<KeyValuePair<int, string>> WaitToShow = new List<KeyValuePair<int, string>>();
    public float expStayTime = 0.5f;
    /// <summary>
    /// Pending announcements. Every add re-sorts the list with PriorityCompare, so index 0 always
    /// plays next.
    /// </summary>
    List<InfoStruct> m_SysInfo = new List<InfoStruct>();

    /// <summary>
    /// Handlers are registered here, at construction, so they can fire while gameObject is still
    /// null. That is why each one guards against it.
    /// </summary>
    public TopDepthPanel()
    {
        Me = this;

        TSingletonX<UtilGlobalEvent>.Me.RegisterEvent((int)GlobalEvent.RunHandler_Enter, OnRunHandlerEnter);
        UtilGlobalEvent._RegisterEvent((int)GlobalEvent.RunHandler_Leave, OnRunHandler_Leave);

        TSingletonX<UtilGlobalEvent>.Me.RegisterEvent((int)GlobalEvent.ItemManager_RefreshMoney, RefreshMoney);
        TSingletonX<UtilGlobalEvent>.Me.RegisterEvent((int)GlobalEvent.LoginHandler_Enter, OnLoginHandlerEnter);
    }

    /// <summary>
    /// Subscribes to the player's Strength and MaxStrength changes, then relays out the runtime
    /// icons and refreshes the strength label. With no player component, only the relayout and
    /// refresh happen.
    /// </summary>
    private void _ConnectProperties()
    {
        EntityBaseComponent _comp = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
        if (null != _comp)
        {
            _comp.ConnectProperty("Strength", OnMainPlayerStrengthChanged);
            _comp.ConnectProperty("MaxStrength", OnMaxStrengthValueChanged);
        }

        RepositionRuntimeButton();
        SetStrengthValue();
    }

    #region OVERRIDE

    protected override void OnPanelAttach()
    {
        IsNeedShowPlayerCurrency = false;

        base.OnPanelAttach();
        m_ZouMaDeng = CoreUtility.findGameObject(gameObject, "ZouMaDeng");
        m_ZouMaDengContent = CoreUtility.findGameObject(m_ZouMaDeng, "ZouMaDengContent").GetComponent<UILabel>();
        m_ZouMaDengContentTweenPosition = m_ZouMaDengContent.GetComponent<TweenPosition>();
        // The scroll tween's finish calls InfoFinish, which is how the queue advances from one
        // announcement to the next.
        m_ZouMaDengContentTweenPosition.SetOnFinished(new EventDelegate(InfoFinish));
        // The bar stays hidden until PlayingCurInfo has something to show.
        m_ZouMaDeng.SetActive(false);

        // 货币变动TWEEN
        m_TweenParent = CoreUtility.findGameObject(gameObject, "TweenAnimation");
        // Template objects that the change handlers clone under m_TweenParent, once per change.
        m_MoneyGrid = CoreUtility.findGameObjectX(gameObject, "TweenAnimation.TweenMoney");
        m_StrengthGrid = CoreUtility.findGameObjectX(gameObject, "TweenAnimation.TweenStrength");
        m_RealMoneyGrid = CoreUtility.findGameObjectX(gameObject, "TweenAnimation.TweenRealMoney");
        GameObject tweenResult = CoreUtility.findGameObjectX(gameObject, "PlayerCurrency.PlayerMoney");
        if (null != tweenResult) 
        {
            // Passing true includes inactive children, so tweeners on hidden parts are collected
            // too.
            m_TweenMoney = tweenResult.GetComponentsInChildren<UITweener>(true);
        }
        tweenResult = CoreUtility.findGameObjectX(gameObject, "PlayerCurrency.PlayerRealMoney");
        if (null != tweenResult) 
        {
            m_TweenRealMoney = tweenResult.GetComponentsInChildren<UITweener>(true);
        }
        tweenResult = CoreUtility.findGameObjectX(gameObject, "PlayerCurrency.PlayerStrength");
        if (null != tweenResult) 
        {
            m_TweenStrength = tweenResult.GetComponentsInChildren<UITweener>(true);
        }

        m_PlayerCurrent = CoreUtility.findGameObject(gameObject, "PlayerCurrency");
        PanelBase.ExtPanelEffectObject.Add(m_PlayerCurrent);

        m_RunTimeButtonObj = CoreUtility.findGameObject(gameObject, "RunTimeButton");
        m_GuildInviteIconObj = CoreUtility.findGameObject(gameObject, "InviteButton");
		m_MonthCardIconObj = CoreUtility.findGameObject(gameObject, "MonthCardButton");
		m_QueueResultObj = CoreUtility.findGameObject(gameObject, "QueueResult");
		// The match prompt stays hidden until OnAutoMatchSuccessClientCmd shows it.
		m_QueueResultObj.SetActive(false);
    }

    protected override void WantShowPanel()
    {
        base.WantShowPanel();
        // Reapplies the cached currency visibility, then rebuilds every label from the current
        // totals rather than from earlier events.
        SetPlayerCurrencyVisible(cacheShowCurrent);
        ResetCurrenyValue();
        
        SetStrengthValue();
    }
    /// <summary>
    /// Reads both money kinds from ItemManager and shows strength as "current/max", for example 45
    /// and 120 give "45/120". The strength label is left unchanged when the player has no
    /// EntityBaseComponent.
    /// </summary>
    void ResetCurrenyValue()
    {
        CoreUtility.findGameObject(gameObject, "PlayerMoney").GetComponent<UILabel>().text = TSingleton<ItemManager>.Me.GetMoney(MoneyKind.MoneyKind_Normal).ToString();
        CoreUtility.findGameObject(gameObject, "PlayerRealMoney").GetComponent<UILabel>().text = TSingleton<ItemManager>.Me.GetMoney(MoneyKind.MoneyKind_Real).ToString();
        EntityBaseComponent _comp = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
        if (null != _comp)
        {
            // Missing properties read as 0, so an absent MaxStrength shows as "45/0".
            uint _strength = _comp.GetValueT<uint>("Strength", 0);
            uint _maxStrength = _comp.GetValueT<uint>("MaxStrength", 0);
            CoreUtility.findGameObject(gameObject, "PlayerStrength").GetComponent<UILabel>().text = _strength.ToString() + "/" + _maxStrength.ToString();
        }
    }

    public override void OnEnable()
    {
        base.OnEnable();
        _ConnectProperties();
    }

    /// <summary>
    /// Stores the request before the null check, so WantShowPanel can apply it later. It only
    /// toggles the object when the request differs from IsShowPlayerCurrent.
    /// </summary>
    public void SetPlayerCurrencyVisible(bool visible)
    {
        cacheShowCurrent = visible;

        if (null == gameObject) {
            return;
        }

        if (visible != IsShowPlayerCurrent)
        {
            _SetPlayerCurrencyVisible(visible);
        }
    }

    private void _SetPlayerCurrencyVisible(bool visible)
    {
        CoreUtility.findGameObject(gameObject, "PlayerCurrency").SetActive(visible);
    }

    /// <summary>
    /// activeInHierarchy is false whenever any parent is inactive, so this reports false while the
    /// whole panel is hidden, even if PlayerCurrency itself is active.
    /// </summary>
    public bool IsShowPlayerCurrent
    {
        get
        {
            if (null == m_PlayerCurrent)
            {
                return false;
            }
            else
            {
                return m_PlayerCurrent.activeInHierarchy;
            }
        }
    }

    /// <summary>
    /// Refreshes the panel's dynamic parts on every show: the invite icon from the component's
    /// EventNum (0 with no component), the runtime button, the month card check using the stored
    /// record, and finally playback of queued announcements.
    /// </summary>
    public override void ShowPanel()
    {
		base.ShowPanel();

        if (null == gameObject) {
            return;
        }

		int numGuildInvitation = 0;
		MainPlayerInviteComponent _invc = EntityManager.Me.GetPlayerComponent<MainPlayerInviteComponent>();
		if(null != _invc)
		{
			numGuildInvitation = _invc.EventNum;
		}
		Me.ShowGuildInviteIcon(numGuildInvitation);

        if (null != m_RunTimeButtonObj)
        {
            // The runtime button is shown only on Rest maps and hidden on every other map type.
            m_RunTimeButtonObj.SetActive(RunHandler.CurrentMapFieldType == MapFieldType.Rest);
        }
        // Passing the stored record back in also adds or removes the 60-second timer to match its
        // id.
        ResetMonthCardData(m_MothCardRecord);

		StartPlay();
    }

    /// <summary>
    /// Entering a FirstBattle map closes the panel. Any other map shows it.
    /// </summary>
    private void OnRunHandlerEnter(object arg)
    {
        if (RunHandler.CurrentMapFieldType == MapFieldType.FirstBattle)
        {
            ClosePanel();
            return;
        }

        ShowPanel();
    }
    #endregion

    /// <summary>
    /// Shows curInfo and scrolls it across the clip panel. A missing entry, or text over 250
    /// characters (colour tags included), goes straight to InfoFinish. Consecutive skipped entries
    /// therefore recurse through InfoFinish, LoopPlay and back here until one plays or the queue
    /// empties.
    /// </summary>
    void PlayingCurInfo()
    {
        if (null == curInfo || null == curInfo.data || curInfo.data.MsgData.Length > 250)
        {
            InfoFinish();
            return;
        }
        m_ZouMaDeng.SetActive(true);
        m_ZouMaDengContent.text = curInfo.data.MsgData;
        float _clipWidth = CoreUtility.findGameObjectComponent<UIPanel>(m_ZouMaDeng, "ZouMaDengClipPanel").GetViewSize().x;
        float _labelWidth = m_ZouMaDengContent.localSize.x;
        // The label starts at the clip's right edge and ends fully past its left edge. With clip
        // 400 and label 200, it moves from 200 to -400, 600 units, over 6 seconds.
        float _start = _clipWidth / 2.0f;
        float _end = -_clipWidth / 2.0f - _labelWidth;
        m_ZouMaDengContentTweenPosition.from = new Vector3(_start, 0, 0);
        m_ZouMaDengContentTweenPosition.to = new Vector3(_end, 0, 0);
        m_ZouMaDengContentTweenPosition.duration = (float)(_labelWidth + _clipWidth) / m_speed;

        m_ZouMaDengContentTweenPosition.enabled = true;
        // Resetting first makes the tween restart from "from" even when the previous run left it
        // at "to".
        m_ZouMaDengContentTweenPosition.ResetToBeginning();
        m_ZouMaDengContentTweenPosition.PlayForward();
    }

    /// <summary>
    /// Called when the scroll tween finishes and for skipped entries. With an empty queue it clears
    /// curInfo and replaces any pending hide timer with a fresh 0.5-second one. Removing first
    /// stops two hide timers from stacking. Otherwise the next entry plays at once.
    /// </summary>
    private void InfoFinish()
    {
        if (m_SysInfo.Count == 0)
        {
            curInfo = null;
            UtilGlobalTimer._RemoveTimer(AfterTime);
            UtilGlobalTimer._AddOnceTimer(m_time, AfterTime, false);
        }
        else
        {
            LoopPlay();
        }
    }

    /// <summary>
    /// Takes the head of the sorted queue as curInfo and plays it. It does nothing when the queue
    /// is empty, leaving curInfo as it was.
    /// </summary>
    private void LoopPlay()
    {
        if (m_SysInfo.Count == 0)
        {
            return;
        }
        curInfo = m_SysInfo[0];
        m_SysInfo.RemoveAt(0);
        PlayingCurInfo();
    }

    private void StartPlay()
    {
        LoopPlay();
    }

    // 加入到播放队列
    void AddSysInfo(InfoStruct item)
    {
        // When the queue is empty, a hide timer from InfoFinish may be pending. Cancelling it
        // keeps the bar from vanishing as the new entry starts. Null items are ignored.
        if (m_SysInfo.Count == 0)
        {
            UtilGlobalTimer._RemoveTimer(AfterTime);
        }
        if (item != null)
        {
            m_SysInfo.Add(item);
            m_SysInfo.Sort(PriorityCompare);
        }
    }

    /// <summary>
    /// 比较公告优先级
    /// 如果ID一样，则比较时间
    /// 时间先收到的会越靠前
    /// </summary>
    /// <param name="s1"></param>
    /// <param name="s2"></param>
    /// <returns></returns>
    private int PriorityCompare(InfoStruct s1, InfoStruct s2)
    {
        // A lower id plays first, and equal ids play in order of receipt. For ids 5 and 3, id 3
        // goes first. For two id-7 entries, the one with the smaller tick count goes first.
        if (s1.data.id == s2.data.id)
        {
            return s1.revcTime.CompareTo(s2.revcTime);
        }
        else
        {
            return s1.data.id.CompareTo(s2.data.id);
        }
    }

    /// <summary>
    /// Hides the bar. InfoFinish schedules it and AddSysInfo cancels it.
    /// </summary>
    void AfterTime()
    {
        m_ZouMaDeng.SetActive(false);
    }

    /// <summary>
    /// 收到了公告的信息,并放到播放队列
    /// </summary>
    /// <param name="cmd"></param>
    public void OnRetSysInfo(SyncSysinfoToClientClientCmd cmd)
    {
        // Ids with no table entry (RCD.SysInfo returns null) are dropped.
        uint id = cmd.id;
        SysInfo item = RCD.SysInfo(id);
        if (item == null) { return; }

        // Fields are copied into a new SysInfo, so rewriting MsgData below changes only this copy,
        // not the table record.
        SysInfo sysInfo = new SysInfo();
        sysInfo.id = item.id;
        sysInfo.MsgData = item.MsgData;
        sysInfo.ParamColor = item.ParamColor;
        sysInfo.ParamNum = item.ParamNum;
        sysInfo.RecvType = item.RecvType;
        if (sysInfo == null) { return; }

        sysInfo.MsgData = defaultColor + sysInfo.MsgData;
        // 描红
        string[] _colorString = sysInfo.ParamColor.Split('|');
        for (uint i = 0; i < sysInfo.ParamNum; ++i)
        {
            int _replaceIndex = sysInfo.MsgData.IndexOf("%s");
            if (_replaceIndex >= 0)
            {
                sysInfo.MsgData = sysInfo.MsgData.Remove(_replaceIndex, 2);
                string _replaceString = "";
                if (_colorString.Length > i)
                {
                    _replaceString += _colorString[i];
                }
                else
                {
                    _replaceString += defaultColor;
                }
                _replaceString += ("{" + i.ToString() + "}");
                _replaceString += defaultColor;
                sysInfo.MsgData = sysInfo.MsgData.Insert(_replaceIndex, _replaceString);
            }
        }
        // 替换
        if (sysInfo.ParamNum == 1) { sysInfo.MsgData = string.Format(sysInfo.MsgData, cmd.param1_str); }
        else if (sysInfo.ParamNum == 2) { sysInfo.MsgData = string.Format(sysInfo.MsgData, cmd.param1_str, cmd.param2_str); }
        else if (sysInfo.ParamNum == 3) { sysInfo.MsgData = string.Format(sysInfo.MsgData, cmd.param1_str, cmd.param2_str, cmd.param3_str); }

        // 加到播放队列
        InfoStruct Item = new InfoStruct();
        Item.data = sysInfo;
        // The local clock's ticks at arrival are the tie-breaker for equal ids.
        Item.revcTime = System.DateTime.Now.Ticks;
        // After queuing, playback starts here only if the panel object exists and nothing is
        // scrolling. Otherwise the running tween's InfoFinish or the next ShowPanel picks the
        // entry up.
        AddSysInfo(Item);

        // 根据情况播放
        if (null == gameObject || null != curInfo)
        {
            return;
        }
        StartPlay();
    }

    #region 货币变动效果
    private void OnInstanceLostMoney(object arg)
    {
        if (!visible) return;
        if (null == RunHandler.Me || RunHandler.CurrentMapFieldType != MapFieldType.Fight)
        {
            return;
        }
        uint _money = (uint)arg;
        EntityBaseComponent _comp = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
        if (null == _comp)
        {
            return;
        }
        Transform head = _comp.GetVirtualNode("head");
        if (head == null)
        {
            return;
        }
    }

    #endregion
 
    /// <summary>
    /// 监听派发货币消息
    /// </summary>
    /// <param name="money"></param>
    void RefreshMoney(object money) 
    { 
        // The event argument is a MoneyData holding the previous total, and the new total is read
        // from ItemManager. Only Normal and Real kinds are handled. The first event of each kind
        // just writes the label. Later events animate only when the currency group is visible and
        // the totals differ, and otherwise write the label directly.
        if(null == gameObject) { return; }
        MoneyData m = (MoneyData)money;
        // 非绑钻
        if (MoneyKind.MoneyKind_Normal == m.Kind)
        {
            if (m_IsMoneyInit)
            {
                if (IsShowPlayerCurrent && m.totalMoney != TSingleton<ItemManager>.Me.GetMoney(MoneyKind.MoneyKind_Normal)) 
                {
                    _MoneyValueChanged(m);
                }
                else 
                {
                    CoreUtility.findGameObject(gameObject, "PlayerMoney").GetComponent<UILabel>().text = TSingleton<ItemManager>.Me.GetMoney(MoneyKind.MoneyKind_Normal).ToString();
                }
            }
            else
            {
                m_IsMoneyInit = true;
                CoreUtility.findGameObject(gameObject, "PlayerMoney").GetComponent<UILabel>().text = TSingleton<ItemManager>.Me.GetMoney(MoneyKind.MoneyKind_Normal).ToString();
            }
        }
        // 聂币
        if (MoneyKind.MoneyKind_Real == m.Kind)
        {
            if (m_IsRealMoneyInit)
            {
                if (IsShowPlayerCurrent && m.totalMoney != TSingleton<ItemManager>.Me.GetMoney(MoneyKind.MoneyKind_Real)) 
                {
                    _RealMoneyValueChanged(m);
                }
                else
                {
                    CoreUtility.findGameObject(gameObject, "PlayerRealMoney").GetComponent<UILabel>().text = TSingleton<ItemManager>.Me.GetMoney(MoneyKind.MoneyKind_Real).ToString();
                }
            }
            else 
            {
                m_IsRealMoneyInit = true;
                CoreUtility.findGameObject(gameObject, "PlayerRealMoney").GetComponent<UILabel>().text = TSingleton<ItemManager>.Me.GetMoney(MoneyKind.MoneyKind_Real).ToString();
            }
        }
    }

    /// <summary>
    /// 绑钻数值改变
    /// </summary>
    /// <param name="oldMoney"></param>
    void _MoneyValueChanged(MoneyData oldMoney) 
    {
        // Spawns a floating "+n" or "-n" for Normal money. For example, an old total of 1200 and a
        // current 1500 give a gain of 300 with the "add" text, played forward. A loss uses the
        // "minus" text and plays the tween in reverse.
        if(null == gameObject) { return; }
        if(oldMoney.Kind != MoneyKind.MoneyKind_Normal ) { return; }
        
        string strContent = null;
        ulong value = 0;
        bool bPositive = false;

        ulong curMoney = TSingleton<ItemManager>.Me.GetMoney(oldMoney.Kind);
        if (curMoney > oldMoney.totalMoney)
        {
            bPositive = true;
            strContent = Localization.Get("TopDepth_MoneyAdd");
        }
        else
        {
            bPositive = false;
            strContent = Localization.Get("TopDepth_MoneyMinus");
        }
        // Subtraction goes through signed values so a loss does not wrap around as unsigned. 1500
        // then 1200 gives |-300| = 300.
        value = (ulong)Math.Abs((long)curMoney-(long)oldMoney.totalMoney);

        GameObject tweenAddObject = NGUITools.AddChild(m_TweenParent,m_MoneyGrid);
        if (null != tweenAddObject) 
        {
            tweenAddObject.SetActive(true);
            // tween
            UIPlayTween tween = tweenAddObject.GetComponent<UIPlayTween>();
            if (null != tween) 
            {
                // The callback holds on to curMoney as it was at spawn time. When changes overlap,
                // each clone writes its own value as it finishes, and the last clone to finish
                // sets the label.
                tween.onFinished.Add(new EventDelegate(() => {
                    GameObject.Destroy(tweenAddObject);
                    // 飘动结束变更数值
                    CoreUtility.findGameObject(gameObject, "PlayerMoney").GetComponent<UILabel>().text = curMoney.ToString();
                    // 播放跳动效果
                    if (m_TweenMoney != null && m_TweenMoney.Length > 0) 
                    {
                        foreach (UITweener temp in m_TweenMoney) 
                        {
                            temp.PlayForward();
                        }
                    }
                }));
                // 提示
                UILabel title = tweenAddObject.GetComponent<UILabel>();
                if (null != title) {
                    title.text = strContent + value.ToString();
                }
                tween.Play(bPositive);
            }
        }
    }

    /// <summary>
    /// 聂币数值改变
    /// </summary>
    /// <param name="oldMoney"></param>
    void _RealMoneyValueChanged(MoneyData oldMoney)
    {
        // Same flow as _MoneyValueChanged for MoneyKind_Real, with its own text keys, template,
        // label and jump tweens.
        if(null == gameObject) { return; }
        if(MoneyKind.MoneyKind_Real != oldMoney.Kind ) { return; }
        
        string strContent = null;
        ulong value = 0;
        bool bPositive = false;
        
        ulong curMoney = TSingleton<ItemManager>.Me.GetMoney(MoneyKind.MoneyKind_Real);
        if (curMoney > oldMoney.totalMoney)
        {
            bPositive = true;
            strContent = Localization.Get("TopDepth_StonAdd");
        }
        else
        {
            bPositive = false;
            strContent = Localization.Get("TopDepth_StonyMinus");
        }
        value = (ulong)Math.Abs((long)curMoney-(long)oldMoney.totalMoney);
        
        GameObject tweenAddObject = NGUITools.AddChild(m_TweenParent,m_RealMoneyGrid);
        if (null != tweenAddObject) 
        {
            tweenAddObject.SetActive(true);
            // tween
            UIPlayTween tween = tweenAddObject.GetComponent<UIPlayTween>();
            if (null != tween) 
            {
                tween.onFinished.Add(new EventDelegate(() => {
                    GameObject.Destroy(tweenAddObject);
                    // 飘动结束变更数值
                    CoreUtility.findGameObject(gameObject, "PlayerRealMoney").GetComponent<UILabel>().text = curMoney.ToString();
                    // 播放跳动效果
                    if (m_TweenRealMoney != null && m_TweenRealMoney.Length > 0) 
                    {
                        foreach (UITweener temp in m_TweenRealMoney) 
                        {
                            temp.PlayForward();
                        }
                    }
                }));
                // 提示
                UILabel title = tweenAddObject.GetComponent<UILabel>();
                if (null != title) {
                    title.text = strContent + value.ToString();
                }
                tween.Play(bPositive);
            }
        }
    }

    /// <summary>
    /// 体力改变
    /// </summary>
    /// <param name="PropertyID"></param>
    /// <param name="oldValue"></param>
    /// <param name="newValue"></param>
    void OnMainPlayerStrengthChanged(string PropertyID, object oldValue, object newValue)
    {
        if(null == gameObject) { return; }
        uint _old = (uint)oldValue;
        uint _new = (uint)newValue;
        if (!m_IsStrengthInit) 
        {
            EntityBaseComponent _comp = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
            if (null != _comp) 
            {
                uint _maxStrength = _comp.GetValueT<uint>("MaxStrength", 0);
                CoreUtility.findGameObject(gameObject, "PlayerStrength").GetComponent<UILabel>().text = ((uint)newValue).ToString() + "/" + _maxStrength.ToString();
            }
        }
        else
        {
            // 换图或者其他
            if (!IsShowPlayerCurrent) 
            {
                EntityBaseComponent _comp = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
                if (null != _comp) 
                {
                    uint _maxStrength = _comp.GetValueT<uint>("MaxStrength", 0);
                    CoreUtility.findGameObject(gameObject, "PlayerStrength").GetComponent<UILabel>().text = ((uint)newValue).ToString() + "/" + _maxStrength.ToString();
                }
            }
            else
            {
                if (_old != _new) 
                {
                    string strContent = null;
                    int value = 0;

                    if (_new > _old)
                    {
                        strContent = Localization.Get("TopDepth_StrengthAdd");
                    }
                    else
                    {
                        strContent = Localization.Get("TopDepth_StrengthMinus");
                    }
                    // Values are cast to int before subtracting, so a drop such as 45 to 30 gives
                    // |-15| = 15, not a wrapped unsigned number.
                    value = Math.Abs((int)_new - (int)_old);
                    
                    GameObject tweenAddObject = NGUITools.AddChild(m_TweenParent,m_StrengthGrid);
                    if (null != tweenAddObject) 
                    {
                        tweenAddObject.SetActive(true);
                        UIPlayTween tween = tweenAddObject.GetComponent<UIPlayTween>();
                        if (null != tween) 
                        {
                            // When the clone finishes, the label uses the captured newValue with
                            // MaxStrength read again at that moment.
                            tween.onFinished.Add(new EventDelegate(() => {
                                GameObject.Destroy(tweenAddObject);
                                // 飘动结束变更数值
                                EntityBaseComponent _comp = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
                                if (null != _comp) 
                                {
                                    uint _maxStrength = _comp.GetValueT<uint>("MaxStrength", 0);
                                    CoreUtility.findGameObject(gameObject, "PlayerStrength").GetComponent<UILabel>().text = ((uint)newValue).ToString() + "/" + _maxStrength.ToString();
                                }

                                // 播放跳动效果
                                if (m_TweenStrength != null && m_TweenStrength.Length > 0) 
                                {
                                    foreach (UITweener temp in m_TweenStrength) 
                                    {
                                        temp.PlayForward();
                                    }
                                }
                            }));
                            // 提示
                            UILabel title = tweenAddObject.GetComponent<UILabel>();
                            if (null != title) {
                                title.text = strContent + value.ToString();
                            }
                            // Strength plays with false for gains and losses alike, while the
                            // money handlers choose the direction by sign.
                            tween.Play(false);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 最大体力改变
    /// </summary>
    /// <param name="PropertyID"></param>
    /// <param name="oldValue"></param>
    /// <param name="newValue"></param>
    void OnMaxStrengthValueChanged(string PropertyID, object oldValue, object newValue)
    {
        // Ignores the passed values and reads both properties again, so the label always pairs the
        // current Strength with the new maximum.
        if(null == gameObject) { return; }
        SetStrengthValue();
    }

    void SetStrengthValue()
    {
        EntityBaseComponent _comp = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
        if (null != _comp) 
        {
            uint _strength = _comp.GetValueT<uint>("Strength", 0);
            uint _maxStrength = _comp.GetValueT<uint>("MaxStrength", 0);
            CoreUtility.findGameObject(gameObject, "PlayerStrength").GetComponent<UILabel>().text = _strength.ToString() + "/" + _maxStrength.ToString();
        }
    }

    #region AddMoney
    /// <summary>
    /// Resets the init flags before the null check, so the first money and strength events after
    /// any login write labels without animating. It also empties the runtime icon list and hides
    /// the invite and month card icons when the object exists.
    /// </summary>
    private void OnLoginHandlerEnter(object arg)
    {
        m_IsMoneyInit = false;
        m_IsRealMoneyInit = false;
        m_IsStrengthInit = false;
        
        m_RunTimeList.Clear();
        RefuseStartTime = 0;
        if(null == gameObject) { return; }
        m_GuildInviteIconObj.SetActive(false);
        m_MonthCardIconObj.SetActive(false);
    }
    /// <summary>
    /// Pushes a localized text, with a colour prefix, to BroadcastPanel when that panel exists.
    /// </summary>
    void AddMoney()
    {
        if (BroadcastPanel.Me)
            BroadcastPanel.Me.AddBroadcastText("[C9AC80]" + Localization.Get("HaveNOContentInfo"));
    }
    /// <summary>
    /// Opens VipPanel if it exists.
    /// </summary>
    void AddMoneyStar()
    {
        if (VipPanel.Me)
            VipPanel.Me.ShowPanel();
    }

    /// <summary>
    /// Asks AddStrenghPanel to show if it exists.
    /// </summary>
    void AddStrength() 
    {
        if (AddStrenghPanel.Me) 
        {
            AddStrenghPanel.Me.WantToShowPanel();
        }
    }

    /// <summary>
    /// Lays out the runtime icon table again, then its scroll view, so shown and hidden icons close
    /// up their gaps. It uses m_RunTimeButtonObj without a check, so OnPanelAttach must have run
    /// first.
    /// </summary>
    void RepositionRuntimeButton()
    {
        UITable _table = m_RunTimeButtonObj.GetComponentInChildren<UITable>();
        if (null != _table)
        {
            _table.Reposition();
        }
        UIControlUtil.RepositionUIScrollView(m_RunTimeButtonObj);
    }

    /// <summary>
    /// A count above 0 shows the invite icon and adds it to m_RunTimeList once. A count of 0 or
    /// less hides and removes it. Both paths lay out the strip again.
    /// </summary>
    public void ShowGuildInviteIcon(int num)
    {
        if(null == gameObject) { return; }
        if (num > 0)
        {
            m_GuildInviteIconObj.SetActive(true);
            if (!m_RunTimeList.Contains(m_GuildInviteIconObj))
            {
                m_RunTimeList.Add(m_GuildInviteIconObj);
            }
            RepositionRuntimeButton();
        }
        else
        {
            m_GuildInviteIconObj.SetActive(false);
            if (m_RunTimeList.Contains(m_GuildInviteIconObj))
            {
                m_RunTimeList.Remove(m_GuildInviteIconObj);
            }
            RepositionRuntimeButton();
        }
    }

	//是否显示月卡图标
	public void EnableMonthCard(bool enable)
	{
        if(null == gameObject) { return; }
        if (enable)
		{
            m_MonthCardIconObj.SetActive(true);
            if (!m_RunTimeList.Contains(m_MonthCardIconObj))
            {
                m_RunTimeList.Add(m_MonthCardIconObj);
            }
            RepositionRuntimeButton();
		}
		else
        {
            m_MonthCardIconObj.SetActive(false);
            if (m_RunTimeList.Contains(m_MonthCardIconObj))
            {
                m_RunTimeList.Remove(m_MonthCardIconObj);
            }
            RepositionRuntimeButton();
		}
    }

    /// <summary>
    /// Keeps the record, then adds the repeating 60-second check for a nonzero card id or removes
    /// it for id 0. The timer is handled before the gameObject check, so it keeps running even
    /// while the panel object is missing.
    /// </summary>
    public void ResetMonthCardData(MonthCardRecord record)
    {
        m_MothCardRecord = record;
        if (m_MothCardRecord.month_card_id != 0)
        {
            UtilGlobalTimer._AddTimer(60, OnTimer60s, true);
        }
        else
        {
            UtilGlobalTimer._RemoveTimer(OnTimer60s);
        }
        if(null == gameObject) { return; }
        _ResetMonthCard(m_MothCardRecord);
    }


    /// <summary>
    /// The icon shows only when the card id is nonzero, the last collection is not on the current
    /// server day, and server time has not passed the end time. A collection earlier the same
    /// calendar day hides it until the date changes.
    /// </summary>
    void _ResetMonthCard(MonthCardRecord record)
    {
        // Enable FALSE
        if (record.month_card_id == 0)
        {
            EnableMonthCard(false);
            return;
        }
        // 时间 结束购买0:00开始领取
        DateTime end_time = new DateTime();
        Util.GreenwichSecond_2_DataTime(record.month_card_end_time, ref end_time);

        DateTime got_time = new DateTime();
        Util.GreenwichSecond_2_DataTime(record.month_card_last_got_time, ref got_time);

        DateTime cur_time = TSingleton<Network.MsgDataHolder.TimeMsg>.Me.GetServerTime();
        // 当天是否已经领取
        if (got_time.Year == cur_time.Year &&
            got_time.Month == cur_time.Month &&
            got_time.Day == cur_time.Day)
        {
            EnableMonthCard(false);
            return;
        }
        // 当前时间
        if (cur_time > end_time)
        {
            EnableMonthCard(false);
            return;
        }
        // Enable TRUE
        EnableMonthCard(true);
    }
    /// <summary>
    /// The repeating check lets the icon appear after the date changes, or disappear once the card
    /// expires, without a new record arriving.
    /// </summary>
    void OnTimer60s()
    {
        if(null == gameObject) { return; }
        _ResetMonthCard(m_MothCardRecord);
    }
    #endregion

    #region Queue

	/// <summary>
	/// Keeps the command for a later accept or decline. The match type is picked in the order 1v1,
	/// 3v3, team, and the first nonzero id wins. A 1v1 or 3v3 match while ArenaPanel is visible is
	/// accepted at once with no prompt. Otherwise the prompt shows and a 0.2-second repeating timer
	/// drives the countdown.
	/// </summary>
	public void OnAutoMatchSuccessClientCmd(AutoMatchSuccessClientCmd cmd)
	{
        UnityEngine.Debug.LogError("OnAutoMatchSuccessClientCmd");
		MatchInfo = cmd;

        string matchTypeString = Localization.Get("Queue_MatchSucceed");
        if (cmd.match_id_1v1 != 0)
        {
            matchTypeString = Localization.Get("Queue_1V1") + matchTypeString;
            if (ArenaPanel.Me.visible)
            {
                _OnAccpetMatch();
                return;
            }
        }
        else if (cmd.match_id_3v3 != 0)
        {
            matchTypeString = Localization.Get("Queue_3V3") + matchTypeString;
            if (ArenaPanel.Me.visible)
            {
                _OnAccpetMatch();
                return;
            }
        }
        else if (cmd.match_id_team != 0)
        {
            // Team matches prefix the instance entry's name. The prefix is left out when no entry
            // exists for that id.
            InstanceEntry _entry = RCD.InstanceEntry((ushort)cmd.match_team_instance_id);
            if (null != _entry)
            {
                matchTypeString = _entry.Name + matchTypeString;
            }
        }
        m_QueueResultObj.SetActive(true);
        UIControlUtil.SetLabelText(m_QueueResultObj, "QueueType", matchTypeString);
        // The start time comes from the server clock, the same clock OnTimerMatch reads, so the
        // elapsed time does not depend on local frame time.
        m_MatchStartTime = TSingleton<Network.MsgDataHolder.TimeMsg>.Me.GetServerTime();
        UtilGlobalTimer._AddTimer(0.2f, OnTimerMatch, true);
	}

    System.DateTime m_MatchStartTime = new DateTime();
    /// <summary>
    /// Updates the countdown every 0.2 seconds, rounded. After 4.3 seconds, 13 - 4.3 = 8.7 shows as
    /// 9. Past 13 seconds it declines through OnCancelMatch.
    /// </summary>
    private void OnTimerMatch()
    {
        DateTime currTime = TSingleton<Network.MsgDataHolder.TimeMsg>.Me.GetServerTime();
        TimeSpan spanTime = (currTime - m_MatchStartTime);
        if (spanTime.TotalSeconds > m_AutoMatchTime)
        {
            OnCancelMatch();
            return;
        }
        UIControlUtil.SetLabelText(m_QueueResultObj, "CountDown", Mathf.RoundToInt(m_AutoMatchTime - (float)spanTime.TotalSeconds).ToString());
    }

    /// <summary>
    /// Leaving a map while the prompt is active declines the pending match.
    /// </summary>
    private void OnRunHandler_Leave(object arg)
    {
        if(null == gameObject) { return; }
        if (m_QueueResultObj.activeSelf)
        {
            OnCancelMatch();
        }
    }

    /// <summary>
    /// Hides the prompt and stops the countdown first, so the UI is cleared even when MatchInfo is
    /// null. With match info, it sends fight = 0 with the stored ids, records RefuseStartTime and
    /// tells QueuePanel.
    /// </summary>
    private void OnCancelMatch()
    {
        m_QueueResultObj.SetActive(false);
        UtilGlobalTimer._RemoveTimer(OnTimerMatch);

        if (MatchInfo == null)
        {
            return;
        }
        FightAutoMatchClientCmd _cmd = new FightAutoMatchClientCmd();
        _cmd.match_id_1v1 = MatchInfo.match_id_1v1;
        _cmd.match_id_3v3 = MatchInfo.match_id_3v3;
        _cmd.match_id_team = MatchInfo.match_id_team;
        _cmd.fight = 0;
        Network.Message.SendCommand(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.FIGHT_AUTO_MATCH_CLIENT_C, _cmd);
        RefuseStartTime = Time.realtimeSinceStartup;
        if (QueuePanel.Me != null)
            QueuePanel.Me.OnCancelMatch();
    }

	/// <summary>
	/// Hides the prompt and stops the countdown before sending the accept.
	/// </summary>
	private void OnAccpetMatch()
	{
        m_QueueResultObj.SetActive(false);
        UtilGlobalTimer._RemoveTimer(OnTimerMatch);
		_OnAccpetMatch();
	}
        
	/// <summary>
	/// Sends fight = 1 with the three match ids from the stored MatchInfo.
	/// </summary>
	private void _OnAccpetMatch()
	{
		FightAutoMatchClientCmd _cmd = new FightAutoMatchClientCmd();
		_cmd.match_id_1v1 = MatchInfo.match_id_1v1;
		_cmd.match_id_3v3 = MatchInfo.match_id_3v3;
		_cmd.match_id_team = MatchInfo.match_id_team;
		_cmd.fight = 1;
		Network.Message.SendCommand(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.FIGHT_AUTO_MATCH_CLIENT_C, _cmd);
	}

    /// <summary>
    /// Clears the prompt and its countdown without sending anything to the server.
    /// </summary>
    public void OnOtherPlayerCancelMatchClientCmd()
    {
        m_QueueResultObj.SetActive(false);
        UtilGlobalTimer._RemoveTimer(OnTimerMatch);
    }

    #endregion
}
