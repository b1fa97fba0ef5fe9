// Stand-in for Unity's Input: the one finger that the player's touch commands (click, press, flick) put on the screen. The screen has no geometry here, so the finger also holds the object the command named: the object under it.
namespace UnityEngine
{
	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled,
	}

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;
	}

	public static class Input
	{
		static bool s_down;
		static bool s_shown;
		static Touch s_touch;
		static GameObject s_touched;

		/// <summary>1 while the finger is on the screen, and in the frame it is lifted.</summary>
		public static int touchCount
		{
			get { return s_shown ? 1 : 0; }
		}

		public static Touch GetTouch(int index)
		{
			return s_touch;
		}

		public static Vector3 mousePosition
		{
			get { return s_touch.position; }
		}

		/// <summary>The object under the finger (what a ray from the finger's point hits), null when none or lifted.</summary>
		internal static GameObject TouchedObject
		{
			get { return s_shown ? s_touched : null; }
		}

		internal static void Down(GameObject touched, Vector2 position)
		{
			s_down = true;
			s_shown = true;
			s_touched = touched;
			s_touch = new Touch { position = position, phase = TouchPhase.Began };
		}

		internal static void Move(Vector2 delta)
		{
			s_touch.position += delta;
			s_touch.deltaPosition = delta;
			s_touch.phase = TouchPhase.Moved;
		}

		internal static void Up()
		{
			s_down = false;
			s_touch.deltaPosition = Vector2.zero;
			s_touch.phase = TouchPhase.Ended;
		}

		/// <summary>At the end of a frame: a held finger rests, a lifted one is gone.</summary>
		internal static void EndFrame()
		{
			if (s_down)
			{
				s_touch.deltaPosition = Vector2.zero;
				s_touch.phase = TouchPhase.Stationary;
			}
			else
			{
				s_shown = false;
				s_touched = null;
			}
		}

		internal static void Reset()
		{
			s_down = false;
			s_shown = false;
			s_touched = null;
		}
	}
}
