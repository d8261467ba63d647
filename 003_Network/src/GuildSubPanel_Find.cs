/*
 * Guild search panel. The typed text is sent to the server as a guild id if it parses as an
 * unsigned integer, and as a guild name otherwise. The server's reply arrives through
 * OnGuildFindReturn, which fills the result card and keeps the found guild for the join button.
 * OnFindBtnClick opens the panel with the card hidden and the input empty. OnJoinSendBtnClick then
 * applies to the kept guild after checking for a repeat application and a full guild.
 */
using System;
using UnityEngine;

public class GuildSubPanel_Find : SubPanelBase
{
	private GameObject m_ResultTrueObj;
	private UIInput m_FindNameInput;
	/// <summary>
	/// Id of the guild shown on the result card. The repeat-application check uses it, while the
	/// sent apply command uses m_FindGuildInfo.gid.
	/// </summary>
	private uint m_FindGuildId;
	/// <summary>
	/// Set when a search is sent, so a not-found reply shows a chat tip only after this panel
	/// asked. It is cleared once that tip is shown.
	/// </summary>
	private bool IsFindSend = false;
	private GuildBasicInfo m_FindGuildInfo = null;
	public override void Awake()
	{
		base.Awake();
		m_ResultTrueObj = CoreUtility.findGameObject(gameObject, "ResultTrue");
		m_FindNameInput = CoreUtility.findGameObjectComponent<UIInput>(gameObject, "TextInput");
	}

	public void OnFindBtnClick()
	{
		gameObject.SetActive(true);
		ResetFindPanelData();
	}

	public void OnCloseFindBtnClick(GameObject obj)
	{
		gameObject.SetActive(false);
	}

	private void ResetFindPanelData()
	{
		m_ResultTrueObj.SetActive(false);
		m_FindNameInput.value = string.Empty;
	}

	public void OnFindSendBtnClick(GameObject obj)
	{
		if (null == m_FindNameInput)
		{
			return;
		}
		string strVal = m_FindNameInput.value;
		if (string.IsNullOrEmpty(strVal))
		{
			string strTips = Localization.Get("Guild_FindInputEmpty");
			TSingleton<ChatManager>.Me.AddSystemChannelMessage("[C9AC80]" + strTips);
			return;
		}

		// Id and name are both reset first so that only one of them carries the search term. For
		// example, "123" sends gid 123 with an empty name, while "abc" makes uint.Parse throw and
		// sends gid 0 with name "abc".
		RequestGuildInfoClientCmd cmd = new RequestGuildInfoClientCmd();
		cmd.gid = 0;
		cmd.SetName(string.Empty);
		cmd.flag = (uint)GuildInfoFlag.GuildInfoFlag_Find;
		try
		{
			uint guildId = uint.Parse(strVal);
			cmd.gid = System.Convert.ToUInt32(guildId);
		}
		catch (Exception)
		{
			cmd.SetName(strVal);
		}
		IsFindSend = true;
		Network.Message.SendCommand((ushort)ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.REQUEST_GUILD_INFO_CLIENTCMD_C, cmd);
	}

	private void SetGuildFindData(GuildBasicInfo info,bool IsFind)
	{
		// The card's visibility follows IsFind, so a call with false hides any earlier result
		// without touching its labels.
		m_ResultTrueObj.SetActive(IsFind);
		if (IsFind)
		{
			m_FindGuildId = info.gid;
			UIControlUtil.SetLabelText(m_ResultTrueObj, "Name", info.name_str);
			UIControlUtil.SetLabelText(m_ResultTrueObj, "Id", info.gid.ToString());
			UIControlUtil.SetLabelText(m_ResultTrueObj, "Level", info.level.ToString());
			string numStr = Localization.Get("Guild_NumPercent");
			if (numStr != null)
			{
				numStr = string.Format(numStr, info.size, info.max_size);
				UIControlUtil.SetLabelText(m_ResultTrueObj, "Num", numStr);
			}

			GuildPanel.SetGuildIcon(m_ResultTrueObj, "Icon", info.icon);
		}
	}

	public void OnGuildFindReturn(GuildBasicInfo info, GuildInfoFlag flag)
	{
		// Stored only for a found guild, so joining acts on the guild the result card shows.
		if (GuildInfoFlag.GuildInfoFlag_Find == flag)
		{
			if (info == null)
				return;
			m_FindGuildInfo = info;
			SetGuildFindData(info, true);
		}
		else if (GuildInfoFlag.GuildInfoFlag_CantNotFind == flag && IsFindSend)
		{
			IsFindSend = false;
			string strTips = Localization.Get("Guild_NotFind");
			TSingleton<ChatManager>.Me.AddSystemChannelMessage("[C9AC80]" + strTips);
		}
	}

	/// <summary>
	/// Refuses a second application to the shown guild, and refuses a full guild when its tip text
	/// is found, before sending an apply with no target player.
	/// </summary>
	public void OnJoinSendBtnClick(GameObject obj)
	{
		if (m_FindGuildInfo == null)
			return;
		if (GuildPanel.Me.IsGuildApplyed(m_FindGuildId))
		{
			string strTips = Localization.Get("Guild_CantApplyTwice");
			TSingleton<ChatManager>.Me.AddSystemChannelMessage("[C9AC80]" + strTips);
			return;
		}

		if (m_FindGuildInfo.size == m_FindGuildInfo.max_size)
		{
			String strTips = Localization.Get("Guild_Error_NumFull");
			if (!string.IsNullOrEmpty(strTips) && TSingleton<ChatManager>.Me != null)
			{
				TSingleton<ChatManager>.Me.AddSystemChannelMessage("[C9AC80]" + strTips);
				return;
			}
		}

		InviteOrRequestGuildClientCmd cmd = new InviteOrRequestGuildClientCmd();
		cmd.flag = (uint)InviteOrRequestFlag.InviteOrRequestFlag_Apply;
		cmd.des_guild_id = m_FindGuildInfo.gid;
		cmd.des_player_id = 0;
		Network.Message.SendCommand((ushort)ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.INVITE_OR_REQUEST_PLAYER_GUILD_CLIENTCMD_C, (cmd));
	}
}
