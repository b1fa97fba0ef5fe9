/*
 * Sorter holds only the Direction codes, ASC 1 and DESC 2. SorterBase<T> adds integer field and
 * direction settings, array sorting and display strings for ISortable items.
 */
using UnityEngine;

public abstract class Sorter
{
	public enum Direction
	{
		ASC = 1,
		DESC = 2,
	}
}

public abstract class SorterBase<T> : Sorter where T : ISortable
{
	public int TargetField { get; set; }

	public int SortDirection { get; set; }

	public abstract T[] Sort (T[] o);

	public abstract string SortFieldString { get; }

	/// <summary>
	/// ソートの方向文字列を取得
	/// </summary>
	public abstract string SortDirString { get; }
}
