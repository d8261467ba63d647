/*
 * Panel whose attach settings enable depth adjustment and the panel effect; GoWorldMap closes it
 * and shows the world map panel.
 */
using UnityEngine;
using Protocol;
using Network;

public class GoldFetchPanel : PanelBase
{
    public static GoldFetchPanel Me;
    public GoldFetchPanel()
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
    private void GoWorldMap()
    {
        ClosePanel();
        WorldMapPanel.Me.ShowPanel();
    }
}
