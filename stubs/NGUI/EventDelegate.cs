// Stand-in for NGUI's EventDelegate: a callback held in the event lists of buttons, inputs, toggles and tweens.
using System.Collections.Generic;

/// <summary>
/// One entry of an NGUI event list (onClick, onSubmit, onChange, onFinished): a code callback, or a script's method
/// without parameters as the inspector sets it (kept as the script and the method's name, so that a copied object calls
/// its own copy); a one-shot entry is removed from its list after it has run once.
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

	[UnityEngine.SerializeField]
	private UnityEngine.MonoBehaviour mTarget;

	[UnityEngine.SerializeField]
	private string mMethodName;

	public EventDelegate()
	{
	}

	public EventDelegate(Callback call)
	{
		m_callback = call;
	}

	public EventDelegate(UnityEngine.MonoBehaviour target, string methodName)
	{
		mTarget = target;
		mMethodName = methodName;
	}

	public bool isValid
	{
		get { return m_callback != null || (mTarget != null && !string.IsNullOrEmpty(mMethodName)); }
	}

	/// <summary>
	/// Runs the callback; false when there is none.
	/// </summary>
	public bool Execute()
	{
		if (m_callback == null && isValid)
		{
			System.Reflection.MethodInfo method = mTarget.GetType().GetMethod(mMethodName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
			if (method == null)
			{
				return false;
			}
			UnityEngine.EngineWorld.InvokeArgs(mTarget, method, new object[0]);
			return true;
		}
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
			return ReferenceEquals(this, del) || (m_callback != null && m_callback == del.m_callback)
				|| (m_callback == null && mTarget != null && mTarget == del.mTarget && mMethodName == del.mMethodName);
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
		if (ev.m_callback != null || ev.mTarget == null)
		{
			Add(list, ev.m_callback, oneShot);
			return;
		}
		if (list.Contains(ev))
		{
			return;
		}
		EventDelegate copy = new EventDelegate(ev.mTarget, ev.mMethodName);
		copy.oneShot = oneShot;
		list.Add(copy);
	}
}
