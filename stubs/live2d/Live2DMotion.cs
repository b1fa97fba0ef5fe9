// Stand-in for the Live2D Cubism 2 SDK's Live2DMotion: reads a motion (.mtn text) into per-frame parameter and part values.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace live2d
{
	/// <summary>
	/// A motion: "$fps=30" and similar settings, then one line per parameter ("PARAM_X=v0,v1,...")
	/// or part visibility ("VISIBLE:PARTS_X=..."), a value per frame. Of the settings only the
	/// frame rate is used.
	/// </summary>
	public class Live2DMotion
	{
		private class Curve
		{
			public string ID;
			public bool IsPartsVisibility;
			public float[] Values;
		}

		private List<Curve> m_curves = new List<Curve>();
		private float m_fps = 30f;
		private int m_frameCount;
		private bool m_loop;

		public static Live2DMotion loadMotion(byte[] buf)
		{
			var motion = new Live2DMotion();
			var text = Encoding.UTF8.GetString(buf);
			foreach (var rawLine in text.Split('\n'))
			{
				var line = rawLine.Trim();
				var eq = line.IndexOf('=');
				if (line.Length == 0 || line[0] == '#' || eq <= 0)
				{
					continue;
				}
				var name = line.Substring(0, eq).Trim();
				var value = line.Substring(eq + 1).Trim();
				if (name[0] == '$')
				{
					motion.SetSetting(name.Substring(1), value);
					continue;
				}
				var isParts = name.StartsWith("VISIBLE:");
				if (isParts)
				{
					name = name.Substring("VISIBLE:".Length);
				}
				else if (name.IndexOf(':') >= 0)
				{
					// Layout lines and other kinds move the model, which isn't drawn here.
					continue;
				}
				var values = new List<float>();
				foreach (var item in value.Split(','))
				{
					float v;
					if (float.TryParse(item.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out v))
					{
						values.Add(v);
					}
				}
				motion.m_curves.Add(new Curve { ID = name, IsPartsVisibility = isParts, Values = values.ToArray() });
				motion.m_frameCount = Math.Max(motion.m_frameCount, values.Count);
			}
			return motion;
		}

		private void SetSetting(string name, string value)
		{
			float number;
			if (!float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
			{
				return;
			}
			switch (name)
			{
			case "fps":
				m_fps = number;
				break;
			}
		}

		// Fades are not blended here: a motion's values apply fully from its first frame.
		public void setFadeIn(int fadeInMsec)
		{
		}

		public void setFadeOut(int fadeOutMsec)
		{
		}

		public void setLoop(bool loop)
		{
			m_loop = loop;
		}

		internal bool IsLoop
		{
			get { return m_loop; }
		}

		/// <summary>
		/// The motion's length in seconds.
		/// </summary>
		internal float Duration
		{
			get { return m_fps > 0 ? m_frameCount / m_fps : 0f; }
		}

		/// <summary>
		/// Sets the model's parameters and part opacities to their values at the given time from
		/// the motion's start (wrapped round when looping).
		/// </summary>
		internal void Apply(Live2DModelUnity model, float seconds)
		{
			if (m_frameCount == 0)
			{
				return;
			}
			var frame = (int)(seconds * m_fps);
			frame = m_loop ? frame % m_frameCount : Math.Min(frame, m_frameCount - 1);
			foreach (var curve in m_curves)
			{
				if (curve.Values.Length == 0)
				{
					continue;
				}
				var value = curve.Values[Math.Min(frame, curve.Values.Length - 1)];
				if (curve.IsPartsVisibility)
				{
					model.setPartsOpacity(curve.ID, value);
				}
				else
				{
					model.setParamFloat(curve.ID, value);
				}
			}
		}
	}
}
