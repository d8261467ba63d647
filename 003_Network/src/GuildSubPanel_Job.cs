/*
 * Job-assignment dialog for one guild member. OnJobBtnClick checks the caller's power, remembers
 * the target player, opens the panel with every job toggle cleared, and calls SetJobData.
 * SetJobData shows sub-leader and officer counts against the limits for the guild's level and
 * enables only the toggles the caller may pick. Each toggle change repaints every tab to the
 * unselected look and then highlights the checked one. OnJobOkBtnClick maps the checked toggle to
 * a job and refuses a missing target, an unchanged job, or a target whose job value is not above
 * the caller's. It then sends the update and closes.
 */
using UnityEngine;

public class GuildSubPanel_Job : SubPanelBase
{
	private UIToggle m_JobLeaderToggle;
	private UIToggle m_JobSubLeaderToggle;
	private UIToggle m_JobOffcerToggle;
	private UIToggle m_JobNormalToggle;
	private ushort m_SubLeaderNum;
	private ushort m_OffcerNum;
	/// <summary>
	/// Player being edited. It is set in OnJobBtnClick and cleared to 0 on disable, so a confirm
	/// with no target set finds no member and shows a tip.
	/// </summary>
	private uint m_CurOpPlayerId;

	public override void Awake()
	{
		base.Awake();
		m_JobLeaderToggle = CoreUtility.findGameObjectComponent<UIToggle>(gameObject, "LeaderBtn");
		m_JobLeaderToggle.onChange.Add(new EventDelegate(OnJobSelectChange));
		m_JobSubLeaderToggle = CoreUtility.findGameObjectComponent<UIToggle>(gameObject, "SubLeaderBtn");
		m_JobSubLeaderToggle.onChange.Add(new EventDelegate(OnJobSelectChange));
		m_JobOffcerToggle = CoreUtility.findGameObjectComponent<UIToggle>(gameObject, "OfficerBtn");
		m_JobOffcerToggle.onChange.Add(new EventDelegate(OnJobSelectChange));
		m_JobNormalToggle = CoreUtility.findGameObjectComponent<UIToggle>(gameObject, "NormalBtn");
		m_JobNormalToggle.onChange.Add(new EventDelegate(OnJobSelectChange));
	}

	public override void OnDisable()
	{
		base.OnDisable();
		m_CurOpPlayerId = 0;
	}

	private void SetAllButtonUnselect()
	{
		// Resets every sprite and label under "Bg", inactive ones included, so the previously
		// highlighted tab loses its look before the new one is painted.
		GameObject downBg = CoreUtility.findGameObject(gameObject, "Bg");
		if (null != downBg)
		{
			UISprite[] sprites = downBg.GetComponentsInChildren<UISprite>(true);
			for (int i = 0, count = sprites.Length; i < count; i++)
			{
				sprites[i].spriteName = "tag_01";
			}

			UILabel[] labels = downBg.GetComponentsInChildren<UILabel>(true);
			for (int i = 0, count = labels.Length; i < count; i++)
			{
				labels[i].color = NGUIText.ParseColor("[4C4C4C]", 1);
			}
		}
	}

	/// <summary>
	/// Toggles are checked in the order leader, sub-leader, officer, normal. With none checked, as
	/// right after OnJobBtnClick clears them, every tab stays unselected.
	/// </summary>
	private void OnJobSelectChange()
	{
		SetAllButtonUnselect();
		GameObject selObj = null;
		if (m_JobLeaderToggle.value)
		{
			selObj = m_JobLeaderToggle.gameObject;
		}
		else if (m_JobSubLeaderToggle.value)
		{
			selObj = m_JobSubLeaderToggle.gameObject;
		}
		else if (m_JobOffcerToggle.value)
		{
			selObj = m_JobOffcerToggle.gameObject;
		}
		else if (m_JobNormalToggle.value)
		{
			selObj = m_JobNormalToggle.gameObject;
		}
		else
		{
			return;
		}
		UISprite sprite = selObj.GetComponent<UISprite>();
		if (null != sprite)
		{
			sprite.spriteName = "tag_02";
		}
		UILabel[] labels = selObj.GetComponentsInChildren<UILabel>(true);
		for (int i = 0, count = labels.Length; i < count; i++)
		{
			labels[i].color = NGUIText.ParseColor("[FFFFFF]", 1);
		}
	}

	public void OnJobBtnClick(uint player_id)
	{
		if (!GuildPanel.Me.GuildPowerCheck(GuildMemberJob.GuildMemberJob_SubLeader, "Guild_PowerTips_1"))
			return;
		GuildPlayerInfo player = TSingleton<GuildManager>.Me.FindGuildPlayerInfo(player_id);
		if (player == null)
			return;
		m_CurOpPlayerId = player_id;
		GuildPanel.Me.gameObject.SetActive(true);
		gameObject.SetActive(true);
		// Starting with nothing checked means confirm does nothing until the user picks a job.
		m_JobLeaderToggle.value = false;
		m_JobSubLeaderToggle.value = false;
		m_JobOffcerToggle.value = false;
		m_JobNormalToggle.value = false;
		SetJobData();
	}

	public void OnCloseJobBtnClick()
	{
		gameObject.SetActive(false);
	}

	public void SetJobData()
	{
		m_SubLeaderNum = GuildPanel.Me.SubLeaderNum;
		m_OffcerNum = GuildPanel.Me.OffcerNum;
		GuildBasicInfo myInfo = TSingleton<GuildManager>.Me.m_MyGuildInfo;
		GuildPlayerInfo playerInfo = TSingleton<GuildManager>.Me.MyGuildPlayerInfo;
		// Limits come from the config for the guild's level. If no config exists, the counts are
		// not shown and those toggles keep their previous enabled state.
		GuildConfig conf = RCD.GuildConfig((ushort)myInfo.level);

		if (null != m_JobSubLeaderToggle && conf != null)
		{
			UIControlUtil.SetLabelText(m_JobSubLeaderToggle.gameObject, "Num", m_SubLeaderNum.ToString()+ "/" + conf.Subleader.ToString());
			// For example, with a limit of 2 and 2 sub-leaders already, the toggle is unchecked
			// and disabled. A caller whose job value is 2 cannot pick it either.
			if (2 == playerInfo.job || m_SubLeaderNum >= conf.Subleader)
			{
				m_JobSubLeaderToggle.value = false;
				m_JobSubLeaderToggle.enabled = false;
			}
			else
			{
				m_JobSubLeaderToggle.enabled = true;
			}
		}

		if (null != m_JobLeaderToggle)
		{
			// Only a caller whose job value is 1 can pick the leader toggle.
			m_JobLeaderToggle.enabled = 1 == playerInfo.job;
		}

		if (null != m_JobOffcerToggle && conf != null)
		{
			UIControlUtil.SetLabelText(m_JobOffcerToggle.gameObject, "Num", m_OffcerNum.ToString() + "/" + conf.Officer.ToString());
			// At the limit the officer toggle is disabled, but unlike the sub-leader toggle its
			// checked state is left as it is.
			if (m_OffcerNum >= conf.Officer)
			{
				m_JobOffcerToggle.enabled = false;
			}
			else
			{
				m_JobOffcerToggle.enabled = true;
			}
		}
	}

	public void OnJobOkBtnClick(GameObject obj)
	{
		byte job = 0;
		if (m_JobLeaderToggle.value)
		{
			job = (byte)GuildMemberJob.GuildMemberJob_Leader;
		}
		else if (m_JobSubLeaderToggle.value)
		{
			job = (byte)GuildMemberJob.GuildMemberJob_SubLeader;
		}
		else if (m_JobOffcerToggle.value)
		{
			job = (byte)GuildMemberJob.GuildMemberJob_Officer;
		}
		else if (m_JobNormalToggle.value)
		{
			job = (byte)GuildMemberJob.GuildMemberJob_Normal;
		}
		else
		{
			return;
		}

		GuildPlayerInfo opInfo = TSingleton<GuildManager>.Me.FindGuildPlayerInfo(m_CurOpPlayerId);
		if (opInfo == null)
		{
			string strTips = Localization.Get("Guild_PowerTips_6");
			if (!string.IsNullOrEmpty(strTips))
			{
				TSingleton<ChatManager>.Me.AddSystemChannelMessage("[C9AC80]" + strTips);
			}
			return;
		}

		// The target already has this job, so there is nothing to send.
		if (job == opInfo.job)
		{
			string strTips = Localization.Get("Guild_PowerTips_7");
			if (!string.IsNullOrEmpty(strTips))
			{
				TSingleton<ChatManager>.Me.AddSystemChannelMessage("[C9AC80]" + strTips);
			}
			return;
		}

		GuildPlayerInfo myInfo = TSingleton<GuildManager>.Me.MyGuildPlayerInfo;

		// The target's job value must be strictly greater than the caller's. A caller with 2 is
		// refused for a target with 2 or 1 and allowed for a target with 3.
		if (opInfo.job <= myInfo.job)
		{
			string strTips = Localization.Get("Guild_PowerTips_9");
			if (!string.IsNullOrEmpty(strTips))
			{
				TSingleton<ChatManager>.Me.AddSystemChannelMessage("[C9AC80]" + strTips);
			}
			return;
		}

		UpdateGuildMemberInfoClientCmd cmd = new UpdateGuildMemberInfoClientCmd();
		cmd.gid = TSingleton<GuildManager>.Me.m_MyGuildInfo.gid;
		cmd.pid = opInfo.pid;
		cmd.job = job;
		Network.Message.SendCommand((ushort)ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.UPDATE_GUILD_MEMBER_INFO_CLIENTCMD_C, (cmd));

		// The panel closes right after sending, without waiting for the server's answer.
		OnCloseJobBtnClick();
	}
}
