// Stand-in for NGUI's UIPanel and UIRoot: the panel that groups widgets (alpha, depth, clip area) and the root that sets the UI's virtual height.
using UnityEngine;

/// <summary>
/// Groups the widgets under it. A panel whose clip region has a size clips to that region, moved by
/// <see cref="clipOffset"/>; any other panel covers the screen area of its root.
/// </summary>
public class UIPanel : UIRect
{
	[SerializeField] private int m_depth = 0;
	[SerializeField] private Vector4 m_clipRegion = new Vector4(0f, 0f, 0f, 0f);
	[SerializeField] private Vector2 m_clipOffset = Vector2.zero;

	public int depth
	{
		get { return m_depth; }
		set { m_depth = value; }
	}

	/// <summary>
	/// How far the clip area has been moved (a scroll view moves it against its own motion).
	/// </summary>
	public Vector2 clipOffset
	{
		get { return m_clipOffset; }
		set { m_clipOffset = value; }
	}

	private bool clips
	{
		get { return m_clipRegion.z > 0f && m_clipRegion.w > 0f; }
	}

	/// <summary>
	/// Centre and size of the visible area in the panel's space.
	/// </summary>
	public Vector4 finalClipRegion
	{
		get
		{
			if (clips)
			{
				return new Vector4(m_clipRegion.x + m_clipOffset.x, m_clipRegion.y + m_clipOffset.y, m_clipRegion.z, m_clipRegion.w);
			}
			Vector2 size = ViewSize();
			return new Vector4(0f, 0f, size.x, size.y);
		}
	}

	public float width
	{
		get { return finalClipRegion.z; }
	}

	public float height
	{
		get { return finalClipRegion.w; }
	}

	/// <summary>
	/// The screen in UI units: the root's height, and the width the screen's shape gives it.
	/// </summary>
	private Vector2 ViewSize()
	{
		float screenHeight = Mathf.Max(2, Screen.height);
		UIRoot root = GetComponentInParent<UIRoot>();
		float h = (root != null) ? root.activeHeight : screenHeight;
		return new Vector2(h * Screen.width / screenHeight, h);
	}

	public override Vector3[] worldCorners
	{
		get
		{
			Vector4 r = finalClipRegion;
			float x0 = r.x - r.z * 0.5f;
			float y0 = r.y - r.w * 0.5f;
			float x1 = x0 + r.z;
			float y1 = y0 + r.w;
			return new Vector3[]
			{
				transform.TransformPoint(new Vector3(x0, y0, 0f)),
				transform.TransformPoint(new Vector3(x0, y1, 0f)),
				transform.TransformPoint(new Vector3(x1, y1, 0f)),
				transform.TransformPoint(new Vector3(x1, y0, 0f)),
			};
		}
	}

	/// <summary>
	/// True when the box around the four world-space points overlaps the visible area.
	/// </summary>
	public bool IsVisible(Vector3 a, Vector3 b, Vector3 c, Vector3 d)
	{
		Vector3[] points = new Vector3[] { a, b, c, d };
		float minX = float.MaxValue;
		float minY = float.MaxValue;
		float maxX = float.MinValue;
		float maxY = float.MinValue;
		foreach (Vector3 p in points)
		{
			Vector3 v = NGUITools.ToLocal(transform, p);
			minX = Mathf.Min(minX, v.x);
			minY = Mathf.Min(minY, v.y);
			maxX = Mathf.Max(maxX, v.x);
			maxY = Mathf.Max(maxY, v.y);
		}
		Vector4 r = finalClipRegion;
		float left = r.x - r.z * 0.5f;
		float bottom = r.y - r.w * 0.5f;
		return maxX >= left && minX <= left + r.z && maxY >= bottom && minY <= bottom + r.w;
	}

	/// <summary>
	/// An anchored panel that clips takes the anchored bounds as its clip area.
	/// </summary>
	protected override void OnAnchor(float left, float bottom, float right, float top)
	{
		if (!clips)
		{
			return;
		}
		Vector3 pos = transform.localPosition;
		m_clipRegion = new Vector4((left + right) * 0.5f - pos.x - m_clipOffset.x, (bottom + top) * 0.5f - pos.y - m_clipOffset.y, right - left, top - bottom);
	}
}

/// <summary>
/// The top of a UI: fixes how many UI units the screen is high.
/// </summary>
public class UIRoot : MonoBehaviour
{
	public enum Scaling
	{
		PixelPerfect,
		FixedSize,
	}

	public Scaling scalingStyle = Scaling.PixelPerfect;

	/// <summary>
	/// The height of a fixed-size UI.
	/// </summary>
	public int manualHeight = 720;

	/// <summary>
	/// Bounds of a pixel-perfect UI's height.
	/// </summary>
	public int minimumHeight = 320;

	public int maximumHeight = 1536;

	/// <summary>
	/// The UI's height in UI units: the manual height when fixed, else the screen height within the bounds.
	/// </summary>
	public int activeHeight
	{
		get
		{
			if (scalingStyle != Scaling.PixelPerfect)
			{
				return manualHeight;
			}
			int height = Mathf.Max(2, Screen.height);
			if (height < minimumHeight)
			{
				return minimumHeight;
			}
			if (height > maximumHeight)
			{
				return maximumHeight;
			}
			return height;
		}
	}

	/// <summary>
	/// Scales the root so that its active height spans two world units, as the UI camera expects.
	/// </summary>
	protected virtual void Update()
	{
		float size = 2f / activeHeight;
		Vector3 ls = transform.localScale;
		if (ls.x != size || ls.y != size || ls.z != size)
		{
			transform.localScale = new Vector3(size, size, size);
		}
	}
}
