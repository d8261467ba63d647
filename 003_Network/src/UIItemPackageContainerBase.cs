/*
 * Keeps a row of grid cells filled with the ItemManager items that pass this container's filters,
 * in sorter order. Start builds MaxItemCount grids from the template, then ReCollectionItem
 * collects, filters, sorts and writes the items into the grids by index. m_SortedItemId records
 * which item went into each grid and is the lookup for FindGridByItemId, for selection and for the
 * event handlers. OnEnable subscribes to the global item events named in ListenItemManagerEvent
 * and OnDisable drops them. The handlers either recollect fully or refill from the ids already
 * shown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

internal class UIItemPackageContainerBase : UIItemPackageInterface1
{	
	public BagType m_BagType = BagType.ItemPackage;
	/// <summary>
	/// Number of grids CreateItemGrids keeps. ReFillGrid indexes m_IndexBaseItemGrid up to this
	/// count, so the grids must be recreated after raising it.
	/// </summary>
	public int MaxItemCount = 0;
	
	/// <summary>
	/// Used when OverrideCollectionItem gets no sorter. If this is null too, items keep
	/// ItemManager's iteration order.
	/// </summary>
	public UIItemPackageSortorBase DefaultSortor;
	
	/// <summary>
	/// Each event wraps a delegate field that subclasses invoke directly, always inside a try
	/// block. A throwing handler stops the remaining handlers without the exception reaching the
	/// caller.
	/// </summary>
	public event OnItemPackageAllGridCreated AllGridCreated
	{
		add { m_AllGridCreated += value; }
		remove { m_AllGridCreated -= value; }
	}
	internal event OnItemPackageGridClicked GridClicked
	{
		add { m_GridClicked += value; }
		remove { m_GridClicked -= value; }
	}
	public event OnItemPackageCollected ItemCollected
	{
		add { m_ItemCollected += value; }
		remove { m_ItemCollected -= value; }
	}
	/// <summary>
	/// An item is accepted only if every handler returns true, and FilterSingleItem stops at the
	/// first false.
	/// </summary>
	public event CustomFilterItemFunction CustomFilterFunction
	{
		add { m_CustomFilterFunction += value; }
		remove { m_CustomFilterFunction -= value; }
	}
	public List<UIItemPackageFilter> ExternalFilter = new List<UIItemPackageFilter>();
    /// <summary>
    /// Events that ListenItemManagerEvents subscribes to. Changes take effect at its next call,
    /// normally the next OnEnable.
    /// </summary>
    public List<ItemManagerEvent> ListenItemManagerEvent = new List<ItemManagerEvent>();

	protected GameObject ItemGridTemplate = null;
	/// <summary>
	/// Grid i sits at index i with GridIndex i. An entry is null when its clone had no UIItemGrid,
	/// so every walk checks for null.
	/// </summary>
	internal List<UIItemGrid> m_IndexBaseItemGrid = new List<UIItemGrid>();
	/// <summary>
	/// Ids written into the grids, in grid order. FindGridByItemId treats an id's position in this
	/// list as its grid index.
	/// </summary>
	protected List<UInt32> m_SortedItemId = new List<uint>();
	/// <summary>
	/// Selected ids survive refills: ReFillGrid reapplies the highlight to whichever grid now shows
	/// each id and drops ids no longer shown.
	/// </summary>
	[NonSerialized]
	protected List<UInt32> m_SelectedItems = new List<uint>();

	protected UIItemPackageSortorBase m_UsingSortor = null;
	/// <summary>
	/// Rebuilt on each OverrideCollectionItem from ExternalFilter plus any special filters. The add
	/// and move handlers test single items against it.
	/// </summary>
	protected UIItemFilterCollection m_UsingFilters = new UIItemFilterCollection();

	/// <summary>
	/// Until Start sets this, recollect calls only update the filter and sorter state and OnEnable
	/// skips recollecting, so the first fill happens after the grids exist.
	/// </summary>
	protected bool m_Started = false;

	protected OnItemPackageAllGridCreated m_AllGridCreated = null;
	internal OnItemPackageGridClicked m_GridClicked = null;
	protected OnItemPackageCollected m_ItemCollected = null;
	protected CustomFilterItemFunction m_CustomFilterFunction = null;

    /// <summary>
    /// Null grids are ignored, and a handler exception is swallowed and ends the call.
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
			}catch(Exception){}
		}
	}

	public virtual void Awake()
	{

	}

	/// <summary>
	/// Grids are created before the first recollect because ReFillGrid indexes m_IndexBaseItemGrid
	/// directly.
	/// </summary>
	public virtual void Start()
	{
		m_Started = true;
		CreateItemGrids();
		ReCollectionItem();
	}

	/// <summary>
	/// After Start, re-enabling recollects, since item events raised while disabled were not
	/// received.
	/// </summary>
	public virtual void OnEnable()
	{
		ListenItemManagerEvents();
		if(m_Started)
		{
			ReCollectionItem();
		}
		
	}

	public virtual void OnDisable()
	{
		UnListenItemManagerEvents();
	}

    /// <summary>
    /// Stores the prefab for future grids and makes sure it carries a UIITEMGRID, which
    /// CreateItemGrids then finds on each clone through GetComponent&lt;UIItemGrid&gt;.
    /// </summary>
    internal virtual void SetItemGridTemplate<UIITEMGRID>(GameObject temp) where UIITEMGRID : UIItemGrid
    {
        ItemGridTemplate = temp;
        if (null == ItemGridTemplate.GetComponent<UIITEMGRID>())
        {
            CoreUtility.AttachUniqueComponent<UIITEMGRID>(ItemGridTemplate);
        }
    }

    /// <summary>
    /// Each listed event is bound to a handler by global event id, and events not listed never
    /// reach this container.
    /// </summary>
    public virtual void ListenItemManagerEvents()
    {
        foreach (ItemManagerEvent i in ListenItemManagerEvent)
        {
            switch (i)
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
                    TSingletonX<UtilGlobalEvent>.Me.RegisterEvent((byte)GlobalEvent.ItemManager_MovingItem, OnItemManager_ItemRemoving);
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
    /// Unregisters all seven bindings whatever was registered, so it stays correct after
    /// ListenItemManagerEvent has changed. Returns early when the event singleton no longer exists.
    /// </summary>
    public virtual void UnListenItemManagerEvents()
	{
        if (null == TSingletonX<UtilGlobalEvent>.Me)
            return;
        TSingletonX<UtilGlobalEvent>.Me.UnregisterEvent((byte)GlobalEvent.ItemManager_AddItem, OnItemManager_ItemAdd);
        TSingletonX<UtilGlobalEvent>.Me.UnregisterEvent((byte)GlobalEvent.ItemManager_RemovingItem, OnItemManager_ItemRemoving);
        TSingletonX<UtilGlobalEvent>.Me.UnregisterEvent((byte)GlobalEvent.ItemManager_RemovedItem, OnItemManager_ItemRemoved);
        TSingletonX<UtilGlobalEvent>.Me.UnregisterEvent((byte)GlobalEvent.ItemManager_MovingItem, OnItemManager_ItemRemoving);
        TSingletonX<UtilGlobalEvent>.Me.UnregisterEvent((byte)GlobalEvent.ItemManager_MovedItem, OnItemManager_MovedItem);
        TSingletonX<UtilGlobalEvent>.Me.UnregisterEvent((byte)GlobalEvent.ItemManager_UpdateItem, OnItemManager_UpdateItem);
        TSingletonX<UtilGlobalEvent>.Me.UnregisterEvent((byte)GlobalEvent.ItemManager_CleanItem, OnItemManager_CleanItem);
    }

    public void AddItemManagerEvent(ItemManagerEvent evt)
    {
        if (ListenItemManagerEvent.Contains(evt))
            return;
        ListenItemManagerEvent.Add(evt);
    }

    public void RemoveItemManagerEvent(ItemManagerEvent evt)
    {
        if (ListenItemManagerEvent.Contains(evt))
            ListenItemManagerEvent.Remove(evt);
    }

	/// <summary>
	/// Grows or shrinks m_IndexBaseItemGrid to MaxItemCount, keeping existing grids. With 20 grids
	/// and MaxItemCount 25, clones 20 to 24 are added; with MaxItemCount 15, grids 15 to 19 are
	/// destroyed. It then raises AllGridCreated and, if this object has a UITable, repositions it
	/// and resets the parent scroll view.
	/// </summary>
	[ContextMenu("Execute Create Grids")]
    public virtual void CreateItemGrids()
    {
        if (null == ItemGridTemplate)
        {
            return;
        }

        int curGridCount = m_IndexBaseItemGrid.Count;
        if (curGridCount < MaxItemCount)
        {// 生成栅格
            for (int i = curGridCount; i < MaxItemCount; ++i)
            {
                // SetActive is needed because a clone copies the template's active state.
                GameObject item = NGUITools.AddChild(base.gameObject, ItemGridTemplate);
                item.SetActive(true);
                UIItemGrid itemGrid = item.GetComponent<UIItemGrid>();
                if (itemGrid != null)
                {
                    itemGrid.SetPackageContainer(this);
                    itemGrid.Clean();
					itemGrid.SetGridOpen(true);

					itemGrid.GridIndex = i;
                }
                // Added even when null so that list positions keep matching grid indices.
                m_IndexBaseItemGrid.Add(itemGrid);
            }
        }
        else
        {// 销毁栅格
            for (int i = MaxItemCount; i < curGridCount; ++i)
            {
                // DestroyImmediate removes the objects now, so the UITable reposition below no
                // longer lays them out. Destroy would wait until the end of the frame.
                GameObject.DestroyImmediate(m_IndexBaseItemGrid[i].gameObject);
            }
            m_IndexBaseItemGrid.RemoveRange(MaxItemCount, curGridCount - MaxItemCount);
        }

        if (null != m_AllGridCreated)
        {
            try
            {
                m_AllGridCreated(this);
            }
            catch (Exception) { }
        }
        UITable itable = GetComponent<UITable>();
        if (null != itable)
        {
            itable.Reposition();
            UIScrollView ScrollView  = GetComponentInParent<UIScrollView>();
            if (null != ScrollView)
                ScrollView.ResetPosition();
        }
    }

   
	internal UIItemGrid this[int index]      
	{
		get
		{
			if (index < 0 || index >= m_IndexBaseItemGrid.Count)
			{
				return null;
			}
			return m_IndexBaseItemGrid[index];
		}
	}

    public int SortedItemCount
    {
        get
        {
            return m_SortedItemId.Count;
        }
    }

    /// <summary>
    /// Returns the live list, not a copy, so changing it changes what FindGridByItemId and the
    /// handlers see.
    /// </summary>
    public List<UInt32> SortedItem
    {
        get
        {
            return m_SortedItemId;
        }
    }

    internal UIItemGrid FindGridByItemId(uint item_id)
    {
        int index = m_SortedItemId.IndexOf(item_id);
        if (index < 0)
        {
            return null;
        }
        return this[index];
    }

    public void CleanGrid(int index)
    {
        UIItemGrid grid = this[index];
        if (null != grid)
        {
            grid.Clean();
        }
    }

    public void CleanAllGrid()
    {
        foreach (var grid in m_IndexBaseItemGrid)
        {
            if (null != grid)
            {
                grid.Clean();
            }
        }
    }

    // 查找第一个空栅格
    internal UIItemGrid GetEmptyGrid()
    {
        // A grid counts as empty when its GridItemId is 0, so 0 never names a real item here.
        // Returns null when all grids are filled.
        for (int index = 0; index < m_IndexBaseItemGrid.Count; ++index)
        {
            if (null != m_IndexBaseItemGrid[index] && m_IndexBaseItemGrid[index].GridItemId == 0)
            {
                return m_IndexBaseItemGrid[index];
            }
        }

        return null;
    }

    // 查找第一个空栅格序号, -1表示没有空栅格
    public int GetEmptyGridIndex()
    {
        for (int index = 0; index < m_IndexBaseItemGrid.Count; ++index)
        {
            if (null != m_IndexBaseItemGrid[index] && m_IndexBaseItemGrid[index].GridItemId == 0)
            {
                return index;
            }
        }

        return -1; //表示无空栅格
    }

    /// <summary>
    /// Clears the highlight of each selected item still shown, then forgets every selection.
    /// </summary>
    public virtual void ClearSelectedItem()
    {
        UIItemGrid itemGrid;
        foreach (uint item_id in m_SelectedItems)
        {
            itemGrid = FindGridByItemId(item_id);
            if (itemGrid)
            {
                itemGrid.SetItemSelected(false);
            }
        }
        m_SelectedItems.Clear();
    }

    public virtual void ReCollectionItem()
    {
        ReCollectionItem1(null);
    }

    /// <summary>
    /// Special filters apply to this recollect only, since the next call rebuilds the filter set
    /// without them.
    /// </summary>
    public virtual void ReCollectionItem1(UIItemPackageFilter[] special_filter)
    {
        OverrideCollectionItem(special_filter, null);
    }

    public virtual void ReCollectionItem2(UIItemPackageFilter[] special_filter, UIItemPackageSortorBase sortor)
    {
        OverrideCollectionItem(special_filter, sortor);
    }

    /// <summary>
    /// Filter and sorter state is rebuilt first, even when the container is not ready, so the event
    /// handlers test against the latest filters. m_SortedItemId is cleared even on that early
    /// return, so no grid is found by item id until the next fill. The collect itself runs only
    /// after Start while the container is active and enabled: every ItemManager item that
    /// FilterSingleItem accepts is gathered, sorted and written into the grids.
    /// </summary>
    public virtual void OverrideCollectionItem(UIItemPackageFilter[] special_filter, UIItemPackageSortorBase special_sortor)
    {
        this.m_SortedItemId.Clear();

        //add filters
        this.m_UsingFilters.Clear();
        this.m_UsingFilters.AddFilter(ExternalFilter);
        if (null != special_filter)
        {
            this.m_UsingFilters.AddFilter(special_filter);
        }

        //sorter set
        if (null != special_sortor)
        {
            this.m_UsingSortor = special_sortor;
        }
        else if (null != this.DefaultSortor)
        {
            this.m_UsingSortor = this.DefaultSortor;
        }
        else
        {
            this.m_UsingSortor = null;
        }

        //not start, no recollect
        if (!m_Started)
        {
            return;
        }

        //not visible, no recollect
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        //disabled, no recollect
        if (!enabled)
        {
            return;
        }

        List<ClientItemData> TempList = new List<ClientItemData>();
        TSingleton<ItemManager>.Me.ForeachItem((item) =>
        {
            if (this.FilterSingleItem(item))
            {
                TempList.Add(item);
            }
        });

        ReSortItem(this.m_UsingSortor, TempList);

        ReFillGrid(TempList);
    }

    // 子类根据需要重写, 说明这个item符合container的筛选条件, 如果custom function返回false虽然也说明不该放到这个container里, 但custom function们是在创建package container之后才设置进去的
    public virtual bool FilterSingleItem(ClientItemData item)
    {
        if (false == m_UsingFilters.FilterItem(item))
        {
            return false;
        }

        if (null != m_CustomFilterFunction)
        {
            try
            {
                // Handlers are called one at a time because invoking the multicast delegate would
                // return only the last handler's result. An exception rejects the item and is
                // logged.
                Delegate[] delegateList = m_CustomFilterFunction.GetInvocationList();
                foreach (Delegate del in delegateList)
                {
                    if (false == (del as CustomFilterItemFunction)(item))
                    {
                        return false;
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message + e.StackTrace);
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Sorts in place with the sorter as comparer. List.Sort is unstable, so items ranked equal may
    /// swap places between refills.
    /// </summary>
    public virtual void ReSortItem(UIItemPackageSortorBase sortor, List<ClientItemData> items)
    {
        if (null != sortor)
        {
            items.Sort(sortor);
        }
    }
    
    /// <summary>
    /// Writes sorted_items[i] into grid i for each i below MaxItemCount and empties the rest; extra
    /// items are neither shown nor recorded. With 30 items and MaxItemCount 25, grids 0 to 24 take
    /// items 0 to 24 and m_SortedItemId ends with 25 ids. Then selections are reapplied by id and
    /// ItemCollected is raised.
    /// </summary>
    public virtual void ReFillGrid(List<ClientItemData> sorted_items)
    {
        m_SortedItemId.Clear();
        for (int idx_grid = 0; idx_grid < MaxItemCount; ++idx_grid)
        {
            UIItemGrid grid = m_IndexBaseItemGrid[idx_grid];
            if (null == grid)
            {
                continue;
            }
            //clean redundant
            if (idx_grid >= sorted_items.Count)
            {
                grid.Clean();
                continue;
            }

            grid.SetGridItem(sorted_items[idx_grid]);
            m_SortedItemId.Add(grid.GridItemId);
        }

        //reselect
        var old_selected = m_SelectedItems.ToArray();
        m_SelectedItems.Clear();
        foreach (var item_id in old_selected)
        {
            SetItemGridSelected(item_id, true);
        }

        if (null != m_ItemCollected)
        {
            try
            {
                m_ItemCollected(this);
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message + e.StackTrace);
            }
        }
    }

    #region ItemManagerEventHandle

    // Item 发生什么变化时通知本栅格序列, 以决定是否需要重排
    #region 本栅格序列相关操作, 入包, 出包
	public virtual void OnItemManager_ItemAdd(object arg)
    {
        // The argument is the item id boxed as uint. A new item that passes the filter collection
        // triggers a full recollect so it lands at its sorted place. The custom filter functions
        // are applied only during that recollect.
        uint thisId = (uint)arg;
        ClientItemData item = TSingleton<ItemManager>.Me.GetItem(thisId);
        if (item == null)
        {
            return;
        }

        if (this.m_UsingFilters.FilterItem(item))
        {
            this.ReCollectionItem();
        }
        return;
    }

    public virtual void OnItemManager_ItemRemoving(object arg)
    {
    }

    /// <summary>
    /// Drops the id and refills from the remaining ids in their current order, with no re-sort or
    /// recollect. Ids that ItemManager no longer returns are skipped, and id 0 is ignored.
    /// </summary>
    public virtual void OnItemManager_ItemRemoved(object arg)
    {
        uint itemId = (uint)arg;
        if (itemId == 0)
        {
            return;
        }

        if (null != this.m_SortedItemId && this.m_SortedItemId.Contains((uint)arg))
        {
            this.m_SortedItemId.Remove(itemId);
            List<ClientItemData> TempList = new List<ClientItemData>();
            this.m_SortedItemId.ForEach((id) =>
            {
                ClientItemData i = TSingleton<ItemManager>.Me.GetItem(id);
                if (i != null)
                {
                    TempList.Add(i);
                }
            });

            this.ReFillGrid(TempList);
        }

        return;
    }

    /// <summary>
    /// Refills with an empty list so every grid is emptied. Skipped when nothing is shown.
    /// </summary>
    public virtual void OnItemManager_CleanItem(object arg)
    {
        if (this.m_SortedItemId.Count <= 0)
        {
            return;
        }
        m_SortedItemId.Clear();
        List<ClientItemData> TempList = new List<ClientItemData>();
        this.ReFillGrid(TempList);
    }
    #endregion
    public virtual void OnItemManager_MovingItem(object arg)
    {
    }
    /// <summary>
    /// Compares whether the item was shown with whether it passes the filters now. Shown and still
    /// passing re-sorts the shown items; shown but failing drops it and refills without re-sorting;
    /// not shown but passing recollects fully; neither does nothing.
    /// </summary>
    public virtual void OnItemManager_MovedItem(object arg)
    {
		uint thisId = (uint)arg;

        ClientItemData item = TSingleton<ItemManager>.Me.GetItem(thisId);
        if (item == null)
        {
            return;
        }

        if (null != this.m_SortedItemId)
        {
            bool bInOldPackage = this.m_SortedItemId.Contains(thisId);

            bool isInNewPackage = this.m_UsingFilters.FilterItem(item);
            if (bInOldPackage)
            {
                List<ClientItemData> TempList = new List<ClientItemData>();
                this.m_SortedItemId.ForEach((id) =>
                {
                    ClientItemData i = TSingleton<ItemManager>.Me.GetItem(id);
                    if (i != null)
                    {
                        TempList.Add(i);
                    }
                });
                if (!isInNewPackage)
                {
                    TempList.Remove(item);
                }
                else
                {
                    ReSortItem(m_UsingSortor, TempList);
                }

                this.ReFillGrid(TempList);
            }
            else
            {
                if (isInNewPackage)
                {
                    this.ReCollectionItem();
                }
            }
        }
        return;
    }

	/// <summary>
	/// Only shown items are handled: their ids are resolved again, re-sorted with the current
	/// sorter and refilled, since the change may move the item. An item not shown stays out even if
	/// it now passes.
	/// </summary>
	public virtual void OnItemManager_UpdateItem(object arg)
    {
        uint thisId = (uint)arg;
        ClientItemData item = TSingleton<ItemManager>.Me.GetItem(thisId);
        if (item == null)
        {
            return;
        }

        if (this.m_SortedItemId.Contains((uint)arg))
        {
            List<ClientItemData> TempList = new List<ClientItemData>();
            this.m_SortedItemId.ForEach((id) =>
            {
                ClientItemData i = TSingleton<ItemManager>.Me.GetItem(id);
                if (i != null)
                {
                    TempList.Add(i);
                }
            });

            ReSortItem(this.m_UsingSortor, TempList);

            this.ReFillGrid(TempList);
        }
        return;
    }
    #endregion

    /// <summary>
    /// Does nothing for ids not shown or when the state already matches, so only shown items enter
    /// m_SelectedItems and repeated calls change nothing.
    /// </summary>
    public virtual void SetItemGridSelected(uint item_id, bool selected)
    {
        UIItemGrid itemGrid = FindGridByItemId(item_id);
        if (null == itemGrid)
        {
            return;
        }

        bool has_select = m_SelectedItems.Contains(item_id);
        if (selected == has_select)
        {
            //item already set
            return;
        }

        if (selected)
        {
            itemGrid.SetItemSelected(true);
            m_SelectedItems.Add(item_id);
        }
        else
        {
            itemGrid.SetItemSelected(false);
            m_SelectedItems.Remove(item_id);
        }
    }
}
