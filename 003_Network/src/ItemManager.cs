/*
 * Keeps the player's server-sent items by this id, a separate set of client-made temp items, money
 * by kind and the bag grid info. A global event is raised after each change, and also before a
 * removal or a move, so listeners can still read the old state. Lookups by this id check held
 * items first, then temp items; the base-id and package queries scan only held items. Temp items
 * take this ids from a counter that starts at 0x80000000 and is not reset by ClearAllItem.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Holds the player's items, money and bag size as the server sends them, and the client's temp
/// items (icons of awards and shop goods). Each change is told through the ItemManager_* global
/// events, with the item's this id (boxed uint) or, for money, the money as it was before.
/// </summary>
public class ItemManager : TSingleton<ItemManager>
{
    /// <summary>
    /// Temp items get this ids from here up, apart from the server's.
    /// </summary>
    const uint TempThisIdStart = 0x80000000;

    /// <summary>
    /// Held items by this id.
    /// </summary>
    Dictionary<uint, ClientItemData> m_Items = new Dictionary<uint, ClientItemData>();
    /// <summary>
    /// Kept apart from m_Items, so package counts, PackageLastEmptyNum and ForeachItem never see
    /// temp items.
    /// </summary>
    Dictionary<uint, ClientItemData> m_TempItems = new Dictionary<uint, ClientItemData>();
    Dictionary<MoneyKind, MoneyData> m_Money = new Dictionary<MoneyKind, MoneyData>();
    PackageGridInfo m_PackageGridInfo;
    /// <summary>
    /// Each AddTempItemByBaseId1 takes this value and moves it up by one.
    /// </summary>
    uint m_NextTempThisId = TempThisIdStart;

    public Dictionary<uint, ClientItemData> ItemDataDic { get { return m_Items; } }

    public PackageGridInfo PackageGridInfo { get { return m_PackageGridInfo; } }

    /// <summary>
    /// Opened bag grids that hold no item.
    /// </summary>
    public int PackageLastEmptyNum
    {
        get
        {
            int used = 0;
            // Counts items, not stack sizes. With 30 opened grids and 28 common-package items, 2
            // are left; if items outnumber opened grids, the result is held at 0.
            foreach (ClientItemData item in m_Items.Values)
            {
                if (item.GetPackageSubType() == PackageSubType.PackageSubType_Common)
                {
                    ++used;
                }
            }
            return Math.Max(0, m_PackageGridInfo.OpenedGridNum - used);
        }
    }

    public void AddItem(ClientItemData item)
    {
        // Assigns rather than adds, so a repeated this id overwrites the old item and still raises
        // AddItem.
        m_Items[item.ItemThisID] = item;
        UtilGlobalEvent._TriggerEvent(GlobalEvent.ItemManager_AddItem, item.ItemThisID);
    }

    public void RemoveItem(uint thisId)
    {
        // An unknown this id raises no events.
        if (!m_Items.ContainsKey(thisId))
        {
            return;
        }
        // RemovingItem fires while the item is still in m_Items, so listeners can look it up;
        // RemovedItem fires after it is gone.
        UtilGlobalEvent._TriggerEvent(GlobalEvent.ItemManager_RemovingItem, thisId);
        m_Items.Remove(thisId);
        UtilGlobalEvent._TriggerEvent(GlobalEvent.ItemManager_RemovedItem, thisId);
    }

    public void ClearAllItem()
    {
        m_Items.Clear();
        // Temp items go too, but m_NextTempThisId keeps counting.
        m_TempItems.Clear();
        UtilGlobalEvent._TriggerEvent(GlobalEvent.ItemManager_CleanItem, null);
    }

    public void RefreshItemNum(uint thisId, uint num)
    {
        // GetItem also finds temp items, so a temp item's count can be changed here, and
        // UpdateItem is raised for it.
        ClientItemData item = GetItem(thisId);
        if (null == item)
        {
            return;
        }
        item.ServerData.item_base.num = num;
        UtilGlobalEvent._TriggerEvent(GlobalEvent.ItemManager_UpdateItem, thisId);
    }

    public void RefreshItemLocation(uint thisId, ref ItemLocation loc)
    {
        ClientItemData item = GetItem(thisId);
        if (null == item)
        {
            return;
        }
        // MovingItem fires with the old position still set, and MovedItem fires with the new one.
        UtilGlobalEvent._TriggerEvent(GlobalEvent.ItemManager_MovingItem, thisId);
        item.ServerData.item_base.pos = loc;
        UtilGlobalEvent._TriggerEvent(GlobalEvent.ItemManager_MovedItem, thisId);
    }

    public void RefreshItemData(uint thisId, ItemSerialize data)
    {
        ClientItemData item = GetItem(thisId);
        if (null == item)
        {
            return;
        }
        // The same object is re-initialised, so references held elsewhere still point to the item.
        item.Init(data);
        UtilGlobalEvent._TriggerEvent(GlobalEvent.ItemManager_UpdateItem, thisId);
    }

    /// <summary>
    /// Keeps the new amount; listeners get the money as it was, to show the change.
    /// </summary>
    public void RefreshMoney(ref MoneyData data)
    {
        // Read before storing, so the event carries the previous amount. On a first refresh, that
        // is a default value of the kind.
        MoneyData old = GetMoneyData(data.Kind);
        m_Money[data.Kind] = data;
        UtilGlobalEvent._TriggerEvent(GlobalEvent.ItemManager_RefreshMoney, old);
    }

    public MoneyData GetMoneyData(MoneyKind kind)
    {
        MoneyData data;
        if (!m_Money.TryGetValue(kind, out data))
        {
            // On a miss, data keeps its default with only Kind set, so its totalMoney is 0.
            data.Kind = kind;
        }
        return data;
    }

    public ulong GetMoney(MoneyKind kind)
    {
        return GetMoneyData(kind).totalMoney;
    }

    public void RefreshPackageGridNum(ref PackageGridInfo info)
    {
        m_PackageGridInfo = info;
        UtilGlobalEvent._TriggerEvent(GlobalEvent.ItemManager_RefreshPackageGrid, info);
    }

    public void ForeachItem(Action<ClientItemData> action)
    {
        // Loops over a copy of the values, so the action may add or remove items without breaking
        // the loop; items added during the loop are not visited.
        foreach (ClientItemData item in new List<ClientItemData>(m_Items.Values))
        {
            action(item);
        }
    }

    /// <summary>
    /// A held item, or a temp item of that this id.
    /// </summary>
    public ClientItemData GetItem(uint thisId)
    {
        ClientItemData item;
        if (m_Items.TryGetValue(thisId, out item))
        {
            return item;
        }
        // A held item wins when a this id is in both sets.
        return GetTempItem(thisId);
    }

    public ClientItemData GetItemByBaseId(uint baseId, PackageSubType packageType)
    {
        // Returns whichever match the dictionary yields first, and that order is not one to rely
        // on; GetFirstItemByBaseId chooses by cell instead.
        foreach (ClientItemData item in m_Items.Values)
        {
            if (item.ItemBaseID == baseId && item.GetPackageSubType() == packageType)
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// The item of that base id in the lowest cell of the package.
    /// </summary>
    public ClientItemData GetFirstItemByBaseId(uint baseId, PackageSubType packageType)
    {
        ClientItemData first = null;
        foreach (ClientItemData item in m_Items.Values)
        {
            // Strict less-than keeps the earlier-seen item when two share a cell. If cells 3 and 1
            // both hold the base id, the item in cell 1 is returned.
            if (item.ItemBaseID == baseId && item.GetPackageSubType() == packageType
                && (null == first || item.GetCellPosition() < first.GetCellPosition()))
            {
                first = item;
            }
        }
        return first;
    }

    public uint GetItemCount(uint baseId, PackageSubType packageType)
    {
        uint count = 0;
        foreach (ClientItemData item in m_Items.Values)
        {
            if (item.ItemBaseID == baseId && item.GetPackageSubType() == packageType)
            {
                // Sums stack sizes, so stacks of 5 and 3 give 8.
                count += item.GetItemNum();
            }
        }
        return count;
    }

    public uint GetItemCount(PackageSubType packageType)
    {
        uint count = 0;
        foreach (ClientItemData item in m_Items.Values)
        {
            if (item.GetPackageSubType() == packageType)
            {
                count += item.GetItemNum();
            }
        }
        return count;
    }

    public Dictionary<uint, ClientItemData> GetClientItemDataByPackageType(PackageSubType packageType)
    {
        // A new dictionary, so changing it does not touch m_Items; the item objects themselves are
        // shared.
        Dictionary<uint, ClientItemData> result = new Dictionary<uint, ClientItemData>();
        foreach (ClientItemData item in m_Items.Values)
        {
            if (item.GetPackageSubType() == packageType)
            {
                result.Add(item.ItemThisID, item);
            }
        }
        return result;
    }

    /// <summary>
    /// Makes a client-only item of the base id, one of it, and returns its this id.
    /// </summary>
    public uint AddTempItemByBaseId(uint baseId)
    {
        return AddTempItemByBaseId1(baseId).ItemThisID;
    }

    public ClientItemData AddTempItemByBaseId1(uint baseId)
    {
        ClientItemData item = new ClientItemData();
        // Post-increment: the first temp item gets 0x80000000 and the next gets 0x80000001.
        item.ServerData.item_base.thisid = m_NextTempThisId++;
        item.ServerData.item_base.baseid = baseId;
        item.ServerData.item_base.num = 1;
        // Marks the item as in the client temp package; pos.x and pos.y stay 0.
        item.ServerData.item_base.pos.z = (byte)PackageSubType.PackageSubType_ClientTempPackage;
        item.InitClientData();
        // No ItemManager event is raised for temp items when they are added or removed.
        m_TempItems[item.ItemThisID] = item;
        return item;
    }

    public ClientItemData GetTempItem(uint thisId)
    {
        ClientItemData item;
        m_TempItems.TryGetValue(thisId, out item);
        return item;
    }

    public void RemoveTempItem(uint thisId)
    {
        // An unknown this id does nothing, and a removed id is not handed out again.
        m_TempItems.Remove(thisId);
    }
}
