/*
 * Copies the inspector-chosen WeaponSorter.Field into the base integer SortField whenever it is
 * edited.
 */
using UnityEngine;

public class WeaponSortField : SortFieldBase
{
	public WeaponSorter.Field weaponSortField;

	void OnValidate()
	{
		SortField = (int)weaponSortField;
	}

}
