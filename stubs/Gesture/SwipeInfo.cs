// Stand-in for the gesture helper's SwipeInfo: where a swipe started and ended, in screen pixels.
using UnityEngine;

public class SwipeInfo
{
	public Vector2 startPoint;
	public Vector2 endPoint;
	/// <summary>endPoint - startPoint.</summary>
	public Vector2 direction;
}
