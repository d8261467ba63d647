/*
 * Shows the kill count from an ancient field battle result. AncientFieldResult stores the command,
 * shows the panel and fills the labels, and OnEnable fills them again from the stored command
 * whenever the panel becomes visible.
 */
using UnityEngine;

public class AncientBattleResultPanel : PanelBase
{
    /// <summary>
    /// Set in the constructor so other code can reach the most recently constructed panel without a
    /// lookup.
    /// </summary>
    public static AncientBattleResultPanel Me;
    private AncientFieldResultClientCmd m_AncientFieldResultClientCmd;

    public AncientBattleResultPanel()
    {
        Me = this;
    }

    protected override void OnPanelAttach()
    {
        IsNeedShowPlayerCurrency = false;
        base.OnPanelAttach();
    }

    public override void OnEnable()
    {
        base.OnEnable();
        SetAncientFieldResultUI();
    }

    public void AncientFieldResult(AncientFieldResultClientCmd cmd)
    {
        // The command is stored before ShowPanel so the label fill triggered by OnEnable already
        // has data to read.
        m_AncientFieldResultClientCmd = cmd;
        ShowPanel();
        SetAncientFieldResultUI();
    }

    void SetAncientFieldResultUI()
    {
        if (null == gameObject)
        {
            return;
        }
        UIControlUtil.SetLabelText(gameObject, "KillNum", m_AncientFieldResultClientCmd.kill_player_num.ToString());
        UIControlUtil.SetLabelText(gameObject, "Feats", m_AncientFieldResultClientCmd.kill_player_num.ToString());
    }
}
