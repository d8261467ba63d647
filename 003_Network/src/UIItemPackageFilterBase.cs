/*
 * Defines inclusive min/max ranges for item filtering, and a collection that keeps an item only
 * when every enabled filter accepts it.
 */
#region CSharp

using System;

#endregion

#region Unity

using UnityEngine;

#endregion

#region Custom

using System.Collections.Generic;

#endregion

[Serializable]
public struct ItemSubTypeRange
{
	public ItemSubType Min;

	public ItemSubType Max;

	public bool Contains(ItemSubType type)
	{
		// Both bounds are inclusive; if Min is greater than Max, nothing matches.
		return type >= Min && type <= Max;
	}
}

[Serializable]
public struct ItemAttributeRange
{
    public ItemAttributeFilter Filter;
	public int Min;
	public int Max;

	public bool Contains(int value)
	{
		return value >= Min && value <= Max;
	}
}

[Serializable]
public struct StringItemAttributeRange
{
    public string Property;
    public int Min;
    public int Max;

    public bool Contains(int value)
    {
        return value >= Min && value <= Max;
    }
}

public class UIItemFilterCollection
{
	List<UIItemPackageFilter> Filters = new List<UIItemPackageFilter>();

	/// <summary>
	/// Filters are combined with AND, and an empty collection accepts every item.
	/// </summary>
	public bool FilterItem(ClientItemData item)
	{
		foreach (UIItemPackageFilter filter in Filters)
		{
			if (!filter.FilterItem(item))
			{
				return false;
			}
		}

		return true;
	}

	public void Clear()
	{
		Filters.Clear();
	}

	public void AddFilter(UIItemPackageFilter filter)
	{
        // A null or destroyed filter fails Unity's bool check, and a disabled filter is skipped.
        if (filter && filter.enabled)
		{
            Filters.Add(filter);
		}
	}

	public void AddFilter(ICollection<UIItemPackageFilter> filters)
	{
		foreach (UIItemPackageFilter filter in filters)
		{
            if (filter.enabled)
            {
                AddFilter(filter);
            }
		}
	}
}
