// Stand-in for NGUI's UIGrid, UITable and UIWrapContent: they lay out the children of their object in cells.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lays the children out in cells of cellWidth x cellHeight, left to right and top to bottom (maxPerLine
/// per line, 0 meaning one line). With sorting on, the children are ordered (by name when Alphabetic) and
/// take that order as their child order. No child is hidden.
/// </summary>
public class UIGrid : UIWidgetContainer
{
	public enum Arrangement
	{
		Horizontal,
	}

	public enum Sorting
	{
		None,
		Alphabetic,
		Horizontal,
		Vertical,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	/// <summary>
	/// Whether inactive children are left out of the layout.
	/// </summary>
	public bool hideInactive = false;

	protected virtual void Start()
	{
		Reposition();
	}

	/// <summary>
	/// The children in layout order.
	/// </summary>
	public BetterList<Transform> GetChildList()
	{
		Transform myTrans = transform;
		BetterList<Transform> list = new BetterList<Transform>();
		for (int i = 0; i < myTrans.childCount; ++i)
		{
			Transform t = myTrans.GetChild(i);
			if (!hideInactive || NGUITools.GetActive(t.gameObject))
			{
				list.Add(t);
			}
		}
		switch (sorting)
		{
		case Sorting.Alphabetic:
			list.Sort(SortByName);
			break;
		case Sorting.Horizontal:
			list.Sort(SortHorizontal);
			break;
		case Sorting.Vertical:
			list.Sort(SortVertical);
			break;
		}
		return list;
	}

	/// <summary>
	/// The child at that place of the layout order, null past the end.
	/// </summary>
	public Transform GetChild(int index)
	{
		BetterList<Transform> list = GetChildList();
		return (index < list.size) ? list[index] : null;
	}

	/// <summary>
	/// Moves the object under the grid and lays the grid out again.
	/// </summary>
	public void AddChild(Transform trans)
	{
		if (trans != null)
		{
			trans.parent = transform;
			Reposition();
		}
	}

	/// <summary>
	/// Puts every child in its cell (keeping its z).
	/// </summary>
	public virtual void Reposition()
	{
		BetterList<Transform> list = GetChildList();
		int x = 0;
		int y = 0;
		foreach (Transform t in list)
		{
			float depth = t.localPosition.z;
			t.localPosition = (arrangement == Arrangement.Horizontal)
				? new Vector3(cellWidth * x, -cellHeight * y, depth)
				: new Vector3(cellWidth * y, -cellHeight * x, depth);
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
		if (sorting != Sorting.None)
		{
			for (int i = 0; i < list.size; ++i)
			{
				list[i].SetSiblingIndex(i);
			}
		}
	}

	public static int SortByName(Transform a, Transform b)
	{
		return string.CompareOrdinal(a.name, b.name);
	}

	public static int SortHorizontal(Transform a, Transform b)
	{
		return a.localPosition.x.CompareTo(b.localPosition.x);
	}

	public static int SortVertical(Transform a, Transform b)
	{
		return b.localPosition.y.CompareTo(a.localPosition.y);
	}
}

/// <summary>
/// Lays the children out in a table of <see cref="columns"/> columns (0: one row), top to bottom; each
/// column is as wide and each row as high as its largest child (measured by the widgets under it).
/// </summary>
public class UITable : UIWidgetContainer
{
	public int columns = 0;

	public Vector2 padding = Vector2.zero;

	/// <summary>
	/// Whether inactive children are left out of the layout.
	/// </summary>
	public bool hideInactive = true;

	protected virtual void Start()
	{
		Reposition();
	}

	public void Reposition()
	{
		Transform myTrans = transform;
		List<Transform> children = new List<Transform>();
		for (int i = 0; i < myTrans.childCount; ++i)
		{
			Transform t = myTrans.GetChild(i);
			if (!hideInactive || NGUITools.GetActive(t.gameObject))
			{
				children.Add(t);
			}
		}
		if (children.Count == 0)
		{
			return;
		}

		int cols = (columns > 0) ? columns : children.Count;
		int rows = (children.Count + cols - 1) / cols;
		Vector3[] mins = new Vector3[children.Count];
		Vector3[] maxs = new Vector3[children.Count];
		float[] colWidth = new float[cols];
		float[] rowHeight = new float[rows];
		for (int i = 0; i < children.Count; ++i)
		{
			Transform t = children[i];
			NGUITools.CalculateRelativeWidgetBounds(t, t, out mins[i], out maxs[i]);
			Vector3 scale = t.localScale;
			mins[i] = Vector3.Scale(mins[i], scale);
			maxs[i] = Vector3.Scale(maxs[i], scale);
			colWidth[i % cols] = Mathf.Max(colWidth[i % cols], maxs[i].x - mins[i].x);
			rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], maxs[i].y - mins[i].y);
		}

		float yOffset = 0f;
		for (int row = 0; row < rows; ++row)
		{
			float xOffset = 0f;
			for (int col = 0; col < cols; ++col)
			{
				int i = row * cols + col;
				if (i >= children.Count)
				{
					break;
				}
				Transform t = children[i];
				float depth = t.localPosition.z;
				t.localPosition = new Vector3(xOffset - mins[i].x + padding.x, -yOffset - maxs[i].y - padding.y, depth);
				xOffset += colWidth[col] + padding.x * 2f;
			}
			yOffset += rowHeight[row] + padding.y * 2f;
		}
	}
}

/// <summary>
/// Lines the children up itemSize apart along the scroll view's direction, and moves those that have left
/// the view far behind to the other end, so the row wraps round. Children are not hidden.
/// </summary>
public class UIWrapContent : MonoBehaviour
{
	public int itemSize = 100;

	private UIPanel m_panel;
	private bool m_horizontal = false;
	private List<Transform> m_children = new List<Transform>();

	protected virtual void Start()
	{
		SortBasedOnScrollMovement();
		WrapContent();
	}

	/// <summary>
	/// Orders the children by their position along the scroll direction and lines them up from the start.
	/// Does nothing without a scroll view above.
	/// </summary>
	public void SortBasedOnScrollMovement()
	{
		if (!CacheScrollView())
		{
			return;
		}
		m_children.Clear();
		for (int i = 0; i < transform.childCount; ++i)
		{
			m_children.Add(transform.GetChild(i));
		}
		if (m_horizontal)
		{
			m_children.Sort(UIGrid.SortHorizontal);
		}
		else
		{
			m_children.Sort(UIGrid.SortVertical);
		}
		for (int i = 0; i < m_children.Count; ++i)
		{
			Transform t = m_children[i];
			t.localPosition = m_horizontal ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
		}
	}

	/// <summary>
	/// Moves each child lying more than half the row's length from the view's centre to the other end.
	/// </summary>
	public void WrapContent()
	{
		if (m_panel == null && !CacheScrollView())
		{
			return;
		}
		float extents = itemSize * m_children.Count * 0.5f;
		Vector3[] corners = m_panel.worldCorners;
		Vector3 center = (NGUITools.ToLocal(transform, corners[0]) + NGUITools.ToLocal(transform, corners[2])) * 0.5f;
		foreach (Transform t in m_children)
		{
			if (t == null)
			{
				continue;
			}
			Vector3 pos = t.localPosition;
			float distance = m_horizontal ? pos.x - center.x : pos.y - center.y;
			float shift = 0f;
			if (distance < -extents)
			{
				shift = extents * 2f;
			}
			else if (distance > extents)
			{
				shift = -extents * 2f;
			}
			if (shift != 0f)
			{
				if (m_horizontal)
				{
					pos.x += shift;
				}
				else
				{
					pos.y += shift;
				}
				t.localPosition = pos;
			}
		}
	}

	private bool CacheScrollView()
	{
		UIScrollView scrollView = GetComponentInParent<UIScrollView>();
		if (scrollView == null)
		{
			return false;
		}
		m_panel = scrollView.panel;
		m_horizontal = scrollView.movement == UIScrollView.Movement.Horizontal;
		return true;
	}
}
