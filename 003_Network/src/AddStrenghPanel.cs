/*
 * Drives a strength-restore panel with two consumable item slots and a paid full-restore option.
 * Showing it is a round trip: WantToShowPanel asks the server for the daily count, and
 * OnRetLeftBuyStrengthCountClient stores that count, then either shows the panel or refreshes its
 * label. OnEnable inserts two temporary items into ItemManager so the slot grids have something to
 * display, and OnDisable removes them; the two temp id fields hold 0 while the panel is disabled.
 * Item manager events registered in the constructor keep the shown counts in step with the real
 * backpack while the panel is visible.
 */
using UnityEngine;

/// <summary>
/// 体力助手界面。
/// </summary>
public class AddStrenghPanel : PanelBase
{
	/// <summary>
	/// 保存这个界面，以供外界主动调用。
	/// </summary>
	public static AddStrenghPanel Me;

	/// <summary>
	/// 今天使用全体力附加体力的次数。
	/// </summary>
	protected uint m_UsedFullStrengthNum = 0;

	/// <summary>
	/// 全体力附加体力的次数。
	/// </summary>
	protected ushort TotleFullStrenthNum
	{
		get
		{
			// The limit comes from the VIP table row for VipPanel.Me's level, so VipPanel.Me must
			// exist when this is read; a missing row yields 0.
			VIP cfg = RCD.Vip(VipPanel.Me.m_VipLevel);
			
			if (null != cfg)
			{
				return cfg.BuyStrengthTimes;
			}

			return 0;
		}
	}
	
	/// <summary>
	/// 使用全体力附加体力需要的储值额。
	/// </summary>
	protected uint BuyStrenthNeed
	{
		get
		{
			// A missing config row yields 0, and with a price of 0 the money check in
			// RecorveFullStrengthButtonClick passes for any balance.
			Some cfg = RCD.Some();
			
			if (null != cfg)
			{
				return cfg.BuyStrengthStone;
			}
			
			return 0;
		}
	}

	/// <summary>
	/// 肉干的Item BaseId。
	/// </summary>
	protected uint MeatItemBaseId = 1205;

	/// <summary>
	/// 肉干的假Item Id。（假的Item，是因为此界面刷新时重新生成的）。
	/// </summary>
	protected uint m_MeatItemThidId = 0;

	/// <summary>
	/// 牛板筋的Item BaseId。
	/// </summary>
	protected uint StreakItemBaseId = 1206;

	/// <summary>
	/// 牛板筋的假Item Id。（假的Item，是因为此界面刷新时重新生成的）。
	/// </summary>
	protected uint m_StreakItemThisId = 0;
	
	/// <summary>
	/// 记下刚刚从背包移除的Item的BaseId。（为了刷新该界面背包物品的数量）。
	/// </summary>
	private uint removeBaseId = 0;

	/// <summary>
	/// 构造函数。用于保存这个界面。
	/// </summary>
	public AddStrenghPanel()
	{
		// Handlers are registered once per construction; each one checks visible first, so events
		// arriving while the panel is hidden are ignored.
		Me = this;
		
		TSingletonX<UtilGlobalEvent>.Me.RegisterEvent((int)GlobalEvent.ItemManager_UpdateItem, this.OnItemManager_UpdateItem);
		
		TSingletonX<UtilGlobalEvent>.Me.RegisterEvent((int)GlobalEvent.ItemManager_RemovedItem, this.OnItemManager_RemovedItem);
		
		// Removing is handled separately from Removed so the base id can still be read from the
		// item before it is gone.
		TSingletonX<UtilGlobalEvent>.Me.RegisterEvent((int)GlobalEvent.ItemManager_RemovingItem, this.OnItemManager_RemovingItem);

	}

	/// <summary>
	/// 用于为UIItemGridAgent挂上其需要的脚本。
	/// </summary>
	protected override void OnPanelAttach()
	{
		// 初始化面板功能。
		this.IsNeedAdjustPanelDepth = false;
		this.IsNeedShowPlayerCurrency = false;
		this.IsNeedShowPanelEffect = true;

		base.OnPanelAttach();

		// Passing true also collects agents on inactive children, so every agent in the hierarchy
		// gets a UIItemGrid that copies its settings from the agent.
		UIItemGridAgent[] arrUnit = gameObject.GetComponentsInChildren<UIItemGridAgent>(true);
		foreach (UIItemGridAgent mono in arrUnit)
		{
			UIItemGrid exchangeGrid = CoreUtility.AttachUniqueComponent<UIItemGrid>(mono.gameObject);
			if (exchangeGrid)
			{
				exchangeGrid.CopyFromAgent();
			}
		}
	}

	/// <summary>
	/// 要求显示界面。
	/// </summary>
	public void WantToShowPanel()
	{
		// Does not show the panel itself; the panel appears when the server's reply reaches
		// OnRetLeftBuyStrengthCountClient.
		GetLeftBuyStrengthCountClientCmd cmd = default(GetLeftBuyStrengthCountClientCmd);
		
		Network.Message.SendCommand(ClientCmdFirstNumber.ITEM_CLIENTCMD, (int)item_command.GET_LEFT_STONE_BUY_STRENGTH_COUNT_CLIENTCMD_C, cmd);

	}

	/// <summary>
	/// 显示此界面时（保存背包中的东西，并添加一批假的东西）。
	/// </summary>
	public override void OnEnable()
	{
		// The currency bar is shown only when at least one other panel is already on the visible
		// stack.
		IsNeedShowPlayerCurrency = PanelBase.VisiblePanelStack.Count > 0;
		
		base.OnEnable();

		// Creates a new pair of temp items on every enable; DeleteTempItem in OnDisable is the
		// matching cleanup.
		this.ResetPanelData();
	}

	/// <summary>
	/// 隐藏此界面时（删掉保存背包中的东西，并移除假东西）。
	/// </summary>
	public override void OnDisable()
	{
		// Removes this enable cycle's two temp items before the base hide logic runs.
		this.DeleteTempItem();

		base.OnDisable();
	}

	/// <summary>
	/// 生产假的东西。
	/// </summary>
	private void ResetPanelData()
	{
		// 保险起见，记下真实物品数量。
		uint meatNum = TSingleton<ItemManager>.Me.GetItemCount(this.MeatItemBaseId, PackageSubType.PackageSubType_Common);
		
		
		// Both counts come only from the common sub-package.
		uint streakNum = TSingleton<ItemManager>.Me.GetItemCount(this.StreakItemBaseId, PackageSubType.PackageSubType_Common);

		// The temp items must exist before the grids below look them up by their ids.
		AddTempItem(meatNum, streakNum);

		// 用假物品替换真物品。
		ItemDataEntry itemCfg = RCD.ItemDataEntry(this.MeatItemBaseId);
		// Each slot is filled only when both its table row and its child object exist; otherwise
		// that slot keeps its previous content.
		if (null != itemCfg)
		{
			GameObject obj = CoreUtility.findGameObject(this.gameObject, "StrengthItem_0");

			if (null != obj)
			{
				UIControlUtil.SetLabelText(obj, "Name", itemCfg.Name);
				UIControlUtil.SetLabelText(obj, "Effect", itemCfg.Use);
				
				this._ResetMeatNum(obj, meatNum);
				
				UIItemGrid grid = obj.GetComponentInChildren<UIItemGrid>();
				if (null != grid)
				{
					// The grid shows the temp item rather than the real one, so it has an item to
					// display even when the backpack holds none; the Count label carries the real
					// number.
					grid.SetGridItem(TSingleton<ItemManager>.Me.GetTempItem(this.m_MeatItemThidId));
				}
			}
		}
		
		
		itemCfg = RCD.ItemDataEntry(this.StreakItemBaseId);
		if (null != itemCfg)
		{
			GameObject obj = CoreUtility.findGameObject(this.gameObject, "StrengthItem_1");
			
			if (null != obj)
			{
				UIControlUtil.SetLabelText(obj, "Name", itemCfg.Name);
				UIControlUtil.SetLabelText(obj, "Effect", itemCfg.Use);

				this._ResetStreakNum(obj, streakNum);

				UIItemGrid grid = obj.GetComponentInChildren<UIItemGrid>();
				if (null != grid)
				{
					grid.SetGridItem(TSingleton<ItemManager>.Me.GetTempItem(this.m_StreakItemThisId));
				}
			}
		}

		this._ResetCanBuyFullNum();
	}

	/// <summary>
	/// 在ItemManager里插入假物品。
	/// </summary>
	/// <param name="meatNum"></param>
	/// <param name="streakNum"></param>
	private void AddTempItem(uint meatNum, uint streakNum)
	{
		// The returned id is what GetTempItem and RemoveTempItem use later.
		this.m_MeatItemThidId = TSingleton<ItemManager>.Me.AddTempItemByBaseId(this.MeatItemBaseId);
		ClientItemData temItem = TSingleton<ItemManager>.Me.GetTempItem(this.m_MeatItemThidId);
		if (null != temItem)
		{
			// Clamped to at least 1: a real count of 0 gives a temp stack of 1, while 5 stays 5.
			// The Count label still shows the real 0.
			temItem.ServerData.item_base.num = System.Math.Max(meatNum, 1);
		}
		
		this.m_StreakItemThisId = TSingleton<ItemManager>.Me.AddTempItemByBaseId(this.StreakItemBaseId);
		temItem = TSingleton<ItemManager>.Me.GetTempItem(this.m_StreakItemThisId);
		if (null != temItem)
		{
			temItem.ServerData.item_base.num = System.Math.Max(streakNum, 1);
		}
	}
	
	/// <summary>
	/// 删除掉ItemManager里刚加的两件假物品。
	/// </summary>
	private void DeleteTempItem()
	{
		TSingleton<ItemManager>.Me.RemoveTempItem(this.m_MeatItemThidId);
		// Zeroed after removal so the field never keeps the id of a temp item that no longer
		// exists.
		this.m_MeatItemThidId = 0;
		
		
		TSingleton<ItemManager>.Me.RemoveTempItem(this.m_StreakItemThisId);
		this.m_StreakItemThisId = 0;
	}
	
	/// <summary>
	/// 点击使用肉干。
	/// </summary>
	private void UseMeatButtonClick()
	{
		// The real item is looked up, not the temp one, because the use command needs its
		// ItemThisID; if none is in the common package, a localized message is posted and nothing
		// is sent.
		ClientItemData item = TSingleton<ItemManager>.Me.GetItemByBaseId(this.MeatItemBaseId, PackageSubType.PackageSubType_Common);
		if (null == item)
		{
			TSingleton<ChatManager>.Me.AddSystemChannelMessage("[C9AC80]" + Localization.Get("Strength_HaveNo"));
			
			return;
		}
		
		UseItemClientCmd cmd = default(UseItemClientCmd);
		cmd.thisid = item.ItemThisID;
		// One item per click; the Count label is refreshed later by the item manager events, not
		// here.
		cmd.num = 1;
		
		Network.Message.SendCommand(ClientCmdFirstNumber.ITEM_CLIENTCMD, (int)item_command.USE_ITEM_CLIENTCMD_C, cmd);

		// 统计玩家吃肉干事件。
		DCAgentWrapper.consumeItem(item.ItemBaseID.ToString(), item.ClientData.Type.ToString(), 1, "strength not enougth");
	}

	/// <summary>
	/// 点击使用牛板筋。
	/// </summary>
	private void UseSteakButtonClick()
	{
		// Same flow as the meat button, applied to the other base id.
		ClientItemData item = TSingleton<ItemManager>.Me.GetItemByBaseId(this.StreakItemBaseId, PackageSubType.PackageSubType_Common);
		if (null == item)
		{
			TSingleton<ChatManager>.Me.AddSystemChannelMessage("[C9AC80]" + Localization.Get("Strength_HaveNo"));
			
			return;
		}

		UseItemClientCmd cmd = default(UseItemClientCmd);
		cmd.thisid = item.ItemThisID;
		cmd.num = 1;
		
		Network.Message.SendCommand(ClientCmdFirstNumber.ITEM_CLIENTCMD, (int)item_command.USE_ITEM_CLIENTCMD_C, cmd);

		// 统计玩家吃牛板筋事件。
		DCAgentWrapper.consumeItem(item.ItemBaseID.ToString(), item.ClientData.Type.ToString(), 1, "strength not enougth");
	}

	/// <summary>
	/// 点击全体力恢复按钮。
	/// </summary>
	private void RecorveFullStrengthButtonClick()
	{
		// The field is unsigned, so this check rejects exactly 0: with no count left, a message is
		// posted and no request is sent.
		if (this.m_UsedFullStrengthNum <= 0)
		{
			TSingleton<ChatManager>.Me.AddSystemChannelMessage("[C9AC80]" + Localization.Get("Strength_VipLevelNotEnougth"));
			
			return;
		}
		
		// Price is compared with real money: a price of 50 with 30 held posts a message and stops,
		// while equal amounts pass.
		if (this.BuyStrenthNeed > TSingleton<ItemManager>.Me.GetMoney(MoneyKind.MoneyKind_Real))
		{
			TSingleton<ChatManager>.Me.AddSystemChannelMessage("[C9AC80]" + Localization.Get("Guild_RealMoneyNotEnough"));
			
			return;
		}
		
		UseStoneBuyStrengthClientCmd cmd = default(UseStoneBuyStrengthClientCmd);
		// The request carries no fields.
		Network.Message.SendCommand(ClientCmdFirstNumber.ITEM_CLIENTCMD, (int)item_command.USE_STONE_BUY_STRENGTH_CLIENTCMD_C, cmd);
	}

	/// <summary>
	/// 物品更新时（更新真物品与假物品的数量）。
	/// </summary>
	/// <param name="arg"></param>
	private void OnItemManager_UpdateItem(object arg)
	{
		if (false == this.visible)
		{
			return;
		}

		// The event argument must be a boxed uint item id; any other type makes this cast throw.
		uint id = (uint)arg;
		ClientItemData item = TSingleton<ItemManager>.Me.GetItem(id);
		if (null != item)
		{
			if (this.MeatItemBaseId == item.ItemBaseID)
			{
				GameObject obj = CoreUtility.findGameObject(this.gameObject, "StrengthItem_0");
				// Recounts by base id from the common package instead of reading the updated
				// item's own number.
				this._ResetMeatNum(obj, TSingleton<ItemManager>.Me.GetItemCount(this.MeatItemBaseId, PackageSubType.PackageSubType_Common));
			}
			else if (this.StreakItemBaseId == item.ItemBaseID)
			{
				GameObject obj = CoreUtility.findGameObject(this.gameObject, "StrengthItem_1");
				this._ResetStreakNum(obj, TSingleton<ItemManager>.Me.GetItemCount(this.StreakItemBaseId, PackageSubType.PackageSubType_Common));
			}
		}
	}

	/// <summary>
	/// 物品被移除前记下下BaseId。
	/// </summary>
	/// <param name="arg"></param>
	private void OnItemManager_RemovingItem(object arg)
	{
		// Records the base id while the item still exists; OnItemManager_RemovedItem then reads
		// removeBaseId.
		if (false == this.visible)
		{
			return;
		}

		ClientItemData item = TSingleton<ItemManager>.Me.GetItem((uint)arg);
		if (null != item)
		{
			this.removeBaseId = item.ItemBaseID;
		}
	}

	/// <summary>
	/// 物品被移除后（更新真物品与假物品的数量）。
	/// </summary>
	/// <param name="arg"></param>
	private void OnItemManager_RemovedItem(object arg)
	{
		if (false == this.visible)
		{
			return;
		}

		// Acts only when a preceding Removing event recorded a matching base id; otherwise
		// removeBaseId is 0 and matches neither branch.
		if (this.MeatItemBaseId == this.removeBaseId)
		{
			GameObject obj = CoreUtility.findGameObject(this.gameObject, "StrengthItem_0");
			this._ResetMeatNum(obj, TSingleton<ItemManager>.Me.GetItemCount(this.MeatItemBaseId, PackageSubType.PackageSubType_Common));
		}
		else if (this.StreakItemBaseId == this.removeBaseId)
		{
			GameObject obj = CoreUtility.findGameObject(this.gameObject, "StrengthItem_1");
			this._ResetStreakNum(obj, TSingleton<ItemManager>.Me.GetItemCount(this.StreakItemBaseId, PackageSubType.PackageSubType_Common));
		}

		// Cleared so a later removal without its own Removing event is not treated as this one.
		this.removeBaseId = 0;
	}

	/// <summary>
	/// 根据数量更新肉干显示。
	/// </summary>
	/// <param name="obj"></param>
	/// <param name="num"></param>
	private void _ResetMeatNum(GameObject obj, uint num)
	{
		// A count of 0 is shown as 0 and selects the other button sprite; any positive count uses
		// the first.
		UIControlUtil.SetLabelText(obj, "Count", num.ToString());
	
	
		UISprite sprite = CoreUtility.findGameObjectComponent<UISprite>(obj, "Button");
		if (null != sprite)
		{
			sprite.spriteName = (num > 0) ? "button_01" : "button_03";
		}
	}

	/// <summary>
	/// 根据数量更新牛板筋显示。
	/// </summary>
	/// <param name="obj"></param>
	/// <param name="num"></param>
	private void _ResetStreakNum(GameObject obj, uint num)
	{
		UIControlUtil.SetLabelText(obj, "Count", num.ToString());
		
		UISprite sprite = CoreUtility.findGameObjectComponent<UISprite>(obj, "Button");
		if (null != sprite)
		{
			sprite.spriteName = (num > 0) ? "button_01" : "button_03";
		}
	}
	
	/// <summary>
	/// 更新每日全体力的显示次数与储值显示。
	/// </summary>
	private void _ResetCanBuyFullNum()
	{
		// The label reads as count/limit, e.g. 2 with a VIP limit of 5 shows 2/5.
		GameObject obj = CoreUtility.findGameObject(this.gameObject, "StrengthItem_2");
		
		if (null != obj)
		{
			CoreUtility.findGameObjectComponentX<UILabel>(obj, "PackageBagGrid.Count").text = this.m_UsedFullStrengthNum.ToString() + "/" + this.TotleFullStrenthNum.ToString();
		}

		// 显示使用全体力附加体力的储值数量。
		UIControlUtil.SetLabelText(this.gameObject, "NeedRealMoney", this.BuyStrenthNeed.ToString());
	}

	/// <summary>
	/// 收到服务器消息，查询今日使用全体力附加体力剩余次数。
	/// </summary>
	/// <param name="cmd"></param>
	public void OnRetLeftBuyStrengthCountClient(RetLeftBuyStrengthCountClientCmd cmd)
	{
		// Stored first so both branches display the new value; when hidden, the panel is shown
		// instead of just refreshed.
		this.m_UsedFullStrengthNum = cmd.count;
		
		if (false == this.visible)
		{
			this.ShowPanel();
		}
		else
		{
			this._ResetCanBuyFullNum();
		}
	}
}
