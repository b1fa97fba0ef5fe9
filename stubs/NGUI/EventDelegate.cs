// Stand-in for NGUI's EventDelegate: a callback held in the event lists of buttons, inputs, toggles and tweens.
using System.Collections.Generic;

/// <summary>
/// One entry of an NGUI event list (onClick, onSubmit, onChange, onFinished). Only code callbacks are held;
/// a one-shot entry is removed from its list after it has run once.
/// </summary>
[System.Serializable]
public class EventDelegate
{
	public delegate void Callback();

	/// <summary>
	/// Removed from its list once it has run.
	/// </summary>
	public bool oneShot = false;

	[System.NonSerialized]
	private Callback m_callback;

	public EventDelegate()
	{
	}

	public EventDelegate(Callback call)
	{
		m_callback = call;
	}

	public bool isValid
	{
		get { return m_callback != null; }
	}

	/// <summary>
	/// Runs the callback; false when there is none.
	/// </summary>
	public bool Execute()
	{
		if (m_callback == null)
		{
			return false;
		}
		m_callback();
		return true;
	}

	public override bool Equals(object obj)
	{
		if (obj == null)
		{
			return !isValid;
		}
		if (obj is Callback)
		{
			return m_callback == (Callback)obj;
		}
		EventDelegate del = obj as EventDelegate;
		if (del != null)
		{
			return ReferenceEquals(this, del) || (m_callback != null && m_callback == del.m_callback);
		}
		return false;
	}

	public override int GetHashCode()
	{
		return m_callback != null ? m_callback.GetHashCode() : 0;
	}

	/// <summary>
	/// Runs every entry of the list in order. An entry may change the list while it runs: the walk carries on
	/// from the entry that follows it. One-shot entries are removed after running.
	/// </summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null)
		{
			return;
		}
		for (int i = 0; i < list.Count; )
		{
			EventDelegate del = list[i];
			if (del != null)
			{
				del.Execute();
				if (i >= list.Count)
				{
					break;
				}
				if (list[i] != del)
				{
					continue;
				}
				if (del.oneShot)
				{
					list.RemoveAt(i);
					continue;
				}
			}
			++i;
		}
	}

	/// <summary>
	/// Replaces the whole list with the one callback.
	/// </summary>
	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null)
		{
			return null;
		}
		EventDelegate del = new EventDelegate(callback);
		list.Clear();
		list.Add(del);
		return del;
	}

	/// <summary>
	/// Replaces the whole list with the one entry.
	/// </summary>
	public static void Set(List<EventDelegate> list, EventDelegate del)
	{
		if (list == null)
		{
			return;
		}
		list.Clear();
		list.Add(del);
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		return Add(list, callback, false);
	}

	/// <summary>
	/// Appends the callback unless the list already holds it.
	/// </summary>
	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null)
		{
			UnityEngine.Debug.LogWarning("Attempting to add a callback to a list that's null");
			return null;
		}
		foreach (EventDelegate existing in list)
		{
			if (existing != null && existing.Equals(callback))
			{
				return existing;
			}
		}
		EventDelegate del = new EventDelegate(callback);
		del.oneShot = oneShot;
		list.Add(del);
		return del;
	}

	public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
	{
		Add(list, ev.m_callback, oneShot);
	}
}
