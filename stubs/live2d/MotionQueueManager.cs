// Stand-in for the Live2D Cubism 2 SDK's MotionQueueManager: plays motions on a model over game time.
using System.Collections.Generic;
using UnityEngine;

namespace live2d
{
	/// <summary>
	/// Plays one motion at a time: starting a motion ends the ones before it. Time is the
	/// engine's game time, counted from the first update after the start. A motion that does
	/// not loop is finished once its last frame has passed.
	/// </summary>
	public class MotionQueueManager
	{
		private class Entry
		{
			public int No;
			public Live2DMotion Motion;
			public float StartTime = -1f;
		}

		private List<Entry> m_entries = new List<Entry>();
		private int m_nextNo;

		/// <summary>
		/// Starts the motion and returns its number for isFinished.
		/// </summary>
		public int startMotion(Live2DMotion motion, bool isAutoDelete)
		{
			m_entries.Clear();
			var entry = new Entry { No = ++m_nextNo, Motion = motion };
			m_entries.Add(entry);
			return entry.No;
		}

		/// <summary>
		/// Sets the model's parameters from the playing motion; false when none is playing.
		/// </summary>
		public bool updateParam(Live2DModelUnity model)
		{
			var updated = false;
			foreach (var entry in m_entries.ToArray())
			{
				if (entry.StartTime < 0f)
				{
					entry.StartTime = Time.time;
				}
				var elapsed = Time.time - entry.StartTime;
				entry.Motion.Apply(model, elapsed);
				updated = true;
				if (!entry.Motion.IsLoop && elapsed >= entry.Motion.Duration)
				{
					m_entries.Remove(entry);
				}
			}
			return updated;
		}

		public bool isFinished(int motionQueueEntNo)
		{
			return !m_entries.Exists(e => e.No == motionQueueEntNo);
		}
	}
}
