/*
 * Specializes the packed container for a bag with a limited number of open slots. Grids past the
 * open count are shown closed. Refills keep already placed items in their current grid instead of
 * repacking them, and ExpandPackage resizes the grid list when the slot count changes. Clicking a
 * grid first clears the item's new flag, then raises the normal click.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

internal class UIItemPackageContainerPackage : UIItemPackageContainerBase
{
	/// <summary>
	/// Open slot count set by ExpandPackage. Refills show grids at or beyond it as closed.
	/// </summary>
	UInt16 CurPackageGridNum = 0;
	/// <summary>
	/// Makes the next refill repack items by sorted index instead of keeping their positions. That
	/// refill clears it.
	/// </summary>
	bool m_IsExpandGrid = false;
	
	/// <summary>
	/// Clears the item's new flag and updates the grid's new mark before the click handlers run.
	/// </summary>
	internal override void CallItemGridClicked(UIItemGrid grid)
	{
		if (null == grid)
		{
			return;
		}
		if (grid.GridItemData != null)
		{
			grid.GridItemData.NewFetched = false;
			grid.SetItemNewFlag(grid.GridItemData);
		}
		base.CallItemGridClicked(grid);
	}

	/// <summary>
	/// Ids of shown items whose IsOneKeySold is non-zero, in m_SortedItemId order.
	/// </summary>
	public List<UInt32> CurPageWhiteItem()
	{
		List<UInt32> itemList = new List<uint>();
		
		for (int index = 0, c = m_SortedItemId.Count; index < c; ++index)
		{
			ClientItemData item = TSingleton<ItemManager>.Me.GetItem(m_SortedItemId[index]);
			if (item != null && item.ClientData.IsOneKeySold != 0)
			{
				itemList.Add(item.ItemThisID);
			}
		}
		
		return itemList;
	}

    protected bool IsGridOpen(int idx)
    {
        return idx < CurPackageGridNum;
    }

    public override void ReFillGrid(List<ClientItemData> sorted_items)
    {
		if (m_IsExpandGrid)
		{
			m_IsExpandGrid = false;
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

                    grid.SetGridOpen(IsGridOpen(idx_grid));
					continue;
				}
				
				grid.SetGridItem(sorted_items[idx_grid]);
				m_SortedItemId.Add(grid.GridItemId);
			}
		}
		else
		{
			// Keeps placed items in place. A grid whose current item is still in sorted_items
			// keeps it, and that item is removed from the caller's list. Other grids are emptied,
			// and the leftover items then fill the first empty grids.
			m_SortedItemId.Clear();
			

			//Pervent item added and seened before "RemoveItem".
			for (int idx_grid = 0; idx_grid < MaxItemCount; ++idx_grid)
			{
				UIItemGrid grid = m_IndexBaseItemGrid[idx_grid];
                if (null == grid)
                {
                    continue;
                }

				ClientItemData tempItem = sorted_items.Find(testItem=>grid.GridItemId == testItem.ItemThisID);
				if (tempItem == null)
				{
					grid.Clean();

                    grid.SetGridOpen(IsGridOpen(idx_grid));
				}
				else
				{
					m_SortedItemId.Add(tempItem.ItemThisID);
					sorted_items.Remove(tempItem);
					grid.SetGridItem(tempItem);
				}
			}

			for (int i = 0, TempCnt = sorted_items.Count; i < TempCnt; ++i)
			{
				m_SortedItemId.Add(sorted_items[i].ItemThisID);
				UIItemGrid grid = GetEmptyGrid();
				grid.SetGridItem(sorted_items[i]);
			}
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
            catch (Exception ex)
            {
                Debug.LogError(ex.Message + ex.StackTrace);
            }
        }
    }

    /// <summary>
    /// Opens num slots and sizes the grid list to num. It adds one row of OneRowNum closed grids
    /// when the next row has a non-zero OpenCost, counting rows from the opened grid count minus
    /// the VIP PackNum. It then rebuilds the grids and recollects with repacking.
    /// </summary>
    public void ExpandPackage(ushort num, ushort maxNum)
    {
        m_IsExpandGrid = true;
		CurPackageGridNum = num;
		MaxItemCount = num;

        VIP pVip = null;
        UInt32 nMaxNum = TSingleton<ItemManager>.Me.PackageGridInfo.OpenedGridNum;
        MainPlayerBaseComponent playerBaseCom = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
        if (null != playerBaseCom)
        {
            UInt32 vipLv = playerBaseCom.GetValueT<UInt32>("VipLevel", 0);
            pVip = RCD.Vip(vipLv);
        }

        if (null != pVip)
        {
            nMaxNum -= pVip.PackNum;
            // Rows past the initial slots, rounded up, plus one. For example, nMaxNum 42,
            // InitPackageNum 30 and OneRowNum 5 give (12 + 4) / 5 + 1 = 4.
            long iBagRow = ((long)(nMaxNum - item_define.InitPackageNum) + (item_define.OneRowNum - 1)) / item_define.OneRowNum + 1;

            Some nSome = RCD.Some();
            if (nSome != null)
            {
                UInt32 nCost = nSome.OpenCost((UInt32)iBagRow);
                if (nCost != 0)
                {
                    MaxItemCount = (int)(CurPackageGridNum + item_define.OneRowNum);
                }
            }
        }

        CreateItemGrids();
        ReCollectionItem();
    }
}
