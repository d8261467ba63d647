/*
 * Shows a level-up panel that lists the stat gains carried by an UpdateLevelExpDataClientCmd and
 * plays the background tween, whose finish closes the panel again. If the panel's game object does
 * not exist yet, the command is stored in m_tempCmd and the panel is shown, and WantShowPanel then
 * replays it. While InstancePanel is visible, the real display waits on a 5-second one-shot timer
 * and InstancePanel.WaitLevelUpEffect is set to true; OnDisable sets it back to false.
 */
using UnityEngine;

public class LeveUpPanel : PanelBase
{
	public static LeveUpPanel	Me;
	UIPlayTween					m_PlayTween;
	UILabel						m_PropertyLabel;
	UpdateLevelExpDataClientCmd	m_tempCmd;
	public float				WaitSlowTime = 5.0f;

	//=================================================
	public LeveUpPanel()
	{
		Me = this;	
	}
	
	//=================================================
	protected override void OnPanelAttach()
	{
        IsNeedShowPlayerCurrency = false;
		base.OnPanelAttach();

		m_PlayTween			= CoreUtility.findGameObjectComponent<UIPlayTween>(this.gameObject, "Background");
		m_PropertyLabel		= CoreUtility.findGameObjectComponent<UILabel>(this.gameObject, "PropertyAdd");

		// Ties closing to the tween, so the panel stays up exactly as long as the background
		// animation runs.
		m_PlayTween.onFinished.Add( new EventDelegate(ClosePanel) );
	}

	//=================================================
	protected override void WantShowPanel()
	{
		// A level of zero means no command is pending; resetting to default afterwards keeps the
		// same command from being shown twice.
		if ( m_tempCmd.level != 0 ) {
			ShowLevelChangeEffect( m_tempCmd );
			m_tempCmd = default(UpdateLevelExpDataClientCmd);
		}
	}

	//=================================================
	public override void OnDisable()
	{
		base.OnDisable();
		InstancePanel.Me.WaitLevelUpEffect = false;
	}

	//=================================================
	public void ShowLevelChangeEffect( UpdateLevelExpDataClientCmd cmd )
	{
		if ( null == this.gameObject ) {
			ShowPanel();
			m_tempCmd = cmd;
			return ;
		}

		// Only non-zero gains are listed, each followed by a space, e.g. add_hp 10, add_attack 0,
		// add_skill_point 1 gives "<hp text>+10 <skill text>+1 ".
		string val = "";
		if ( cmd.add_hp != 0 ) {
			val = val + Localization.Get("Soul_FightPoint") + "+" + cmd.add_hp.ToString() + " ";
		}
		if ( cmd.add_attack != 0 ) {
			val = val + Localization.Get("Text_AttackPer") + "+" + cmd.add_attack.ToString() + " ";
		}
		if ( cmd.add_skill_point != 0 ) {
			val = val + Localization.Get("SkillPoint") + "+" + cmd.add_skill_point.ToString() + " ";
		} 

		m_PropertyLabel.text = val;
		if ( InstancePanel.Me.visible ) {
			InstancePanel.Me.WaitLevelUpEffect = true;
			TSingletonX<UtilGlobalTimer>.Me.AddOnceTimer(5.0f, new UtilTimer.OnTimerCallback(RealShowLevelChangeEffect), false);
		} else {
			RealShowLevelChangeEffect();
		}
	}

	//=================================================
	void RealShowLevelChangeEffect()
	{
		ShowPanel();
		m_PlayTween.Play(true);
	}
}
