// Stand-in for NGUI's UITweener, TweenPosition, TweenAlpha, TweenScale, TweenColor and UIPlayTween: values moved over game time, then onFinished.
using System.Collections.Generic;
using AnimationOrTween;
using UnityEngine;

/// <summary>
/// Moves a value from its start to its end over <see cref="duration"/> seconds of game time (after
/// <see cref="delay"/>), a step each frame. A Once tween then takes its end value, disables itself and runs
/// onFinished once (one-shot entries are removed); Loop starts over, PingPong turns back.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
	public enum Style
	{
		Once,
		Loop,
		PingPong,
	}

	/// <summary>
	/// The tween whose onFinished list is running.
	/// </summary>
	public static UITweener current;

	public Style style = Style.Once;
	public float delay = 0f;
	public float duration = 1f;

	/// <summary>
	/// Tweens of one group are played together by UIPlayTween.
	/// </summary>
	public int tweenGroup = 0;

	public List<EventDelegate> onFinished = new List<EventDelegate>();

	private bool m_started = false;
	private float m_delayLeft = 0f;
	private float m_duration = 0f;
	private float m_amountPerDelta = 1000f;
	private double m_factor = 0d;

	/// <summary>
	/// The share of the tween covered per second, negative when playing in reverse.
	/// </summary>
	public float amountPerDelta
	{
		get
		{
			if (m_duration != duration)
			{
				m_duration = duration;
				m_amountPerDelta = Mathf.Abs((duration > 0f) ? 1f / duration : 1000f) * (m_amountPerDelta < 0f ? -1f : 1f);
			}
			return m_amountPerDelta;
		}
	}

	protected virtual void Update()
	{
		Advance(Time.deltaTime);
	}

	protected virtual void OnDisable()
	{
		m_started = false;
	}

	private void Advance(float delta)
	{
		if (!m_started)
		{
			m_started = true;
			m_delayLeft = delay;
		}
		if (m_delayLeft > 0f)
		{
			m_delayLeft -= delta;
			if (m_delayLeft > 0f)
			{
				return;
			}
			delta = -m_delayLeft;
			m_delayLeft = 0f;
		}

		float step = amountPerDelta;
		m_factor += step * (double)delta;

		if (style == Style.Loop)
		{
			if (m_factor > 1d)
			{
				m_factor -= System.Math.Floor(m_factor);
			}
		}
		else if (style == Style.PingPong)
		{
			if (m_factor > 1d)
			{
				m_factor = 1d - (m_factor - System.Math.Floor(m_factor));
				m_amountPerDelta = -m_amountPerDelta;
			}
			else if (m_factor < 0d)
			{
				m_factor = -m_factor;
				m_factor -= System.Math.Floor(m_factor);
				m_amountPerDelta = -m_amountPerDelta;
			}
		}

		const double end = 1e-9d;
		if (style == Style.Once && (duration == 0f || (step > 0f && m_factor >= 1d - end) || (step < 0f && m_factor <= end)))
		{
			m_factor = (duration == 0f) ? ((step > 0f) ? 1d : 0d) : System.Math.Min(1d, System.Math.Max(0d, m_factor));
			if (m_factor > 1d - end)
			{
				m_factor = 1d;
			}
			else if (m_factor < end)
			{
				m_factor = 0d;
			}
			Sample((float)m_factor, true);
			enabled = false;
			Finish();
		}
		else
		{
			Sample((float)m_factor, false);
		}
	}

	private void Finish()
	{
		UITweener before = current;
		current = this;
		try
		{
			List<EventDelegate> running = onFinished;
			onFinished = new List<EventDelegate>();
			EventDelegate.Execute(running);
			foreach (EventDelegate del in running)
			{
				if (del != null && !del.oneShot)
				{
					EventDelegate.Add(onFinished, del, del.oneShot);
				}
			}
		}
		finally
		{
			current = before;
		}
	}

	/// <summary>
	/// Applies the value at that point of the tween (0 start, 1 end).
	/// </summary>
	public void Sample(float factor, bool isFinished)
	{
		OnUpdate(Mathf.Clamp01(factor), isFinished);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	/// <summary>
	/// Plays from where the tween is, towards the end (forward) or the start; the value is applied at once.
	/// </summary>
	public void Play(bool forward)
	{
		m_amountPerDelta = Mathf.Abs(amountPerDelta);
		if (!forward)
		{
			m_amountPerDelta = -m_amountPerDelta;
		}
		enabled = true;
		Advance(0f);
	}

	public void PlayForward()
	{
		Play(true);
	}

	public void PlayReverse()
	{
		Play(false);
	}

	/// <summary>
	/// Plays the other way round from where the tween is.
	/// </summary>
	public void Toggle()
	{
		if (m_factor > 0d)
		{
			m_amountPerDelta = -amountPerDelta;
		}
		else
		{
			m_amountPerDelta = Mathf.Abs(amountPerDelta);
		}
		enabled = true;
	}

	/// <summary>
	/// Goes back to the start of the current direction and applies that value; the delay runs again.
	/// </summary>
	public void ResetToBeginning()
	{
		m_started = false;
		m_factor = (amountPerDelta < 0f) ? 1d : 0d;
		Sample((float)m_factor, false);
	}

	/// <summary>
	/// Makes the callback the only entry of onFinished.
	/// </summary>
	public void SetOnFinished(EventDelegate.Callback del)
	{
		EventDelegate.Set(onFinished, del);
	}

	/// <summary>
	/// A tween of that type on the object (added when there is none), set to play once forward from the start
	/// over the duration.
	/// </summary>
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp != null && comp.tweenGroup != 0)
		{
			comp = null;
			foreach (T other in go.GetComponents<T>())
			{
				if (other != null && other.tweenGroup == 0)
				{
					comp = other;
					break;
				}
			}
		}
		if (comp == null)
		{
			comp = go.AddComponent<T>();
		}
		comp.m_started = false;
		comp.duration = duration;
		comp.m_factor = 0d;
		comp.m_amountPerDelta = Mathf.Abs(comp.amountPerDelta);
		comp.style = Style.Once;
		comp.enabled = true;
		return comp;
	}
}

/// <summary>
/// Tweens the object's local position.
/// </summary>
public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public Vector3 value
	{
		get { return transform.localPosition; }
		set { transform.localPosition = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = from * (1f - factor) + to * factor;
	}
}

/// <summary>
/// Tweens the alpha of the widget or panel on the object.
/// </summary>
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	private UIRect m_rect;

	public float value
	{
		get
		{
			UIRect rect = FindRect();
			return (rect != null) ? rect.alpha : 1f;
		}
		set
		{
			UIRect rect = FindRect();
			if (rect != null)
			{
				rect.alpha = value;
			}
		}
	}

	private UIRect FindRect()
	{
		if (m_rect == null)
		{
			m_rect = GetComponent<UIRect>();
		}
		return m_rect;
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Mathf.Lerp(from, to, factor);
	}
}

/// <summary>
/// Tweens the object's local scale.
/// </summary>
public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	public Vector3 value
	{
		get { return transform.localScale; }
		set { transform.localScale = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = from * (1f - factor) + to * factor;
	}
}

/// <summary>
/// Tweens the colour of the widget on the object.
/// </summary>
public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	private UIWidget m_widget;

	public Color value
	{
		get
		{
			UIWidget widget = FindWidget();
			return (widget != null) ? widget.color : Color.white;
		}
		set
		{
			UIWidget widget = FindWidget();
			if (widget != null)
			{
				widget.color = value;
			}
		}
	}

	private UIWidget FindWidget()
	{
		if (m_widget == null)
		{
			m_widget = GetComponent<UIWidget>();
		}
		return m_widget;
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Color.Lerp(from, to, factor);
	}
}

/// <summary>
/// Plays the tweens of its group on its object together, then runs onFinished when the last of them has
/// finished.
/// </summary>
public class UIPlayTween : MonoBehaviour
{
	/// <summary>
	/// The player whose onFinished list is running.
	/// </summary>
	public static UIPlayTween current;

	public int tweenGroup = 0;

	/// <summary>
	/// The way Play(true) plays; Play(false) plays the other way, Toggle flips each tween.
	/// </summary>
	public Direction playDirection = Direction.Forward;

	public List<EventDelegate> onFinished = new List<EventDelegate>();

	private int m_active = 0;

	public void Play(bool forward)
	{
		m_active = 0;
		if (!NGUITools.GetActive(gameObject))
		{
			return;
		}
		List<UITweener> tweens = new List<UITweener>();
		foreach (UITweener tw in GetComponents<UITweener>())
		{
			if (tw.tweenGroup == tweenGroup)
			{
				tweens.Add(tw);
			}
		}
		m_active = tweens.Count;
		int dir = forward ? (int)playDirection : -(int)playDirection;
		foreach (UITweener tw in tweens)
		{
			EventDelegate.Add(tw.onFinished, OnTweenFinished, true);
			if (dir == 0)
			{
				tw.Toggle();
			}
			else
			{
				tw.Play(dir > 0);
			}
		}
	}

	private void OnTweenFinished()
	{
		if (--m_active != 0 || current != null)
		{
			return;
		}
		current = this;
		try
		{
			EventDelegate.Execute(onFinished);
		}
		finally
		{
			current = null;
		}
	}
}
