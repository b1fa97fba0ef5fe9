// Stand-in for the gesture helper's Gesture: the swipe events the game listens to (nothing here feeds swipes).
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
}
