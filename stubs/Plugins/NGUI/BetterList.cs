// Stand-in for the NGUI library: BetterList, NGUI's growable list with a public buffer and size.
using System.Collections.Generic;

public class BetterList<T>
{
	public T[] buffer;
	public int size = 0;

	public T this[int i]
	{
		get { return buffer[i]; }
		set { buffer[i] = value; }
	}

	public IEnumerator<T> GetEnumerator()
	{
		for (int i = 0; i < size; ++i) yield return buffer[i];
	}

	public void Add(T item)
	{
		if (buffer == null || size == buffer.Length)
		{
			T[] grown = new T[buffer == null ? 32 : buffer.Length << 1];
			if (buffer != null) System.Array.Copy(buffer, grown, size);
			buffer = grown;
		}
		buffer[size++] = item;
	}

	public int IndexOf(T item)
	{
		for (int i = 0; i < size; ++i)
			if (EqualityComparer<T>.Default.Equals(buffer[i], item)) return i;
		return -1;
	}

	public bool Contains(T item) { return IndexOf(item) >= 0; }

	public bool Remove(T item)
	{
		int index = IndexOf(item);
		if (index < 0) return false;
		RemoveAt(index);
		return true;
	}

	/// <summary>
	/// This stub does not check the index: an index outside 0 to size-1 still lowers size and
	/// clears or throws, where NGUI's BetterList ignores it.
	/// </summary>
	public void RemoveAt(int index)
	{
		--size;
		if (index < size) System.Array.Copy(buffer, index + 1, buffer, index, size - index);
		buffer[size] = default(T);
	}

	public void Clear()
	{
		if (buffer != null) System.Array.Clear(buffer, 0, buffer.Length);
		size = 0;
	}

	public T[] ToArray()
	{
		T[] copy = new T[size];
		if (size > 0) System.Array.Copy(buffer, copy, size);
		return copy;
	}
}
