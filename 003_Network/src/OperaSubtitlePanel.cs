using System;
using System.Text;
using UnityEngine;

/// <summary>
/// Subtitle overlay driven entirely by global events. Me points at the most recently constructed
/// instance, and the handlers may run before the panel's gameObject exists.
/// </summary>
public class OperaSubtitlePanel : PanelBase
{
    public static OperaSubtitlePanel Me;
    public const string MainPlayerNameFlag = "<PlayerName>";
    public const string NullPic = "<Null>";
    public const string PicJianShiNan = "chengzhen-zhanshi";
    public const string PicFaShiNv = "chengzhen-fashi";

    UIWidget m_TalkContentBg;
    NGUIX_UITextureHolder m_LeftPic;
    NGUIX_UITextureHolder m_RightPic;
    UILabel m_OperaContent;
    UILabel m_OperaName;
    GameObject m_SkipBtnObj;
    GameObject m_FunctionBtnObj;

    public ulong m_EntityId = 0;

    /// <summary>
    /// Handlers are registered once per instance here, so subtitle events can arrive before
    /// OnPanelAttach has found any widgets.
    /// </summary>
    public OperaSubtitlePanel()
    {
        Me = this;
        TSingletonX<UtilGlobalEvent>.Me.RegisterEvent( GlobalEvent.OnOperaSubtitleClose, OnOperaSubtitleClose );
        TSingletonX<UtilGlobalEvent>.Me.RegisterEvent( GlobalEvent.OnOperaSubtitleNext, OnOperaSubtitleNext );
        TSingletonX<UtilGlobalEvent>.Me.RegisterEvent(GlobalEvent.OnOperaSetSubtitleEntityId, OnOperaSetSubtitleEntityId );
    }

    protected override void OnPanelAttach()
    {
        IsNeedAdjustPanelDepth = true;
        IsNeedCullColliderEvent = false;
        IsNeedShowPlayerCurrency = false;
        IsNeedShowPanelEffect = false;

        base.OnPanelAttach();
        m_TalkContentBg = CoreUtility.findGameObjectComponent<UIWidget>(gameObject, "TalkContentBg");
        m_LeftPic = CoreUtility.findGameObjectComponent<NGUIX_UITextureHolder>(gameObject, "LeftPic");
        m_RightPic = CoreUtility.findGameObjectComponent<NGUIX_UITextureHolder>(gameObject, "RightPic");
        m_OperaContent = CoreUtility.findGameObjectComponent<UILabel>(gameObject, "SubtitleContent");
        m_OperaName = CoreUtility.findGameObjectComponent<UILabel>(gameObject, "SubtitleName");

        m_SkipBtnObj = CoreUtility.findGameObject(gameObject, "SkipTimelineBtn");

        m_FunctionBtnObj = CoreUtility.findGameObject(gameObject, "FunctionBtn");
    }

    OperaSubtitleNextParameter m_tempParam = null;

    /// <summary>
    /// Replays a Next event that arrived before the gameObject existed, then clears it so it is
    /// shown only once.
    /// </summary>
    protected override void WantShowPanel()
    {
        if (m_tempParam != null)
        {
            OnOperaSubtitleNext(m_tempParam);
            m_tempParam = null;
        }
    }


    public override void OnEnable()
    {
        base.OnEnable();

        JudgeSpecialUi();
        OnEnableAnimation();

        // Runs after JudgeSpecialUi, so in the first battle this hides the skip button even when
        // OperaId is nonzero.
        if (MapFieldType.FirstBattle == RunHandler.CurrentMapFieldType)
        {
            m_SkipBtnObj.SetActive(false);
        }
        else
        {
            MainPlayerBaseComponent mainPlayerBaseComponent = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
            if (mainPlayerBaseComponent)
            {
                m_SkipBtnObj.SetActive(0 != mainPlayerBaseComponent.GetValueT<uint>("OperaId", 0));
            }
        }
    }


    /// <summary>
    /// Skip is shown only while an opera is running (OperaId nonzero). The function shortcut needs
    /// no running opera, a talk component for m_EntityId, a non-empty FunctionMessage and a level
    /// of at least FunctionLevel.
    /// </summary>
    void JudgeSpecialUi()
    {
        MainPlayerBaseComponent mainPlayerBaseComponent = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
        uint mainPlayerOperaId = mainPlayerBaseComponent.GetValueT<uint>("OperaId", 0);
        bool isSkipTimeLine = (0 != mainPlayerOperaId);

        m_SkipBtnObj.SetActive(isSkipTimeLine);

        uint MainPlayerLevel = mainPlayerBaseComponent.GetValueT<uint>("Level", 0);

        NpcStorySayingComponent npcStorySayingComponent = EntityManager.Me.GetEntityComponent<NpcStorySayingComponent>(m_EntityId);
        if (null == npcStorySayingComponent)
        {
            m_FunctionBtnObj.SetActive(false);
            return;
        }

        bool mIsOpenFunction = false;

        NpcTalkContent npcTalkContent = RCD.NpcTalkContent(npcStorySayingComponent.m_TalkContentId);
        if (null != npcTalkContent)
        {
            if (!string.IsNullOrEmpty(npcTalkContent.FunctionMessage) && !isSkipTimeLine && MainPlayerLevel >= npcTalkContent.FunctionLevel) 
            {
                mIsOpenFunction = true; ;
            }
        }

        m_FunctionBtnObj.SetActive(mIsOpenFunction);
        if (mIsOpenFunction)
        {
            // FunctionMessage is "panel|function". Every message component gets the same pair, and
            // with fewer than two non-empty parts they keep their old values while the label still
            // changes.
            string[] funcMsg = npcTalkContent.FunctionMessage.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            NGUIX_UIPanelMessage[] funcMsgComponents = m_FunctionBtnObj.gameObject.GetComponentsInChildren<NGUIX_UIPanelMessage>();
            if (funcMsg.Length >= 2 && null != funcMsgComponents)
            {
                for (int i = 0, max = funcMsgComponents.Length; i < max; i++)
                {
                    if (funcMsg.Length >= 2)
                    {
                        funcMsgComponents[i].LogicPanelName = funcMsg[0];
                        funcMsgComponents[i].FunctionName = funcMsg[1];
                    }
                }
            }
            UIControlUtil.SetLabelText(m_FunctionBtnObj, "Label", npcTalkContent.FunctionName);
        }

        // Hidden during plain dialogue; OnOperaSubtitleClose shows it again only on Rest maps.
        if (!isSkipTimeLine && null != HUDPanel.Me)
            HUDPanel.Me.EnableRestAlwaysLayout(false);
        

    }



    public override void OnDisable()
    {
        base.OnDisable();

        // m_EntityId is read in OnEnable, so the ENTITY_ID event must arrive before each showing
        // for the function button to appear.
        m_EntityId = 0;

        m_LeftPic.gameObject.SetActive(false);
        m_RightPic.gameObject.SetActive(false);
    }

    // on subtitle event
    private void OnOperaSubtitleClose(object arg)
    {
        if (MapFieldType.Rest == RunHandler.CurrentMapFieldType)
        {
            if (null != HUDPanel.Me)
                HUDPanel.Me.EnableRestAlwaysLayout(true);
        }

        ClosePanel();
    }

    private void OnOperaSetSubtitleEntityId(object arg)
    {
        if (arg == null)
            return;
        // arg must be a boxed ulong; any other boxed type throws InvalidCastException on unboxing.
        m_EntityId = (ulong)arg;
    }


    // replace text
    public static string ReplaceTransText(string text)
    {
        string mainPlayerName = "";
        MainPlayerBaseComponent mainPlayerBaseComponent = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
        if (mainPlayerBaseComponent)
        {
            mainPlayerName = mainPlayerBaseComponent.GetValueT<string>("EntityName", "");
        }

        StringBuilder sb = new StringBuilder(text);
        sb.Replace(OperaSubtitlePanel.MainPlayerNameFlag, mainPlayerName);
        sb.Replace("[n]", "\n");

        return sb.ToString();
    }

    /// <summary>
    /// if main player, we replace the picture_name to main player's last one.
    /// </summary>
    static string get_main_player_pic()
    {
        MainPlayerBaseComponent mainPlayerBaseComponent = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
        if (mainPlayerBaseComponent)
        {
            Role roleType = mainPlayerBaseComponent.GetValueT<Role>("Role", Role.Role_Num);
            if (Role.Role_Warrior == roleType)
            {
                return PicJianShiNan;
            }
            else if (Role.Role_Rabbi == roleType)
            {
                return PicFaShiNv;
            }
        }

        return string.Empty;
    }

    private void OnOperaSubtitleNext(object arg)
    {
        OperaSubtitleNextParameter param = arg as OperaSubtitleNextParameter;
        if (param == null)
            return;

        // ShowPanel may not create the gameObject yet; the parameter is then replayed from
        // WantShowPanel.
        ShowPanel();

        if (null == gameObject)
        {
            m_tempParam = param;
            return;
        }

        // A name appears only when the split yields at least two non-empty parts, and parts after
        // the second are ignored. Otherwise the whole unsplit text becomes the content.
        string[] textNameStr = param.text.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
        if (textNameStr.Length >= 2)
        {
            m_OperaName.text = ReplaceTransText(textNameStr[0]);
            m_OperaContent.text = ReplaceTransText(textNameStr[1]);
        }
        else
        {
            m_OperaName.text = "";
            m_OperaContent.text = ReplaceTransText(param.text);
        }

        // 根据图片是否打开来决定显示的效果
        Vector3 talkContentbgPos = m_TalkContentBg.transform.localPosition;
        // The background's x is forced positive, then mirrored when a left portrait exists. For
        // example, -200 becomes 200, and with a left portrait it becomes -200 again. With both
        // portraits the mirrored value stays.
        talkContentbgPos.x = Mathf.Abs(talkContentbgPos.x);
        m_TalkContentBg.transform.localPosition = talkContentbgPos;
        if (string.IsNullOrEmpty(param.LeftPic))
        {
            m_LeftPic.gameObject.SetActive(false);
        }
        else
        {
            talkContentbgPos.x = -talkContentbgPos.x;
            m_TalkContentBg.transform.localPosition = talkContentbgPos;

            SetPicture(m_LeftPic, param.LeftPic, false);
        }

        if (string.IsNullOrEmpty(param.RightPic))
        {
            m_RightPic.gameObject.SetActive(false);
        }
        else
        {
            m_TalkContentBg.transform.localPosition = talkContentbgPos;

            SetPicture(m_RightPic, param.RightPic, true);
        }

        m_TalkContentBg.SetDirty();
    }

    /// <summary>
    /// "&lt;Null&gt;" or empty hides the slot. "&lt;PlayerName&gt;" resolves to the player's role
    /// portrait before the texture and layout lookups.
    /// </summary>
    static void SetPicture(NGUIX_UITextureHolder tex, string pic, bool isRight)
    {
        if (string.IsNullOrEmpty(pic) || pic.Equals(NullPic))
        {
            tex.gameObject.SetActive(false);
            return;
        }

        tex.gameObject.SetActive(true);

        if (pic.Equals(MainPlayerNameFlag))
        {
            pic = get_main_player_pic();
        }

        if (tex.TextureName != pic)
        {
            tex.ChangeTexture("");
            tex.ChangeTexture(pic);
        }

        // 不同图片有不同的position
        SubtitleHeadConfig config = RCD.SelectDic<string, SubtitleHeadConfig>(pic);
        if (null != config)
        {
            TweenPosition animPos = tex.GetComponent<TweenPosition>();
            if (animPos)
            {
                Vector3 topos = animPos.to;
                topos.x = isRight ? config.ToRightPosition : config.ToPosition;
                animPos.to = topos;
            }
        }
    }


    // for subtitle
    void ClickToNext()
    {
        // Sends the entity id so the listener can tell which NPC's dialogue advances.
        TSingletonX<UtilGlobalEvent>.Me.TriggerEvent(GlobalEvent.OnOperaClickToNext, m_EntityId);
    }

    // 跳过动画播放
    void OnSkipTimeline()
    {
        // In the first battle, skip only advances one line instead of destroying the timeline.
        if (MapFieldType.FirstBattle == RunHandler.CurrentMapFieldType)
        {
            ClickToNext();
            return;
        }

        MainPlayerBaseComponent mainPlayerBaseComponent = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
        if (null == mainPlayerBaseComponent)
        {
            return;
        }
        uint operaId = mainPlayerBaseComponent.GetValueT<uint>("OperaId", 0);
        if (operaId == 0)
        {
            return;
        }

        OperaEntry operaEntry = RCD.OperaEntry((int)operaId);
        if (operaEntry == null)
        {
            return;
        }
        TSingleton<SDOperaSystem>.Me.destroyTimeline(operaEntry.Name); // 删除timeline
        SD_Action_SubTitle.TickingSubTitleCount = 0;
        ClosePanel();
    }

    /// <summary>
    /// Each shortcut closes through OnOperaSubtitleClose, so the Rest layout is restored before the
    /// target panel opens.
    /// </summary>
    void OnGemBusinessmanTalk()
    {
        OnOperaSubtitleClose(null);
        if (ShopPanel.Me != null)
        {
            ShopPanel.Me.ShowPanel();
        }
    }

    void OnTaskRomiTalk()
    {
        OnOperaSubtitleClose(null);
        if (DailyTaskPanel.Me != null)
        {
            DailyTaskPanel.Me.ShowPanel();
        }
    }

    void OnStrengthTalk()
    {
        OnOperaSubtitleClose(null);
        if (OperateEquipPanel.Me != null)
        {
            OperateEquipPanel.Me.StrengthWeaponDirectly(OperateType.OperateType_Strengthen);
        }
    }

    void OnLianhunTalk()
    {
        OnOperaSubtitleClose(null);

        DragonSoulListPanel.Me.ShowPanel();
    }

    void OnMallTalk()
    {
        OnOperaSubtitleClose(null);
        if (MallNewPanel.Me != null)
        {
            MallNewPanel.Me.ShowPanel();
        }

    }

    /// <summary>
    /// Resets only tweens in the UIPlayTween's group so each enable replays from the start. Without
    /// a UIPlayTween nothing plays.
    /// </summary>
    void OnEnableAnimation()
    {
        UIPlayTween animations = gameObject.GetComponent<UIPlayTween>();
        if (null == animations)
            return;

        // reset animations values
        UITweener[] uiTweens = gameObject.GetComponentsInChildren<UITweener>();
        if (null != uiTweens)
        {
            foreach (UITweener uiTween in uiTweens)
            {
                if (animations.tweenGroup == uiTween.tweenGroup)
                {
                    uiTween.ResetToBeginning();
                }
            }
        }

        // play animation.
        animations.Play(true);
    }
}
