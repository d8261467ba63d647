/*
 * Builds the dragon tower screen from three sources merged per floor in m_TowerIns: the
 * RCD.m_DragonTower config rows, the player's instance results from InstanceAreaInfo, and the
 * server's hall-of-fame records. WantToShowPanel sends two requests. OnRetServerData stores the
 * level counters without redrawing, and the hall-of-fame reply fills the records and calls
 * ShowPanel, which refreshes instance data and then rebuilds the floor list. Auto-finishing
 * ("onhook") runs as a server conversation: OnRetDragonTowerAutofinish opens the subpanel and
 * starts a countdown timer, each OnDragonTowerAutofinishOneClient appends a reward row, and a stop
 * or result message ends it. Temporary ItemManager items created for reward display are tracked in
 * two lists and removed on re-selection or close.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MagicDragonTowerPanel : PanelBase
{
	/// <summary>
	/// Per-floor record. tower is the config row, insInfo is the player's instance result and
	/// serverInfo is the hall-of-fame entry. insInfo stays null for floors created only by the
	/// hall-of-fame handler until _ResetInstanceData finds them.
	/// </summary>
	private class TowerInfo
	{
		public InstanceInfo insInfo;

		public DragonTower tower;

		public RankingCache serverInfo = new RankingCache();
	}

	private const uint MaxShowTowerNum = 6u;

	/// <summary>
	/// Assigned in the constructor, so it refers to the most recently constructed panel.
	/// </summary>
	public static MagicDragonTowerPanel Me;

	/// <summary>
	/// Keyed by floor number starting at 1. _ResetInstanceData and OnRetDragonTowerHalloffameClient
	/// both update existing entries and create missing ones, so either can run first.
	/// </summary>
	private Dictionary<ushort, MagicDragonTowerPanel.TowerInfo> m_TowerIns = new Dictionary<ushort, MagicDragonTowerPanel.TowerInfo>();

	/// <summary>
	/// Indexed by the hall-of-fame icon byte through GetRoleIcon. Index 0 maps to an empty sprite
	/// name.
	/// </summary>
	public string[] RoleIcon = new string[]
	{
		string.Empty,
		"head_warrior_03",
		"head_mage_03"
	};

	private GameObject m_ClickedTowerObj;

	private GameObject m_TowerResultGridObj;

	private GameObject m_OnhookTowerBtnObj;

	private GameObject m_FloorInfoObj;

	private GameObject m_OnhookTowerPanelObj;

	private GameObject m_OnhookParent;

	private GameObject m_TowerGridObj;

	private GameObject m_TowerParentObj;

	private GameObject m_TowerPanelObj;

	private UICenterOnChild m_ChildOnCenter;

	/// <summary>
	/// Floor the player is currently on, as reported by the server or advanced by the onhook
	/// handlers. 0 is handled as a special case by ShowReset and _ResetTowerData.
	/// </summary>
	private ushort m_cur_level;

	private ushort m_finished_level;

	/// <summary>
	/// Server-side count of resets already made. It picks the price from ResetMustNum in
	/// ResetOnhookTimesButtonClick.
	/// </summary>
	private ushort m_reset_count;

	public ushort CurTowerInsId;

	private uint m_ResetMoney;

	/// <summary>
	/// Ids of temporary items for the reward preview of the shown floor. First-pass rewards come
	/// first, followed by auto rewards, and the slot indexes in _SetFloorData rely on that order.
	/// </summary>
	private List<uint> m_TempAutoItemIds = new List<uint>();

	/// <summary>
	/// Cache for TopTowerFloor. 0 means not yet computed; once it is set, later calls return it
	/// without rescanning.
	/// </summary>
	private ushort m_TopFloor;

	/// <summary>
	/// Set when the player returns from a tower run. While it is set, disabling the panel exits the
	/// instance. EnterTowerBtn clears it.
	/// </summary>
	private bool m_RushBack;

	/// <summary>
	/// Ids of temporary items shown in onhook result rows, freed by _RemoveTempOnhookItem.
	/// </summary>
	private List<uint> m_TempOnhookItemsIds = new List<uint>();

	/// <summary>
	/// Value of m_cur_level before the latest OnRetServerData, used to skip the climb animation
	/// when the previous floor was the top one.
	/// </summary>
	private ushort m_LastLevel;

	/// <summary>
	/// Floor that gets highlighted and centered in the list, worked out in _ResetTowerData.
	/// </summary>
	private uint m_MyCurFloor;

	private MagicDragonTowerPanel.TowerInfo m_CurShowTowerInfo;

	private UILabel m_NeedTimeLabel;

	/// <summary>
	/// Instance config of the floor where onhook started. Its OnHookNeedTime is the per-floor
	/// duration used by all countdown math.
	/// </summary>
	private InstanceEntry m_CurOnhookIns;

	private GameObject m_SliderObj;

	/// <summary>
	/// Seconds one floor takes, restarted per floor together with m_StartOnhookTime, the realtime
	/// at which that floor's countdown began.
	/// </summary>
	private float m_OnhookLastTime;

	private float m_StartOnhookTime;

	private UILabel m_LastTimeLabel;

	private GameObject m_CardGridObj;

	/// <summary>
	/// Counts floors whose score is SSS, starting at m_cur_level and walking upward until a floor
	/// number has no entry. Non-SSS floors are passed over rather than ending the walk. Example:
	/// cur 3, floors 3 and 4 SSS, 5 scored A, 6 SSS, 7 absent gives 3.
	/// </summary>
	private uint LeftOnhookFloor
	{
		get
		{
			ushort num = 0;
			int num2 = 0;
			MagicDragonTowerPanel.TowerInfo towerInfo = null;
			this.m_TowerIns.TryGetValue(this.m_cur_level, out towerInfo);
			while (towerInfo != null)
			{
				if (Score.InstanceScore_SSS == towerInfo.insInfo.score)
				{
					num += 1;
				}
				num2++;
				this.m_TowerIns.TryGetValue((ushort)(this.m_cur_level + num2), out towerInfo);
			}
			return (uint)num;
		}
	}

	/// <summary>
	/// True at level 0 or at level 6 and above, false at level 1. Otherwise it is true only when
	/// the current floor exists and has no score yet.
	/// </summary>
	private bool ShowReset
	{
		get
		{
			if (this.m_cur_level == 0)
			{
				return true;
			}
			if (1 == (int)this.m_cur_level)
			{
				return false;
			}
			if (this.m_cur_level >= 6)
			{
				return true;
			}
			MagicDragonTowerPanel.TowerInfo towerInfo = null;
			return this.m_TowerIns.TryGetValue(this.m_cur_level, out towerInfo) && Score.InstanceScore_None == towerInfo.insInfo.score;
		}
	}

	/// <summary>
	/// Only on floor 1. It is true if any floor has been finished, or if floor 1 itself was cleared
	/// with SSS.
	/// </summary>
	private bool ShowHookButton
	{
		get
		{
			if (1 != (int)this.m_cur_level)
			{
				return false;
			}
			if (this.m_finished_level != 0)
			{
				return true;
			}
			MagicDragonTowerPanel.TowerInfo towerInfo = null;
			this.m_TowerIns.TryGetValue(this.m_cur_level, out towerInfo);
			return towerInfo != null && towerInfo.insInfo.score == Score.InstanceScore_SSS;
		}
	}

	private ushort CurPlayerFloor
	{
		get
		{
			return this.m_cur_level;
		}
	}

	/// <summary>
	/// Compares the finished count with the highest known floor. With no floors loaded both are 0,
	/// so it reports true.
	/// </summary>
	public bool IsClearAllFloor
	{
		get
		{
			return this.TopTowerFloor == this.m_finished_level;
		}
	}

	/// <summary>
	/// Highest floor key in m_TowerIns, scanned once and then cached in m_TopFloor.
	/// </summary>
	private ushort TopTowerFloor
	{
		get
		{
			if (this.m_TopFloor == 0)
			{
				foreach (KeyValuePair<ushort, MagicDragonTowerPanel.TowerInfo> current in this.m_TowerIns)
				{
					if (current.Key > this.m_TopFloor)
					{
						this.m_TopFloor = current.Key;
					}
				}
			}
			return this.m_TopFloor;
		}
	}

	public MagicDragonTowerPanel()
	{
		MagicDragonTowerPanel.Me = this;
	}

	/// <summary>
	/// The panel flags are set before base.OnPanelAttach so the base sees them. The method then
	/// caches child objects by name or dotted path and hides the onhook subpanel. Every
	/// UIItemGridAgent, inactive ones included, gets a UIItemGrid that copies its settings from the
	/// agent.
	/// </summary>
	protected override void OnPanelAttach()
	{
		this.IsNeedAdjustPanelDepth = true;
		this.IsNeedCullColliderEvent = true;
		this.IsCoverPanelStack = true;
		this.IsNeedShowPlayerCurrency = true;
		this.IsNeedShowPanelEffect = false;
		base.OnPanelAttach();
		this.m_OnhookTowerBtnObj = CoreUtility.findGameObjectX(base.gameObject, "BackGround.OnhookTowerBtn");
		this.m_FloorInfoObj = CoreUtility.findGameObjectX(base.gameObject, "BackGround.FloorInfo");
		this.m_OnhookTowerPanelObj = CoreUtility.findGameObject(base.gameObject, "OnhookTowerPanel");
		this.m_OnhookTowerPanelObj.SetActive(false);
		CoreUtility.findGameObject(this.m_OnhookTowerPanelObj, "OnhookResultPanel");
		this.m_TowerResultGridObj = CoreUtility.findGameObject(base.gameObject, "TowerResultGrid");
		this.m_OnhookParent = CoreUtility.findGameObjectX(base.gameObject, "OnhookTowerPanel.OnhookResultPanel.Parent");
		this.m_TowerGridObj = CoreUtility.findGameObjectX(base.gameObject, "BackGround.Instance");
		this.m_TowerPanelObj = CoreUtility.findGameObjectX(base.gameObject, "BackGround.Tower.Panel");
		this.m_TowerParentObj = CoreUtility.findGameObject(base.gameObject, "Table");
		this.m_ChildOnCenter = this.m_TowerParentObj.GetComponent<UICenterOnChild>();
		this.m_NeedTimeLabel = CoreUtility.findGameObjectComponentX<UILabel>(this.m_OnhookTowerPanelObj, "StopButton.NeedTime");
		this.m_SliderObj = CoreUtility.findGameObject(this.m_OnhookTowerPanelObj, "Slider");
		this.m_LastTimeLabel = CoreUtility.findGameObjectComponentX<UILabel>(this.m_OnhookTowerPanelObj, "Slider.LastTime");
		this.m_CardGridObj = CoreUtility.findGameObject(base.gameObject, "CardGrid");
		UIItemGridAgent[] componentsInChildren = base.gameObject.GetComponentsInChildren<UIItemGridAgent>(true);
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			UIItemGridAgent uIItemGridAgent = componentsInChildren[i];
			UIItemGrid uIItemGrid = CoreUtility.AttachUniqueComponent<UIItemGrid>(uIItemGridAgent.gameObject);
			if (uIItemGrid)
			{
				uIItemGrid.CopyFromAgent();
			}
		}
	}

	/// <summary>
	/// Only sends requests. The panel opens when the hall-of-fame reply reaches
	/// OnRetDragonTowerHalloffameClient, which calls ShowPanel. The tower-data reply only updates
	/// the counters.
	/// </summary>
	public void WantToShowPanel()
	{
		RequestMyDragonTowerDataClientCmd cmd = default(RequestMyDragonTowerDataClientCmd);
		Network.Message.SendCommand(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.REQUEST_MY_DRAGON_TOWER_DATA_CLIENT_C, cmd);
		RequestDragonTowerHalloffameClientCmd cmd2 = default(RequestDragonTowerHalloffameClientCmd);
		Network.Message.SendCommand(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.REQUEST_DRAGON_TOWER_HALL_OF_FAME_C, cmd2);
	}

	protected override void WantShowPanel()
	{
		base.ShowPanel();
		this.ResetTowerPanelData();
	}

	/// <summary>
	/// Saves the old level before overwriting it, so OnPlayTowerFrameAnimation can compare against
	/// it. The UI is not redrawn here.
	/// </summary>
	public void OnRetServerData(ReturnMyDragonTowerDataClientCmd cmd)
	{
		this.m_LastLevel = this.m_cur_level;
		this.m_cur_level = (ushort)cmd.cur_level;
		this.m_finished_level = (ushort)cmd.finished_level;
		this.m_reset_count = (ushort)cmd.reset_count;
	}

	/// <summary>
	/// The rebuild runs only when the panel's GameObject exists after base.ShowPanel.
	/// </summary>
	public override void ShowPanel()
	{
		base.ShowPanel();
		if (null == base.gameObject)
		{
			return;
		}
		this.ResetTowerPanelData();
	}

	/// <summary>
	/// Stops the onhook countdown callback and frees both sets of temporary items so they do not
	/// stay in ItemManager after the panel closes.
	/// </summary>
	public override void ClosePanel()
	{
		base.ClosePanel();
		if (null == base.gameObject)
		{
			return;
		}
		this.m_ClickedTowerObj = null;
		UtilGlobalTimer._RemoveTimer(new UtilTimer.OnTimerCallback(this.ResetTimeAndSlider));
		this._RemoveTempInsItem();
		this._RemoveTempOnhookItem();
	}

	public override void OnEnable()
	{
		base.OnEnable();
		this.m_OnhookTowerPanelObj.SetActive(false);
	}

	/// <summary>
	/// After a rush back, leaving this panel also leaves the tower instance.
	/// </summary>
	public override void OnDisable()
	{
		base.OnDisable();
		if (this.m_RushBack)
		{
			InstanceUtil.ExitInstance();
			this.m_RushBack = false;
		}
	}

	/// <summary>
	/// Enters the instance of the current floor. It records its id and tells BackTownShowPanelUtil
	/// to reopen this panel on return. When m_cur_level has no entry, for example 0, nothing is
	/// sent.
	/// </summary>
	public void EnterTowerBtn()
	{
		if (this.IsClearAllFloor)
		{
			string text = Localization.Get("DragonTower_AlreadPassAll");
			TSingleton<ChatManager>.Me.AddSystemChannelMessage("[C9AC80]" + text);
			return;
		}
		MagicDragonTowerPanel.TowerInfo towerInfo = null;
		if (this.m_TowerIns.TryGetValue(this.m_cur_level, out towerInfo))
		{
			this.m_RushBack = false;
			InstanceUtil.RequestIntoInstance(towerInfo.insInfo.id);
			this.CurTowerInsId = towerInfo.insInfo.id;
			BackTownShowPanelUtil.PanelType = BackTownShowPanelType.MagicTowerPanel;
		}
	}

	/// <summary>
	/// Instance data must come first so every floor has insInfo and tower before the rows are drawn
	/// from them.
	/// </summary>
	private void ResetTowerPanelData()
	{
		this._ResetInstanceData();
		this._ResetTowerData();
	}

	/// <summary>
	/// Onhook needs an SSS score on the current floor. While the player is queued for a match, a
	/// confirmation dialog sends the request only if accepted.
	/// </summary>
	private void OnhookTowerButtonClick()
	{
		MagicDragonTowerPanel.TowerInfo towerInfo = null;
		if (!this.m_TowerIns.TryGetValue(this.m_cur_level, out towerInfo))
		{
			return;
		}
		if (Score.InstanceScore_SSS != towerInfo.insInfo.score)
		{
			string text = Localization.Get("DragonTower_ScoreNotEnought");
			TSingleton<ChatManager>.Me.AddSystemChannelMessage("[C9AC80]" + text);
			return;
		}
		if (QueuePanel.Me.IsInMatch)
		{
			NoticeDialogPanel.Me.ShowNoticeDialog(Localization.Get("ChatChannelTips"), Localization.Get("Queue_IntoTips"), new NoticeDelegate(this._SendOnhookMessage), new NoticeDelegate(NoticeDialogPanel.OnClickDoNull));
		}
		else
		{
			this._SendOnhookMessage();
		}
	}

	private void _SendOnhookMessage()
	{
		DragonTowerAutofinishClientCmd cmd = default(DragonTowerAutofinishClientCmd);
		Network.Message.SendCommand(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.DRAGON_TOWER_AUTOFINISH_CLIENT_CS, cmd);
	}

	/// <summary>
	/// The first reset (count 0) is sent without a price check. Later resets cost
	/// ResetMustNum[count-1], clamped to the last entry: with [10,20,50], count 2 costs 20 and
	/// count 5 costs 50. A player without enough real money gets a chat message; otherwise a
	/// confirm box sends the reset.
	/// </summary>
	private void ResetOnhookTimesButtonClick()
	{
		Some some = RCD.Some();
		if (some == null)
		{
			return;
		}
		List<uint> resetMustNum = some.ResetMustNum;
		if (this.m_reset_count == 0)
		{
			this.OnResetSure();
			return;
		}
		if ((int)(this.m_reset_count - 1) >= resetMustNum.Count)
		{
			this.m_ResetMoney = resetMustNum[resetMustNum.Count - 1];
		}
		else
		{
			this.m_ResetMoney = resetMustNum[(int)(this.m_reset_count - 1)];
		}
		if (this.m_ResetMoney > TSingleton<ItemManager>.Me.GetMoney(MoneyKind.MoneyKind_Real))
		{
			string text = Localization.Get("DragonTower_RealMoneyNotEnough");
			TSingleton<ChatManager>.Me.AddSystemChannelMessage("[C9AC80]" + text);
			return;
		}
		string message = Localization.Get("DragonTower_ResetSureTips");
		message = string.Format(message, this.m_ResetMoney.ToString());
		PanelBase.ShowMessageBox(string.Empty, message, new NoticeDelegate(this.OnResetSure), null);
	}

	private void OnResetSure()
	{
		DragonTowerResetClientCmd cmd = default(DragonTowerResetClientCmd);
		Network.Message.SendCommand(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.DRAGON_TOWER_RESET_CLIENT_C, cmd);
	}

	/// <summary>
	/// Local state is reset to floor 1 with nothing finished even when the panel is not loaded, so
	/// the next show uses it.
	/// </summary>
	public void OnRetDragonTowerResetClient(RetDragonTowerResetClientCmd cmd)
	{
		this.m_cur_level = 1;
		this.m_finished_level = 0;
		this.m_reset_count = (ushort)cmd.reset_count;
		if (null == base.gameObject)
		{
			return;
		}
		this.ResetTowerPanelData();
	}

	/// <summary>
	/// Hides the subpanel, asks the server to stop, and redraws from the current local state. The
	/// server's final level arrives later in OnDragonTowerAutofinishResultClient.
	/// </summary>
	private void OnOnhookDoneButtonClick()
	{
		this.m_OnhookTowerPanelObj.SetActive(false);
		DragonTowerAutofinishResultClientCmd cmd = default(DragonTowerAutofinishResultClientCmd);
		Network.Message.SendCommand(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.DRAGON_TOWER_AUTOFINISH_STOP_CLIENT_CS, cmd);
		this._ResetTowerData();
	}

	private void TowerRankButtonClick()
	{
		if (RankListPanel.Me != null)
		{
			RankListPanel.Me.WantToShowPanel(RANKINGTYPE.RankingType_DragonTowerMaxLevel);
		}
	}

	/// <summary>
	/// Each row's NGUIX_UIUserData.IntValue holds its floor number, written by _ResetTowerData. A
	/// row without it reads as floor 0, which has no entry, so only the selection mask moves.
	/// </summary>
	private void OnTowerFloorClick(GameObject obj)
	{
		if (null != this.m_ClickedTowerObj)
		{
			GameObject gameObject = CoreUtility.findGameObject(this.m_ClickedTowerObj, "SelectMask");
			if (null != gameObject)
			{
				gameObject.SetActive(false);
			}
		}
		int intValue = 0;
		NGUIX_UIUserData nGUIX_UIUserData = obj.GetComponent<NGUIX_UIUserData>();
		if (null != nGUIX_UIUserData)
		{
			intValue = nGUIX_UIUserData.IntValue;
		}
		MagicDragonTowerPanel.TowerInfo towerInfo = null;
		if (this.m_TowerIns.TryGetValue((ushort)intValue, out towerInfo))
		{
			this._SetFloorData(towerInfo);
		}
		this.m_ClickedTowerObj = obj;
		GameObject gameObject2 = CoreUtility.findGameObject(this.m_ClickedTowerObj, "SelectMask");
		if (null != gameObject2)
		{
			gameObject2.SetActive(true);
		}
	}

	/// <summary>
	/// cmd.level is the floor just auto-finished, so the current floor becomes the next one. ret 1
	/// ends onhook normally but still adds the row. ret 2 ends it with an error message and adds
	/// nothing. ret 0 restarts the countdown for the next floor.
	/// </summary>
	public void OnDragonTowerAutofinishOneClient(DragonTowerAutofinishOneClientCmd cmd)
	{
		this.m_cur_level = (ushort)(cmd.level + 1u);
		if (1u == cmd.ret)
		{
			this._OnOnhookEnd();
			UIControlUtil.SetLabelText(this.m_OnhookTowerPanelObj, "LastNum", "X0");
			this.m_LastTimeLabel.text = "00:00:00";
		}
		else if (2u == cmd.ret)
		{
			this._OnOnhookEnd();
			UIControlUtil.SetLabelText(this.m_OnhookTowerPanelObj, "LastNum", "X0");
			this.m_LastTimeLabel.text = "00:00:00";
			string text = Localization.Get("DragonTower_OnhookError");
			TSingleton<ChatManager>.Me.AddSystemChannelMessage("[C9AC80]" + text);
			return;
		}
		if (cmd.ret == 0u)
		{
			this.ResetOnhookTimeAndTimes();
		}
		// A result row is cloned from the template, then filled with temporary items. The money
		// and exp awards from the instance config come first as base ids 1005 and 1006, followed
		// by every nonzero item id in cmd.items.
		GameObject gameObject = NGUITools.AddChild(this.m_OnhookParent, this.m_TowerResultGridObj);
		List<uint> list = new List<uint>();
		DragonTower dragonTower = null;
		if (RCD.m_DragonTower.TryGetValue((ushort)cmd.level, out dragonTower))
		{
			InstanceEntry instanceEntry = RCD.InstanceEntry(dragonTower.InstanceId);
			if (instanceEntry != null)
			{
				if (instanceEntry.OnHookAwardMoney > 0u)
				{
					uint num = TSingleton<ItemManager>.Me.AddTempItemByBaseId(1005u);
					ClientItemData tempItem = TSingleton<ItemManager>.Me.GetTempItem(num);
					tempItem.ServerData.item_base.num = instanceEntry.OnHookAwardMoney;
					list.Add(num);
					this.m_TempOnhookItemsIds.Add(num);
				}
				if (instanceEntry.OnHookAwardExp > 0u)
				{
					uint num2 = TSingleton<ItemManager>.Me.AddTempItemByBaseId(1006u);
					ClientItemData tempItem2 = TSingleton<ItemManager>.Me.GetTempItem(num2);
					tempItem2.ServerData.item_base.num = instanceEntry.OnHookAwardExp;
					list.Add(num2);
					this.m_TempOnhookItemsIds.Add(num2);
				}
			}
		}
		if (cmd.item_num > 0u)
		{
			for (uint num3 = 0u; num3 < cmd.items.Length; num3 += 1u)
			{
				if (cmd.items[num3].item_id != 0u)
				{
					uint num4 = TSingleton<ItemManager>.Me.AddTempItemByBaseId(cmd.items[num3].item_id);
					ClientItemData tempItem3 = TSingleton<ItemManager>.Me.GetTempItem(num4);
					tempItem3.ServerData.item_base.num = cmd.items[num3].item_num;
					list.Add(num4);
					this.m_TempOnhookItemsIds.Add(num4);
				}
			}
		}
		// The new row is filled, and then the table is scrolled to the bottom so the latest floor
		// is visible.
		this.SetResultData(gameObject, list, cmd.level);
		this.ResetPositionToEnd(this.m_OnhookParent);
	}

	/// <summary>
	/// Stops the countdown and raises OnInterruptAutoMatch with false, the counterpart of the true
	/// raised when onhook starts.
	/// </summary>
	private void _OnOnhookEnd()
	{
		UtilGlobalTimer._RemoveTimer(new UtilTimer.OnTimerCallback(this.ResetTimeAndSlider));
		UtilGlobalEvent._TriggerEvent((int)GlobalEvent.OnInterruptAutoMatch, new object[]
		{
			false
		});
	}

	/// <summary>
	/// Final onhook result: the server's next_level replaces the local one before the rebuild.
	/// </summary>
	public void OnDragonTowerAutofinishResultClient(DragonTowerAutofinishResultClientCmd cmd)
	{
		this._OnOnhookEnd();
		this.m_cur_level = (ushort)cmd.next_level;
		if (null == base.gameObject)
		{
			return;
		}
		this.ResetTowerPanelData();
	}

	/// <summary>
	/// Each slot's IntValue indexes thisids, and slots past the end are hidden. Example: with 2
	/// ids, slots 0 and 1 show items and slots 2 and up are hidden.
	/// </summary>
	private void SetResultData(GameObject obj, List<uint> thisids, uint level)
	{
		if (null == obj)
		{
			return;
		}
		obj.SetActive(true);
		NGUIX_UIUserData[] componentsInChildren = obj.GetComponentsInChildren<NGUIX_UIUserData>(true);
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			if (componentsInChildren[i].IntValue >= thisids.Count)
			{
				componentsInChildren[i].gameObject.SetActive(false);
			}
			else
			{
				UIItemGrid component = componentsInChildren[i].gameObject.GetComponent<UIItemGrid>();
				ClientItemData tempItem = TSingleton<ItemManager>.Me.GetTempItem(thisids[componentsInChildren[i].IntValue]);
				if (null != component && tempItem != null)
				{
					component.SetGridItem(tempItem);
				}
			}
		}
		UIControlUtil.SetLabelText(obj, "Floor", level.ToString());
	}

	/// <summary>
	/// cmd.data[i] belongs to floor i+1. Missing floors are created with their config row only, and
	/// their insInfo stays null until _ResetInstanceData.
	/// </summary>
	public void OnRetDragonTowerHalloffameClient(RetDragonTowerHalloffameClientCmd cmd)
	{
		for (int i = 0; i < (int)cmd.num; i++)
		{
			ushort num = (ushort)(i + 1);
			MagicDragonTowerPanel.TowerInfo towerInfo = null;
			if (this.m_TowerIns.TryGetValue(num, out towerInfo))
			{
				this.m_TowerIns[num].serverInfo = cmd.data[i];
			}
			else
			{
				this.m_TowerIns[num] = new MagicDragonTowerPanel.TowerInfo();
				this.m_TowerIns[num].serverInfo = cmd.data[i];
				DragonTower tower = null;
				RCD.m_DragonTower.TryGetValue(num, out tower);
				this.m_TowerIns[num].tower = tower;
			}
		}
		this.ShowPanel();
	}

	/// <summary>
	/// Repositions the table, then sets the vertical scrollbar to 1, its bottom end.
	/// </summary>
	public void ResetPositionToEnd(GameObject tableObj)
	{
		if (null == tableObj)
		{
			return;
		}
		UITable component = tableObj.GetComponent<UITable>();
		if (component)
		{
			component.Reposition();
			UIScrollView componentInParent = tableObj.GetComponentInParent<UIScrollView>();
			if (null != componentInParent && null != componentInParent.verticalScrollBar)
			{
				componentInParent.verticalScrollBar.value = 1f;
			}
		}
	}

	/// <summary>
	/// Frees the previous onhook result items. The per-floor config comes from the current floor;
	/// if that floor has no entry, the earlier m_CurOnhookIns is kept. Total time is remaining SSS
	/// floors times per-floor time, so 3 floors at 600 seconds gives 1800.
	/// </summary>
	private void _ResetOnhookingData()
	{
		this._RemoveTempOnhookItem();
		MagicDragonTowerPanel.TowerInfo towerInfo = null;
		this.m_TowerIns.TryGetValue(this.m_cur_level, out towerInfo);
		if (towerInfo != null)
		{
			this.m_CurOnhookIns = RCD.InstanceEntry(towerInfo.tower.InstanceId);
		}
		string @string = Localization.Get("Onhook_AllTimeNeed");
		uint leftOnhookFloor = this.LeftOnhookFloor;
		this.m_NeedTimeLabel.text = @string + this.TimeSecondToChinese(leftOnhookFloor * this.m_CurOnhookIns.OnHookNeedTime);
		UIControlUtil.SetLabelText(this.m_OnhookTowerPanelObj, "LastNum", "X" + leftOnhookFloor.ToString());
		this.ResetCardData();
	}

	/// <summary>
	/// Restarts the per-floor countdown at the current realtime. The label first shows the total
	/// for all remaining floors, and the next ResetTimeAndSlider tick replaces it with the
	/// single-floor remainder.
	/// </summary>
	private void ResetOnhookTimeAndTimes()
	{
		uint leftOnhookFloor = this.LeftOnhookFloor;
		UIControlUtil.SetLabelText(this.m_OnhookTowerPanelObj, "LastNum", "X" + leftOnhookFloor.ToString());
		this.m_OnhookLastTime = (float)this.m_CurOnhookIns.OnHookNeedTime;
		string text = this.TimeSecondToChinese(leftOnhookFloor * this.m_CurOnhookIns.OnHookNeedTime);
		this.m_LastTimeLabel.text = text;
		this.m_StartOnhookTime = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// Remaining time is one floor's duration minus the elapsed time, and the slider shows the
	/// elapsed fraction. Example: 600 seconds needed and 150 elapsed gives 450 on the label and
	/// 0.25 on the slider.
	/// </summary>
	private void ResetTimeAndSlider()
	{
		if (this.m_CurOnhookIns == null)
		{
			return;
		}
		float num = Time.realtimeSinceStartup - this.m_StartOnhookTime;
		this.m_LastTimeLabel.text = this.TimeSecondToChinese((uint)(this.m_OnhookLastTime - num));
		UIControlUtil.SetProgressBarPercentAndSprite(this.m_SliderObj, string.Empty, num / (float)this.m_CurOnhookIns.OnHookNeedTime);
	}

	/// <summary>
	/// Icons outside the table give an empty sprite name instead of throwing.
	/// </summary>
	private string GetRoleIcon(byte icon)
	{
		if ((int)icon >= this.RoleIcon.Length)
		{
			return string.Empty;
		}
		return this.RoleIcon[(int)icon];
	}

	/// <summary>
	/// Fills the info pane with the hall-of-fame holder and floor name, using a localization key
	/// built from the tower id. It then rebuilds the reward preview, which requires info.tower to
	/// be set.
	/// </summary>
	private void _SetFloorData(MagicDragonTowerPanel.TowerInfo info)
	{
		this.m_CurShowTowerInfo = info;
		UIControlUtil.SetLabelText(this.m_FloorInfoObj, "TopName", info.serverInfo.name_str);
		UIControlUtil.SetLabelText(this.m_FloorInfoObj, "TopScore", info.serverInfo.value.ToString());
		UIControlUtil.SetLabelText(this.m_FloorInfoObj, "CurFloor", info.tower.id.ToString());
		UISprite uISprite = CoreUtility.findGameObjectComponent<UISprite>(this.m_FloorInfoObj, "Char_Icon");
		if (null != uISprite)
		{
			uISprite.spriteName = this.GetRoleIcon(info.serverInfo.icon);
		}
		UIControlUtil.SetLabelText(this.m_FloorInfoObj, "Char_Icon.Char_Level", string.Empty);
		string @string = Localization.Get("DragonTwoer_" + info.tower.id);
		@string = string.Format(Localization.Get("DragonTower_Floor"), @string);
		UIControlUtil.SetLabelText(this.m_FloorInfoObj, "MyCurfloor", @string);
		CoreUtility.findGameObject(this.m_FloorInfoObj, "FirstPassAward");
		DragonTower dragonTower = null;
		if (!RCD.m_DragonTower.TryGetValue(info.tower.id, out dragonTower))
		{
			return;
		}
		List<AwardItem> firstItem = dragonTower.FirstItem;
		List<AwardItem> autoItem = dragonTower.AutoItem;
		// Previous preview items are freed before new ones are created, so only one floor's
		// preview exists at a time.
		this._RemoveTempInsItem();
		int num = 4;
		int num2 = 0;
		int i = 0;
		int count = firstItem.Count;
		while (i < count)
		{
			if (firstItem[i].item_id != 0u)
			{
				ClientItemData clientItemData = TSingleton<ItemManager>.Me.AddTempItemByBaseId1(firstItem[i].item_id);
				if (clientItemData != null)
				{
					clientItemData.ServerData.item_base.num = firstItem[i].item_num;
					this.m_TempAutoItemIds.Add(clientItemData.ItemThisID);
				}
			}
			i++;
		}
		num2 = firstItem.Count;
		int j = 0;
		int count2 = autoItem.Count;
		while (j < count2)
		{
			if (autoItem[j].item_id != 0u)
			{
				ClientItemData clientItemData2 = TSingleton<ItemManager>.Me.AddTempItemByBaseId1(autoItem[j].item_id);
				if (clientItemData2 != null)
				{
					clientItemData2.ServerData.item_base.num = autoItem[j].item_num;
					this.m_TempAutoItemIds.Add(clientItemData2.ItemThisID);
				}
			}
			j++;
		}
		// Four slots are read, so CanGetAward needs at least four NGUIX_UIUserData children. Slot
		// IntValue indexes m_TempAutoItemIds, and the first-pass flag shows for indexes below the
		// first-pass count. Example: 2 first-pass and 3 auto items show 4 slots, with slots 0 and
		// 1 flagged.
		int num3 = Math.Min(num, this.m_TempAutoItemIds.Count);
		GameObject gameObject2 = CoreUtility.findGameObject(this.m_FloorInfoObj, "CanGetAward");
		NGUIX_UIUserData[] componentsInChildren = gameObject2.GetComponentsInChildren<NGUIX_UIUserData>(true);
		for (int k = 0; k < num; k++)
		{
			if (componentsInChildren[k].IntValue >= num3)
			{
				componentsInChildren[k].gameObject.SetActive(false);
			}
			else
			{
				GameObject gameObject3 = CoreUtility.findGameObject(componentsInChildren[k].gameObject, "SpriteFirstPassFlag");
				if (null != gameObject3)
				{
					gameObject3.SetActive(componentsInChildren[k].IntValue < num2);
				}
				UIItemGrid component = componentsInChildren[k].gameObject.GetComponent<UIItemGrid>();
				ClientItemData tempItem = TSingleton<ItemManager>.Me.GetTempItem(this.m_TempAutoItemIds[componentsInChildren[k].IntValue]);
				if (null != component && tempItem != null)
				{
					component.SetGridItem(tempItem);
					component.ClickCallBack = new UIItemGrid.OnClickCallBack(this.ShowItemTips);
				}
			}
		}
	}

	private void ShowItemTips(ClientItemData data)
	{
		if (ToolTipPanel.Me != null)
		{
			ToolTipPanel.Me.ShowItemTipsPanel(data, NeedTipsSourceType.NeedTipsSourceType_WatchPlayer, ItemToolTipsLayout.Middle);
		}
	}

	private void _RemoveTempInsItem()
	{
		for (int i = 0; i < this.m_TempAutoItemIds.Count; i++)
		{
			TSingleton<ItemManager>.Me.RemoveTempItem(this.m_TempAutoItemIds[i]);
		}
		this.m_TempAutoItemIds.Clear();
	}

	private void _RemoveTempOnhookItem()
	{
		for (int i = 0; i < this.m_TempOnhookItemsIds.Count; i++)
		{
			TSingleton<ItemManager>.Me.RemoveTempItem(this.m_TempOnhookItemsIds[i]);
		}
		this.m_TempOnhookItemsIds.Clear();
	}

	/// <summary>
	/// With level 0 the highlighted floor is finished+1; otherwise it is the current level; either
	/// is clamped to the top floor. Example: finished 7 and top 20 gives 8, while finished 20 gives
	/// 21, clamped to 20.
	/// </summary>
	private void _ResetTowerData()
	{
		bool showReset = this.ShowReset;
		this.m_OnhookTowerBtnObj.SetActive(this.ShowHookButton);
		if (this.CurPlayerFloor == 0)
		{
			this.m_MyCurFloor = (ushort)(this.m_finished_level + 1);
		}
		else
		{
			this.m_MyCurFloor = (uint)this.CurPlayerFloor;
		}
		if (this.m_MyCurFloor > (uint)this.TopTowerFloor)
		{
			this.m_MyCurFloor = (uint)this.TopTowerFloor;
		}
		// Rows are destroyed and rebuilt from the top floor down, so the highest floor is added
		// first. Floor numbers missing from m_TowerIns get no row.
		CoreUtility.DestroyAllChildrenImmediate(this.m_TowerParentObj);
		GameObject gameObject = null;
		for (int i = (int)this.TopTowerFloor; i > 0; i--)
		{
			MagicDragonTowerPanel.TowerInfo towerInfo = null;
			if (this.m_TowerIns.TryGetValue((ushort)i, out towerInfo))
			{
				GameObject gameObject2 = NGUITools.AddChild(this.m_TowerParentObj, this.m_TowerGridObj);
				if (null != gameObject2)
				{
					gameObject2.SetActive(true);
					this._SetInsData(gameObject2, towerInfo);
					NGUIX_UIUserData component = gameObject2.GetComponent<NGUIX_UIUserData>();
					if (null != component)
					{
						component.IntValue = (int)towerInfo.tower.id;
					}
				}
				GameObject gameObject3 = CoreUtility.findGameObject(gameObject2, "MyFloorMask");
				if (towerInfo.tower.id == this.m_MyCurFloor)
				{
					gameObject = gameObject2;
					this._SetFloorData(towerInfo);
					gameObject3.SetActive(true);
				}
				else
				{
					gameObject3.SetActive(false);
				}
			}
		}
		UIControlUtil.RepositionTable(this.m_TowerParentObj);
		UIControlUtil.RepositionUIScrollView(this.m_TowerPanelObj);
		// Centering happens after the table and scroll view are repositioned, so the target row's
		// position is current.
		if (null != gameObject)
		{
			this.m_ChildOnCenter.Recenter();
			this.m_ChildOnCenter.CenterOnWithOutSpring(gameObject.transform);
		}
		string @string = Localization.Get("DragonTower_Challenge");
		@string = string.Format(@string, this.m_MyCurFloor.ToString());
		UIControlUtil.SetLabelText(base.gameObject, "ChangllengeTower", @string);
	}

	/// <summary>
	/// Star i is lit when the floor has a score and its numeric value is at most i. A score valued
	/// 1 lights stars 1 to 3, while a score valued 3 lights only star 3. The state icon marks
	/// floors that are scored or current.
	/// </summary>
	private void _SetInsData(GameObject obj, MagicDragonTowerPanel.TowerInfo info)
	{
		if (null == obj || info == null)
		{
			return;
		}
		UIControlUtil.SetLabelText(obj, "Floor", info.tower.id.ToString());
		UIControlUtil.SetLabelText(obj, "TopName", info.serverInfo.name_str);
		for (int i = 1; i < 4; i++)
		{
			UISprite uISprite = CoreUtility.findGameObjectComponent<UISprite>(obj, "star_" + i.ToString());
			bool flag = info.insInfo != null && info.insInfo.score != Score.InstanceScore_None && (int)info.insInfo.score <= i;
			if (null != uISprite)
			{
				uISprite.spriteName = ((!flag) ? "star_m_02" : "star_m_01");
			}
		}
		UISprite uISprite2 = CoreUtility.findGameObjectComponent<UISprite>(obj, "StateSprite");
		if (null != uISprite2)
		{
			bool flag2 = info.insInfo != null && Score.InstanceScore_None != info.insInfo.score;
			if (!flag2 && (int)this.m_cur_level == (int)info.tower.id)
			{
				flag2 = true;
			}
			uISprite2.spriteName = ((!flag2) ? "map_icon_14" : "map_icon_13");
		}
	}

	/// <summary>
	/// Walks floors 1, 2, 3 and so on, and stops at the first floor missing either its config row
	/// or the player's InstanceInfo. Floors past that gap keep their earlier insInfo. Existing
	/// entries only get insInfo updated; their tower is left as it was.
	/// </summary>
	private void _ResetInstanceData()
	{
		Dictionary<ushort, DragonTower> dictionary = RCD.m_DragonTower;
		Dictionary<ushort, InstanceInfo> instanceAreaItem = TSingleton<InstanceAreaInfo>.Me.InstanceAreaItem;
		ushort num = 1;
		while (true)
		{
			DragonTower dragonTower = null;
			dictionary.TryGetValue(num, out dragonTower);
			if (dragonTower == null)
			{
				break;
			}
			InstanceInfo instanceInfo = null;
			instanceAreaItem.TryGetValue(dragonTower.InstanceId, out instanceInfo);
			if (instanceInfo == null)
			{
				break;
			}
			MagicDragonTowerPanel.TowerInfo towerInfo = null;
			if (this.m_TowerIns.TryGetValue(num, out towerInfo))
			{
				towerInfo.insInfo = instanceInfo;
			}
			else
			{
				this.m_TowerIns[num] = new MagicDragonTowerPanel.TowerInfo();
				this.m_TowerIns[num].insInfo = instanceInfo;
				this.m_TowerIns[num].tower = dragonTower;
			}
			num += 1;
		}
	}

	/// <summary>
	/// The panel is shown before the flag is set, and the climb animation plays only on a win.
	/// </summary>
	public void OnTowerRushBack(bool isWin)
	{
		this.ShowPanel();
		this.m_RushBack = true;
		if (isWin)
		{
			this.OnPlayTowerFrameAnimation();
		}
	}

	/// <summary>
	/// No animation when the previous level was the top floor. Only active rows are searched, for
	/// the one whose IntValue matches the current level, and its Background TweenPosition is
	/// played.
	/// </summary>
	private void OnPlayTowerFrameAnimation()
	{
		if ((int)this.m_LastLevel == (int)this.TopTowerFloor)
		{
			return;
		}
		if (null == base.gameObject)
		{
			return;
		}
		GameObject gameObject = null;
		NGUIX_UIUserData[] componentsInChildren = this.m_TowerParentObj.GetComponentsInChildren<NGUIX_UIUserData>();
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			NGUIX_UIUserData nGUIX_UIUserData = componentsInChildren[i];
			if (nGUIX_UIUserData.IntValue == (int)this.m_cur_level)
			{
				gameObject = nGUIX_UIUserData.gameObject;
				break;
			}
		}
		TweenPosition tweenPosition = CoreUtility.findGameObjectComponent<TweenPosition>(gameObject, "Background");
		if (null != tweenPosition)
		{
			tweenPosition.PlayForward();
		}
	}

	/// <summary>
	/// Opens the player info of the hall-of-fame holder for the floor shown in the info pane.
	/// </summary>
	private void CheckPlayerInfo()
	{
		if (this.m_CurShowTowerInfo != null && this.m_CurShowTowerInfo.serverInfo != null)
		{
			PlayerInfoPanel.Me.CheckPlayerInfo(this.m_CurShowTowerInfo.serverInfo.id, CheckInfoFrom.CkeckInfo_FromNormal, null);
		}
	}

	/// <summary>
	/// Start of onhook: auto-matching is interrupted, totals are computed, old result rows are
	/// cleared, and the countdown restarts. The timer is removed before it is added so the callback
	/// is not registered twice.
	/// </summary>
	public void OnRetDragonTowerAutofinish()
	{
		UtilGlobalEvent._TriggerEvent((int)GlobalEvent.OnInterruptAutoMatch, new object[]
		{
			true
		});
		this.m_OnhookTowerPanelObj.SetActive(true);
		this._ResetOnhookingData();
		this.m_OnhookTowerPanelObj.GetComponent<UIPanel>();
		CoreUtility.DestroyAllChildrenImmediate(this.m_OnhookParent);
		this.ResetOnhookTimeAndTimes();
		UtilGlobalTimer._RemoveTimer(new UtilTimer.OnTimerCallback(this.ResetTimeAndSlider));
		UtilGlobalTimer._AddTimer(0.2f, new UtilTimer.OnTimerCallback(this.ResetTimeAndSlider), false);
	}

	/// <summary>
	/// Unlike OnOnhookDoneButtonClick, this leaves the subpanel open and does not redraw the list.
	/// </summary>
	public void StopOnhook()
	{
		UtilGlobalTimer._RemoveTimer(new UtilTimer.OnTimerCallback(this.ResetTimeAndSlider));
		DragonTowerAutofinishResultClientCmd cmd = default(DragonTowerAutofinishResultClientCmd);
		Network.Message.SendCommand(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.DRAGON_TOWER_AUTOFINISH_STOP_CLIENT_CS, cmd);
	}

	/// <summary>
	/// The onhook card is item 1000 in the common package. With none left, the player gets a
	/// message and the quick-get panel; otherwise the use request is sent.
	/// </summary>
	public void OnCardUseClick()
	{
		uint itemCount = TSingleton<ItemManager>.Me.GetItemCount(1000u, PackageSubType.PackageSubType_Common);
		if (itemCount <= 0u)
		{
			TSingleton<ChatManager>.Me.AddSystemChannelMessage("[C9AC80]" + Localization.Get("Onhook_CardNumNotEnough"));
			ItemFastGotPanel.Me.Show(ItemFastGotType.OnHookCard, 1000u);
		}
		else
		{
			UseHookonCardInstanceClientCmd cmd = default(UseHookonCardInstanceClientCmd);
			cmd.type = 9u;
			Network.Message.SendCommand(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.USE_HOOKON_CARD_INSTANCE_CLIENTCMD_C, cmd);
		}
	}

	public void OnRetUseHookonCardInstance()
	{
		this.ResetCardData();
	}

	/// <summary>
	/// Splits seconds into hours, minutes and seconds for the localized format. Example: 3725 gives
	/// 1, 2 and 5.
	/// </summary>
	private string TimeSecondToChinese(uint time)
	{
		uint hours = time / 3600u;
		time -= hours * 3600u;
		uint minutes = time / 60u;
		uint seconds = time - minutes * 60u;
		string text = Localization.Get("Onhook_TimeFormat");
		text = string.Format(text, hours, minutes, seconds);
		return text;
	}

	/// <summary>
	/// Shows the icon and current count of the onhook card item 1000.
	/// </summary>
	private void ResetCardData()
	{
		UISprite uISprite = CoreUtility.findGameObjectComponent<UISprite>(this.m_CardGridObj, "Icon");
		if (null != uISprite)
		{
			IconSource iconSource = RCD.IconSouce(1000u);
			if (iconSource != null)
			{
				uISprite.spriteName = iconSource.Image;
			}
		}
		uint itemCount = TSingleton<ItemManager>.Me.GetItemCount(1000u, PackageSubType.PackageSubType_Common);
		UILabel uILabel = CoreUtility.findGameObjectComponent<UILabel>(this.m_CardGridObj, "Count");
		if (null != uILabel)
		{
			uILabel.text = itemCount.ToString();
		}
	}
}
