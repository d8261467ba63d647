/*
 * Shows a server status message in a panel. If the panel's GameObject does not exist yet, the text
 * is kept in tips and written into the Content label when WantShowPanel runs.
 */
using UnityEngine;

public class ServerStatePanel : PanelBase
{
    public static ServerStatePanel Me;
    private string tips = "";

	public ServerStatePanel()
	{
		Me = this;
	}

    protected override void OnPanelAttach()
    {
        IsNeedAdjustPanelDepth = true;
        IsNeedShowPlayerCurrency = false;
        IsNeedShowPanelEffect = true;
        base.OnPanelAttach();
    }
    /// <summary>
    /// tips is updated only when no GameObject exists; otherwise the label is set directly.
    /// </summary>
    public void OnServerState(string s)
    {
        if (null == gameObject)
        {
            tips = s;
            ShowPanel();
            return;
        }
        UIControlUtil.SetLabelText(gameObject, "Content", s);
        ShowPanel();
    }
    protected override void WantShowPanel()
    {
        base.WantShowPanel();
        UIControlUtil.SetLabelText(gameObject, "Content", tips);
    }
}
