// Stand-in for NGUI's NGUITools: the active-state and hierarchy helpers the game calls, plus the bounds maths the kit uses.
using UnityEngine;

public static class NGUITools
{
	/// <summary>
	/// True when the object is active in the hierarchy.
	/// </summary>
	public static bool GetActive(GameObject go)
	{
		return go != null && go.activeInHierarchy;
	}

	/// <summary>
	/// True when the behaviour is enabled and its object active in the hierarchy.
	/// </summary>
	public static bool GetActive(Behaviour mb)
	{
		return mb != null && mb.enabled && mb.gameObject.activeInHierarchy;
	}

	/// <summary>
	/// Activating sets the object active and, when every child is inactive (the old nested scheme), its
	/// children too, all the way down. Deactivating only sets the object itself inactive.
	/// </summary>
	public static void SetActive(GameObject go, bool state)
	{
		if (go == null)
		{
			return;
		}
		if (state)
		{
			Activate(go.transform);
		}
		else
		{
			go.SetActive(false);
		}
	}

	private static void Activate(Transform t)
	{
		t.gameObject.SetActive(true);
		for (int i = 0; i < t.childCount; ++i)
		{
			if (t.GetChild(i).gameObject.activeSelf)
			{
				return;
			}
		}
		for (int i = 0; i < t.childCount; ++i)
		{
			Activate(t.GetChild(i));
		}
	}

	/// <summary>
	/// The topmost object above the given one (itself when it has no parent).
	/// </summary>
	public static GameObject GetRoot(GameObject go)
	{
		Transform t = go.transform;
		while (t.parent != null)
		{
			t = t.parent;
		}
		return t.gameObject;
	}

	/// <summary>
	/// A world-space point in the local space of the given transform.
	/// </summary>
	internal static Vector3 ToLocal(Transform relativeTo, Vector3 world)
	{
		return relativeTo.localToWorldMatrix.inverse.MultiplyPoint(world);
	}

	/// <summary>
	/// The box around every widget under <paramref name="content"/> (itself included), in the local space of
	/// <paramref name="relativeTo"/>; false when there is no widget.
	/// </summary>
	internal static bool CalculateRelativeWidgetBounds(Transform relativeTo, Transform content, out Vector3 min, out Vector3 max)
	{
		min = Vector3.zero;
		max = Vector3.zero;
		bool found = false;
		foreach (UIWidget w in content.GetComponentsInChildren<UIWidget>())
		{
			foreach (Vector3 corner in w.worldCorners)
			{
				Vector3 v = ToLocal(relativeTo, corner);
				if (!found)
				{
					min = v;
					max = v;
					found = true;
				}
				else
				{
					min = new Vector3(Mathf.Min(min.x, v.x), Mathf.Min(min.y, v.y), Mathf.Min(min.z, v.z));
					max = new Vector3(Mathf.Max(max.x, v.x), Mathf.Max(max.y, v.y), Mathf.Max(max.z, v.z));
				}
			}
		}
		return found;
	}
}
