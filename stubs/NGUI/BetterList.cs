// Stand-in for NGUI's BetterList: the growable list that UIGrid.GetChildList returns.
using System.Collections.Generic;

/// <summary>
/// A list that exposes its buffer; only the first <see cref="size"/> items of the buffer are in use.
/// </summary>
public class BetterList<T>
{
	public T[] buffer;

	public int size = 0;

	public IEnumerator<T> GetEnumerator()
	{
		if (buffer != null)
		{
			for (int i = 0; i < size; ++i)
			{
				yield return buffer[i];
			}
		}
	}

	public T this[int i]
	{
		get { return buffer[i]; }
		set { buffer[i] = value; }
	}

	public void Add(T item)
	{
		if (buffer == null || size == buffer.Length)
		{
			T[] grown = new T[(buffer == null) ? 32 : System.Math.Max(buffer.Length << 1, 32)];
			if (buffer != null && size > 0)
			{
				buffer.CopyTo(grown, 0);
			}
			buffer = grown;
		}
		buffer[size++] = item;
	}

	public int IndexOf(T item)
	{
		if (buffer == null)
		{
			return -1;
		}
		for (int i = 0; i < size; ++i)
		{
			if (EqualityComparer<T>.Default.Equals(buffer[i], item))
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// A copy of the items in use.
	/// </summary>
	public T[] ToArray()
	{
		T[] items = new T[size];
		if (size > 0)
		{
			System.Array.Copy(buffer, items, size);
		}
		return items;
	}

	public delegate int CompareFunc(T left, T right);

	/// <summary>
	/// Stable sort of the items in use.
	/// </summary>
	public void Sort(CompareFunc comparer)
	{
		for (int i = 1; i < size; ++i)
		{
			T item = buffer[i];
			int j = i - 1;
			while (j >= 0 && comparer(buffer[j], item) > 0)
			{
				buffer[j + 1] = buffer[j];
				--j;
			}
			buffer[j + 1] = item;
		}
	}
}
