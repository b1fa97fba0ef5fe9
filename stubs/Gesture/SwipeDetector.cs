// Stand-in for the gesture helper's SwipeDetector: the component the game finds or adds to get Gesture's swipe events.
using UnityEngine;

public class SwipeDetector : MonoBehaviour
{
	/// <summary>
	/// The shortest horizontal move, in pixels, that the listeners take as a swipe; they check
	/// it themselves against SwipeInfo.direction.
	/// </summary>
	public int minDistance = 200;
}
