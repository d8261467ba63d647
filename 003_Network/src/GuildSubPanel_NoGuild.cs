/*
 * Guild browser shown when the player has no guild. Enabling it requests the first page of
 * NumOfGuildRequire guilds. Each reply to OnGuildInfoList grows the grid to match GuildManager's
 * guild list and refills every cell. Cells sit in containers of up to MaxNumOfCol, and dragging
 * the horizontal scroll bar to its end requests the next page after the last listed guild, until a
 * short page marks the end. Applying records the guild id so that repeats are refused and cell
 * labels show the applied state. ClearData, called on close, drops all cells and applied ids.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class GuildSubPanel_NoGuild : SubPanelBase
{
	/// <summary>
	/// Page size of each list request. A reply with fewer entries means there are no more pages.
	/// </summary>
	public const UInt16 NumOfGuildRequire = 16;
	private const UInt16 MaxNumOfCol = 4;
	/// <summary>
	/// Becomes true once a short page arrives and blocks further page requests until
	/// ShowNoGuildPanel resets it.
	/// </summary>
	private bool bGuildInfoOver = false;
	private List<GameObject> m_GuildObjList = new List<GameObject>();
	/// <summary>
	/// Guild ids already applied to while the panel was open. ClearData empties it.
	/// </summary>
	private List<uint> m_ApplyedGuild = new List<uint>();
	private GameObject m_GuildGrid = null;
	private GameObject m_GuildParent = null;
	private GameObject m_GuildGridContainer = null;
	private UIScrollView m_GuildGuildView;
	/// <summary>
	/// Number of cells in the current last container, counted up to MaxNumOfCol before a new
	/// container is made.
	/// </summary>
	private uint m_LastContNum = 0;
	private GameObject m_LastContObj = null;
	/// <summary>
	/// Blocks a second page request while one is pending. A reply or the 5-second timer clears it.
	/// </summary>
	private bool m_IsSendGuildRequire = false;
	public override void Awake()
	{
		base.Awake();
        m_GuildGrid = CoreUtility.findGameObject(gameObject, "GuildGrid");
		m_GuildParent = CoreUtility.findGameObject(gameObject, "GuildParent");
		m_GuildGridContainer = CoreUtility.findGameObject(gameObject, "Container");
		m_GuildGuildView = CoreUtility.findGameObjectComponent<UIScrollView>(gameObject, "GuildContent");
		if (null != m_GuildGuildView && null != m_GuildGuildView.horizontalScrollBar)
		{
			m_GuildGuildView.horizontalScrollBar.onChange.Add(new EventDelegate(OnGuildGuildDraging));
		}
	}

	public void ClearData()
	{
		if (null != m_GuildParent)
		{
			// Destroying the containers removes every cell, so the cell list is emptied with them.
			// Nulling m_LastContObj makes the next fill start a new container.
			CoreUtility.DestroyAllChildrenImmediate(m_GuildParent);
			m_GuildObjList.Clear();
		}
		m_ApplyedGuild.Clear();
		m_LastContNum = 0;
		m_LastContObj = null;
	}

	public override void OnEnable()
	{
		base.OnEnable();
		SendNoGuildRequire();
	}

	private void SendNoGuildRequire()
	{
		RequestGuildInfoListClientCmd cmd = new RequestGuildInfoListClientCmd();
		cmd.id = 0;
		cmd.num = GuildSubPanel_NoGuild.NumOfGuildRequire;
		Network.Message.SendCommand((ushort)ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.REQUEST_GUILD_INFO_LIST_CLIENTCMD_C, cmd);
	}

	public override void OnDisable()
	{
		base.OnDisable();
	}

	public void ShowNoGuildPanel()
	{
		if (gameObject.activeInHierarchy)
			return;
		gameObject.SetActive(true);
		bGuildInfoOver = false;
	}

	public void CloseNoGuildPanel()
	{
		gameObject.SetActive(false);
		ClearData();
	}

	public bool IsGuildApplyed(uint guildId)
	{
		return m_ApplyedGuild.Contains(guildId);
	}

	/// <summary>
	/// Unlike the GuildBasicInfo overload, this one does no full or repeat check. It only records
	/// the id, sends the apply and relabels cells.
	/// </summary>
	public void ApplyThisGuild(uint guildId)
	{
		if (!m_ApplyedGuild.Contains(guildId))
		{
			m_ApplyedGuild.Add(guildId);
		}

		InviteOrRequestGuildClientCmd cmd = new InviteOrRequestGuildClientCmd();
		cmd.flag = (uint)InviteOrRequestFlag.InviteOrRequestFlag_Apply;
		cmd.des_guild_id = guildId;
		cmd.des_player_id = 0;
		Network.Message.SendCommand((ushort)ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.INVITE_OR_REQUEST_PLAYER_GUILD_CLIENTCMD_C, (cmd));

		ResetApplyLabelData();
	}

	public void OnGuildInfoClick(GameObject obj)
	{
		NGUIX_UIUserData userData = obj.GetComponent<NGUIX_UIUserData>();
		// Cells with no bound guild id (0) are ignored.
		if (null == userData || userData.IntValue == 0)
			return;

		RequestGuildInfoClientCmd cmd = new RequestGuildInfoClientCmd();
		cmd.flag = 5;
		cmd.gid = (uint)userData.IntValue;
		cmd.guild_name[0] = (byte)0;
		Network.Message.SendCommand((ushort)ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.REQUEST_GUILD_INFO_CLIENTCMD_C, cmd);
	}

	private void ResetApplyLabelData()
	{
		foreach(GameObject objItem in m_GuildObjList)
		{
			NGUIX_UIUserData userData = objItem.GetComponent<NGUIX_UIUserData>();
			if (null == userData || userData.IntValue == 0)
				continue;

			// Only applied cells are relabelled; labels on other cells are left unchanged.
			if (m_ApplyedGuild.Contains((uint)userData.IntValue))
			{
				UIControlUtil.SetLabelText(objItem, "GuildApplyLabel", Localization.Get("Guild_ApplyAlread"));
			}
		}
	}

	private void _SetGuildObjData(GameObject guildObj, GuildBasicInfo info)
	{
		if (null == guildObj || info == null)
			return;
		// The gid stored here is what the click and apply handlers read back to find the guild.
		CoreUtility.AttachUniqueComponent<NGUIX_UIUserData>(guildObj).IntValue = (int)info.gid;
		guildObj.name = "Guild_" + info.gid.ToString();
		UIControlUtil.SetLabelText(guildObj, "Name", info.name_str);
		UIControlUtil.SetLabelText(guildObj, "Id", info.gid.ToString());
		UIControlUtil.SetLabelText(guildObj, "Level", info.level.ToString());
		string numStr = Localization.Get("Guild_NumPercent");
		if (numStr != null)
		{
			numStr = string.Format(numStr, info.size, info.max_size);
			UIControlUtil.SetLabelText(guildObj, "Num", numStr);
		}
		GuildPanel.SetGuildIcon(guildObj, "Icon", info.icon);
		if (string.IsNullOrEmpty(info.desc_str))
		{
			UIControlUtil.SetLabelText(guildObj, "Notice", Localization.Get("Guild_NoNotice"));
		}
		else
		{
			UIControlUtil.SetLabelText(guildObj, "Notice", info.desc_str);
		}
	}

	public void OnGuildInfoList(int num)
	{
		if (!gameObject.activeInHierarchy)
		{
			return;
		}

		m_IsSendGuildRequire = false;
		// For example, a reply of 10 guilds with a page size of 16 marks the end of the list.
		if (num < NumOfGuildRequire)
		{
			bGuildInfoOver = true;
		}
		SetAllGuildData();
		// The scroll value is read before the layout reset and rescaled so the view stays near the
		// same cells. At 1.0 with 32 guilds after a 16-guild page, it becomes 1.0*(32-16)/32 =
		// 0.5, where the old end now sits.
		float curValue = m_GuildGuildView.horizontalScrollBar.value;
		GuildPanel.ResetPosition(m_GuildParent);
		int listCount = TSingleton<GuildManager>.Me.m_GuildInfoList.Count;
		if (num != 0 && listCount != 0)
		{
			m_GuildGuildView.horizontalScrollBar.value = ((float)(curValue * (listCount - num))) / listCount;
		}
	}

	public int CompareGuild(GuildBasicInfo left, GuildBasicInfo right)
	{
		if (left == null || right == null)
			return 0;

		if (left.level != right.level)
			return left.level.CompareTo(right.level);
		else if (left.create_time != right.create_time)
			return left.create_time.CompareTo(right.create_time);
		else
			return 0;
	}

	private void SetAllGuildData()
	{
		List<GuildBasicInfo> list = TSingleton<GuildManager>.Me.m_GuildInfoList;
		// Only the shortfall is created and existing cells are reused. For example, 6 guilds in an
		// empty grid make one container of 4 and one of 2, and the next page first fills the
		// second container up to 4.
		int count = list.Count - m_GuildObjList.Count;

		if (count > 0)
		{
			for (int i=0; i<count; ++i)
			{
				if (null == m_LastContObj || m_LastContNum == MaxNumOfCol)
				{
					m_LastContNum = 0;
					// The full container is laid out before a new one takes its place as the last
					// container.
					ResetLastContainerTable();
					m_LastContObj = NGUITools.AddChild(m_GuildParent, m_GuildGridContainer);
				}
				GameObject obj = NGUITools.AddChild(m_LastContObj, m_GuildGrid);
				if(null != obj)
				{
					obj.SetActive(true);
					m_GuildObjList.Add(obj);
				}
				m_LastContNum++;
			}
		}
		//重排序Last
		ResetLastContainerTable();
		// If any cell failed to be created, the counts differ and no cell is filled. Otherwise
		// cell i shows list entry i.
		if (m_GuildObjList.Count != list.Count)
			return;

		for (int i = m_GuildObjList.Count - 1; i >= 0; --i)
		{
			_SetGuildObjData(m_GuildObjList[i], list[i]);
		}
	}

	private void ResetLastContainerTable()
	{
		if (null != m_LastContObj)
		{
			UITable table = m_LastContObj.GetComponent<UITable>();
			if (null != table)
			{
				table.Reposition();
			}
		}
	}

	public void FastJoinGuildBtnClick(GameObject obj)
	{
		FastRequestGuildCmd cmd = new FastRequestGuildCmd();
		Network.Message.SendCommand((ushort)ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.FAST_REQUEST_GUILD_CLIENT_C, cmd);
	}

	public void OnGuildGridApply(GameObject obj)
	{
		if (null == obj.transform.parent)
		{
			return;
		}
		NGUIX_UIUserData userData = obj.transform.parent.GetComponent<NGUIX_UIUserData>();
		if (null == userData || userData.IntValue == 0)
			return;
		GuildBasicInfo info = TSingleton<GuildManager>.Me.FindGuildInfo((uint)userData.IntValue);
		if (info == null)
			return;

		ApplyThisGuild(info);
	}

	public void ApplyThisGuild(GuildBasicInfo info)
	{
		// A full guild is refused only when the tip text and chat manager exist.
		if (info.size == info.max_size)
		{
			String strTips = Localization.Get("Guild_Error_NumFull");
			if (!string.IsNullOrEmpty(strTips) && TSingleton<ChatManager>.Me != null)
			{
				TSingleton<ChatManager>.Me.AddSystemChannelMessage("[C9AC80]" + strTips);
				return;
			}
		}

		if (m_ApplyedGuild.Contains(info.gid))
		{
			string strTips = Localization.Get("Guild_CantApplyTwice");
			TSingleton<ChatManager>.Me.AddSystemChannelMessage("[C9AC80]" + strTips);
			return;
		}

		// Recorded before sending, so a second click before any reply is already refused as a
		// repeat.
		m_ApplyedGuild.Add(info.gid);
		InviteOrRequestGuildClientCmd cmd = new InviteOrRequestGuildClientCmd();
		cmd.flag = (uint)InviteOrRequestFlag.InviteOrRequestFlag_Apply;
		cmd.des_guild_id = info.gid;
		cmd.des_player_id = 0;
		Network.Message.SendCommand((ushort)ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.INVITE_OR_REQUEST_PLAYER_GUILD_CLIENTCMD_C, (cmd));
		ResetApplyLabelData();
	}

	public void OnGuildGuildDraging()
	{
		if (bGuildInfoOver)
			return;
		
		// Being within 0.001 of the right end counts as reaching the end.
		if (1 - m_GuildGuildView.horizontalScrollBar.value < 0.001)
		{
			if (m_IsSendGuildRequire)
			{
				return;
			}

			//向上一次返回的最后一个位置拉
			RequestGuildInfoListClientCmd cmd = new RequestGuildInfoListClientCmd();
			cmd.id = 0;
			if (TSingleton<GuildManager>.Me.m_GuildInfoList.Count > 0)
			{
				// The next page starts from the last listed guild's gid, cast to ushort. With an
				// empty list it starts from 0.
				cmd.id = (ushort)TSingleton<GuildManager>.Me.m_GuildInfoList[TSingleton<GuildManager>.Me.m_GuildInfoList.Count - 1].gid;
			}
			cmd.num = GuildSubPanel_NoGuild.NumOfGuildRequire;
			Network.Message.SendCommand((ushort)ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.REQUEST_GUILD_INFO_LIST_CLIENTCMD_C, cmd);
			m_IsSendGuildRequire = true;
			// If no reply comes within 5 seconds, the block is lifted so that dragging to the end
			// again retries the request.
			TSingletonX<UtilGlobalTimer>.Me.AddOnceTimer(5f, OnTimeOut, false);
		}
	}

	private void OnTimeOut()
	{
		m_IsSendGuildRequire = false;
	}
}
