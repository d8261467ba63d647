/*
 * Shows a guild instance's damage, money and merit in three labels. OnGuildInstancePrise keeps the
 * reward, opens the panel and fills the labels, and attaching the panel fills them again from the
 * kept reward.
 */
using UnityEngine;

/// <summary>
/// The result of a guild instance: the damage done and the money and merit it brought.
/// </summary>
public class GuildInstancePanel : PanelBase
{
    /// <summary>
    /// Set by the constructor, so it refers to the most recently made panel.
    /// </summary>
    public static GuildInstancePanel Me = null;

    private GuildInstancePriseCmd m_Prise;

    public GuildInstancePanel()
    {
        Me = this;
    }

    protected override void OnPanelAttach()
    {
        base.OnPanelAttach();
        ShowPrise();
    }

    public void OnGuildInstancePrise(GuildInstancePriseCmd prise)
    {
        m_Prise = prise;
        ShowPanel();
        ShowPrise();
    }

    void ShowPrise()
    {
        if (null == gameObject)
            return;
        UIControlUtil.SetLabelText(gameObject, "Hurt", m_Prise.hurt.ToString());
        UIControlUtil.SetLabelText(gameObject, "Money", m_Prise.money.ToString());
        UIControlUtil.SetLabelText(gameObject, "Merit", m_Prise.merit.ToString());
    }

    public void OnCloseBtnClick(GameObject obj)
    {
        ClosePanel();
    }
}
