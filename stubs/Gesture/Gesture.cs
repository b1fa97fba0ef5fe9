// Stand-in for the gesture helper's Gesture: the swipe events that SwipeDetector raises.
public static class Gesture
{
	public delegate void SwipeHandler(SwipeInfo info);
	public delegate void SwipeStartHandler(SwipeInfo info);
	public delegate void SwipeEndHandler(SwipeInfo info);

	public static event SwipeStartHandler onSwipeStartE;
	public static event SwipeHandler onSwipeE;
	public static event SwipeEndHandler onSwipeEndE;

	private static SwipeEndHandler s_swipeHandler;

	/// <summary>
	/// The one handler called at the end of a swipe besides the onSwipeEndE listeners; a new
	/// one replaces the old, null removes it.
	/// </summary>
	public static void SetSwipeHandler(SwipeEndHandler handler)
	{
		s_swipeHandler = handler;
	}

	internal static void SwipeStart(SwipeInfo info)
	{
		if (onSwipeStartE != null)
		{
			onSwipeStartE(info);
		}
	}

	internal static void Swipe(SwipeInfo info)
	{
		if (onSwipeE != null)
		{
			onSwipeE(info);
		}
	}

	internal static void SwipeEnd(SwipeInfo info)
	{
		if (onSwipeEndE != null)
		{
			onSwipeEndE(info);
		}
		if (s_swipeHandler != null)
		{
			s_swipeHandler(info);
		}
	}
}
