// Stand-in for NGUI's UIInput, UIToggle and UIProgressBar: value holders that run their onChange / onSubmit lists.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A text field. Its value shows in the label under it; typing (the player's `type`) sets the value and
/// submits it.
/// </summary>
public class UIInput : MonoBehaviour
{
	/// <summary>
	/// The input whose onChange or onSubmit list is running.
	/// </summary>
	public static UIInput current;

	private static UIInput m_selection;

	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] private string m_value = "";
	private UILabel m_label;

	/// <summary>
	/// The text typed; a change shows in the label and runs the onChange list.
	/// </summary>
	public string value
	{
		get { return m_value; }
		set
		{
			string text = value ?? "";
			if (m_value == text)
			{
				return;
			}
			m_value = text;
			UILabel label = FindLabel();
			if (label != null)
			{
				label.text = m_value;
			}
			if (current == null)
			{
				current = this;
				try
				{
					EventDelegate.Execute(onChange);
				}
				finally
				{
					current = null;
				}
			}
		}
	}

	/// <summary>
	/// True while this input has the keyboard focus.
	/// </summary>
	public bool isSelected
	{
		get { return m_selection == this; }
		set
		{
			if (value)
			{
				m_selection = this;
			}
			else if (m_selection == this)
			{
				m_selection = null;
			}
		}
	}

	/// <summary>
	/// Runs the onSubmit list with <see cref="current"/> set to this input.
	/// </summary>
	public void Submit()
	{
		if (!NGUITools.GetActive(this) || current != null)
		{
			return;
		}
		current = this;
		try
		{
			EventDelegate.Execute(onSubmit);
		}
		finally
		{
			current = null;
		}
	}

	/// <summary>
	/// The player's `type`: the text typed into the field, then the return key.
	/// </summary>
	public void OnPlayerType(string text)
	{
		isSelected = true;
		value = text;
		Submit();
		isSelected = false;
	}

	private UILabel FindLabel()
	{
		if (m_label == null)
		{
			m_label = GetComponentInChildren<UILabel>();
		}
		return m_label;
	}
}

/// <summary>
/// A check box or, with a group number, one option of a group (setting one on sets the others of the group
/// off). A tap flips it; a change runs the onChange list.
/// </summary>
public class UIToggle : UIWidgetContainer
{
	private static List<UIToggle> m_list = new List<UIToggle>();

	/// <summary>
	/// The toggle whose onChange list is running.
	/// </summary>
	public static UIToggle current;

	/// <summary>
	/// Toggles with the same non-zero group are options of one choice.
	/// </summary>
	public int group = 0;

	public bool startsActive = false;

	/// <summary>
	/// Whether the last option of a group may be set off.
	/// </summary>
	public bool optionCanBeNone = false;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	private bool m_isActive = false;
	private bool m_started = false;

	public bool value
	{
		get { return m_started ? m_isActive : startsActive; }
		set
		{
			if (!m_started)
			{
				startsActive = value;
			}
			else if (group == 0 || value || optionCanBeNone)
			{
				Set(value);
			}
		}
	}

	protected virtual void OnEnable()
	{
		m_list.Add(this);
	}

	protected virtual void OnDisable()
	{
		m_list.Remove(this);
	}

	protected virtual void Start()
	{
		if (m_started)
		{
			return;
		}
		m_started = true;
		m_isActive = !startsActive;
		Set(startsActive);
	}

	/// <summary>
	/// A tap flips the toggle.
	/// </summary>
	public void OnClick()
	{
		if (enabled)
		{
			value = !value;
		}
	}

	private void Set(bool state)
	{
		if (!m_started)
		{
			m_isActive = state;
			startsActive = state;
			return;
		}
		if (m_isActive == state)
		{
			return;
		}
		if (group != 0 && state)
		{
			foreach (UIToggle other in m_list.ToArray())
			{
				if (other != this && other.group == group)
				{
					other.Set(false);
				}
			}
		}
		m_isActive = state;
		if (current == null)
		{
			current = this;
			try
			{
				EventDelegate.Execute(onChange);
			}
			finally
			{
				current = null;
			}
		}
	}
}

/// <summary>
/// A bar filled from 0 to 1; a change of value runs the onChange list.
/// </summary>
public class UIProgressBar : UIWidgetContainer
{
	/// <summary>
	/// The bar whose onChange list is running.
	/// </summary>
	public static UIProgressBar current;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] private float m_value = 1f;

	public float value
	{
		get { return m_value; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (m_value == v)
			{
				return;
			}
			m_value = v;
			if (current == null)
			{
				current = this;
				try
				{
					EventDelegate.Execute(onChange);
				}
				finally
				{
					current = null;
				}
			}
		}
	}
}
