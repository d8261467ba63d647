/*
 * Shows a full-screen mask panel on the loading layer and fades it in or out by changing the
 * UIPanel alpha in steps of 0.15 on a global timer. SetCameraMaskAppear fades from 0 to 1 and then
 * calls the stored onCameraMaskChangeOver delegate. OnRunHandlerEnter shows the mask at full
 * alpha, fades it down to 0 and then closes the panel. When a request comes in before the panel's
 * gameObject exists, the mode is saved in m_ShowMode, and WantShowPanel repeats the request once
 * the panel is ready.
 */
using UnityEngine;


public class CameraMaskPanel : PanelBase
{
    public static CameraMaskPanel Me;

    public CameraMaskPanel()
    {
        Me = this;
    }

    public delegate void OnCameraMaskChangeOver();
    /// <summary>
    /// Called once the fade-in reaches full alpha; SetCameraMaskAppear replaces it on every call.
    /// </summary>
    public OnCameraMaskChangeOver onCameraMaskChangeOver;
    public override LayoutClass LayoutClass { get { return LayoutClass.Loading; } }

    private int m_ShowMode = 0; //1 代表直接ShowPanel 2 代表渐变出现

    protected override void OnPanelAttach()
    {
        IsNeedShowPlayerCurrency = false;
        IsNeedShowPanelEffect = false;
        base.OnPanelAttach();
    }

    protected override void WantShowPanel()
    {
        // Replays the request that was made while gameObject was still null; with mode 0 the base
        // behaviour runs.
        switch (m_ShowMode)
        {
            case (int)PanelOpenMode.ShowAndSetAlphaMode:
                ShowAndSetMaskAlphaToOne();
                break;
            case (int)PanelOpenMode.GradInGradOut:
                SetCameraMaskAppear(onCameraMaskChangeOver);
                break;
            default:
                base.WantShowPanel();
                break;
        }
    }

    public void ShowAndSetMaskAlphaToOne()
    {
        ShowPanel();
        if (null == gameObject)
        {
            m_ShowMode = (int)PanelOpenMode.ShowAndSetAlphaMode;
            return;
        }
        var temp = gameObject.GetComponent<UIPanel>();
        temp.alpha = 1;
    }

    public void OnRunHandlerEnter()
    {
        if (null == gameObject)
        {
            ClosePanel();
            return;
        }
        ShowPanel();
        var temp = gameObject.GetComponent<UIPanel>();
        temp.alpha = 1;
        // Removing the tick first keeps a second call from leaving two fade-out callbacks running
        // at once.
        UtilGlobalTimer._RemoveTimer(OnCameraMaskGone);
        UtilGlobalTimer._AddTimer(PanelEffectAnimationDeltaTime, OnCameraMaskGone, false);
    }

    private void OnCameraMaskGone()
    {
        var temp = gameObject.GetComponent<UIPanel>();
        // Starting from 1, seven ticks of 0.15 bring alpha to or below 0, and then the timer is
        // removed and the panel closes.
        temp.alpha = temp.alpha - 0.15f ;
        if (gameObject.GetComponent<UIPanel>().alpha <= 0)
        {
            UtilGlobalTimer._RemoveTimer(OnCameraMaskGone);
            ClosePanel();
        }
    }

    public void SetCameraMaskAppear(OnCameraMaskChangeOver overDge)
    {
        onCameraMaskChangeOver = overDge;
        ShowPanel();
        if (null == gameObject)
        {
            m_ShowMode = (int)PanelOpenMode.GradInGradOut;
            return;
        }
        var temp = gameObject.GetComponent<UIPanel>();
        temp.alpha = 0;
        UtilGlobalTimer._RemoveTimer(OnCameraMaskAppear);
        UtilGlobalTimer._AddTimer(PanelEffectAnimationDeltaTime, OnCameraMaskAppear, false);
    }

    private void OnCameraMaskAppear()
    {
        var temp = gameObject.GetComponent<UIPanel>();
        temp.alpha = temp.alpha + 0.15f;
        if (temp.alpha >= 1)
        {
            UtilGlobalTimer._RemoveTimer(OnCameraMaskAppear);
            if (onCameraMaskChangeOver != null)
            {
                onCameraMaskChangeOver();
            }
        }
    }

    public override void OnDisable()
    {
        base.OnDisable();
        // When the mask closes in a rest map, the new-player guide panel, if present, runs its
        // check.
        if (RunHandler.CurrentMapFieldType == MapFieldType.Rest && NewPlayerGuidePanel.Me)
        {
            NewPlayerGuidePanel.Me.NewPlayerGuideCheck();
        }
    }
}
