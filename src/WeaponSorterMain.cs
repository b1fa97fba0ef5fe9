/*
 * Binds the generic sorter screen base to weapons, WeaponSorter and WeaponSortField.
 */
using UnityEngine;

public class WeaponSorterMain : SorterMainBase<Weapon,WeaponSorter, WeaponSortField>
{
	
}
