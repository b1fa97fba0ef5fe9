// Stand-in for the Live2D Cubism 2 framework's L2DTargetPoint: a gaze point that follows its target smoothly.
using UnityEngine;

namespace live2d.framework
{
	/// <summary>
	/// Set gives the target (each axis -1 to 1); every update moves the point toward it by at
	/// most MaxSpeed per second of game time.
	/// </summary>
	public class L2DTargetPoint
	{
		/// <summary>
		/// Full swing (-1 to 1) takes about 0.4 s.
		/// </summary>
		public const float MaxSpeed = 5f;

		private float m_targetX;
		private float m_targetY;
		private float m_x;
		private float m_y;

		public void Set(float x, float y)
		{
			m_targetX = x;
			m_targetY = y;
		}

		public void update()
		{
			var dx = m_targetX - m_x;
			var dy = m_targetY - m_y;
			var distance = Mathf.Sqrt(dx * dx + dy * dy);
			if (distance == 0f)
			{
				return;
			}
			var step = MaxSpeed * Time.deltaTime;
			if (step >= distance)
			{
				m_x = m_targetX;
				m_y = m_targetY;
				return;
			}
			m_x += dx * step / distance;
			m_y += dy * step / distance;
		}

		public float getX()
		{
			return m_x;
		}

		public float getY()
		{
			return m_y;
		}
	}
}
