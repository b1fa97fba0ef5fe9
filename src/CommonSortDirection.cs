/*
 * Holds a sort direction both as a hidden int and as an inspector-visible Sorter.Direction value.
 */
using UnityEngine;

public class CommonSortDirection : MonoBehaviour
{
    [HideInInspector]
    public int SortDirection;

    public Sorter.Direction SortDirectionEnum;
}
