/*
 * Holds the auto-fight HP potion settings and keeps them in PlayerPrefs under the four key
 * strings: two on/off switches and two percentage thresholds. The public getters load the settings
 * on first use, so other code can read them before the panel has ever been opened. The panel's
 * sliders and buttons edit the fields in memory, and ClosePanel writes them back. The stone switch
 * can be turned on through its button only while the plain HP switch is on.
 */
using UnityEngine;

public class AutoFightSetPanel : PanelBase
{
    #region ConstString

    public const string IsUseHpStr = "IsUseHp";
    public const string IsUseStoneHpStr = "IsUseStoneHp";
    public const string DragonSouHpLimitStr = "DragonSouHpLimit";
    public const string UseHpHpLimitStr = "UseHpHpLimit";

    #endregion

    /// <summary>
    /// Defaults. On first run the two limits are written to PlayerPrefs with these values, and the
    /// switches are written as 0.
    /// </summary>
    public const bool InitUseHp = false;
    public const bool InitUseStoneHp = false;
    public const int InitDragonSoulHpLimti = 50;
    public const int InitUseHpHpLimit = 30;

    public static AutoFightSetPanel Me = null;
    protected bool m_IsUseHp = false;
    protected bool m_IsUseStoneHp = false;
    protected int m_DragonSoulHpLimit = 0;
    protected int m_UseHpHpLimit = 0;
    protected UISlider m_SoulProgressSlider = null;
    protected UISlider m_HpProgressSlider = null;
    protected UIWidget m_HpHpMaskWidget = null;
    /// <summary>
    /// Set once InitData has loaded the fields; the getters and SaveData check it.
    /// </summary>
    protected bool m_IsStarted = false;

    #region Public(NonUI)Fuction

    public bool UseHp
    {
        get
        {
            if (!m_IsStarted)
            {
                InitData();
            }

            return m_IsUseHp;
        }
    }

    public bool UseStoneHp
    {
        get
        {
            if (!m_IsStarted)
            {
                InitData();
            }

            return m_IsUseStoneHp;
        }
    }

    public int DragonSouHpLimit
    {
        get
        {
            if (!m_IsStarted)
            {
                InitData();
            }

            return m_DragonSoulHpLimit;
        }
    }

    public int UseHpHpLimit
    {
        get
        {
            if (!m_IsStarted)
            {
                InitData();
            }

            return m_UseHpHpLimit;
        }
    }

    #endregion
    
    #region UI Call Back

    public AutoFightSetPanel()
    {
        Me = this;
    }

    protected override void OnPanelAttach()
    {
        base.OnPanelAttach();

        m_SoulProgressSlider = CoreUtility.findGameObjectComponent<UISlider>(gameObject, "Soul_progress");
        if (null != m_SoulProgressSlider)
        {
            m_SoulProgressSlider.onChange.Add(new EventDelegate(() =>
            {
                // The slider value from 0 to 1 becomes a whole percentage; for example, 0.374
                // gives 37.
                m_DragonSoulHpLimit = Mathf.RoundToInt((m_SoulProgressSlider).value * 100.0f);
            }
                                                               ));
        }

        m_HpProgressSlider = CoreUtility.findGameObjectComponent<UISlider>(gameObject, "Hp_progress");
        if (null != m_HpProgressSlider)
        {
            m_HpProgressSlider.onChange.Add(new EventDelegate(() =>
            {
                m_UseHpHpLimit = Mathf.RoundToInt((m_HpProgressSlider).value * 100.0f);
            }
                                                          ));
        }

        // Widget whose alpha dims the HP threshold area when both switches are off.
        m_HpHpMaskWidget = CoreUtility.findGameObjectComponentX<UIWidget>(gameObject, "Background.Hp.Progress");

        // InitData must run before InitUi, which copies the loaded values into the sliders and
        // buttons.
        InitData();
        InitUi();
    }

    private void InitData()
    {
        // Missing keys are created with their defaults. A stored switch reads as on only for
        // exactly 1, so any other stored integer reads as off.
        if (!PlayerPrefs.HasKey(IsUseHpStr))
        {
            PlayerPrefs.SetInt(IsUseHpStr, 0);
            m_IsUseHp = false;
        }
        else
        {
            m_IsUseHp = 1 == PlayerPrefs.GetInt(IsUseHpStr, 0);
        }

        if (!PlayerPrefs.HasKey(IsUseStoneHpStr))
        {
            PlayerPrefs.SetInt(IsUseStoneHpStr, 0);
            m_IsUseStoneHp = false;
        }
        else
        {
            m_IsUseStoneHp = 1 == PlayerPrefs.GetInt(IsUseStoneHpStr, 0);
        }

        if (!PlayerPrefs.HasKey(DragonSouHpLimitStr))
        {
            PlayerPrefs.SetInt(DragonSouHpLimitStr, InitDragonSoulHpLimti);
            m_DragonSoulHpLimit = InitDragonSoulHpLimti;
        }
        else
        {
            m_DragonSoulHpLimit = PlayerPrefs.GetInt(DragonSouHpLimitStr, 0);
        }

        if (!PlayerPrefs.HasKey(UseHpHpLimitStr))
        {
            PlayerPrefs.SetInt(UseHpHpLimitStr, InitUseHpHpLimit);
            m_UseHpHpLimit = InitUseHpHpLimit;
        }
        else
        {
            m_UseHpHpLimit = PlayerPrefs.GetInt(UseHpHpLimitStr, InitUseHpHpLimit);
        }

        m_IsStarted = true;
    }

    private void InitUi()
    {
        if (null != m_SoulProgressSlider)
        {
            // Converts the percentage back to the slider range; 50 gives 0.5.
            m_SoulProgressSlider.value = m_DragonSoulHpLimit * 0.01f;    
        }

        if (null != m_HpProgressSlider)
        {
            m_HpProgressSlider.value = m_UseHpHpLimit * 0.01f;
        }

        UseHpUiReset();
        UseStoneHpUiReset();
    }

    public override void ClosePanel()
    {
        base.ClosePanel();

        // Writes the edits made while the panel was open.
        SaveData();
    }

    private void SaveData()
    {
        // Without a prior load, the fields still hold 0 and false, and writing them would replace
        // the stored settings.
        if (!m_IsStarted)
        {
            return;
        }

        PlayerPrefs.SetInt(IsUseHpStr, m_IsUseHp ? 1 : 0);
        PlayerPrefs.SetInt(IsUseStoneHpStr, m_IsUseStoneHp ? 1 : 0);
        PlayerPrefs.SetInt(DragonSouHpLimitStr, m_DragonSoulHpLimit);
        PlayerPrefs.SetInt(UseHpHpLimitStr, m_UseHpHpLimit);
    }

    private void OnUseHpButtonClick()
    {
        m_IsUseHp = !m_IsUseHp;
        // Turning HP use off also turns the stone option off, so these buttons never leave the
        // stone option on without HP use.
        if (!m_IsUseHp && m_IsUseStoneHp)
        {
            m_IsUseStoneHp = false;
            UseStoneHpUiReset();
        }
        UseHpUiReset();
    }

    private void OnUseStoneHpButtonClick()
    {
        // The stone option cannot change while HP use is off.
        if (!m_IsUseHp)
        {
            return;
        }

        m_IsUseStoneHp = !m_IsUseStoneHp;
        UseStoneHpUiReset();
    }

    private void UseHpUiReset()
    {
        UISprite backgroundSprite = CoreUtility.findGameObjectComponent<UISprite>(gameObject, "HpFree");
        if (null != backgroundSprite)
        {
            backgroundSprite.spriteName = m_IsUseHp ? "button_middle_01" : "button_middle_02";
        }
        UIControlUtil.SetLabelText(gameObject, "HpFreeLabel", m_IsUseHp ? Localization.Get("AutoFight_On") : Localization.Get("AutoFight_Off"));

        // If either switch is on, the HP threshold slider is enabled at full alpha.
        EnableHpUiMask(m_IsUseHp || m_IsUseStoneHp);
    }

    private void UseStoneHpUiReset()
    {
        UISprite backgroundSprite = CoreUtility.findGameObjectComponent<UISprite>(gameObject, "HpStone");
        if (null != backgroundSprite)
        {
            backgroundSprite.spriteName = m_IsUseStoneHp ? "button_middle_01" : "button_middle_02";
        }
        UIControlUtil.SetLabelText(gameObject, "HpStoneLabel", m_IsUseStoneHp ? Localization.Get("AutoFight_On") : Localization.Get("AutoFight_Off"));

        EnableHpUiMask(m_IsUseHp || m_IsUseStoneHp);
    }

    private void EnableHpUiMask(bool enable)
    {
        // When off, the widget alpha is halved and the slider is disabled, so the threshold cannot
        // be edited.
        m_HpHpMaskWidget.alpha = enable ? 1.0f : 0.5f;
        if (null != m_HpProgressSlider)
        {
            m_HpProgressSlider.enabled = enable;
        }
    }

    #endregion
}
