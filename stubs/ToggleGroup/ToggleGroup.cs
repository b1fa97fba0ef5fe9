// Stand-in for the toggle-group helper (ToggleGroup): keeps one selected child among its toggle buttons.
using System;
using UnityEngine;

/// <summary>
/// A group of toggle buttons, its direct children. A click on a child's UIButton selects that
/// child and then calls ClickEventHandler. The selected child's ButtonToggler shows as
/// selected, the others' as not.
/// </summary>
public class ToggleGroup : MonoBehaviour
{
	private Transform m_selected;

	/// <summary>Called after a click has changed Selected.</summary>
	public Action ClickEventHandler;

	public Transform Selected
	{
		get { return m_selected; }
		set
		{
			m_selected = value;
			for (var i = 0; i < transform.childCount; i++)
			{
				var toggler = transform.GetChild(i).GetComponent<ButtonToggler>();
				if (toggler != null)
				{
					toggler.Selected = transform.GetChild(i) == value;
				}
			}
		}
	}

	/// <summary>
	/// The first T among the group's children (at any depth) that match accepts; null if none does.
	/// </summary>
	public T FindComponent<T>(Func<T, bool> match) where T : Component
	{
		foreach (var component in GetComponentsInChildren<T>(true))
		{
			if (match(component))
			{
				return component;
			}
		}
		return null;
	}

	void Start()
	{
		for (var i = 0; i < transform.childCount; i++)
		{
			var child = transform.GetChild(i);
			var button = child.GetComponent<UIButton>();
			if (button != null)
			{
				EventDelegate.Add(button.onClick, () => OnChildClicked(child));
			}
		}
	}

	private void OnChildClicked(Transform child)
	{
		Selected = child;
		if (ClickEventHandler != null)
		{
			ClickEventHandler();
		}
	}
}
