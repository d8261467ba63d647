using System.Collections.Generic;

public static class CollectionTools
{
	/// <summary>
	/// Same length and equal elements in order. Two nulls are equal; null and an array are not.
	/// </summary>
	public static bool ArrayEqual<T>(T[] a, T[] b)
	{
		if (a == b)
		{
			return true;
		}
		if (null == a || null == b || a.Length != b.Length)
		{
			return false;
		}
		EqualityComparer<T> cmp = EqualityComparer<T>.Default;
		for (int i = 0; i < a.Length; i++)
		{
			if (!cmp.Equals(a[i], b[i]))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Orders a and b by their place in priority; values not in the list come after all listed ones.
	/// </summary>
	public static int CompareInPriorityList<T>(List<T> priority, T a, T b)
	{
		int ia = priority.IndexOf(a);
		int ib = priority.IndexOf(b);
		if (ia < 0)
		{
			ia = priority.Count;
		}
		if (ib < 0)
		{
			ib = priority.Count;
		}
		return ia.CompareTo(ib);
	}

	/// <summary>
	/// Adds to dst the entries of src whose keys dst does not hold yet.
	/// </summary>
	public static void DictionaryCheckCombine<TKey, TValue>(Dictionary<TKey, TValue> dst, Dictionary<TKey, TValue> src)
	{
		foreach (KeyValuePair<TKey, TValue> kv in src)
		{
			if (!dst.ContainsKey(kv.Key))
			{
				dst.Add(kv.Key, kv.Value);
			}
		}
	}

	/// <summary>
	/// Removes every occurrence of elem from the stack, keeping the order of the rest.
	/// </summary>
	public static void RemoveStackElement<T>(Stack<T> stack, T elem)
	{
		T[] items = stack.ToArray();
		stack.Clear();
		EqualityComparer<T> cmp = EqualityComparer<T>.Default;
		for (int i = items.Length - 1; i >= 0; i--)
		{
			if (!cmp.Equals(items[i], elem))
			{
				stack.Push(items[i]);
			}
		}
	}
}
