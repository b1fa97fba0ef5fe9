// Stand-in for NGUI's UIRect and UIWidget: the rectangle base of panels and widgets (alpha, size, depth, colour, corners, anchors).
using UnityEngine;

/// <summary>
/// Base of panels and widgets. Abstract in NGUI; concrete here, so that an object can carry a bare one.
/// </summary>
public class UIRect : MonoBehaviour
{
	[SerializeField] private float m_alpha = 1f;
	private Transform m_anchorTarget;
	private int m_anchorLeft;
	private int m_anchorBottom;
	private int m_anchorRight;
	private int m_anchorTop;

	public virtual float alpha
	{
		get { return m_alpha; }
		set { m_alpha = Mathf.Clamp01(value); }
	}

	/// <summary>
	/// Bottom-left, top-left, top-right, bottom-right, in world space; a bare rect is a point.
	/// </summary>
	public virtual Vector3[] worldCorners
	{
		get
		{
			Vector3 p = transform.position;
			return new Vector3[] { p, p, p, p };
		}
	}

	/// <summary>
	/// Midpoints of the left, top, right and bottom edges, in world space or relative to the given transform.
	/// </summary>
	public virtual Vector3[] GetSides(Transform relativeTo)
	{
		Vector3[] c = worldCorners;
		Vector3[] sides = new Vector3[]
		{
			(c[0] + c[1]) * 0.5f,
			(c[1] + c[2]) * 0.5f,
			(c[2] + c[3]) * 0.5f,
			(c[3] + c[0]) * 0.5f,
		};
		if (relativeTo != null)
		{
			for (int i = 0; i < 4; ++i)
			{
				sides[i] = NGUITools.ToLocal(relativeTo, sides[i]);
			}
		}
		return sides;
	}

	/// <summary>
	/// Anchors the four edges to the target's edges, each moved by its offset in pixels (all zero: the same
	/// bounds as the target). The anchors are followed every frame.
	/// </summary>
	public void SetAnchor(GameObject go, int left, int bottom, int right, int top)
	{
		m_anchorTarget = (go != null) ? go.transform : null;
		m_anchorLeft = left;
		m_anchorBottom = bottom;
		m_anchorRight = right;
		m_anchorTop = top;
		UpdateAnchors();
	}

	protected virtual void Update()
	{
		UpdateAnchors();
	}

	private void UpdateAnchors()
	{
		if (m_anchorTarget == null)
		{
			return;
		}
		Vector3[] corners = TargetCorners(m_anchorTarget);
		Transform parent = transform.parent;
		Vector3 bl = (parent != null) ? NGUITools.ToLocal(parent, corners[0]) : corners[0];
		Vector3 tr = (parent != null) ? NGUITools.ToLocal(parent, corners[2]) : corners[2];
		OnAnchor(bl.x + m_anchorLeft, bl.y + m_anchorBottom, tr.x + m_anchorRight, tr.y + m_anchorTop);
	}

	/// <summary>
	/// World corners of an anchor target: its rect, else its root's screen area, else its position.
	/// </summary>
	private static Vector3[] TargetCorners(Transform target)
	{
		UIRect rect = target.GetComponent<UIRect>();
		if (rect != null)
		{
			return rect.worldCorners;
		}
		UIRoot root = target.GetComponent<UIRoot>();
		if (root != null)
		{
			float h = root.activeHeight * 0.5f;
			float w = h * Screen.width / Screen.height;
			return new Vector3[]
			{
				target.TransformPoint(new Vector3(-w, -h, 0f)),
				target.TransformPoint(new Vector3(-w, h, 0f)),
				target.TransformPoint(new Vector3(w, h, 0f)),
				target.TransformPoint(new Vector3(w, -h, 0f)),
			};
		}
		Vector3 p = target.position;
		return new Vector3[] { p, p, p, p };
	}

	/// <summary>
	/// Takes the anchored edges, in the parent's space.
	/// </summary>
	protected virtual void OnAnchor(float left, float bottom, float right, float top)
	{
	}
}

/// <summary>
/// A rectangle of the screen with a colour and a draw depth, centred on its transform. Nothing is drawn.
/// </summary>
public class UIWidget : UIRect
{
	[SerializeField] private Color m_color = Color.white;
	[SerializeField] private int m_depth = 0;
	[SerializeField] private int m_width = 100;
	[SerializeField] private int m_height = 100;

	public Color color
	{
		get { return m_color; }
		set { m_color = value; }
	}

	/// <summary>
	/// The alpha of <see cref="color"/>.
	/// </summary>
	public override float alpha
	{
		get { return m_color.a; }
		set { m_color.a = Mathf.Clamp01(value); }
	}

	public int depth
	{
		get { return m_depth; }
		set { m_depth = value; }
	}

	public int width
	{
		get { return m_width; }
		set { m_width = value; }
	}

	public int height
	{
		get { return m_height; }
		set { m_height = value; }
	}

	public override Vector3[] worldCorners
	{
		get
		{
			float x = m_width * 0.5f;
			float y = m_height * 0.5f;
			return new Vector3[]
			{
				transform.TransformPoint(new Vector3(-x, -y, 0f)),
				transform.TransformPoint(new Vector3(-x, y, 0f)),
				transform.TransformPoint(new Vector3(x, y, 0f)),
				transform.TransformPoint(new Vector3(x, -y, 0f)),
			};
		}
	}

	protected override void OnAnchor(float left, float bottom, float right, float top)
	{
		Vector3 pos = transform.localPosition;
		transform.localPosition = new Vector3((left + right) * 0.5f, (bottom + top) * 0.5f, pos.z);
		m_width = Mathf.RoundToInt(right - left);
		m_height = Mathf.RoundToInt(top - bottom);
	}
}
