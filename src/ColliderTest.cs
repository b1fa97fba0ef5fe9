/*
 * Logs Unity's collider mouse events next to NGUI's OnPress, OnClick and OnDrag messages, one line
 * per event, showing which of them reach this object.
 */
using UnityEngine;

public class ColliderTest : MonoBehaviour
{
	private void OnMouseDown()
	{
        Debug.Log("MouseDown");
	}
	
	private void OnMouseDrag()
	{
        Debug.Log("MouseDrag");
	}
	
	private void OnMouseUp()
	{
        Debug.Log("MouseUp");
	}

    private void OnPress(bool isDown)
    {
        Debug.Log("*** OnPress down : " + isDown);
    }

    private void OnClick()
    {
        Debug.Log("*** OnClick");
    }

    private void OnDrag(Vector2 delta)
    {
        Debug.Log("*** OnDrag delta : " + delta);
    }
}
