// Stand-in for the gesture helper's SwipeDetector: turns a swipe fed to it into Gesture's events.
using UnityEngine;

public class SwipeDetector : MonoBehaviour
{
	/// <summary>
	/// The shortest horizontal move, in pixels, that the listeners take as a swipe; they check
	/// it themselves against SwipeInfo.direction.
	/// </summary>
	public int minDistance = 200;

	/// <summary>
	/// A swipe from start to end (screen pixels): raises swipe start, swipe and swipe end.
	/// </summary>
	public void Swipe(Vector2 start, Vector2 end)
	{
		var info = new SwipeInfo();
		info.startPoint = start;
		info.endPoint = end;
		info.direction = end - start;
		Gesture.SwipeStart(info);
		Gesture.Swipe(info);
		Gesture.SwipeEnd(info);
	}
}
