/*
 * Shows a waiting overlay that closes itself after a timeout, DefaultOutTime (10 s) by default.
 * Text set before the panel loads is kept in m_tempText and applied in WantShowPanel.
 * SetWaitingOutTime replaces any pending close timer, and a negative time leaves the panel open
 * until it is closed explicitly. OnDisable cancels the timer.
 */
using UnityEngine;

public class WaitingPanel : PanelBase
{
    public static WaitingPanel Me;
    public const float DefaultOutTime = 10.0f;
    string m_tempText = "";

    public WaitingPanel()
    {
        Me = this;
    }

    protected override void OnPanelAttach()
    {
        IsNeedShowPanelEffect = false;
        IsNeedShowPlayerCurrency = false;
        base.OnPanelAttach();
    }

    protected override void WantShowPanel()
    {
        base.WantShowPanel();
        SetWaitingText(m_tempText);
    }

    public override void OnEnable()
    {
        // 这句不能忘了，忘了的话 Waiting 界面可能会一直开着，导致操作失效
        base.OnEnable();

        this.SetWaitingText("");
        this.SetWaitingOutTime(DefaultOutTime);
    }

    public override void ClosePanel()
    {      
        base.ClosePanel();
        // Cleared after closing so stale text is not applied the next time the panel is shown.
        m_tempText = "";        
    }
    public override void OnDisable()
    {        
        base.OnDisable();
        UtilGlobalTimer._RemoveTimer(ClosePanel);
    }

    public void SetWaitingText(string txt)
    {
        GameObject waitingText = gameObject;
        if (null == waitingText)
        {
            m_tempText = txt;
            return;
        }  

        UILabel label = CoreUtility.findGameObjectComponent<UILabel>(waitingText, "WaitingText");
        label.text = txt;
    }

    public void SetWaitingOutTime(float tm)
    {
        // Any earlier close timer is removed first, so only the latest timeout applies.
        UtilGlobalTimer._RemoveTimer(ClosePanel);

        if (tm < 0)
        {
            return;
        }

        UtilGlobalTimer._AddOnceTimer(tm, ClosePanel, true);
    }
}
