/*
 * Loading screen. While it is enabled it sits on PanelManager's update list, and each Update
 * blends scene and resource progress into one value for the slider and labels. OnEnable draws the
 * progress at once and picks a random tip. OnDisable resets the bar and the resource loading
 * count, and in a Rest map runs the new-player guide check.
 */
using UnityEngine;  


class LoadingPanel : PanelBase
{
    public static LoadingPanel Me;
    #region ---成员变量---

    private GameObject m_objProgress;
    private GameObject LoadProgressLabel;
    private UISlider m_sliderCom;
    /// <summary>
    /// Number of LoadingRandonText_ keys. Int Random.Range excludes the max, so indices 0 to 39 are
    /// used.
    /// </summary>
    public const int MaxRandonTextCount = 40;
    #endregion
    #region ---初始化---
    public override LayoutClass LayoutClass { get { return global::LayoutClass.Loading; } }
    public LoadingPanel()
    {
        Me = this;
        NGUIX_UITextureHandler.UITextureLoadHandler("bg_03.jpg", _PreloadBg03);
    }
    protected override void OnPanelAttach()
    {
        IsNeedAdjustPanelDepth = false;
        IsNeedClearVisiblePanelStack = true;
        IsNeedCullColliderEvent = false;
        IsNeedShowPlayerCurrency = false;
        IsNeedShowPanelEffect = false;
        IsNeedShowPlayerCurrency = false;
        base.OnPanelAttach();
        m_objProgress = CoreUtility.findGameObject(gameObject, "LoadProgress");
        LoadProgressLabel = CoreUtility.findGameObject(gameObject, "LoadProgressLabel");
        m_sliderCom = m_objProgress.GetComponent<UISlider>();

        // 背景调整
        UITexture texture = CoreUtility.findGameObjectComponent<UITexture>(gameObject, "LoadingBackground");
        if (texture)
        {
            Vector2 size = gameObject.GetComponentInParent<UIRoot>().GetComponent<UIPanel>().GetWindowSize();
            texture.height = (int)size.y;
            // Width follows height at 1024:577. For a 720 window, (int)(720 * 1024) = 737280, and
            // integer division by 577 gives 1277.
            texture.width = (int)(size.y * 1024) / 577;
            texture.SetDirty();
        }
    }
    private void _PreloadBg03(string textureName, Texture tex)
    {
       
    }
    public override void OnEnable()
    {
        PanelManager.Me.addPanelToUpdateList(this);
        base.OnEnable();

        // Called here so the bar shows current progress at once instead of on the next update.
        Update();

        CoreUtility.findGameObjectComponent<UILabel>(gameObject, "RandomText").text = Localization.Get("LoadingRandonText_" + Random.Range(0, MaxRandonTextCount));
    }
    public override void OnDisable()
    {
        PanelManager.Me.removePanelFromUpdateList(this);
        SetProgressValue(0f);
        base.OnDisable();
        ResManager.ResetResourceLoadingCount();

        // 检查游戏阶段
        if (MapFieldType.Rest == RunHandler.CurrentMapFieldType)
        {
            if (NewPlayerGuidePanel.Me)
            {
                NewPlayerGuidePanel.Me.NewPlayerGuideCheck();
            }
        }
    }
    #endregion
    #region ---interface---
    void UpdateLoadingText(float pre)
    {
        string sStr = "正在加载资源，这个过程不会消耗任何流量哦";
        CoreUtility.findGameObjectComponent<UILabel>(gameObject, "CurrentLoading").text = sStr;

        int iTotal = 0;
        ResManager.GetLoadingCount(ref iTotal);
        CoreUtility.findGameObjectComponent<UILabel>(gameObject, "CurrentLoadingCount").text = "当前进度: " + (100 * pre).ToString("F1") + "%";
    }
    public override void Update()
    {
        float pre = 0.0f;
        float load_pre = 0.0f;
        float file_pre = 0;

        if (null != SceneLoader.Me && !string.IsNullOrEmpty(SceneLoader.Me.SceneName))
        {
            load_pre = SceneLoader.Me.progress;
        }


        file_pre = ResManager.ResourceLoadingProgress;
        int iTotal = 0;
        ResManager.GetLoadingCount(ref iTotal);
        const int pre_size = 10;

        // Below 10 pending loads, each load moves 0.1 weight from scene to file progress. With 3
        // loads, scene 0.5 and files 0.2 give 0.5*0.7 + 0.2*0.3 = 0.41. At 9 loads this matches
        // the 0.1/0.9 split used from 10 up.
        if (iTotal < pre_size)
        {
            pre = load_pre * (1 - iTotal * 0.1f) + file_pre * iTotal * 0.1f;
        }
        else
        {
            pre = load_pre * 0.1f + file_pre * 0.9f;
        }

        SetProgressValue(pre);


        UpdateLoadingText(pre);
    }
    void SetProgressValue(float value)
    {
        if (null == m_sliderCom)
        {
            return;
        }
        m_sliderCom.value = value;
        // This label truncates, so 0.416 shows 41% while UpdateLoadingText shows 41.6%.
        LoadProgressLabel.GetComponent<UILabel>().text = ((int)(value * 100)).ToString() + "%";
    }
    #endregion
}
