/*
 * Holds an integer sort field on a toggle; SorterMainBase selects the toggle whose value matches
 * the current field.
 */
using UnityEngine;

public class SortFieldBase : MonoBehaviour
{
	[HideInInspector]
	public int SortField;
}
