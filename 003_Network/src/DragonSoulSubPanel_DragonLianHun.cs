/*
 * Drives the dragon-stone side of the dragon soul panel: a grid of owned stones, buttons that ask
 * the server to produce stones of a given grade, and a VIP repeat-forge loop. Item-manager events
 * registered in Awake rebuild the stone grid while the panel is visible. Drag-drop events
 * registered in OnEnable tell ParentPanel when to show its equip frame for a stone dragged out of
 * this grid. Button state comes from the flag set in DragonSoulManager.StoneProceduType, which
 * RefreshProductButton and the OnCost handlers read. SendProductCmd checks package space and
 * money, sends the request, and dims the used button locally; OnDisable stops the forge timer and
 * cancels any stone drag still in progress.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DragonSoulSubPanel_DragonLianHun : SubPanelBase
{
	/// <summary>
	/// Owning panel, which receives equip-frame toggles and supplies CurrSoulId for the stone
	/// tooltip; it is dereferenced without a null check, so it must be assigned before any stone
	/// drag or grid click arrives.
	/// </summary>
	public DragonSoulListSubPanel_CurrDragonSoul ParentPanel;

	/// <summary>
	/// Container whose children are the stone slots; it is found in Awake and filled in child order
	/// by RefreshDragonStonePackage.
	/// </summary>
	private GameObject DragonStonePackage;

	/// <summary>
	/// Only activates the object for a non-null soul; the grid and the buttons are refreshed by
	/// OnEnable, not here.
	/// </summary>
	public void ShowSubPanel(DragonSoulData soul)
	{
		if (soul == null)
		{
			return;
		}
		base.gameObject.SetActive(true);
	}

	/// <summary>
	/// Item-change listeners are registered here rather than in OnEnable, so they stay registered
	/// while the panel is hidden, and OnItemManagerChanged checks visibility itself. Cost labels
	/// are filled once, because they come from fixed table rows and not from player state.
	/// </summary>
	public override void Awake()
	{
		base.Awake();
		this.DragonStonePackage = CoreUtility.findGameObject(base.gameObject, "DragonStonePackage");
		UtilGlobalEvent._RegisterEvent(GlobalEvent.ItemManager_AddItem, new UtilEventHandler(this.OnItemManagerChanged));
		UtilGlobalEvent._RegisterEvent(GlobalEvent.ItemManager_MovedItem, new UtilEventHandler(this.OnItemManagerChanged));
		UtilGlobalEvent._RegisterEvent(GlobalEvent.ItemManager_RemovedItem, new UtilEventHandler(this.OnItemManagerChanged));
		UtilGlobalEvent._RegisterEvent(GlobalEvent.ItemManager_UpdateItem, new UtilEventHandler(this.OnItemManagerChanged));
		this.InitProductCost();
	}

	/// <summary>
	/// Public entry that only re-reads the production flags into the buttons; the stone grid is not
	/// touched.
	/// </summary>
	public void UpdateLianHunStatus()
	{
		this.RefreshProductButton();
	}

	/// <summary>
	/// Drag-drop listeners exist only while the panel is enabled, so ParentPanel's frame is toggled
	/// only while this panel is shown. Both refreshes run because items and flags may have changed
	/// while the panel was hidden.
	/// </summary>
	public override void OnEnable()
	{
		base.OnEnable();
		UtilGlobalEvent._RegisterEvent(GlobalEvent.OnSetDragDropData, new UtilEventHandler(this.OnSetDragDropData));
		UtilGlobalEvent._RegisterEvent(GlobalEvent.OnClrDragDropData, new UtilEventHandler(this.OnClrDragDropData));
		this.RefreshDragonStonePackage();
		this.RefreshProductButton();
	}

	public override void OnDisable()
	{
		base.OnDisable();
		UtilGlobalEvent._UnregisterEvent(GlobalEvent.OnSetDragDropData, new UtilEventHandler(this.OnSetDragDropData));
		UtilGlobalEvent._UnregisterEvent(GlobalEvent.OnClrDragDropData, new UtilEventHandler(this.OnClrDragDropData));
		// Stops the VIP forge loop started by OnVipLianHunClick, so it does not keep sending
		// requests while the panel is hidden.
		UtilGlobalTimer._RemoveTimer(new UtilTimer.OnTimerCallback(this.OnTimerOneKeyForgeSoul));
		// Any dragon-stone drag still active when this panel hides is reset, whatever panel it
		// started from.
		DragDropData currentDragDropData = TSingleton<DragDropManager>.Me.CurrentDragDropData;
		if (currentDragDropData != null && currentDragDropData.DragDrapType == DragDropType.DragDrop_Type_DragonStone)
		{
			TSingleton<DragDropManager>.Me.ResetDragStatus();
		}
	}

	public void CloseSubPanel()
	{
		base.gameObject.SetActive(false);
	}

	/// <summary>
	/// Shows ParentPanel's equip frame only for dragon stones dragged out of this package grid;
	/// other drag types or sources are ignored.
	/// </summary>
	private void OnSetDragDropData(object arg)
	{
		DragDropData dragDropData = arg as DragDropData;
		if (dragDropData == null)
		{
			return;
		}
		if (dragDropData.DragDrapType != DragDropType.DragDrop_Type_DragonStone)
		{
			return;
		}
		if (dragDropData.SourcePanelType == SourcePanelType.SourcePanel_Type_DragonStonePackage)
		{
			this.ParentPanel.ShowCanEquipFrame(true);
		}
	}

	/// <summary>
	/// Hides the frame for any cleared dragon-stone drag, whatever its source panel.
	/// </summary>
	private void OnClrDragDropData(object arg)
	{
		DragDropData dragDropData = arg as DragDropData;
		if (dragDropData == null)
		{
			return;
		}
		if (dragDropData.DragDrapType != DragDropType.DragDrop_Type_DragonStone)
		{
			return;
		}
		this.ParentPanel.ShowCanEquipFrame(false);
	}

	/// <summary>
	/// Reads the one-key compose reply only to consume the message body; its fields are not used,
	/// and the grid is rebuilt from ItemManager instead.
	/// </summary>
	private void ParseRetOneKeyComposeDragonSoulStoneClientCmd(Network.Message msg)
	{
		if (null == base.gameObject)
		{
			return;
		}
		RetOneKeyComposeDragonSoulStoneClientCmd retOneKeyComposeDragonSoulStoneClientCmd = new RetOneKeyComposeDragonSoulStoneClientCmd();
		msg.ReadClass(retOneKeyComposeDragonSoulStoneClientCmd);
		this.RefreshDragonStonePackage();
	}

	/// <summary>
	/// Refreshes the buttons only while the panel is active in the hierarchy, and only for info
	/// type 0 or the stone-production type; other info kinds are ignored.
	/// </summary>
	private void OnDragonSoulInfoChanged(object arg)
	{
		if (null == base.gameObject)
		{
			return;
		}
		if (!base.gameObject.activeInHierarchy)
		{
			return;
		}
		EventArgument<DragonSoulInfoType, List<ushort>> eventArgument = arg as EventArgument<DragonSoulInfoType, List<ushort>>;
		if (eventArgument == null)
		{
			return;
		}
		if (eventArgument.arg1 == 0 || eventArgument.arg1 == DragonSoulInfoType.GetDragonSoulInfoType_DragonSoulStoneProcedutype)
		{
			this.RefreshProductButton();
		}
	}

	/// <summary>
	/// Binds one grid slot to stone_id, and the drag payload's ItemId is set first in every case,
	/// so a slot cleared after holding a stone no longer carries the old id. If ItemManager has no
	/// such item, or the item has no DragonSoulStone row for its base id and level, the slot is
	/// left as a placeholder with no quality frame and no level text.
	/// </summary>
	private void SetStoneGrid(GameObject goGrid, uint stone_id)
	{
		DragonStoneGridPackage dragonStoneGridPackage = CoreUtility.AttachUniqueComponent<DragonStoneGridPackage>(goGrid);
		dragonStoneGridPackage.DragDropData.ItemId = stone_id;
		UISprite sprite = goGrid.GetComponent<UISprite>();
		ClientItemData item = TSingleton<ItemManager>.Me.GetItem(stone_id);
		if (item == null)
		{
			sprite.spriteName = "skill_base_00";
			sprite.MakePixelPerfect();
			CoreUtility.findGameObject(goGrid, "Quility").SetActive(false);
			CoreUtility.findGameObjectComponent<UILabel>(goGrid, "Property").text = string.Empty;
			return;
		}
		DragonSoulStone dragonSoulStone = RCD.DragonSoulStone((int)item.ItemBaseID, (int)item.ServerData.Level);
		if (dragonSoulStone == null)
		{
			sprite.spriteName = "skill_base_00";
			sprite.MakePixelPerfect();
			CoreUtility.findGameObject(goGrid, "Quility").SetActive(false);
			CoreUtility.findGameObjectComponent<UILabel>(goGrid, "Property").text = string.Empty;
			return;
		}
		sprite.spriteName = dragonSoulStone.Icon;
		sprite.MakePixelPerfect();
		CoreUtility.findGameObject(goGrid, "Quility").SetActive(true);
		// The quality number is appended to a fixed prefix, so quality 3 gives "skill_base_03";
		// this only forms that pattern for single-digit qualities.
		CoreUtility.findGameObjectComponent<UISprite>(goGrid, "Quility").spriteName = "skill_base_0" + dragonSoulStone.quality.ToString();
		CoreUtility.findGameObjectComponent<UILabel>(goGrid, "Property").text = "Lv " + dragonSoulStone.level.ToString();
	}

	/// <summary>
	/// Orders stones ascending by the x of their item position.
	/// </summary>
	private static int DragonStoneCompare(ClientItemData item1, ClientItemData item2)
	{
		return item1.ServerData.item_base.pos.x.CompareTo(item2.ServerData.item_base.pos.x);
	}

	/// <summary>
	/// Collects every item whose package subtype is the dragon-soul stone type, then sorts the list
	/// with DragonStoneCompare. List.Sort is not stable, so stones with equal x may swap slots
	/// between refreshes.
	/// </summary>
	private List<ClientItemData> GetSortedDragonStone()
	{
		List<ClientItemData> temp = new List<ClientItemData>();
		TSingleton<ItemManager>.Me.ForeachItem(delegate(ClientItemData item)
		{
			if (item.GetPackageSubType() == PackageSubType.PackageSubType_DragonSoulStone)
			{
				temp.Add(item);
			}
		});
		temp.Sort(new Comparison<ClientItemData>(DragonSoulSubPanel_DragonLianHun.DragonStoneCompare));
		return temp;
	}

	/// <summary>
	/// Fills slots in child order: slot i gets the i-th sorted stone, and slots beyond the stone
	/// count are cleared with id 0. Stones beyond the number of child slots are not shown. For
	/// example, 3 stones and 20 slots fill slots 0 to 2 and clear slots 3 to 19.
	/// </summary>
	private void RefreshDragonStonePackage()
	{
		if (null == base.gameObject)
		{
			return;
		}
		List<ClientItemData> sortedDragonStone = this.GetSortedDragonStone();
		int index = 0;
		foreach (Transform child in this.DragonStonePackage.transform)
		{
			if (index < sortedDragonStone.Count)
			{
				this.SetStoneGrid(child.gameObject, sortedDragonStone[index].ItemThisID);
			}
			else
			{
				this.SetStoneGrid(child.gameObject, 0u);
			}
			index++;
		}
	}

	/// <summary>
	/// Each cost label is looked up by path and set only if found, and each one reads CostMoney
	/// from a fixed DragonSoulStoneProcedu row. Purple has two labels, a money cost and a stone
	/// cost, and RefreshProductButton shows only one of them at a time.
	/// </summary>
	private void InitProductCost()
	{
		UILabel whiteCost = CoreUtility.findGameObjectComponentX<UILabel>(base.gameObject, "StoneProducet.MergeButtonWhite.Cost");
		if (whiteCost)
		{
			whiteCost.text = RCD.DragonSoulStoneProcedu(1).CostMoney.ToString();
		}
		UILabel greenCost = CoreUtility.findGameObjectComponentX<UILabel>(base.gameObject, "StoneProducet.MergeButtonGreen.Cost");
		if (greenCost)
		{
			greenCost.text = RCD.DragonSoulStoneProcedu(2).CostMoney.ToString();
		}
		UILabel blueCost = CoreUtility.findGameObjectComponentX<UILabel>(base.gameObject, "StoneProducet.MergeButtonBlue.Cost");
		if (blueCost)
		{
			blueCost.text = RCD.DragonSoulStoneProcedu(4).CostMoney.ToString();
		}
		UILabel purpleCost = CoreUtility.findGameObjectComponentX<UILabel>(base.gameObject, "StoneProducet.MergeButtonPurple.Cost");
		if (purpleCost)
		{
			purpleCost.text = RCD.DragonSoulStoneProcedu(8).CostMoney.ToString();
		}
		UILabel purpleStoneCost = CoreUtility.findGameObjectComponentX<UILabel>(base.gameObject, "StoneProducet.MergeButtonPurple.CostStone");
		if (purpleStoneCost)
		{
			purpleStoneCost.text = RCD.DragonSoulStoneProcedu(32).CostMoney.ToString();
		}
		UILabel orangeCost = CoreUtility.findGameObjectComponentX<UILabel>(base.gameObject, "StoneProducet.MergeButtonOrange.Cost");
		if (orangeCost)
		{
			orangeCost.text = RCD.DragonSoulStoneProcedu(16).CostMoney.ToString();
		}
	}

	/// <summary>
	/// Green, blue and orange icons spin at full alpha when their flag is set in StoneProceduType,
	/// and stop at half alpha when it is not. Purple swaps labels instead: with its flag set the
	/// money cost shows, otherwise the stone cost shows, which matches what OnCostPurple will send.
	/// </summary>
	private void RefreshProductButton()
	{
		if (null == base.gameObject)
		{
			return;
		}
		DragonSoulProceduStoneType stoneProceduType = TSingleton<DragonSoulManager>.Me.StoneProceduType;
		if ((stoneProceduType & DragonSoulProceduStoneType.DragonSoulProceduStoneType_Green) != 0)
		{
			TweenRotation greenIcon = CoreUtility.findGameObjectComponentX<TweenRotation>(base.gameObject, "StoneProducet.MergeButtonGreen.EventRect.Icon");
			greenIcon.enabled = true;
			greenIcon.GetComponent<UISprite>().alpha = 1f;
		}
		else
		{
			TweenRotation greenIcon = CoreUtility.findGameObjectComponentX<TweenRotation>(base.gameObject, "StoneProducet.MergeButtonGreen.EventRect.Icon");
			greenIcon.enabled = false;
			greenIcon.GetComponent<UISprite>().alpha = 0.5f;
		}
		if ((stoneProceduType & DragonSoulProceduStoneType.DragonSoulProceduStoneType_Blue) != 0)
		{
			TweenRotation blueIcon = CoreUtility.findGameObjectComponentX<TweenRotation>(base.gameObject, "StoneProducet.MergeButtonBlue.EventRect.Icon");
			blueIcon.enabled = true;
			blueIcon.GetComponent<UISprite>().alpha = 1f;
		}
		else
		{
			TweenRotation blueIcon = CoreUtility.findGameObjectComponentX<TweenRotation>(base.gameObject, "StoneProducet.MergeButtonBlue.EventRect.Icon");
			blueIcon.enabled = false;
			blueIcon.GetComponent<UISprite>().alpha = 0.5f;
		}
		if ((stoneProceduType & DragonSoulProceduStoneType.DragonSoulProceduStoneType_Orange) != 0)
		{
			TweenRotation orangeIcon = CoreUtility.findGameObjectComponentX<TweenRotation>(base.gameObject, "StoneProducet.MergeButtonOrange.EventRect.Icon");
			orangeIcon.enabled = true;
			orangeIcon.GetComponent<UISprite>().alpha = 1f;
		}
		else
		{
			TweenRotation orangeIcon = CoreUtility.findGameObjectComponentX<TweenRotation>(base.gameObject, "StoneProducet.MergeButtonOrange.EventRect.Icon");
			orangeIcon.enabled = false;
			orangeIcon.GetComponent<UISprite>().alpha = 0.5f;
		}
		if ((stoneProceduType & DragonSoulProceduStoneType.DragonSoulProceduStoneType_Purple) != 0)
		{
			CoreUtility.findGameObjectX(base.gameObject, "StoneProducet.MergeButtonPurple.Cost").SetActive(true);
			CoreUtility.findGameObjectX(base.gameObject, "StoneProducet.MergeButtonPurple.CostStone").SetActive(false);
		}
		else
		{
			CoreUtility.findGameObjectX(base.gameObject, "StoneProducet.MergeButtonPurple.CostStone").SetActive(true);
			CoreUtility.findGameObjectX(base.gameObject, "StoneProducet.MergeButtonPurple.Cost").SetActive(false);
		}
	}

	private void OnStoneGridClick(GameObject obj)
	{
		DragonStoneGridBase grid = obj.GetComponent<DragonStoneGridBase>();
		if (null == grid)
		{
			return;
		}
		uint itemId = grid.DragDropData.ItemId;
		if (itemId == 0u)
		{
			return;
		}
		ClientItemData item = TSingleton<ItemManager>.Me.GetItem(itemId);
		if (item == null)
		{
			return;
		}
		DragonStoneToolTipPanel.Me.ShowStone(item, DragonStoneToolTipPanel.OperatorType.WillEquip, this.ParentPanel.CurrSoulId);
	}

	/// <summary>
	/// Orange, blue and green requests are sent only while their flag is set; without the flag, the
	/// click does nothing.
	/// </summary>
	private void OnCostOrange()
	{
		if ((TSingleton<DragonSoulManager>.Me.StoneProceduType & DragonSoulProceduStoneType.DragonSoulProceduStoneType_Orange) == 0)
		{
			return;
		}
		this.SendProductCmd(DragonSoulProceduStoneType.DragonSoulProceduStoneType_Orange);
	}

	/// <summary>
	/// Purple never blocks: with its flag set it sends the purple request, and otherwise it sends
	/// the stone-priced variant.
	/// </summary>
	private void OnCostPurple()
	{
		if ((TSingleton<DragonSoulManager>.Me.StoneProceduType & DragonSoulProceduStoneType.DragonSoulProceduStoneType_Purple) != 0)
		{
			this.SendProductCmd(DragonSoulProceduStoneType.DragonSoulProceduStoneType_Purple);
		}
		else
		{
			this.SendProductCmd(DragonSoulProceduStoneType.DragonSoulProceduStoneType_Stone);
		}
	}

	private void OnCostBlue()
	{
		if ((TSingleton<DragonSoulManager>.Me.StoneProceduType & DragonSoulProceduStoneType.DragonSoulProceduStoneType_Blue) == 0)
		{
			return;
		}
		this.SendProductCmd(DragonSoulProceduStoneType.DragonSoulProceduStoneType_Blue);
	}

	private void OnCostGreen()
	{
		if ((TSingleton<DragonSoulManager>.Me.StoneProceduType & DragonSoulProceduStoneType.DragonSoulProceduStoneType_Green) == 0)
		{
			return;
		}
		this.SendProductCmd(DragonSoulProceduStoneType.DragonSoulProceduStoneType_Green);
	}

	/// <summary>
	/// White has no flag check and can always be requested, subject only to SendProductCmd's own
	/// checks.
	/// </summary>
	private void OnCostWhite()
	{
		this.SendProductCmd(DragonSoulProceduStoneType.DragonSoulProceduStoneType_White);
	}

	private bool SendProductCmd(DragonSoulProceduStoneType product_type)
	{
		return this.SendProductCmd(product_type, false);
	}

	/// <summary>
	/// Returns false without sending when the dragon-soul stone count is 20 or more, or when the
	/// cost cannot be paid; otherwise it sends the request and returns true. This return value is
	/// what ends the VIP forge loop.
	/// </summary>
	private bool SendProductCmd(DragonSoulProceduStoneType product_type, bool isVipForge)
	{
		DragonSoulStoneProcedu procedu = RCD.DragonSoulStoneProcedu((int)product_type);
		uint stoneCount = TSingleton<ItemManager>.Me.GetItemCount(PackageSubType.PackageSubType_DragonSoulStone);
		if (stoneCount >= 20u)
		{
			if (BroadcastPanel.Me != null)
			{
				BroadcastPanel.Me.AddBroadcastText("[C9AC80]" + Localization.Get("DragonSoulPanel_RsPkgIsFullDes"));
			}
			return false;
		}
		// Cost is parsed as kind=amount. Kind 1 is checked against normal money and kind 2 against
		// real money; any other kind is sent without a local check. Normal money must exceed the
		// amount, while real money may equal it: with 100 normal money and cost 1=100 the request
		// is refused, but with 100 real money and cost 2=100 it is sent.
		uint[] cost = CoreStringTools.StringToUInts(procedu.Cost, '=');
		switch (cost[0])
		{
		case 1u:
			if (TSingleton<ItemManager>.Me.GetMoney(MoneyKind.MoneyKind_Normal) <= cost[1])
			{
				if (BroadcastPanel.Me != null)
				{
					BroadcastPanel.Me.AddBroadcastText("[C9AC80]" + Localization.Get("Melting_Tips_MoneyNotEnough"));
				}
				return false;
			}
			break;
		case 2u:
			if (TSingleton<ItemManager>.Me.GetMoney(MoneyKind.MoneyKind_Real) < cost[1])
			{
				if (BroadcastPanel.Me != null)
				{
					BroadcastPanel.Me.AddBroadcastText("[C9AC80]" + Localization.Get("NotEnoughRealMoney"));
				}
				return false;
			}
			break;
		}
		ProceduDragonSoulStoneClientCmd cmd = default(ProceduDragonSoulStoneClientCmd);
		cmd.type = (uint)product_type;
		Network.Message.SendCommand(ClientCmdFirstNumber.DRAGON_SOUL_CLIENTCMD, dragon_soul_command.PROCEDU_DRAGON_SOUL_STONE_CLIENTCMD_S, cmd);
		// After sending, the button for the used grade is dimmed locally right away, and
		// RefreshProductButton later restores it from StoneProceduType. Other types change no
		// button.
		switch (product_type)
		{
		case DragonSoulProceduStoneType.DragonSoulProceduStoneType_Green:
		{
			TweenRotation greenIcon = CoreUtility.findGameObjectComponentX<TweenRotation>(base.gameObject, "StoneProducet.MergeButtonGreen.EventRect.Icon");
			greenIcon.enabled = false;
			greenIcon.GetComponent<UISprite>().alpha = 0.5f;
			break;
		}
		case DragonSoulProceduStoneType.DragonSoulProceduStoneType_Blue:
		{
			TweenRotation blueIcon = CoreUtility.findGameObjectComponentX<TweenRotation>(base.gameObject, "StoneProducet.MergeButtonBlue.EventRect.Icon");
			blueIcon.enabled = false;
			blueIcon.GetComponent<UISprite>().alpha = 0.5f;
			break;
		}
		case DragonSoulProceduStoneType.DragonSoulProceduStoneType_Orange:
		{
			TweenRotation orangeIcon = CoreUtility.findGameObjectComponentX<TweenRotation>(base.gameObject, "StoneProducet.MergeButtonOrange.EventRect.Icon");
			orangeIcon.enabled = false;
			orangeIcon.GetComponent<UISprite>().alpha = 0.5f;
			break;
		}
		case DragonSoulProceduStoneType.DragonSoulProceduStoneType_Purple:
			CoreUtility.findGameObjectX(base.gameObject, "StoneProducet.MergeButtonPurple.CostStone").SetActive(true);
			CoreUtility.findGameObjectX(base.gameObject, "StoneProducet.MergeButtonPurple.Cost").SetActive(false);
			break;
		}
		return true;
	}

	/// <summary>
	/// Sends the one-key compose request with no payload and no local checks.
	/// </summary>
	private void OnAutoMergeClick()
	{
		Network.Message.SendCommand(ClientCmdFirstNumber.DRAGON_SOUL_CLIENTCMD, dragon_soul_command.ONE_KEY_COMPOSE_DRAGON_SOUL_STONE_CLIENTCMD_C, null);
	}

	/// <summary>
	/// One tick of the VIP forge loop. It picks the highest grade whose flag is set, in the order
	/// orange, purple, blue, green, and falls back to white. Unlike OnCostPurple, an unset purple
	/// flag does not lead to the stone variant. The loop removes itself as soon as SendProductCmd
	/// refuses, for example when the package reaches 20 stones or money runs short.
	/// </summary>
	private void OnTimerOneKeyForgeSoul()
	{
		DragonSoulProceduStoneType stoneProceduType = TSingleton<DragonSoulManager>.Me.StoneProceduType;
		DragonSoulProceduStoneType product_type = DragonSoulProceduStoneType.DragonSoulProceduStoneType_White;
		if ((stoneProceduType & DragonSoulProceduStoneType.DragonSoulProceduStoneType_Orange) != 0)
		{
			product_type = DragonSoulProceduStoneType.DragonSoulProceduStoneType_Orange;
		}
		else if ((stoneProceduType & DragonSoulProceduStoneType.DragonSoulProceduStoneType_Purple) != 0)
		{
			product_type = DragonSoulProceduStoneType.DragonSoulProceduStoneType_Purple;
		}
		else if ((stoneProceduType & DragonSoulProceduStoneType.DragonSoulProceduStoneType_Blue) != 0)
		{
			product_type = DragonSoulProceduStoneType.DragonSoulProceduStoneType_Blue;
		}
		else if ((stoneProceduType & DragonSoulProceduStoneType.DragonSoulProceduStoneType_Green) != 0)
		{
			product_type = DragonSoulProceduStoneType.DragonSoulProceduStoneType_Green;
		}
		if (!this.SendProductCmd(product_type, true) && TSingletonX<UtilGlobalTimer>.Me != null)
		{
			TSingletonX<UtilGlobalTimer>.Me.RemoveTimer(new UtilTimer.OnTimerCallback(this.OnTimerOneKeyForgeSoul));
		}
	}

	/// <summary>
	/// Starts the forge loop only if the player component exists and the VIP row for the player's
	/// level exists and allows fast forging; the timer is registered with a 0.2 second interval.
	/// </summary>
	private void OnVipLianHunClick()
	{
		MainPlayerBaseComponent playerComponent = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
		if (null == playerComponent)
		{
			return;
		}
		VIP vip = RCD.Vip(playerComponent.GetValueT<uint>("VipLevel", 0u));
		if (vip == null)
		{
			return;
		}
		if (!vip.CanFastForge)
		{
			return;
		}
		if (TSingletonX<UtilGlobalTimer>.Me != null)
		{
			TSingletonX<UtilGlobalTimer>.Me.AddTimer(0.2f, new UtilTimer.OnTimerCallback(this.OnTimerOneKeyForgeSoul), true);
		}
	}

	/// <summary>
	/// Rebuilds the grid only while visible; OnEnable rebuilds it again when the panel is shown, so
	/// changes missed while hidden are picked up.
	/// </summary>
	private void OnItemManagerChanged(object arg)
	{
		if (null == base.gameObject)
		{
			return;
		}
		if (!this.visible)
		{
			return;
		}
		this.RefreshDragonStonePackage();
	}
}
