/*
 * Settings dialog for the run handler. On show it hides OpenCharterUIButton and OpenAutoSetButton
 * in Fight, FightRace and FirstBattle maps, clears the key input, hides the GM object and repaints
 * the quality and sound buttons from VideoQualityManager and SoundSetManager. The click handlers
 * change those settings, store the sound switches in PlayerPrefs and post each change as a system
 * chat message. Other handlers quit, send a back-select or activation-key command, open
 * AutoFightSetPanel, or reset the connection and switch to the login handler.
 */
using UnityEngine;
/// <summary>
/// 系统面板 Dialog
/// </summary>
public class ExitPanel : PanelBase
{
    #region 成员变量
    /// <summary>
    /// Each construction overwrites this, so it points at the most recently created dialog.
    /// </summary>
    public static ExitPanel Me;
    /// <summary>
    /// 音乐遮罩对象
    /// </summary>
    private GameObject m_MusicMaskObj;
    private GameObject m_MusicEffectMaskObj;
    /// <summary>
    /// Activation key text box, cleared on every ShowPanel and read by OnExchangeThisKey.
    /// </summary>
    private UIInput m_KeyInput;
    private GameObject m_GmObj;    
    #endregion
    #region  函数
    public ExitPanel()
    {
        Me = this;
    }
    /// <summary>
    /// The flags are assigned before base.OnPanelAttach runs, and the child objects looked up
    /// afterwards are cached for ShowPanel and the handlers.
    /// </summary>
    protected override void OnPanelAttach()
    {
        IsNeedAdjustPanelDepth = true;
        IsNeedCullColliderEvent = false;
        IsNeedShowPlayerCurrency = false;
        base.OnPanelAttach();

        m_MusicMaskObj = CoreUtility.findGameObject(gameObject, "MusicMask");
        m_MusicEffectMaskObj = CoreUtility.findGameObject(gameObject, "MusicEffectMask");
        m_KeyInput = CoreUtility.findGameObjectComponent<UIInput>(gameObject, "TextInput");

        m_GmObj = CoreUtility.findGameObject(gameObject, "GM");

    }
    /// <summary>
    /// 显示面板
    /// </summary>
    public override void ShowPanel()
    {
        // Outside the run handler the dialog is not shown, and nothing below runs.
        if (HandlerType.RUNHANDLER != HandlerManager.CurrentHandlerType) 
        {
            return;
        }
        base.ShowPanel();
        // gameObject can still be null after base.ShowPanel, and every step below needs it.
        if (null == gameObject)
            return;

        //主线上以及pvp竞技场隐藏冒险队下阵功能
        if(MapFieldType.Fight == RunHandler.CurrentMapFieldType ||
            MapFieldType.FightRace == RunHandler.CurrentMapFieldType ||
            MapFieldType.FirstBattle == RunHandler.CurrentMapFieldType)
        {
            CoreUtility.findGameObject(gameObject, "OpenCharterUIButton").SetActive(false);
            CoreUtility.findGameObject(gameObject, "OpenAutoSetButton").SetActive(false);
        }
        else
        {
            CoreUtility.findGameObject(gameObject, "OpenCharterUIButton").SetActive(true);
            CoreUtility.findGameObject(gameObject, "OpenAutoSetButton").SetActive(true);
        }

        m_KeyInput.value = "";
        ResetButtonMask();
        m_GmObj.SetActive(false);
    }

    /// <summary>
    /// 刷新Button的Mask
    /// </summary>
    private void ResetButtonMask()
    {
        // The quality enum value picks the button by name, e.g. quality 2 gives Quality_2, which
        // gets button_middle_01, the same sprite _SetMusic uses for on.
        int nSetLevel = (int)(VideoQualityManager.Me.Quality );
        UISprite sprite = CoreUtility.findGameObjectComponent<UISprite>(gameObject, "Quality_" + nSetLevel.ToString());
        if (null != sprite)
        {
            sprite.spriteName = "button_middle_01";
        }
        _SetMusic(SoundSetManager.Me.IsBackMusic);
        _SetMusicEffect(SoundSetManager.Me.IsSoundEffect);
    }

    /// <summary>
    /// Shared by ResetButtonMask and OnSetMusic: on gives button_middle_01 and the GameSet_Open
    /// text, off gives button_middle_02 and GameSet_Close, and a missing sprite or label is
    /// skipped.
    /// </summary>
    private void _SetMusic(bool isOn)
    {
        UISprite sprite = CoreUtility.findGameObjectComponent<UISprite>(gameObject, "MusicOn");
        if (null != sprite)
        {
            sprite.spriteName = isOn ? "button_middle_01" : "button_middle_02";
        }
        UILabel label = CoreUtility.findGameObjectComponentX<UILabel>(gameObject, "Background.MusicOn.MusicLabel");
        if (null != label)
        {
            label.text = isOn ? Localization.Get("GameSet_Open") : Localization.Get("GameSet_Close");
        }
    }

    private void _SetMusicEffect(bool isOn)
    {
        UISprite sprite = CoreUtility.findGameObjectComponent<UISprite>(gameObject, "MusicEffectOn");
        if (null != sprite)
        {
            sprite.spriteName = isOn ? "button_middle_01" : "button_middle_02";
        }
        UILabel label = CoreUtility.findGameObjectComponentX<UILabel>(gameObject, "Background.MusicEffectOn.EffectLabel");
        if (null != label)
        {
            label.text = isOn ? Localization.Get("GameSet_Open") : Localization.Get("GameSet_Close");
        }
    }
    #region 响应事件函数
    /// <summary>
    /// 退出游戏
    /// </summary>
    private void ExitGameClicked()
    {
        Application.Quit();
    }
   
    /// <summary>
    /// 打开登录界面
    /// </summary>
    private void OnOpenLogin()
    {
        BackSelectClientCmd cmd = new BackSelectClientCmd();
        Network.Message.SendCommand(ClientCmdFirstNumber.SELECT_CLIENTCMD, select_command.BACKSELECT_SELECT_CLIENTCMD_C, cmd);

    }
    /// <summary>
    /// 点击自动携带配置按钮
    /// </summary>
    private void OnAutoSetButtonClick()
    {
        // The dialog is closed first and stays closed even when AutoFightSetPanel.Me is null.
        ClosePanel();
        if (null != AutoFightSetPanel.Me)
        {
            AutoFightSetPanel.Me.ShowPanel();
        }
    }
    /// <summary>
    /// 进入到选服界面
    /// </summary>
    private void OnEntrySelectServerUI()
    {
        // The connection is reset first, then LoginUI is set before LoadHandler asks to switch to
        // LOGINHANDLER.
        NetworkManager.Me.ResetConnect();
        LoginHandler.Me.LoginUI = LoginUIEnum.LoginUI;
        LoadHandler.Me.WantTo(HandlerType.LOGINHANDLER);
    }
    /// <summary>
    /// 设置画质
    /// </summary>
    private void OnSetQualit(GameObject obj)
    {
        // The current quality's button is put back to button_middle_02 first. The clicked button's
        // IntValue is the wanted level, e.g. 3 posts the GameSet_3 text, sets VideoQuality 3 and
        // gives Quality_3 button_middle_01.
        UISprite sprite = CoreUtility.findGameObjectComponent<UISprite>(gameObject, "Quality_" + ((int)VideoQualityManager.Me.Quality).ToString());
        if (null != sprite)
        {
            sprite.spriteName = "button_middle_02";
        }

        NGUIX_UIUserData data = obj.GetComponent<NGUIX_UIUserData>();
        if (null != data)
        {
            // Choosing the current level again posts no message and changes no quality.
            if ((int)VideoQualityManager.Me.Quality == data.IntValue)
            {
                return;
            }
            string str = Localization.Get("GameSet_" + data.IntValue.ToString());
            TSingleton<ChatManager>.Me.AddSystemChannelMessage("[C9AC80]" + str);
            if (null != VideoQualityManager.Me)
            {
                VideoQualityManager.Me.SetVideoQuality((VideoQuality)data.IntValue);
            }
            sprite = CoreUtility.findGameObjectComponent<UISprite>(gameObject, "Quality_" + data.IntValue.ToString());
            if (null != sprite)
            {
                sprite.spriteName = "button_middle_01";
            }
        }
    }

    private void OnSetMusic(GameObject obj)
    {
        // Flips the flag, stores it under BackMusicOpen as 1 or 0, repaints the button and posts
        // the open or close text to the system channel.
        bool openBack = !SoundSetManager.Me.IsBackMusic;
        SoundSetManager.Me.IsBackMusic = openBack;
        PlayerPrefs.SetInt("BackMusicOpen", openBack ? 1 : 0);
        _SetMusic(openBack);
        if (openBack)
        {
            // 打开
            string str = Localization.Get("GameSet_OpenMusic");
            TSingleton<ChatManager>.Me.AddSystemChannelMessage("[C9AC80]" + str);
        }
        else
        {
            string str = Localization.Get("GameSet_CloseMusic");
            TSingleton<ChatManager>.Me.AddSystemChannelMessage("[C9AC80]" + str);
        }
    }

    private void OnSetMusicEffect(GameObject obj)
    {
        // Same flow as OnSetMusic, stored under SoundEffectOpen.
        bool openBack = !SoundSetManager.Me.IsSoundEffect;
        SoundSetManager.Me.IsSoundEffect = openBack;
        PlayerPrefs.SetInt("SoundEffectOpen", openBack ? 1 : 0);
        _SetMusicEffect(openBack);
        if (openBack)
        {
            // 打开
            string str = Localization.Get("GameSet_OpenEffect");
            TSingleton<ChatManager>.Me.AddSystemChannelMessage("[C9AC80]" + str);
        }
        else
        {
            string str = Localization.Get("GameSet_ColseEffect");
            TSingleton<ChatManager>.Me.AddSystemChannelMessage("[C9AC80]" + str);
        }
    }

    private void OnExchangeThisKey()
    {
        // An empty or null key posts the Key_Tips1 hint and sends nothing.
        if (string.IsNullOrEmpty(m_KeyInput.value))
        {
            TSingleton<ChatManager>.Me.AddSystemChannelMessage("[C9AC80]" + Localization.Get("Key_Tips1"));
            return;
        }

        // ASCIIEncoding writes one byte per character and turns non-ASCII characters into '?'. The
        // bytes are copied to the start of km.key.
        System.Text.ASCIIEncoding ascll = new System.Text.ASCIIEncoding();
        byte[] byteArray = ascll.GetBytes(m_KeyInput.value);

        UseActivationClientCmd km = new UseActivationClientCmd();
        System.Array.Copy(byteArray, km.key, byteArray.Length);
        Network.Message.SendCommand(ClientCmdFirstNumber.ACTIVATION_CLIENTCMD, activation_command.USE_ACTIVATION_CLIENTCMD_C, km);
    }
    #endregion
    #endregion
}
