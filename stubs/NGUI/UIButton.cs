// Stand-in for NGUI's UIWidgetContainer, UIButtonColor, UIButton, UIKeyBinding and UICamera: a tap on a button runs its onClick list.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the scripts that sit on a widget and act on it.
/// </summary>
public abstract class UIWidgetContainer : MonoBehaviour
{
}

/// <summary>
/// Colours the widget on the same object by the button's state: its own colour when normal, the disabled
/// colour when disabled.
/// </summary>
public class UIButtonColor : UIWidgetContainer
{
	public enum State
	{
		Normal,
		Hover,
		Pressed,
		Disabled,
	}

	public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
	public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
	public Color disabledColor = Color.grey;

	protected State m_state = State.Normal;
	protected UIWidget m_widget;
	private Color m_defaultColor = Color.white;
	private bool m_initDone = false;

	/// <summary>
	/// The widget's colour when normal (taken from the widget at first use).
	/// </summary>
	public Color defaultColor
	{
		get
		{
			Init();
			return m_defaultColor;
		}
		set
		{
			Init();
			m_defaultColor = value;
			ApplyState();
		}
	}

	public virtual bool isEnabled
	{
		get { return enabled; }
		set { enabled = value; }
	}

	public void SetState(State state)
	{
		Init();
		m_state = state;
		ApplyState();
	}

	protected void Init()
	{
		if (m_initDone)
		{
			return;
		}
		m_initDone = true;
		OnInit();
	}

	protected virtual void OnInit()
	{
		m_widget = FindWidget();
		if (m_widget != null)
		{
			m_defaultColor = m_widget.color;
		}
	}

	/// <summary>
	/// The widget already on this object, if any (none is added).
	/// </summary>
	private UIWidget FindWidget()
	{
		foreach (UIWidget w in GetComponents<UIWidget>())
		{
			return w;
		}
		return null;
	}

	protected virtual void ApplyState()
	{
		if (m_widget == null)
		{
			return;
		}
		switch (m_state)
		{
		case State.Hover:
			m_widget.color = hover;
			break;
		case State.Pressed:
			m_widget.color = pressed;
			break;
		case State.Disabled:
			m_widget.color = disabledColor;
			break;
		default:
			m_widget.color = m_defaultColor;
			break;
		}
	}
}

/// <summary>
/// A tappable button. A tap (the player's `click`, a SendMessage("OnClick")) runs the onClick list while
/// the button is enabled, with <see cref="current"/> set to it. A disabled button shows its disabled colour.
/// </summary>
public class UIButton : UIButtonColor
{
	/// <summary>
	/// The button whose onClick list is running.
	/// </summary>
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	private string m_normalSprite;

	/// <summary>
	/// Enabled when the component is; setting it switches the component and the shown state.
	/// </summary>
	public override bool isEnabled
	{
		get { return enabled; }
		set
		{
			if (enabled == value)
			{
				return;
			}
			enabled = value;
			SetState(value ? State.Normal : State.Disabled);
		}
	}

	/// <summary>
	/// The sprite name shown when normal (taken from the sprite on this object at first use); setting it
	/// changes that sprite while the button is normal.
	/// </summary>
	public string normalSprite
	{
		get
		{
			Init();
			return m_normalSprite;
		}
		set
		{
			Init();
			m_normalSprite = value;
			UISprite sprite = m_widget as UISprite;
			if (sprite != null && m_state == State.Normal)
			{
				sprite.spriteName = value;
			}
		}
	}

	protected override void OnInit()
	{
		base.OnInit();
		UISprite sprite = m_widget as UISprite;
		if (sprite != null)
		{
			m_normalSprite = sprite.spriteName;
		}
	}

	/// <summary>
	/// A tap: runs the onClick list when enabled (not again while a click of any button is running).
	/// </summary>
	public void OnClick()
	{
		if (current == null && isEnabled)
		{
			current = this;
			try
			{
				EventDelegate.Execute(onClick);
			}
			finally
			{
				current = null;
			}
		}
	}
}

/// <summary>
/// Binds a key to the object's click. The player has no keys, so it only holds its enabled state.
/// </summary>
public class UIKeyBinding : MonoBehaviour
{
}

/// <summary>
/// The UI's event system. The player's touch commands send the events (OnPress, OnDrag, OnClick) to the object
/// under the finger themselves, so only the touch being handled (none outside an event) and that object are held.
/// </summary>
public class UICamera : MonoBehaviour
{
	public enum ClickNotification
	{
		None,
		Always,
	}

	/// <summary>
	/// A finger or the mouse; a handler sets clickNotification to None to cancel the coming click.
	/// </summary>
	public class MouseOrTouch
	{
		public ClickNotification clickNotification = ClickNotification.Always;
	}

	/// <summary>
	/// The touch being handled, null outside a touch.
	/// </summary>
	public static MouseOrTouch currentTouch;

	/// <summary>
	/// The object under the finger, null when no finger is on the screen.
	/// </summary>
	public static GameObject hoveredObject
	{
		get { return Input.TouchedObject; }
	}
}
