/*
 * Copies the chosen unitSortField into the inherited integer SortField on each editor validation.
 */
using UnityEngine;

public class UnitSortField : SortFieldBase
{
	public UnitSorter.Field unitSortField;

	void OnValidate()
	{
		SortField = (int)unitSortField;
	}

}
