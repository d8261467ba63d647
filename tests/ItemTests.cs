/*
 * Drives the ItemManager singleton in two ways: with item and package commands sent through an
 * ItemServer and pumped until they are handled, or by building ClientItemData directly and adding
 * it. A test knows a reply was handled by watching the arguments of an ItemManager event,
 * collected by Listen, or by the manager's own state. The manager and the RCD item table are
 * static, so the constructor resets both before each test.
 */
using System.Collections.Generic;
using Network;
using Xunit;

/// <summary>
/// Bag, money and item jobs: the server's item replies go through the client's dispatch (ItemMsg,
/// BagMsg) into ItemManager, which tells the screens by the ItemManager_* events.
/// </summary>
public class ItemTests
{
	/// <summary>
	/// xUnit builds a new instance for each Fact, so this runs before every test. It empties the
	/// shared manager and rewrites the four base rows the tests refer to: 1001, 1002, 1003 and
	/// 2001.
	/// </summary>
	public ItemTests()
	{
		TSingleton<ItemManager>.Me.ClearAllItem();
		Row(1001, ItemSubType.ItemSubType_PlayerUseCommItem);
		Row(1002, ItemSubType.ItemSubType_PlayerUseCommItem);
		Row(1003, ItemSubType.ItemSubType_DragonSoulExpPill);
		Row(2001, ItemSubType.ItemSubType_Clothes);
	}

	/// <summary>
	/// Assigning through the indexer replaces any row already stored under this id. Every row gets
	/// Quality 1 and MaxNumber 99.
	/// </summary>
	static void Row(uint id, ItemSubType type)
	{
		RCD.m_ItemDataEntry[id] = new ItemDataEntry { id = id, Type = (ushort)type, Quality = 1, MaxNumber = 99 };
	}

	/// <summary>
	/// The handler appends each event argument to the returned list, so a Pump predicate can poll
	/// the list while replies arrive.
	/// </summary>
	static List<object> Listen(GlobalEvent evt)
	{
		List<object> got = new List<object>();
		UtilGlobalEvent._RegisterEvent(evt, arg => got.Add(arg));
		return got;
	}

	[Fact]
	public void ItemFromServer_LandsInItsPackage_AndContainersAreTold()
	{
		List<object> added = Listen(GlobalEvent.ItemManager_AddItem);
		using (ItemServer server = new ItemServer())
		{
			// Thisid 11, base 1001, count 3, in the Common package at cell 4; the asserts below
			// check each of these values.
			server.Send(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.ADD_DATA_ITEM_CLIENTCMD_S,
				ItemServer.Item(11, 1001, 3, PackageSubType.PackageSubType_Common, 4));
			// The argument arrives boxed, and List<object>.Contains compares with Equals, so the
			// literal must be 11u; a boxed int 11 would never match.
			Assert.True(server.Pump(() => added.Contains(11u)));
		}
		ClientItemData item = TSingleton<ItemManager>.Me.GetItem(11);
		Assert.True(item.NewFetched);
		Assert.Equal((ushort)4, item.GetCellPosition());
		Assert.Equal(3u, TSingleton<ItemManager>.Me.GetItemCount(1001, PackageSubType.PackageSubType_Common));
		// Counts are kept per package: the same base id under Equip is 0.
		Assert.Equal(0u, TSingleton<ItemManager>.Me.GetItemCount(1001, PackageSubType.PackageSubType_Equip));
	}

	[Fact]
	public void SwapReply_PutsEachItemInTheOthersCell()
	{
		ItemManager items = TSingleton<ItemManager>.Me;
		ClientItemData a = new ClientItemData(), b = new ClientItemData();
		a.Init(ItemServer.Item(21, 1001, 1, PackageSubType.PackageSubType_Common, 0));
		b.Init(ItemServer.Item(22, 1002, 1, PackageSubType.PackageSubType_Common, 1));
		// These items enter the manager directly, with no server reply, at cells 0 and 1.
		items.AddItem(a);
		items.AddItem(b);
		List<object> moved = Listen(GlobalEvent.ItemManager_MovedItem);
		using (ItemServer server = new ItemServer())
		{
			SwapItemClientCmd swap = new SwapItemClientCmd { src_thisid = 21, dest_thisid = 22 };
			// In a position, x is the cell and z the package subtype. The asserts show each side's
			// x is the cell its item ends in: item 21 goes to 1 and item 22 to 0.
			swap.src_pos.x = 1;
			swap.src_pos.z = (byte)PackageSubType.PackageSubType_Common;
			swap.dest_pos.x = 0;
			swap.dest_pos.z = (byte)PackageSubType.PackageSubType_Common;
			server.Send(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.SWAP_ITEM_CLIENTCMD_CS, swap);
			// The wait uses the destination id 22u as the sign that the move has been handled.
			Assert.True(server.Pump(() => moved.Contains(22u)));
		}
		Assert.Equal((ushort)1, items.GetItem(21).GetCellPosition());
		Assert.Equal((ushort)0, items.GetItem(22).GetCellPosition());
	}

	[Fact]
	public void CountAndRemoveReplies_SplitAndSellTheStack()
	{
		ItemManager items = TSingleton<ItemManager>.Me;
		ClientItemData stack = new ClientItemData();
		stack.Init(ItemServer.Item(31, 1003, 10, PackageSubType.PackageSubType_Common, 0));
		items.AddItem(stack);
		List<object> removed = Listen(GlobalEvent.ItemManager_RemovedItem);
		using (ItemServer server = new ItemServer())
		{
			// The reply sets the count outright: 10 becomes 4. A delta would give 6 or 14.
			server.Send(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.REFRESH_COUNT_ITEM_CLIENTCMD_S, new RefreshCountItemClientCmd { thisid = 31, num = 4 });
			Assert.True(server.Pump(() => 4 == items.GetItemCount(1003, PackageSubType.PackageSubType_Common)));
			server.Send(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.REMOVE_DATA_ITEM_CLIENTCMD_CS, new RemoveDataItemClientCmd { thisid = 31 });
			Assert.True(server.Pump(() => removed.Contains(31u)));
		}
		// After the remove reply, a lookup by thisid finds nothing.
		Assert.Null(items.GetItem(31));
	}

	[Fact]
	public void MoneyReply_KeepsTheAmount_AndTellsTheOldOne()
	{
		List<object> money = Listen(GlobalEvent.ItemManager_RefreshMoney);
		// The starting amount is read first, so the test holds whatever balance earlier tests
		// left.
		ulong before = TSingleton<ItemManager>.Me.GetMoney(MoneyKind.MoneyKind_Real);
		using (ItemServer server = new ItemServer())
		{
			// num is the new total, not the amount added.
			RefreshMoneyItemClientCmd cmd = new RefreshMoneyItemClientCmd { num = before + 500, money_kind = (byte)MoneyKind.MoneyKind_Real };
			server.Send(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.REFRESH_MONEY_ITEM_CLIENTCMD_S, cmd);
			Assert.True(server.Pump(() => money.Count > 0));
		}
		Assert.Equal(before + 500, TSingleton<ItemManager>.Me.GetMoney(MoneyKind.MoneyKind_Real));
		// The event's MoneyData carries the amount before the change: before, not before + 500.
		Assert.Equal(before, ((MoneyData)money[0]).totalMoney);
	}

	[Fact]
	public void FullBag_LeavesNoRoom_ForAnItemThatDoesNotFit()
	{
		ItemManager items = TSingleton<ItemManager>.Me;
		using (ItemServer server = new ItemServer())
		{
			SetPackageGridPackageClientCmd grid = new SetPackageGridPackageClientCmd { pack_type = 3, num = 2, max_num = 40 };
			server.Send(ClientCmdFirstNumber.PACKAGE_CLIENTCMD, package_command.SET_PACKAGE_GRID_PACKAGE_CLIENTCMD_S, grid);
			Assert.True(server.Pump(() => 2 == items.PackageGridInfo.OpenedGridNum));
			Assert.Equal(2, items.PackageLastEmptyNum);
			server.Send(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.ADD_DATA_ITEM_CLIENTCMD_S, ItemServer.Item(41, 1001, 1, PackageSubType.PackageSubType_Common, 0));
			server.Send(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.ADD_DATA_ITEM_CLIENTCMD_S, ItemServer.Item(42, 1002, 1, PackageSubType.PackageSubType_Common, 1));
			server.Send(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.ADD_DATA_ITEM_CLIENTCMD_S, ItemServer.Item(43, 2001, 1, PackageSubType.PackageSubType_Equip, 0));
			// Only the last item sent is waited on, so this relies on the replies being handled in
			// the order they were sent.
			Assert.True(server.Pump(() => null != items.GetItem(43)));
		}
		// Equipment worn takes no bag grid; the two bag grids are both used.
		Assert.Equal(0, items.PackageLastEmptyNum);
	}

	[Fact]
	public void TempItems_ShowAwards_WithoutEnteringTheBag()
	{
		ItemManager items = TSingleton<ItemManager>.Me;
		// A temp item is found by GetItem through its thisid, yet it adds nothing to the Common
		// count.
		ClientItemData award = items.AddTempItemByBaseId1(1001);
		Assert.Same(award, items.GetItem(award.ItemThisID));
		Assert.Equal(0u, items.GetItemCount(1001, PackageSubType.PackageSubType_Common));
		items.RemoveTempItem(award.ItemThisID);
		Assert.Null(items.GetTempItem(award.ItemThisID));
	}

	[Fact]
	public void SerialisedItem_KeepsStrengthenAndDamo()
	{
		ItemData data = new ItemData();
		data.item_base.thisid = 51;
		data.StrengLevel = 7;
		data.HpDamo = 120;
		ItemSerialize wire = new ItemSerialize();
		// A round trip through ItemSerialize into ClientItemData.Init. The asserts pin the
		// strengthen level, the Damo value and the star level derived from it.
		data.Serialize(wire);
		ClientItemData back = new ClientItemData();
		back.Init(wire);
		Assert.Equal((ushort)7, back.ServerData.StrengLevel);
		Assert.Equal(120u, back.ServerData.HpDamo);
		Assert.Equal(2u, ItemUtil.GetDaMoStarLevel(back.ServerData.HpDamo));
	}
}
