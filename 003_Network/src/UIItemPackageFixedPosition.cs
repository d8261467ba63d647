/*
 * Shows items at fixed slots instead of packing them. Each configured FxiedPositionItemGrid pairs
 * a cell position with a grid. An item appears in the grid whose Position equals the item's cell
 * position, provided its package subtype equals UniformPackageSubType. Start and each later
 * OnEnable clean all grids, place every matching ItemManager item, then raise ItemCollected. The
 * event handlers update single grids in place: adds and moves place the item by position, removals
 * and moving-out empty the grid holding the id, and updates redraw it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

internal class UIItemPackageFixedPosition : UIItemPackageInterface1
{
	public BagType m_BagType = BagType.ItemPackage;
	/// <summary>
	/// Only items whose GetPackageSubType equals this value are shown.
	/// </summary>
	public PackageSubType UniformPackageSubType = PackageSubType.PackageSubType_Common;

	/// <summary>
	/// Configured slots. When two entries share a position, FindByPosition only ever returns the
	/// first.
	/// </summary>
	public List<FxiedPositionItemGrid> GridItems = new List<FxiedPositionItemGrid>();
	public List<ItemManagerEvent> ListenItemManagerEvent = new List<ItemManagerEvent>();

	protected OnItemPackageFixedPositionCollected m_ItemCollected = null;
	internal OnItemPackageGridClicked m_GridClicked = null;


	/// <summary>
	/// Set by Start. ReCollectionAllItem does nothing before it.
	/// </summary>
	protected bool m_Started = false;

	public event OnItemPackageFixedPositionCollected ItemCollected
	{
		add { m_ItemCollected += value; }
		remove { m_ItemCollected -= value; }
	}
	internal event OnItemPackageGridClicked GridClicked
	{
		add { m_GridClicked += value; }
		remove { m_GridClicked -= value; }
	}
	#region UNITY_LIFE_CIRCLE

	public virtual void OnEnable()
	{
		ListenItemManagerEvents();
		if(m_Started)
		{
			ReCollectionAllItem();
		}
	}

	public virtual void OnDisable()
	{
		UnListenItemManagerEvents();
	}

	public virtual void Start()
	{
		m_Started = true;
		ReCollectionAllItem();
	}
	#endregion

	/// <summary>
	/// Here handler exceptions are logged, not swallowed.
	/// </summary>
	internal override void CallItemGridClicked(UIItemGrid grid)
	{
		if (null == grid)
		{
			return;
		}
		if(null != m_GridClicked)
		{
			try{
				m_GridClicked(grid);
			}catch(Exception ex) {Debug.LogException(ex);}
		}
	}

	/// <summary>
	/// Linear search for the first grid configured for pos. Returns null when no slot has that
	/// position.
	/// </summary>
	internal UIItemGrid FindByPosition(int pos)
	{
		foreach (var grid_item in GridItems)
		{
			if (grid_item.Position == pos)
			{
				return grid_item.Grid;
			}
		}
		return null;
	}

	/// <summary>
	/// Finds the grid currently showing item_id, skipping entries without a grid.
	/// </summary>
	internal UIItemGrid FindByItemId(UInt32 item_id)
	{
		foreach (var grid_item in GridItems)
		{
			if (grid_item.Grid && grid_item.Grid.GridItemId == item_id)
			{
				return grid_item.Grid;
			}
		}
		return null;
	}

    /// <summary>
    /// Every grid is cleaned and bound to this container, with its configured position as
    /// GridIndex, before items are placed. Items no longer present therefore leave empty slots.
    /// Items whose subtype differs, or whose position has no slot, are skipped.
    /// </summary>
    public virtual void ReCollectionAllItem()
	{
		//not start, no recollect
		if(!m_Started)
		{
			return;
		}
		
		//not visible, no recollect
		if(!gameObject.activeInHierarchy)
		{
			return;
		}
		
		//disabled, no recollect
		if(!enabled)
		{
			return;
		}

		foreach (var grid_item in GridItems)
		{
			if (grid_item.Grid)
			{
				grid_item.Grid.Clean();
				grid_item.Grid.GridIndex = grid_item.Position;
				grid_item.Grid.SetPackageContainer(this);
			}
		}
		TSingleton<ItemManager>.Me.ForeachItem(CollectionForEachItem);
		if(null != m_ItemCollected)
		{
			try{
				m_ItemCollected(this);
			}catch(Exception){}
		}
	}

	public virtual void CollectionForEachItem(ClientItemData item)
	{
		if (item.GetPackageSubType() != UniformPackageSubType)
		{
			return;
		}
		var grid = FindByPosition(item.GetCellPosition());
		if (null == grid)
		{
			return;
		}
		grid.SetGridItem(item);
	}
	#region EVENT_HANDLER
	/// <summary>
	/// Places the new item by cell position without cleaning or rechecking other grids.
	/// </summary>
	public virtual void OnItemManager_ItemAdd(object arg)
	{
		uint thisId = (uint)arg;
		ClientItemData item = TSingleton<ItemManager>.Me.GetItem(thisId);
		if (item == null)
			return;
		if (item.GetPackageSubType() != UniformPackageSubType)
		{
			return;
		}
		UInt16 cellP = item.GetCellPosition();
		var grid = FindByPosition(cellP);
		if (null == grid)
		{
			return;
		}
		grid.SetGridItem(item);
	}

	/// <summary>
	/// Empties the grid showing the item once removal starts. OnItemManager_ItemRemoved does the
	/// same, so either event alone empties the slot.
	/// </summary>
	public virtual void OnItemManager_ItemRemoving(object arg)
	{
		uint item_id = (uint)arg;
		var grid = FindByItemId(item_id);
		if (null == grid)
		{
			return;
		}
		grid.Clean();
	}

	public virtual void OnItemManager_ItemRemoved(object arg)
	{
		uint item_id = (uint)arg;
		var grid = FindByItemId(item_id);
		if (null == grid)
		{
			return;
		}
		grid.Clean();
	}

	/// <summary>
	/// Empties every slot without raising ItemCollected.
	/// </summary>
	public virtual void OnItemManager_CleanItem(object arg)
	{
		foreach (var grid_item in GridItems)
		{
			if (grid_item.Grid)
			{
				grid_item.Grid.Clean();
			}
		}
	}

	/// <summary>
	/// A move takes two events: this one empties the old slot found by id, then
	/// OnItemManager_MovedItem places the item at its new cell position if that position belongs to
	/// this container.
	/// </summary>
	public virtual void OnItemManager_MovingItem(object arg)
	{
		uint item_id = (uint)arg;
		var grid = FindByItemId(item_id);
		if (null == grid)
		{
			return;
		}
		grid.Clean();
	}

	public virtual void OnItemManager_MovedItem(object arg)
	{
		uint item_id = (uint)arg;
		ClientItemData item = TSingleton<ItemManager>.Me.GetItem(item_id);
		if (item == null)
			return;
		if (item.GetPackageSubType() != UniformPackageSubType)
		{
			return;
		}
		UInt16 cellP = item.GetCellPosition();
		var grid = FindByPosition(cellP);
		if (null == grid)
		{
			return;
		}
		grid.SetGridItem(item);
	}

	/// <summary>
	/// Redraws the grid with the data it already holds. The item's position and subtype are not
	/// rechecked.
	/// </summary>
	public virtual void OnItemManager_UpdateItem(object arg)
	{
		uint item_id = (uint)arg;
		var grid = FindByItemId(item_id);
		if (null == grid)
		{
			return;
		}
		grid.SetGridItem(grid.GridItemData);
	}
	#endregion

	#region add/clean listener
	public virtual void ListenItemManagerEvents()
	{
		foreach (var item_event in ListenItemManagerEvent)
		{
			switch (item_event)
			{
                case ItemManagerEvent.ItemAdd:
                    TSingletonX<UtilGlobalEvent>.Me.RegisterEvent((byte)GlobalEvent.ItemManager_AddItem, OnItemManager_ItemAdd);
                    break;
                case ItemManagerEvent.ItemRemoving:
                    TSingletonX<UtilGlobalEvent>.Me.RegisterEvent((byte)GlobalEvent.ItemManager_RemovingItem, OnItemManager_ItemRemoving);
                    break;
                case ItemManagerEvent.ItemRemoved:
                    TSingletonX<UtilGlobalEvent>.Me.RegisterEvent((byte)GlobalEvent.ItemManager_RemovedItem, OnItemManager_ItemRemoved);
                    break;
                case ItemManagerEvent.MovingItem:
                    TSingletonX<UtilGlobalEvent>.Me.RegisterEvent((byte)GlobalEvent.ItemManager_MovingItem, OnItemManager_MovingItem);
                    break;
                case ItemManagerEvent.MovedItem:
                    TSingletonX<UtilGlobalEvent>.Me.RegisterEvent((byte)GlobalEvent.ItemManager_MovedItem, OnItemManager_MovedItem);
                    break;
                case ItemManagerEvent.UpdateItem:
                    TSingletonX<UtilGlobalEvent>.Me.RegisterEvent((byte)GlobalEvent.ItemManager_UpdateItem, OnItemManager_UpdateItem);
                    break;
                case ItemManagerEvent.CleanItem:
                    TSingletonX<UtilGlobalEvent>.Me.RegisterEvent((byte)GlobalEvent.ItemManager_CleanItem, OnItemManager_CleanItem);
                    break;
			}
		}
	}

	/// <summary>
	/// Removes all seven bindings whether or not they were registered. Returns early when the event
	/// singleton no longer exists.
	/// </summary>
	public virtual void UnListenItemManagerEvents()
	{
        if (null == TSingletonX<UtilGlobalEvent>.Me)
            return;
        TSingletonX<UtilGlobalEvent>.Me.UnregisterEvent((byte)GlobalEvent.ItemManager_AddItem, OnItemManager_ItemAdd);
        TSingletonX<UtilGlobalEvent>.Me.UnregisterEvent((byte)GlobalEvent.ItemManager_RemovingItem, OnItemManager_ItemRemoving);
        TSingletonX<UtilGlobalEvent>.Me.UnregisterEvent((byte)GlobalEvent.ItemManager_RemovedItem, OnItemManager_ItemRemoved);
        TSingletonX<UtilGlobalEvent>.Me.UnregisterEvent((byte)GlobalEvent.ItemManager_MovingItem, OnItemManager_MovingItem);
        TSingletonX<UtilGlobalEvent>.Me.UnregisterEvent((byte)GlobalEvent.ItemManager_MovedItem, OnItemManager_MovedItem);
        TSingletonX<UtilGlobalEvent>.Me.UnregisterEvent((byte)GlobalEvent.ItemManager_UpdateItem, OnItemManager_UpdateItem);
        TSingletonX<UtilGlobalEvent>.Me.UnregisterEvent((byte)GlobalEvent.ItemManager_CleanItem, OnItemManager_CleanItem);
    }
	#endregion
}
