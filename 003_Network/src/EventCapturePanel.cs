/*
 * Stretches a capture texture to the window height and keeps this panel one depth below the front
 * panel, showing or closing it on request. When the panel's object is not loaded yet,
 * FollowFrontPanel stores the depth and WantShowPanel applies it after loading.
 */
using UnityEngine;

internal class EventCapturePanel : PanelBase
{
    public static EventCapturePanel Me;
    public UIPanel panel;
    /// <summary>
    /// -1 means no stored depth is waiting.
    /// </summary>
    private int m_frontPanelDepth = -1;
    public EventCapturePanel()
    {
        Me = this;
    }
    protected override void OnPanelAttach()
    {
        IsNeedShowPanelEffect = false;
        IsNeedShowPlayerCurrency = false;
        base.OnPanelAttach();
        // The width keeps a 1024:577 ratio to the height. The product is truncated before the
        // integer division, so a height of 720 gives 737280 / 577 = 1277.
        UITexture texCapturer = CoreUtility.findGameObjectComponent<UITexture>(gameObject, "EventCapturer");
        if (texCapturer)
        {
            Vector2 windowSize = gameObject.GetComponentInParent<UIRoot>().GetComponent<UIPanel>().GetWindowSize();
            texCapturer.height = (int)windowSize.y;
            texCapturer.width = (int)(windowSize.y * 1024f) / 577;
            texCapturer.SetDirty();
        }
    }

    protected override void WantShowPanel()
    {
        if (-1 != m_frontPanelDepth)
        {
            // The front panel's currency flag applies only for this show call and is cleared again
            // afterwards.
            if(PanelBase.FrontPanel != null)
                IsNeedShowPlayerCurrency = PanelBase.FrontPanel.IsNeedShowPlayerCurrency;
            FollowFrontPanel(m_frontPanelDepth);
            m_frontPanelDepth = -1;
            IsNeedShowPlayerCurrency = false;
        }
    }

    public void FollowFrontPanel(int frontPanelDepth)
    {
        if (frontPanelDepth > 0)
        {
            if (null == gameObject)
            {
                m_frontPanelDepth = frontPanelDepth;
                ShowPanel();
                return;
            }
            else
            {
                ShowPanel();
            }
        }
        else
        {
            ClosePanel();
            return;
        }

        if (null == panel)
        {
            panel = gameObject.GetComponent<UIPanel>();
        }
        // A front depth of 10 puts this panel at 9.
        if (null != panel && panel.depth != frontPanelDepth - 1)
        {
            panel.depth = frontPanelDepth - 1;
        }
    }
}
