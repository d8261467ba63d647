/*
 * Compares items for sorting by a fixed chain of keys, where the first nonzero result wins:
 * new-item flag, package subtype, general type and subtype priority lists, configured attribute
 * fields, then CustomCompareFunction, which subclasses may override, and finally ItemBaseID. Keys
 * that are turned off or have empty lists are skipped.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class UIItemPackageSortorBase : MonoBehaviour, IComparer<ClientItemData>
{
	public bool NewItemFront = false;

    public bool OrderByItemBaseId = true;

	public List<PackageSubType> PackageSubTypePriority = new List<PackageSubType>();

	public List<ItemGeneralType> ItemGeneralTypePriority = new List<ItemGeneralType>();

	public List<ItemSubType> ItemSubTypePriority = new List<ItemSubType>();

	public List<ItemAttributeSortor> ItemAttributePriority = new List<ItemAttributeSortor>();

	public virtual int Compare(ClientItemData left, ClientItemData right)
	{
		int result = 0;

		// New

        if (NewItemFront && left.NewFetched != right.NewFetched)
		{
			// Reversed operands put items with NewFetched true first, because true compares
			// greater than false.
			result = right.NewFetched.CompareTo(left.NewFetched);
			if (result != 0)
			{
				return result;
			}
		}

		// Priority

		if (PackageSubTypePriority.Count > 0)
		{
			result = CollectionTools.CompareInPriorityList<PackageSubType>(PackageSubTypePriority, left.GetPackageSubType(), right.GetPackageSubType());
			if (result != 0)
			{
				return result;
			}
		}
		if (ItemGeneralTypePriority.Count > 0)
		{
			result = CollectionTools.CompareInPriorityList<ItemGeneralType>(ItemGeneralTypePriority, left.GetItemGeneralType(), right.GetItemGeneralType());
			if (result != 0)
			{
				return result;
			}
		}
		if (ItemSubTypePriority.Count > 0)
		{
			result = CollectionTools.CompareInPriorityList<ItemSubType>(ItemSubTypePriority, left.GetItemSubType(), right.GetItemSubType());
			if (result != 0)
			{
				return result;
			}
		}
		foreach (ItemAttributeSortor attribute in ItemAttributePriority)
		{
			result = CompareItemAttribute(attribute, left, right);
			if (result != 0)
			{
				return result;
			}
		}
		result = CustomCompareFunction(left, right);

		if (result != 0)
		{
			return result;
		}

        // When this is off, items equal on every earlier key compare as 0.
        if(OrderByItemBaseId)
        {
            return left.ItemBaseID.CompareTo(right.ItemBaseID);
        }

        return 0;
	}

	/// <summary>
	/// Looks up the property name by reflection, first as a field of ItemData read from ServerData,
	/// then of ItemDataEntry read from ClientData. Values are converted to Int32. LessThan gives
	/// ascending order and otherwise the result is negated. An empty name, an unknown field or any
	/// exception during reading or conversion counts as equal (0).
	/// </summary>
	public static int CompareItemAttribute(ItemAttributeSortor attribute, ClientItemData left, ClientItemData right)
	{
		if ("" == attribute.Property)
		{
			return 0;
		}

		//从服务器Item类 和 客户端Item配置表中查找属性
		int result = 0;
		System.Reflection.FieldInfo filed = typeof(ItemData).GetField(attribute.Property);
		if (filed == null)
		{
			filed = typeof(ItemDataEntry).GetField(attribute.Property);
			if(filed == null)
			{
				return 0;
			}
			else
			{
				try
				{
					Int32 lPropValue = Convert.ToInt32(filed.GetValue(left.ClientData));
					Int32 rPropValue = Convert.ToInt32(filed.GetValue(right.ClientData));
					int tmp = lPropValue.CompareTo(rPropValue);
					result = attribute.LessThan ? tmp : -tmp;
				}
				catch (System.Exception)
				{
					result = 0;
				}
			}
		}
		else  //属性是服务器类的属性
		{
			try
			{
				Int32 lPropValue = Convert.ToInt32(filed.GetValue(left.ServerData));
				Int32 rPropValue = Convert.ToInt32(filed.GetValue(right.ServerData));
				int tmp = lPropValue.CompareTo(rPropValue);
				result = attribute.LessThan ? tmp : -tmp;
			}
			catch (System.Exception)
			{
				result = 0;
			}
		}

		return result;
	}

	public virtual int CustomCompareFunction(ClientItemData left, ClientItemData right)
	{
		return 0;
	}
}
