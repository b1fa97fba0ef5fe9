// Stand-in for Unity's coroutine machinery: YieldInstruction, Coroutine, WaitForSeconds (game time), WaitForEndOfFrame, CustomYieldInstruction, AsyncOperation, and the scheduler that resumes coroutines on the stand-in's frames.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_owner;
		internal IEnumerator m_routine;
		internal string m_methodName;
		internal bool m_done;
		internal Coroutine m_parent;
		internal Coroutine m_child;
		// what the routine last yielded
		internal object m_wait;
		internal float m_waitUntil;
		internal bool m_waitEndOfFrame;
		internal int m_lastStepFrame = -1;
		internal bool m_steppedInEndOfFrame;

		internal Coroutine()
		{
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;

		public WaitForSeconds(float seconds)
		{
			m_Seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	/// <summary>A yield that keeps the coroutine waiting as long as keepWaiting is true (checked once a frame).</summary>
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current
		{
			get { return null; }
		}

		public bool MoveNext()
		{
			return keepWaiting;
		}

		public virtual void Reset()
		{
		}
	}

	/// <summary>A scene load (or other background operation) that finishes on a later frame.</summary>
	public class AsyncOperation : YieldInstruction
	{
		internal bool m_isDone;

		public bool isDone
		{
			get { return m_isDone; }
		}
	}

	internal static class EngineCoroutines
	{
		static readonly List<Coroutine> s_running = new List<Coroutine>();

		internal static void Clear()
		{
			foreach (Coroutine c in s_running)
			{
				c.m_done = true;
			}
			s_running.Clear();
		}

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, Coroutine parent)
		{
			Coroutine c = new Coroutine();
			c.m_owner = owner;
			c.m_routine = routine;
			c.m_parent = parent;
			s_running.Add(c);
			Step(c, false);
			return c;
		}

		// Runs the routine to its next yield and records what it waits for.
		static void Step(Coroutine c, bool inEndOfFrame)
		{
			c.m_lastStepFrame = Time.frameCount;
			c.m_steppedInEndOfFrame = inEndOfFrame;
			c.m_wait = null;
			c.m_child = null;
			c.m_waitEndOfFrame = false;
			bool more;
			try
			{
				more = c.m_routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			if (c.m_done)
			{
				// stopped from inside its own step
				return;
			}
			if (!more)
			{
				c.m_done = true;
				return;
			}
			object y = c.m_routine.Current;
			c.m_wait = y;
			if (y is WaitForSeconds)
			{
				c.m_waitUntil = Time.time + ((WaitForSeconds)y).m_Seconds;
			}
			else if (y is WaitForEndOfFrame)
			{
				c.m_waitEndOfFrame = true;
			}
			else if (y is Coroutine)
			{
				c.m_child = (Coroutine)y;
			}
			else if (y is IEnumerator && !(y is CustomYieldInstruction))
			{
				// a nested routine runs as a coroutine of its own, which this one waits for
				c.m_child = Start(c.m_owner, (IEnumerator)y, c);
			}
		}

		static bool Ready(Coroutine c)
		{
			object y = c.m_wait;
			if (c.m_child != null)
			{
				return c.m_child.m_done;
			}
			if (y is WaitForSeconds)
			{
				return Time.time >= c.m_waitUntil;
			}
			if (y is CustomYieldInstruction)
			{
				return !((CustomYieldInstruction)y).keepWaiting;
			}
			if (y is AsyncOperation)
			{
				return ((AsyncOperation)y).isDone;
			}
			return true;
		}

		static bool OwnerGone(Coroutine c)
		{
			MonoBehaviour owner = c.m_owner;
			return owner.m_destroyed || owner.m_gameObject is null || !owner.m_gameObject.activeInHierarchy;
		}

		/// <summary>Resumes the coroutines whose wait is over (those waiting for the end of the frame when endOfFrame).</summary>
		internal static void Run(bool endOfFrame)
		{
			Coroutine[] snapshot = s_running.ToArray();
			foreach (Coroutine c in snapshot)
			{
				if (c.m_done)
				{
					continue;
				}
				if (OwnerGone(c))
				{
					StopOne(c);
					continue;
				}
				if (endOfFrame)
				{
					if (c.m_waitEndOfFrame && !(c.m_lastStepFrame == Time.frameCount && c.m_steppedInEndOfFrame))
					{
						Step(c, true);
					}
				}
				else if (!c.m_waitEndOfFrame && c.m_lastStepFrame != Time.frameCount && Ready(c))
				{
					Step(c, false);
				}
			}
			s_running.RemoveAll(delegate(Coroutine c) { return c.m_done; });
		}

		static void StopOne(Coroutine c)
		{
			c.m_done = true;
			// a nested routine started for this one goes with it
			if (c.m_child != null && c.m_child.m_parent == c)
			{
				StopOne(c.m_child);
			}
		}

		internal static void Stop(MonoBehaviour owner, IEnumerator routine, Coroutine coroutine, string methodName)
		{
			foreach (Coroutine c in s_running)
			{
				if (c.m_done || !ReferenceEquals(c.m_owner, owner))
				{
					continue;
				}
				if ((routine != null && ReferenceEquals(c.m_routine, routine))
					|| (coroutine != null && ReferenceEquals(c, coroutine))
					|| (methodName != null && c.m_methodName == methodName))
				{
					StopOne(c);
				}
			}
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (Coroutine c in s_running)
			{
				if (ReferenceEquals(c.m_owner, owner))
				{
					StopOne(c);
				}
			}
		}

		/// <summary>Stops the coroutines of the behaviours on this object (as Unity does when it is deactivated).</summary>
		internal static void StopAllOn(GameObject go)
		{
			foreach (Coroutine c in s_running)
			{
				if (!(c.m_owner.m_gameObject is null) && ReferenceEquals(c.m_owner.m_gameObject, go))
				{
					StopOne(c);
				}
			}
		}
	}
}
