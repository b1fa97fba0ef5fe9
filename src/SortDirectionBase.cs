/*
 * Holds an integer sort direction on a GameObject, hidden from the inspector.
 */
using UnityEngine;

public class SortDirectionBase : MonoBehaviour
{
	[HideInInspector]
	public int SortDirection;
}
