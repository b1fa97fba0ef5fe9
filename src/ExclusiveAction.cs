/*
 * Wraps delegates so that one ExclusiveAction instance runs at most one of them until Unlock is
 * called. Each wrapper checks the shared busy flag and, if it is set, logs and drops the call;
 * otherwise it locks and runs the procedure. Nothing here unlocks by itself, so the caller must
 * call Unlock when its work ends.
 */
using System;
using UnityEngine;
using System.Reflection;
using System.Collections.Generic;

/// <summary>
/// 同じアクションを並列で実行しないようにするためのヘルパーです
/// </summary>
public class ExclusiveAction
{
	bool m_isBusy;

	/// <summary>
	/// Wrapped actions are cached by MethodInfo. Two lambdas with the same method but different
	/// captured targets replace each other's cache entry, so each target gets its own wrapper.
	/// </summary>
	Dictionary<MethodInfo, Action> m_methodCache = new Dictionary<MethodInfo, Action>();

	Dictionary<MethodInfo, object> m_targetCache = new Dictionary<MethodInfo, object>();

	public bool IsLocked{ get { return m_isBusy; } }

	public Action OnLocked { get; set; }

	public Action OnUnlocked { get; set; }

	public void InvokeWrappedAction (Action action)
	{
		// A cached wrapper is reused only when both the method and the target match; otherwise a
		// new wrapper runs and replaces both cache entries.
		var methodInfo = action.Method;
		Action cached;
		object cachedTarget;
		if (m_methodCache.TryGetValue (methodInfo, out cached)
			&& m_targetCache.TryGetValue (methodInfo, out cachedTarget)
			&& ReferenceEquals (cachedTarget, action.Target)) {
			cached ();
		} else {
			var wrappedAction = WrapAction (action);
			wrappedAction ();
			m_methodCache [methodInfo] = wrappedAction;
			m_targetCache [methodInfo] = action.Target;
		}
	}

	public Action WrapAction (Action procedure)
	{
		return () => {
			if (m_isBusy == true) {
				Debug.Log ("*** ACTION LOCKED");
				return;
			}
			// Lock runs before the procedure, so OnLocked fires first and the procedure may call
			// Unlock itself.
			Lock ();
			procedure ();
		};
	}

	public Action<T> WrapAction<T> (Action<T> procedure)
	{
		return (param) => {
			if (m_isBusy == true) {
				Debug.Log ("*** ACTION LOCKED");
				return;
			}
			Lock ();
			procedure (param);
		};
	}

	public Gesture.SwipeEndHandler WrapSwipeHandler (Gesture.SwipeEndHandler procedure)
	{
		return (param) => {
			if (m_isBusy == true) {
				Debug.Log ("*** SWIPE LOCKED");
				return;
			}
			Lock ();
			procedure (param);
		};
	}

	public EventDelegate.Callback WrapEventDelegate (Action procedure)
	{
		return () => {
			if (m_isBusy == true) {
				Debug.Log ("*** DELEGATE LOCKED");
				return;
			}
			Lock ();
			procedure ();
		};
	}

	public void Lock ()
	{
		m_isBusy = true;
		if (OnLocked != null)
			OnLocked ();
	}

	public void Unlock ()
	{
		m_isBusy = false;
		if (OnUnlocked != null)
			OnUnlocked ();
	}
}
