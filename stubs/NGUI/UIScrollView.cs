// Stand-in for NGUI's UIScrollView, UIDragScrollView, UIDragObject, UICenterOnChild and SpringPosition: content moved within a clipping panel.
using UnityEngine;

/// <summary>
/// Moves the content under a clipping panel: the object itself moves and the panel's clip area moves back
/// by the same amount, so the view stays put and the content slides through it.
/// </summary>
public class UIScrollView : MonoBehaviour
{
	public enum Movement
	{
		Horizontal,
		Vertical,
	}

	public Movement movement = Movement.Horizontal;

	/// <summary>
	/// Share of the view's size that one unit of <see cref="Scroll"/> moves the content.
	/// </summary>
	public float scrollWheelFactor = 0.25f;

	private UIPanel m_panel;

	/// <summary>
	/// The panel on this object.
	/// </summary>
	public UIPanel panel
	{
		get
		{
			if (m_panel == null)
			{
				m_panel = GetComponent<UIPanel>();
			}
			return m_panel;
		}
	}

	public bool canMoveHorizontally
	{
		get { return movement != Movement.Vertical; }
	}

	public bool canMoveVertically
	{
		get { return movement != Movement.Horizontal; }
	}

	/// <summary>
	/// Moves the content by the given amount (in this object's parent space).
	/// </summary>
	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		UIPanel p = panel;
		if (p != null)
		{
			Vector2 offset = p.clipOffset;
			p.clipOffset = new Vector2(offset.x - relative.x, offset.y - relative.y);
		}
	}

	/// <summary>
	/// Shows the start of the content: its top-left corner at the view's top-left.
	/// </summary>
	public void ResetPosition()
	{
		if (NGUITools.GetActive(this))
		{
			SetDragAmount(0f, 0f, false);
		}
	}

	/// <summary>
	/// Shows the part of the content given by x (0 left .. 1 right) and y (0 top .. 1 bottom). Does nothing
	/// when there is no content.
	/// </summary>
	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		UIPanel p = panel;
		if (p == null)
		{
			return;
		}
		Vector3 min;
		Vector3 max;
		if (!NGUITools.CalculateRelativeWidgetBounds(transform, transform, out min, out max) || min.x == max.x || min.y == max.y)
		{
			return;
		}
		Vector4 clip = p.finalClipRegion;
		float hx = clip.z * 0.5f;
		float hy = clip.w * 0.5f;
		float left = min.x + hx;
		float right = max.x - hx;
		float bottom = min.y + hy;
		float top = max.y - hy;
		float ox = Mathf.Lerp(left, right, x);
		float oy = Mathf.Lerp(top, bottom, y);
		Vector3 relative = new Vector3(canMoveHorizontally ? clip.x - ox : 0f, canMoveVertically ? clip.y - oy : 0f, 0f);
		MoveRelative(relative);
		if (updateScrollbars)
		{
			UpdateScrollbars();
		}
	}

	/// <summary>
	/// Brings the scroll bars in line with the content. This stand-in has no scroll bars (nothing is drawn),
	/// so there is nothing to move.
	/// </summary>
	public void UpdateScrollbars()
	{
	}

	/// <summary>
	/// A turn of the mouse wheel: a positive delta moves the content left (or down) by delta x
	/// scrollWheelFactor of the view's width (or height).
	/// </summary>
	public void Scroll(float delta)
	{
		if (!enabled || !NGUITools.GetActive(gameObject) || scrollWheelFactor == 0f)
		{
			return;
		}
		UIPanel p = panel;
		float w = (p != null) ? p.width : Screen.width;
		float h = (p != null) ? p.height : Screen.height;
		float amount = delta * scrollWheelFactor;
		MoveRelative(new Vector3(canMoveHorizontally ? -amount * w : 0f, (canMoveVertically && !canMoveHorizontally) ? -amount * h : 0f, 0f));
	}
}

/// <summary>
/// Passes drags on its object to the scroll view above. The player does not drag, so it only holds its
/// enabled state.
/// </summary>
public class UIDragScrollView : MonoBehaviour
{
}

/// <summary>
/// Moves its object with a drag and lets it glide on afterwards. The player does not drag, so there is no
/// glide to stop.
/// </summary>
public class UIDragObject : MonoBehaviour
{
	/// <summary>
	/// Stops the glide left by a drag (there is none to stop).
	/// </summary>
	public void CancelMovement()
	{
	}
}

/// <summary>
/// Centres a child of its object in the view of the scroll view above: the content is moved at once, then
/// onFinished runs.
/// </summary>
public class UICenterOnChild : MonoBehaviour
{
	/// <summary>
	/// Runs when a centring has finished.
	/// </summary>
	public SpringPosition.OnFinished onFinished;

	private GameObject m_centeredObject;

	/// <summary>
	/// The child centred last.
	/// </summary>
	public GameObject centeredObject
	{
		get { return m_centeredObject; }
	}

	protected virtual void Start()
	{
		Recenter();
	}

	/// <summary>
	/// Centres the child nearest to the view's centre (the object's origin when there is no scroll view).
	/// </summary>
	public void Recenter()
	{
		Vector3 center = ViewCenter();
		Transform closest = null;
		float best = float.MaxValue;
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeInHierarchy)
			{
				continue;
			}
			float d = (t.position - center).sqrMagnitude;
			if (d < best)
			{
				best = d;
				closest = t;
			}
		}
		if (closest != null)
		{
			CenterOn(closest);
		}
	}

	/// <summary>
	/// Moves the scroll view's content so that the target sits at the view's centre.
	/// </summary>
	public void CenterOn(Transform target)
	{
		if (target == null)
		{
			return;
		}
		m_centeredObject = target.gameObject;
		UIScrollView scrollView = GetComponentInParent<UIScrollView>();
		if (scrollView != null && scrollView.panel != null)
		{
			Transform panelTrans = scrollView.transform;
			Vector3 offset = NGUITools.ToLocal(panelTrans, target.position) - NGUITools.ToLocal(panelTrans, ViewCenter());
			if (!scrollView.canMoveHorizontally)
			{
				offset.x = 0f;
			}
			if (!scrollView.canMoveVertically)
			{
				offset.y = 0f;
			}
			offset.z = 0f;
			scrollView.MoveRelative(-offset);
		}
		if (onFinished != null)
		{
			onFinished();
		}
	}

	private Vector3 ViewCenter()
	{
		UIScrollView scrollView = GetComponentInParent<UIScrollView>();
		if (scrollView == null || scrollView.panel == null)
		{
			return transform.position;
		}
		Vector3[] corners = scrollView.panel.worldCorners;
		return (corners[0] + corners[2]) * 0.5f;
	}
}

/// <summary>
/// Springs its object's local position to a target, a little each frame, and runs onFinished on arrival.
/// </summary>
public class SpringPosition : MonoBehaviour
{
	public delegate void OnFinished();

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	protected virtual void Update()
	{
		float delta = Time.deltaTime;
		Vector3 before = transform.localPosition;
		Vector3 after = Vector3.Lerp(before, target, SpringLerp(strength, delta));
		if ((after - target).sqrMagnitude < 0.01f)
		{
			after = target;
			enabled = false;
			transform.localPosition = after;
			if (onFinished != null)
			{
				onFinished();
			}
			return;
		}
		transform.localPosition = after;
	}

	/// <summary>
	/// Share of the way covered in deltaTime by a spring of that strength.
	/// </summary>
	private static float SpringLerp(float strength, float deltaTime)
	{
		if (deltaTime > 1f)
		{
			deltaTime = 1f;
		}
		int ms = Mathf.RoundToInt(deltaTime * 1000f);
		return 1f - Mathf.Pow(1f - 0.001f * strength, ms);
	}

	/// <summary>
	/// Starts (or restarts) the spring on the object towards the local position.
	/// </summary>
	public static SpringPosition Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPosition sp = go.GetComponent<SpringPosition>();
		if (sp == null)
		{
			sp = go.AddComponent<SpringPosition>();
		}
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		if (!sp.enabled)
		{
			sp.enabled = true;
		}
		return sp;
	}
}
