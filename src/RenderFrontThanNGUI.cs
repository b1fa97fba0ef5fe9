/*
 * Sets this object's and its direct children's material render queues at start.
 */
using UnityEngine;

public class RenderFrontThanNGUI : MonoBehaviour
{
	[SerializeField] private int rQueue = 4000;
	
	private void Start()
	{
		renderer.material.renderQueue = rQueue;
		foreach (Transform t in transform)
		{
			t.gameObject.renderer.material.renderQueue = rQueue;
		}
	}
}
