/*
 * Runs the main HUD of the rest area: it finds its widgets by name under the HUD_Rest root, fills
 * in player name, icon, money, stats and level-driven function buttons when shown, and keeps those
 * labels current through player property callbacks. Global events and a timer recheck the
 * left-side buttons (activity, black market, adventure shop); each check ends with a layout
 * reposition that also moves the effect objects onto their buttons. Red dots on function buttons
 * are tracked by panel name in m_EnabledFuncFlags, and this list, together with the right-bottom
 * icon group's expanded state, decides whether the group's own flag shows. Most handlers return
 * early while gameObject is null, because the constructor registers callbacks that can fire before
 * the panel object exists.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Protocol;


public class HUDPanel : PanelBase
{

    /// <summary>
    /// Number of "Function_0" to "Function_8" slots under HUD_Rest; slots past the count of
    /// functions active at the player's level are hidden.
    /// </summary>
    public const int FUNCTION_BUTTON_COUNT = 9;

    /// <summary>
    /// Callback type for RefreshQuestTrackContent; the field stays null until something assigns it,
    /// and the call is skipped when it is null.
    /// </summary>
    public delegate void OnRefreshGridContent();
    public OnRefreshGridContent mRefreshQuestTrackContent;

    /// <summary>
    /// Set by the constructor to the most recently built instance; other panels reach the HUD
    /// through it.
    /// </summary>
    public static HUDPanel Me;

    /// <summary>
    /// Assigned in OnPanelAttach before InitWidgets runs, so it can serve as the search root for
    /// the HUD_Rest fallback and for the NPC dialog buttons.
    /// </summary>
    private GameObject cacheGameObject;

    // 聊天
    private GameObject m_chatMessage_template;
    /// <summary>
    /// Hint shown in the chat bubble only when there are no recent messages to preview.
    /// </summary>
    private GameObject m_chatClickTipsObj;
    /// <summary>
    /// Table whose children SetChatContent destroys and rebuilds from the latest messages.
    /// </summary>
    private UITable m_chatPreviewObj;
    private UIPanel m_chatClipPanelObj;

    /// <summary>
    /// Root of most lookups in this class; it can be assigned before attach, and InitWidgets looks
    /// it up by name only when it is still null.
    /// </summary>
    public GameObject HUD_Rest;
    private GameObject m_RightBottomIconManager;
    /// <summary>
    /// Holds the "FunctionIconBg" sprite, whose width is sized to fit the function buttons as 15 +
    /// 105 per button.
    /// </summary>
    private UISprite m_ChatBubbleSpr;

    private GameObject m_WelfareFlagObj;
    private GameObject m_WishFlagObj;
    private GameObject m_MallFlagObj;
    private GameObject m_ActivityFlagObj;
    private GameObject m_ActivityButtonObj;
    private GameObject m_ActivityButtonEffect;
    private GameObject m_QueueButtonObj;
    private GameObject m_QueueFlagObj;
    private GameObject m_VIPShop;
    /// <summary>
    /// Layout table holding the queue and VIP shop buttons; it is repositioned after either of them
    /// changes.
    /// </summary>
    private UITable m_TopLeftButtonLayoutTable;
    /// <summary>
    /// The VIP flag is a scale tween on the VIP button, so it is turned on and off by enabling the
    /// tween rather than by activating an object.
    /// </summary>
    private TweenScale m_VipFlagObj;
    private GameObject m_FunctionFlagObj;
    private GameObject m_FirstGiftButtonObj;
    private GameObject m_FirstGiftButtonEffect;
    private GameObject m_BlackMarketButton;
    private GameObject m_BlackMarketButtonEffect;
    private GameObject m_QiYuMarketButton;
    private GameObject m_QiYuButtonEffect;
    private UITable m_LeftButtonLayoutTable;

    /// <summary>
    /// startTime, oldLength and endLength carry the state of the background width animation between
    /// PlayFunctionBgAnimation and the per-frame timer _ResetDynamicLength.
    /// </summary>
    private float startTime;
    private int oldLength;
    private int endLength;

    /// <summary>
    /// True only when the activity button was found and is active in the hierarchy, so a hidden
    /// parent also yields false.
    /// </summary>
    public bool HaveEnabledActivity
    {
        get
        {
            return null != m_ActivityButtonObj && m_ActivityButtonObj.activeInHierarchy;
        }
    }

    /// <summary>
    /// Entity IDs of the NPCs currently on the dialog buttons; index i matches button
    /// "NpcDialogBtn_i".
    /// </summary>
    private List<ulong> targetEntityId = new List<ulong>();
    /// <summary>
    /// Message components of the function buttons that hold a function, in slot order; rebuilt on
    /// every level change and searched by LogicPanelName in EnableFunctionIconFlag.
    /// </summary>
    private List<NGUIX_UIPanelMessage> m_FunctionData = new List<NGUIX_UIPanelMessage>();
    /// <summary>
    /// Panel names whose function button currently shows a red dot; a non-empty list makes the
    /// collapsed group show its own flag.
    /// </summary>
    private List<string> m_EnabledFuncFlags = new List<string>();


    public HUDPanel()
    {
        IsNeedShowPlayerCurrency = false;

        //当这个对象存在时意味着这个Panel已经被Load
        Me = this;
        // These registrations happen at construction, before the panel object is loaded, which is
        // why the handlers guard against a null gameObject.
        TSingletonX<UtilGlobalEvent>.Me.RegisterEvent(GlobalEvent.RunHandler_Enter, ShowMainWindowByMapType);
        TSingletonX<UtilGlobalEvent>.Me.RegisterEvent(GlobalEvent.ItemManager_RefreshMoney, RefreshMoney);
        TSingletonX<UtilGlobalEvent>.Me.RegisterEvent(GlobalEvent.LoginHandler_Enter, OnLoginHandler_Enter);

        // Schedules CheckButtonVisible on the global timer with a 60 second interval, so activity
        // and shop buttons follow server-side opening times without a UI event.
        UtilGlobalTimer._AddTimer(60, CheckButtonVisible);
    }
    

    #region 队列匹配
    /// <summary>
    /// Null check keeps this callable before OnPanelAttach has found the queue flag.
    /// </summary>
    public void EnableQueueFlag(bool enable)
    {
        if (null != m_QueueFlagObj)
        {
            m_QueueFlagObj.SetActive(enable);
        }
    }
    #endregion

    #region 活动开启
    /// <summary>
    /// Each of the three checks repositions the left table itself, so they can also be called one
    /// at a time.
    /// </summary>
    private void CheckButtonVisible()
    {
        CheckHaveEnabledActivity();
        CheckBlackMarketVisible();
        CheckQiYuMarketVisible();
    }
    /// <summary>
    /// The activity button shows as soon as any config passes ActivityPanel.CheckActivityConfig; an
    /// empty config list hides it.
    /// </summary>
    private void CheckHaveEnabledActivity()
    {
        if (null == gameObject)
        {
            return;
        }

        bool haveEnabled = false;
        for (int i = 0, imax = RCD.m_ActivityConfig.Count; i < imax; ++i)
        {
            ActivityConfig activityConfig = RCD.m_ActivityConfig[i];
            if (!ActivityPanel.CheckActivityConfig(activityConfig))
            {
                continue;
            }

            haveEnabled = true;
            break;
        }

        m_ActivityButtonObj.SetActive(haveEnabled);

        UpdateLeftButtonLayoutTable();
    }
    #endregion

    #region 暗市
    private void CheckBlackMarketVisible()
    {
        if (null == gameObject)
        {
            return;
        }

        // Visibility follows the static opening state held by TokenMoneyPanel.
        m_BlackMarketButton.SetActive(TokenMoneyPanel.isBlackMarketOpening);

        UpdateLeftButtonLayoutTable();
    }
    #endregion

    #region 奇遇
    private void CheckQiYuMarketVisible()
    {
        if (null == gameObject)
        {
            return;
        }

        // The button shows when any adventure shop type is valid; the countdown timer then runs
        // every 0.5 seconds, and it is removed when the button is not active in the hierarchy,
        // which includes the case of a hidden parent.
        m_QiYuMarketButton.SetActive(TokenMoneyPanel.ValidAdventureShopType != ShopType.None);
        if (m_QiYuMarketButton.activeInHierarchy)
        {
            UtilGlobalTimer._AddTimer(0.5f, OnTimerUpdateQiYuMarketLeftTime, true);
        }
        else
        {
            UtilGlobalTimer._RemoveTimer(OnTimerUpdateQiYuMarketLeftTime);
        }

        UpdateLeftButtonLayoutTable();
    }

    /// <summary>
    /// Redraws the adventure shop countdown as HH:MM:SS from the remaining seconds.
    /// </summary>
    private void OnTimerUpdateQiYuMarketLeftTime()
    {
        if (null == m_QiYuMarketButton)
        {
            return;
        }

        // update time label
        int leftSecTimer = (int)TokenMoneyPanel.ValidAdventureShopLeftTime;
        // Example: 3725 seconds gives 1 hour, (3725 - 3600) / 60 = 2 minutes and 3725 % 60 = 5
        // seconds, shown as "01:02:05"; "D2" is a minimum width, so 100 or more hours print three
        // digits.
        int leftSecHour = leftSecTimer / 3600;
        int leftSecMin = (leftSecTimer - leftSecHour * 3600) / 60;
        int leftSecSec = leftSecTimer % 60;
        string leftTimeStr = leftSecHour.ToString("D2")
                           + ":" + leftSecMin.ToString("D2")
                           + ":" + leftSecSec.ToString("D2");

        CoreUtility.findGameObjectComponent<UILabel>(m_QiYuMarketButton, "LeftTime").text = leftTimeStr;
    }
    #endregion

    #region 左侧开启接口处理
    /// <summary>
    /// The effect objects live under HUD_Rest, not inside the table, so after the table moves its
    /// buttons each effect is shown by its button's activeSelf and moved onto that button's
    /// position.
    /// </summary>
    private void UpdateLeftButtonLayoutTable()
    {
        if (null == gameObject)
        {
            return;
        }

        // Must run before the positions are copied, or the effects would sit at the buttons' old
        // places.
        m_LeftButtonLayoutTable.Reposition();

        // 左侧功能开启提示
        m_ActivityButtonEffect.SetActive(m_ActivityButtonObj.activeSelf);
        m_ActivityButtonEffect.transform.position = m_ActivityButtonObj.transform.position;

        m_FirstGiftButtonEffect.SetActive(m_FirstGiftButtonObj.activeSelf);
        m_FirstGiftButtonEffect.transform.position = m_FirstGiftButtonObj.transform.position;

        m_BlackMarketButtonEffect.SetActive(m_BlackMarketButton.activeSelf);
        m_BlackMarketButtonEffect.transform.position = m_BlackMarketButton.transform.position;

        m_QiYuButtonEffect.SetActive(m_QiYuMarketButton.activeSelf);
        m_QiYuButtonEffect.transform.position = m_QiYuMarketButton.transform.position;
    }
    #endregion

    /// <summary>
    /// Each handler is connected and then called once by hand so the labels show current values at
    /// once instead of waiting for the next change.
    /// </summary>
    private void ConnectProperties()
    {
        EntityBaseComponent playerComponent = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
        if (null != playerComponent)
        {
            playerComponent.ConnectProperty("Level", OnMainPlayerLevelChanged);
            // The level handler receives the current value as newValue, while the others get nulls
            // because they read the player component themselves.
            OnMainPlayerLevelChanged("Level", null, playerComponent.GetPropertyValue("Level"));
            playerComponent.ConnectProperty("Strength", OnMainPlayerStrengthChanged);
            playerComponent.ConnectProperty("MaxStrength", OnMainPlayerStrengthChanged);
            OnMainPlayerStrengthChanged(null, null, null);
            playerComponent.ConnectProperty("Power", OnMainPlayerPowerChanged);
            OnMainPlayerPowerChanged(null, null, null);
            playerComponent.ConnectProperty("VipLevel", OnMainPlayerViplevelChanged);
            OnMainPlayerViplevelChanged(null, null, null);
        }
    }
    /// <summary>
    /// Sets the background width at once, with no animation: for example 4 active functions give 15
    /// + 105 * 4 = 435.
    /// </summary>
    private void _ResetChatBubbleLength()
    {
        EntityBaseComponent playerComponent = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
        if (null != playerComponent)
        {
            uint level = playerComponent.GetValueT<uint>("Level", 0);
            List<ActiveFunction> buttons = RCD.ActiveFunctions((int)level);
            if (null != buttons && null != m_ChatBubbleSpr)
            {
                m_ChatBubbleSpr.width = 15 + 105 * buttons.Count;
            }
        }
    }
    /// <summary>
    /// Rebuilds the function buttons for the current level, reading Level from the player component
    /// rather than from newValue, and then refreshes the red-dot requests.
    /// </summary>
    private void OnMainPlayerLevelChanged(string PropertyID, object oldValue, object newValue)
    {
        EntityBaseComponent playerComponent = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
        if (null != playerComponent)
        {
            m_FunctionData.Clear();
            uint level = playerComponent.GetValueT<uint>("Level", 0);
            UIControlUtil.SetLabelText(HUD_Rest, "Char_Level", "Lv" + level.ToString());

            List<ActiveFunction> buttons = RCD.ActiveFunctions((int)level);
            // Started before the slots are filled; it only reads the function count and animates
            // the background width.
            PlayFunctionBgAnimation();
            // Every slot is activated first and later hidden again when its index is not below the
            // number of functions for this level.
            for (int i = 0; i < FUNCTION_BUTTON_COUNT; i++)
            {
                GameObject button = CoreUtility.findGameObject(HUD_Rest, "Function_" + i.ToString());
                button.SetActive(true);
                UISprite buttonSpriteIcon = button.GetComponent<UISprite>();
                if (i < buttons.Count)
                {
                    // The character button uses a head sprite matching the role; roles other than
                    // the two listed keep the sprite the slot already had.
                    if (buttons[i].Function == "CharacterPanel")
                    {
                        Role role = playerComponent.GetValueT<Role>("Role", Role.Role_Warrior);
                        switch (role)
                        {
                            case Role.Role_Warrior:
                                buttonSpriteIcon.spriteName = "head_warrior_01";
                                break;
                            case Role.Role_Rabbi:
                                buttonSpriteIcon.spriteName = "head_mage_01";
                                break;
                        }
                    }
                    else
                    {
                        // For every other function, the sprite name comes from the localization
                        // table under the function's key.
                        buttonSpriteIcon.spriteName = Localization.Get(buttons[i].Function);
                    }

                    // message
                    // 功能为按钮提供功能数据
                    NGUIX_UIPanelMessage m = button.GetComponent<NGUIX_UIPanelMessage>();
                    // Without OpenFunction the button opens the panel named by Function through
                    // "ShowPanel"; otherwise the text must be "Panel:Method", e.g. "X:Y" gives
                    // panel X and method Y.
                    if (string.IsNullOrEmpty(buttons[i].OpenFunction))
                    {
                        m.LogicPanelName = buttons[i].Function;
                        m.FunctionName = "ShowPanel";
                    }
                    else
                    {
                        string[] openFunction = buttons[i].OpenFunction.Split(':');
                        // With any other number of parts, the message component keeps whatever
                        // panel and method it held before.
                        if (2 == openFunction.Length)
                        {
                            m.LogicPanelName = openFunction[0];
                            m.FunctionName = openFunction[1];
                        }
                    }
                    // Added whatever the split gave, so m_FunctionData matches the shown slots one
                    // to one.
                    m_FunctionData.Add(m);

                    button.GetComponent<BoxCollider>().enabled = true;
                    buttonSpriteIcon.enabled = true;
                }
                else
                {
                    button.SetActive(false);
                }
            }

            // Repositioned after slots were shown or hidden so the remaining buttons close up.
            UITable uiTable = CoreUtility.findGameObjectComponent<UITable>(HUD_Rest, "GroupTweenScale");
            if (null != uiTable)
            {
                uiTable.Reposition();
            }

            // The set of buttons may have changed, so the flags are reset and requested again.
            RequireFunctionData();
        }
    }

    protected override void OnPanelAttach()
    {
        // Both flags are set before base.OnPanelAttach runs.
        IsNeedShowPanelEffect = false;
        IsNeedShowPlayerCurrency = false;

        base.OnPanelAttach();

        // Cached before InitWidgets, which relies on it to find HUD_Rest when that was not
        // assigned.
        cacheGameObject = gameObject;
        // Runs first because it resolves HUD_Rest, which every lookup below uses.
        InitWidgets();
        m_ChatBubbleSpr = CoreUtility.findGameObjectComponent<UISprite>(gameObject, "FunctionIconBg");

        this.m_FirstGiftButtonObj = CoreUtility.findGameObject(HUD_Rest, "FirstGiftButton");
        this.m_FirstGiftButtonEffect = CoreUtility.findGameObject(HUD_Rest, "FirstGiftButtonEffect");


        m_WelfareFlagObj = CoreUtility.findGameObject(this.HUD_Rest, "WelfareFlag");
        m_ActivityFlagObj = CoreUtility.findGameObject(this.HUD_Rest, "ActivityFlag");
        m_WishFlagObj = CoreUtility.findGameObject(this.HUD_Rest, "WishFlag");
        m_MallFlagObj = CoreUtility.findGameObject(this.HUD_Rest, "MallFlag");
        m_VipFlagObj = CoreUtility.findGameObjectComponent<TweenScale>(this.HUD_Rest, "VipButton");
        m_FunctionFlagObj = CoreUtility.findGameObject(this.HUD_Rest, "FunctionFlag");

        m_ActivityButtonObj = CoreUtility.findGameObject(HUD_Rest, "ActivityButton");
        m_ActivityButtonEffect = CoreUtility.findGameObject(HUD_Rest, "ActivityButtonEffect");
        m_LeftButtonLayoutTable = CoreUtility.findGameObjectComponent<UITable>(HUD_Rest, "LeftButtonLayoutTable");
        // 暗市
        m_BlackMarketButton = CoreUtility.findGameObject(m_LeftButtonLayoutTable.gameObject, "BlackMarket");
        m_BlackMarketButtonEffect = CoreUtility.findGameObject(HUD_Rest, "BlackMarketButtonEffect");
        // 奇遇
        m_QiYuMarketButton = CoreUtility.findGameObject(m_LeftButtonLayoutTable.gameObject, "QiYuMarket");
        m_QiYuButtonEffect = CoreUtility.findGameObject(HUD_Rest, "QiYuButtonEffect");

        // 右上
        m_TopLeftButtonLayoutTable = CoreUtility.findGameObjectComponent<UITable>(HUD_Rest, "TopLeftButtonLayoutTable");
        // The queue flag is a child of the queue button, which is itself found inside the top-left
        // table.
        m_QueueButtonObj = CoreUtility.findGameObject(m_TopLeftButtonLayoutTable.gameObject, "QueueButton");
        m_QueueFlagObj = CoreUtility.findGameObject(m_QueueButtonObj, "QueueFlag");
        m_VIPShop = CoreUtility.findGameObject(m_TopLeftButtonLayoutTable.gameObject, "VIPShop");

        SetChatContent();


        // Syncs state already held by other panels, if they exist, so the HUD shows it right after
        // attach.
        if(FirstChargePanel.Me != null)
        {
            FirstChargePanel.Me.OnChargeFlag(TSingleton<Network.MsgDataHolder.ChargeMsg>.Me.firstChargeFlag);
        }

        if(QueuePanel.Me != null)
        {
            EnableQueueFlag(QueuePanel.Me.HaveAward);
        }
    }

    protected override void WantShowPanel()
    {
        base.WantShowPanel();
        // Runs the new-player guide check every time the HUD is about to show.
        NewPlayerGuidePanel.Me.NewPlayerGuideCheck();
    }

    public override void OnEnable()
    {
        base.OnEnable();

        // All five flags start hidden; the server data requests below are issued afterwards.
        this.EnableWelfareFlag(false);
        this.EnableWishFlag(false);
        this.EnableMallFlag(false);
        this.EnableVipFlag(false);
        this.EnableActivityFlag(false);
        
        // 福利
        if (WelfarePanel.Me != null)
        {
            WelfarePanel.Me.RequireWelfareServerData();
        }
        // 许愿
        if (WishPanel.Me != null)
        {
            WishPanel.Me.RequireWishServerData();
        }
        // 商城红点
        if (MallNewPanel.Me != null)
        {
            MallNewPanel.Me.RequestSumInfo();
        }
        // VIP
        if (VipPanel.Me != null)
        {
            VipPanel.Me.RequireVipServerData();
        }
        // 活动
        if (ActivityPanel.Me != null)
        {
            ActivityPanel.Me.RequireServerData();
        }
        // 功能
        RequireFunctionData();
        // Left-side buttons, chat preview, VIP shop and queue state are refreshed after the
        // requests so the panel matches current data on enable.
        CheckHaveEnabledActivity();
        CheckBlackMarketVisible();
        CheckQiYuMarketVisible();
        SetChatContent();
        UpdateVIPShopButton();
        UpdateQueueButtonState();
    }

    /// <summary>
    /// Forwards to whatever delegate was assigned, and does nothing when none is.
    /// </summary>
    public void RefreshQuestTrackContent()
    {
        if (mRefreshQuestTrackContent != null)
        {
            mRefreshQuestTrackContent();
        }
    }

    /// <summary>
    /// Builds NGUI rich text for one chat line, using [RRGGBB] color codes that apply until the
    /// next code.
    /// </summary>
    static string getChatString(CHAT_CHANNEL ccType, string sayerName, bool isSayer, string messageText)
    {
        StringBuilder sb = new StringBuilder();
        switch (ccType)
        {
            case CHAT_CHANNEL.CC_GUILD:
            case CHAT_CHANNEL.CC_WORLD:
                // A guild or world message with no sayer name gives an empty string, so its line
                // shows blank.
                if (!string.IsNullOrEmpty(sayerName))
                {
                    sb.Append(ColorStringUtil.Blue);
                    sb.Append(sayerName);
                    // Black for the colon, white for the message text after it.
                    sb.Append("[000000]");
                    sb.Append(":");
                    sb.Append("[FFFFFF]");
                    sb.Append(messageText);
                }

                break;
            case CHAT_CHANNEL.CC_WHISPER:
                // When the local player sent the whisper the line reads "[Me]", the whisper word,
                // then the name; for a received whisper the order is name, whisper word, "[Me]".
                if (isSayer)
                {
                    sb.Append(ColorStringUtil.Blue);
                    var s = Localization.Get("ChatWhisper_Me");
                    sb.Append("[" + s + "]");
                    sb.Append(ChatManager.GetChannelColor(ccType));
                    var s1 = Localization.Get("ChatWhisper_W");
                    sb.Append(s1);
                    sb.Append(ColorStringUtil.Blue);
                    sb.Append(sayerName);
                }
                else
                {
                    sb.Append(ColorStringUtil.Blue);
                    sb.Append(sayerName);
                    var s1 = Localization.Get("ChatWhisper_W");
                    sb.Append(ChatManager.GetChannelColor(ccType));
                    sb.Append(s1);
                    sb.Append(ColorStringUtil.Blue);
                    var s = Localization.Get("ChatWhisper_Me");
                    sb.Append("[" + s + "]");
                }
                sb.Append("[000000]");
                sb.Append(":");
                sb.Append("[FFFFFF]");
                sb.Append(messageText);
                break;
            // System messages are appended with no color code of their own.
            case CHAT_CHANNEL.CC_SYSTEM:
                sb.Append(messageText);
                break;
            default:
                sb.Append("[FFFFFF]");
                sb.Append(messageText);
                break;
        }
        return sb.ToString();
    }


    /// <summary>
    /// Replaces the preview with the last four messages, or shows the click hint when there are
    /// none.
    /// </summary>
    public void SetChatContent()
    {
        if (null == gameObject)
        {
            return;
        }
        List<ChatManager.CCMessageInfo> messageList = TSingleton<ChatManager>.Me.GetLastMessage(4);
        // 先对已有的进行回收处理
        CoreUtility.DestroyAllChildrenImmediate(m_chatPreviewObj.gameObject);
        // Messages with empty text are skipped below, so if every message is empty the hint stays
        // hidden and the preview is empty.
        if (null == messageList || messageList.Count <= 0)
        {
            m_chatClickTipsObj.SetActive(true);
            return;
        }
        m_chatClickTipsObj.SetActive(false);
        foreach (var w in messageList)
        {
            // 根据类型及在首行的文字内容，选择模板
            if (!string.IsNullOrEmpty(w.messageText))
            {
                // The template is kept inactive after InitWidgets, so each clone must be
                // activated.
                GameObject line = NGUITools.AddChild(m_chatPreviewObj.gameObject, m_chatMessage_template);
                line.SetActive(true);
                line.GetComponent<UILabel>().text 
                    = getChatString(w.channelType, w.name, w.isSendByMySelf, w.messageText);
            }
        }
        // 解决第一条消息滚动的时候会导致排版混乱的问题
        m_chatPreviewObj.Reposition();
    }

    /// <summary>
    /// Resolves the chat widgets and HUD_Rest; OnPanelAttach calls it before the other lookups that
    /// depend on HUD_Rest.
    /// </summary>
    private void InitWidgets()
    {
        // 聊天显示
        // 更换到立即，防止由于未知执行顺序导致的错误
        GameObject chatObj = CoreUtility.findGameObject(gameObject, "ChatBubbleButton");
        this.m_chatMessage_template = CoreUtility.findGameObject(chatObj, "Message");
        // The template stays hidden so that it never shows as a line itself.
        this.m_chatMessage_template.SetActive(false);

        this.m_chatClickTipsObj = CoreUtility.findGameObject(chatObj, "ClickTips");

        this.m_chatClipPanelObj = CoreUtility.findGameObjectComponent<UIPanel>(chatObj, "ClipPanel");

        this.m_chatPreviewObj = CoreUtility.findGameObjectComponent<UITable>(m_chatClipPanelObj.gameObject, "Preview");

        if (this.HUD_Rest == null)
        {
            this.HUD_Rest = CoreUtility.findGameObject(cacheGameObject, "HUD_Rest");
        }

        this.m_RightBottomIconManager = CoreUtility.findGameObject(HUD_Rest, "GroupTween");


        // The component is added only when missing, so a repeated attach does not stack
        // duplicates.
        GameObject nearObj = CoreUtility.findGameObjectX(HUD_Rest, "RightSideButtons.Near");
        if (nearObj && null == nearObj.GetComponent<UINearNpcTalkComponent>())
        {
            nearObj.AddComponent<UINearNpcTalkComponent>();
        }
    }

    /// <summary>
    /// Takes the last character of the button name as a digit, e.g. a name ending in "2" gives 2;
    /// only 0 to 3 trigger the talk event, and a name ending in anything other than a digit is
    /// ignored.
    /// </summary>
    private void OnCharOKBtn(GameObject obj)
    {
        string name = obj.name;
        string stateNum = name.Substring(name.Length - 1, 1);
        int num = -1;
        if (int.TryParse(stateNum, out num) && num < 4)
        {
            TSingletonX<UtilGlobalEvent>.Me.TriggerEvent(GlobalEvent.OnTriggerTalkChar, num);
        }
    }

    private void OnBattleBtnClicked()
    {
        if (ArenaPanel.Me != null)
        {
            ArenaPanel.Me.ShowPanel();
        }
    }

    public void ShowOrHideDragonSoulView(bool isView)
    {
        // Shows or hides the "DragonSoulView" child by name.
        CoreUtility.findGameObject(gameObject, "DragonSoulView").SetActive(isView);
    }

    /// <summary>
    /// Shows up to three NPC dialog buttons in the order of targetDic, labels each with the entity
    /// name and records its ID.
    /// </summary>
    public void ShowNpcDialogBtn(List<KeyValuePair<float, EntityComponent>> targetDic)
    {
        int maxShowCount = targetDic.Count > 3 ? 3 : targetDic.Count;
        targetEntityId.Clear();

        for (int i = 0; i < maxShowCount; i++)
        {
            EntityComponent targetEntity = targetDic[i].Value;
            GameObject npcDialogBtn = CoreUtility.findGameObject(cacheGameObject, "NpcDialogBtn_" + i.ToString());
            GameObject label = CoreUtility.findGameObject(npcDialogBtn, "Label");
            UILabel uilabel = label.GetComponent<UILabel>();
            if(null != uilabel)
            {
                uilabel.text = targetEntity.GetComponent<EntityBaseComponent>().GetValueT<string>("EntityName", string.Empty);
            }
            npcDialogBtn.SetActive(true);
            targetEntityId.Add(targetEntity.EntityID);
        }

        // Continues from the shown count to hide the unused slots, e.g. one target shows slot 0
        // and hides slots 1 and 2.
        for (; maxShowCount < 3; maxShowCount++)
        {
            GameObject npcDialogBtn = CoreUtility.findGameObject(cacheGameObject, "NpcDialogBtn_" + maxShowCount.ToString());
            npcDialogBtn.SetActive(false);
        }
    }


    private void OnNpcDialogBtnClicked(GameObject obj)
    {
        string btnName = obj.name;
        byte selectedId = 0;
        // Index 13 skips the 13-character prefix "NpcDialogBtn_", so "NpcDialogBtn_2" parses to 2;
        // when parsing fails the value stays 0.
        byte.TryParse(btnName.Trim().Substring(13), out selectedId);
        
    }
    /// <summary>
    /// Handler for entering a run: it acts only in rest maps, shows the panel if it is hidden and
    /// refreshes the chat preview once the object exists.
    /// </summary>
    private void ShowMainWindowByMapType(object arg)
    {
        MapFieldType t = RunHandler.CurrentMapFieldType;
        if (t == MapFieldType.Rest)
        {
            if (visible == false)
            {
                ShowPanel();
            }
            if (gameObject)
            {
                SetChatContent();
            }
        }
    }



    /// <summary>
    /// Showing is refused outside rest maps; in a rest map the panel fills in player data, requests
    /// month card info and connects the property callbacks.
    /// </summary>
    public override void ShowPanel()
    {
        {
            MapFieldType t = RunHandler.CurrentMapFieldType;
            if (t != MapFieldType.Rest)
            {
                return;
            }
        }

        base.ShowPanel();

        // base.ShowPanel may not yet have produced the object, in which case nothing below runs.
        if (null == gameObject)
        {
            return;
        }

        EntityBaseComponent playerEntity = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
        // The background is set to its full width straight away here; the animated growth is for
        // level changes.
        _ResetChatBubbleLength();

        HUD_Rest.SetActive(true);

        string name = playerEntity.GetValueT<string>("EntityName", "");

        uint power = playerEntity.GetValueT<uint>("Power", 0);

        UIControlUtil.SetLabelText(HUD_Rest, "Char_Name", name);

        GetMonthCardStoneInfoClientCmd infoCmd = new GetMonthCardStoneInfoClientCmd();
        // Asks the mall server for month card info each time the panel is shown.
        Network.Message.SendCommand(ClientCmdFirstNumber.MALL_CLIENTCMD, mall_command.GET_MONTH_CARD_STONE_INFO_CLIENTCMD_C, ref infoCmd);

        Role role = playerEntity.GetValueT<Role>("Role", Role.Role_Warrior);
        UISprite charIcon = CoreUtility.findGameObject(HUD_Rest, "Char_Icon").GetComponent<UISprite>();
        // Only the two listed roles change the portrait sprite.
        switch (role)
        {
            case Role.Role_Warrior:
                charIcon.spriteName = "head_warrior_03";
                break;
            case Role.Role_Rabbi:
                charIcon.spriteName = "head_mage_03";
                break;
        }

        // The argument is ignored; money is always read from ItemManager.
        RefreshMoney(null);
        ConnectProperties();

        bool isMailDataRequested = playerEntity.GetValueT<bool>("IsMailDataRequested", false);
        // Mail data is requested only if the player entity does not already mark it as requested.
        if (!isMailDataRequested && null != TSingleton<MailDataManager>.Me)
        {
            TSingleton<MailDataManager>.Me.RequestMailData();
        }
    }

    public void EnterInstance()
    {
        ShowHudUi(false);
    }


    /// <summary>
    /// Only sets the static input flag for the main player; no widget is shown or hidden here.
    /// </summary>
    public void ShowHudUi(bool bActive)
    {
        MainPlayerInputComponent.ENABLE = bActive;
    }

    /// <summary>
    /// Reads both currencies from ItemManager, so the argument is never used.
    /// </summary>
    public void RefreshMoney(object money)
    {
        if (null == gameObject)
        {
            return;
        }
        CoreUtility.findGameObject(HUD_Rest, "PlayerRealMoney").GetComponent<UILabel>().text =
            TSingleton<ItemManager>.Me.GetMoney(MoneyKind.MoneyKind_Real).ToString();
        CoreUtility.findGameObject(HUD_Rest, "PlayerMoney").GetComponent<UILabel>().text =
            TSingleton<ItemManager>.Me.GetMoney(MoneyKind.MoneyKind_Normal).ToString();
    }

    /// <summary>
    /// Shows strength as current over maximum, e.g. "30/120"; both properties are hooked to this
    /// one handler.
    /// </summary>
    private void OnMainPlayerStrengthChanged(string PropertyID, object oldValue, object newValue)
    {
        if (null == gameObject)
        {
            return;
        }
        EntityBaseComponent playerComponent = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
        if (null != playerComponent)
        {
            uint strength = playerComponent.GetValueT<uint>("Strength", 0);
            uint maxStrength = playerComponent.GetValueT<uint>("MaxStrength", 0);
            CoreUtility.findGameObject(HUD_Rest, "PlayerStrength").GetComponent<UILabel>().text = strength.ToString() + "/" + maxStrength.ToString();
        }
    }

    private void OnMainPlayerPowerChanged(string PropertyID, object oldValue, object newValue)
    {
        if (null == gameObject)
        {
            return;
        }
        EntityBaseComponent playerComponent = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
        if (null != playerComponent)
        {
            uint power = playerComponent.GetValueT<uint>("Power", 0);
            UIControlUtil.SetLabelText(HUD_Rest, "Char_Power", power.ToString());
        }
    }

    /// <summary>
    /// Shows "VIP " followed by the level read from the player component.
    /// </summary>
    private void OnMainPlayerViplevelChanged(string PropertyID, object oldValue, object newValue)
    {
        if (null == gameObject)
        {
            return;
        }
        EntityBaseComponent playerComponent = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
        if (null != playerComponent)
        {
            uint viplevel = playerComponent.GetValueT<uint>("VipLevel", 0);
            UIControlUtil.SetLabelText(HUD_Rest, "Char_Viplevel", "VIP " + viplevel.ToString());
        }
    }

    /// <summary>
    /// Flips the icon sprite between "hide_01" and "hide_02", which IsIconManagerExpand reads as
    /// the expanded state; any other sprite name is left alone.
    /// </summary>
    private void SetIconManagerStop()
    {
        if (null == gameObject)
        {
            return;
        }
        // 动态精灵的处理 不再用Stop来控制，需要用目标切换来处理动态精灵动作
        UISprite iconSprite = CoreUtility.findGameObjectComponent<UISprite>(HUD_Rest, "RightBottomIconManager");

        if (null != iconSprite)
        {
            if (iconSprite.spriteName == "hide_01")
            {
                iconSprite.spriteName = "hide_02";
                iconSprite.MakePixelPerfect();
            }
            else if (iconSprite.spriteName == "hide_02")
            {
                iconSprite.spriteName = "hide_01";
                iconSprite.MakePixelPerfect();
            }
        }

        // 延迟一段时间释放
        UtilGlobalTimer._RemoveTimer(OnTimerChangeCountDown);
        UtilGlobalTimer._AddOnceTimer(0.5f, OnTimerChangeCountDown);

        // The group flag is hidden while expanded, because the individual button dots are visible
        // then; when collapsed it shows if any button has a dot.
        if(IsIconManagerExpand())
        {
            EnableFunctionFlag(false);
        }
        else
        {
            EnableFunctionFlag(m_EnabledFuncFlags.Count > 0);
        }
    }

    /// <summary>
    /// Runs once after the toggle delay: it re-enables the icon sprite and removes its own timer.
    /// </summary>
    private void OnTimerChangeCountDown()
    {
        if (null == gameObject)
        {
            return;
        }
        UISprite iconSprite = CoreUtility.findGameObjectComponent<UISprite>(HUD_Rest, "RightBottomIconManager");
        if (null != iconSprite)
        {
            iconSprite.enabled = true;
        }
        UtilGlobalTimer._RemoveTimer(OnTimerChangeCountDown);
    }

    /// <summary>
    /// 展开/收起一组图标
    /// </summary>
    /// <param name="expand">true为展开，false为收起</param>
    public void ExpandIconManager(bool expand)
    {
        if (null == gameObject)
        {
            return;
        }
        // SetIconManagerStop then flips the sprite name rather than setting it from expand.
        UIPlayTween uiPlayTween = CoreUtility.findGameObjectComponent<UIPlayTween>(gameObject, "RightBottomIconManager");
        if (uiPlayTween)
        {
            uiPlayTween.Play(expand);
        }

        SetIconManagerStop();
    }

    /// <summary>
    /// Returns false when the object or the sprite is missing; otherwise "hide_01" means expanded.
    /// </summary>
    public bool IsIconManagerExpand()
    {
        if (null == gameObject)
        {
            return false;
        }

        UISprite icon = CoreUtility.findGameObjectComponent<UISprite>(gameObject, "RightBottomIconManager");
        if (null == icon)
        {
            return false;
        }

        return icon.spriteName.Equals("hide_01");
    }

    /// <summary>
    /// 保持上方区域一直显示
    /// </summary>
    public void EnableRestAlwaysLayout(bool enable)
    {
        if (null != HUD_Rest)
        {
            HUD_Rest.SetActive(enable);
        }
    }
    /// <summary>
    /// Animates the background only when the new target width is larger than the current one; for a
    /// smaller target this method changes nothing.
    /// </summary>
    public void PlayFunctionBgAnimation()
    {
        EntityBaseComponent playerComponent = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
        if (null != playerComponent)
        {
            uint level = playerComponent.GetValueT<uint>("Level", 0);
            List<ActiveFunction> buttons = RCD.ActiveFunctions((int)level);
            oldLength = m_ChatBubbleSpr.width;
            // When the list is null, endLength keeps its previous value.
            if (null != buttons)
            {
                endLength = 15 + 105 * buttons.Count;
            }

            int deltaWidth = endLength - oldLength;

            if (deltaWidth > 0)
            {
                startTime = Time.realtimeSinceStartup;
                UtilGlobalTimer._RemoveTimer(_ResetDynamicLength);
                // Ticks about 60 times per second; the previous timer is removed first so two
                // animations never run at once.
                UtilGlobalTimer._AddTimer(1f / 60f, _ResetDynamicLength);
            }

        }
    }

    /// <summary>
    /// Grows the width linearly over one second: e.g. from 330 to 435, after 0.5 seconds width =
    /// 330 + (int)(0.5 * 105) = 382.
    /// </summary>
    private void _ResetDynamicLength()
    {
        if(null == m_ChatBubbleSpr)
        {
            return;
        }
        if (m_ChatBubbleSpr.width < endLength)
        {
            m_ChatBubbleSpr.width = oldLength + (int)((Time.realtimeSinceStartup - startTime) / 1f * (endLength - oldLength));
        }

        // Once the width passes the target it is clamped to it and the timer stops.
        if (m_ChatBubbleSpr.width > endLength)
        {
            m_ChatBubbleSpr.width = endLength;
            UtilGlobalTimer._RemoveTimer(_ResetDynamicLength);
        }

    }

    /// <summary>
    /// First charge takes priority over the month card; the button opens the matching panel, and
    /// when neither flag is set it is hidden.
    /// </summary>
    public void EnableFirstCharge(bool flagFirst,bool flag98)
    {
        if (null == gameObject)
        {
            return;
        }
        //首冲
        if (flagFirst == true)
        {
            this.m_FirstGiftButtonObj.SetActive(true);
            NGUIX_UIPanelMessage f = this.m_FirstGiftButtonObj.GetComponent<NGUIX_UIPanelMessage>();
            if (null != f)
            {
                f.LogicPanelName = "FirstChargePanel";
            }
            UIControlUtil.SetLabelText(this.m_FirstGiftButtonObj, "Label", Localization.Get("First_FirstCharge"));
        }
        //月卡
        else if (flag98 == true)
        {
            this.m_FirstGiftButtonObj.SetActive(true);
            NGUIX_UIPanelMessage f = this.m_FirstGiftButtonObj.GetComponent<NGUIX_UIPanelMessage>();
            if (null != f)
            {
                f.LogicPanelName = "FirstCharge2Panel";
            }
            UIControlUtil.SetLabelText(this.m_FirstGiftButtonObj, "Label", Localization.Get("First_98"));
        }
        else
        {
            this.m_FirstGiftButtonObj.SetActive(false);
        }

        // The button's visibility may have changed, so the left table and its effects are laid out
        // again.
        UpdateLeftButtonLayoutTable();
    }

    private void GetMonthCardStone()
    {
        GetMonthCardStoneClientCmd kCmd = new GetMonthCardStoneClientCmd();
        // Sends the month card stone claim command to the mall server.
        Network.Message.SendCommand(ClientCmdFirstNumber.MALL_CLIENTCMD, mall_command.GET_MONTH_CARD_STONE_CLIENTCMD_C, ref kCmd);
    }

    private void OnLoginHandler_Enter(object arg)
    {
        // Hides the first charge button on login until EnableFirstCharge shows it again.
        this.m_FirstGiftButtonObj.SetActive(false);
    }

    /// <summary>
    /// 设定福利标志按钮的可见性
    /// </summary>
    /// <param name="enable">True表示可见；false表示不可见</param>
    public void EnableWelfareFlag(bool enable)
    {
        if(null != m_WelfareFlagObj)
        {
            m_WelfareFlagObj.SetActive(enable);
        }
    }

    public void EnableWishFlag(bool enable)
    {
        if(null != m_WishFlagObj)
        {
            m_WishFlagObj.SetActive(enable);
        }
    }

    /// <summary>
    /// Turning the flag off samples the tween at factor 0 before disabling it, so the button
    /// returns to its start scale instead of freezing mid-scale.
    /// </summary>
    public void EnableVipFlag(bool enable)
    {
        if(null != m_VipFlagObj)
        {
            if(enable)
            {
                m_VipFlagObj.enabled = true;
            }
            else
            {
                m_VipFlagObj.Sample(0f, false);
                m_VipFlagObj.enabled = false;
            }
            
        }
    }

    public void EnableActivityFlag(bool enable)
    {
        if (null != m_ActivityFlagObj)
        {
            m_ActivityFlagObj.SetActive(enable);
        }
    }

    public void EnableMallFlag(bool enable)
    {
        if(null != m_MallFlagObj)
        {
            m_MallFlagObj.SetActive(enable);
        }
    }

    /// <summary>
    /// Sets the red dot of the first function button whose panel name matches, updates
    /// m_EnabledFuncFlags and refreshes the group flag; when no button matches, the list is
    /// unchanged.
    /// </summary>
    public void EnableFunctionIconFlag(string panelName, bool enable)
    {
        if (null == gameObject)
        {
            return;
        }
        for (int i = 0, imax = m_FunctionData.Count; i < imax; ++i)
        {
            if (m_FunctionData[i].LogicPanelName != panelName)
            {
                continue;
            }

            GameObject flagObj = CoreUtility.findGameObject(m_FunctionData[i].gameObject, "Flag");
            if (null != flagObj)
            {
                flagObj.SetActive(enable);
            }

            if (enable)
            {
                // A dot on a button not active in the hierarchy, or an already recorded name, is
                // not added to the list, though the Flag child was already set above.
                if (!m_FunctionData[i].gameObject.activeInHierarchy || m_EnabledFuncFlags.Contains(panelName))
                {
                    break;
                }
                m_EnabledFuncFlags.Add(panelName);
            }
            else
            {
                m_EnabledFuncFlags.Remove(panelName);
            }
            break;
        }

        // The group flag is refreshed from the list on every path, including when nothing matched.
        if (m_EnabledFuncFlags.Count > 0)
        {
            EnableFunctionFlag(true);
        }
        else
        {
            EnableFunctionFlag(false);
        }
    }
    /// <summary>
    /// Clears every button dot and the list, hides the group flag, then resets the guild, social
    /// and daily task dots and sends their data requests.
    /// </summary>
    private void RequireFunctionData()
    {
        m_EnabledFuncFlags.Clear();
        for (int i = 0, imax = m_FunctionData.Count; i < imax; ++i)
        {
            GameObject flagObj = CoreUtility.findGameObject(m_FunctionData[i].gameObject, "Flag");
            if (null != flagObj)
            {
                flagObj.SetActive(false);
            }
        }
        EnableFunctionFlag(false);

        // 军团信息
        EnableFunctionIconFlag("GuildPanel", false);
        // Guild requests are sent only when the player has guild info.
        if (TSingleton<GuildManager>.Me.m_MyGuildInfo != null)
        {
            GetGuildPvpDailyAwardInfoClientCmd dailyAwardCmd = new GetGuildPvpDailyAwardInfoClientCmd();
            Network.Message.SendCommand(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.GET_GUILD_PVP_DAILY_AWARD_INFO_C, ref dailyAwardCmd);

            GetGuildRequestListCmd requestListCmd = new GetGuildRequestListCmd();
            Network.Message.SendCommand(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.GET_GUILD_REQUEST_LIST_CLIENT_S, ref requestListCmd);
        }

        // 社交信息
        EnableFunctionIconFlag("SocialPanel", false);
        TSingleton<MailDataManager>.Me.RequestMailData();

        // 每日任务
        EnableFunctionIconFlag("DailyTaskPanel", false);
        if ((bool)DailyTaskPanel.Me)
        {
            DailyTaskPanel.Me.RequestTaskInfo();
        }
    }

    /// <summary>
    /// 显示/隐藏[图标]按钮上红点
    /// </summary>
    /// <param name="enable">True为显示，False为隐藏</param>
    public void EnableFunctionFlag(bool enable)
    {
        // While the group is expanded the group flag is hidden whatever enable says.
        if (IsIconManagerExpand())
        {
            if (null != m_FunctionFlagObj)
            {
                m_FunctionFlagObj.SetActive(false);
            }
        }
        else
        {
            if (null != m_FunctionFlagObj)
            {
                m_FunctionFlagObj.SetActive(enable);
            }
        }
    }

    public void UpdateQueueButtonState()
    {
        // In a match the button animates and is tinted gold; otherwise it is white and still.
        bool enable = QueuePanel.Me && QueuePanel.Me.IsInMatch;
        UISpriteAnimation sa = m_QueueButtonObj.GetComponent<UISpriteAnimation>();
        if (null != sa)
        {
            sa.enabled = enable;
        }
        UISprite sp = m_QueueButtonObj.GetComponent<UISprite>();
        if (enable)
        {
            // ParseColor reads six hex digits starting at offset 1, skipping the opening bracket.
            sp.color = NGUIText.ParseColor("[F5C901]", 1);
        }
        else
        {
            sp.color = NGUIText.ParseColor("[FFFFFF]", 1);
        }
        if(m_TopLeftButtonLayoutTable)
        {
            m_TopLeftButtonLayoutTable.Reposition();
        }
    }

    public void UpdateVIPShopButton()
    {
        // The VIP shop button shows only when a VIP config exists for the current level and allows
        // the shop; the table is then repositioned.
        if(m_VIPShop)
        {
            VIP vip = RCD.Vip(VipPanel.Me.m_VipLevel);
            m_VIPShop.SetActive(null != vip && vip.CanOpenVipShop);
            if(m_TopLeftButtonLayoutTable)
            {
                m_TopLeftButtonLayoutTable.Reposition();
            }
        }
    }
}
