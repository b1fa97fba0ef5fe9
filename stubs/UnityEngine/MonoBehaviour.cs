// Stand-in for Unity's MonoBehaviour: the base of game scripts, whose coroutines run on the stand-in's frames.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		/// <summary>Runs the routine at once up to its first yield, then resumes it on later frames as the yielded value says.
		/// Null (with an error logged, as Unity does) when the GameObject is inactive.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null)
			{
				throw new NullReferenceException("StartCoroutine: routine is null");
			}
			if (m_destroyed || m_gameObject is null || !m_gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return EngineCoroutines.Start(this, routine, null);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			EngineCoroutines.Stop(this, routine, null, null);
		}

		public void StopCoroutine(Coroutine routine)
		{
			EngineCoroutines.Stop(this, null, routine, null);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}
}
