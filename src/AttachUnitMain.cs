/*
 * On Awake, adds a UnitMain component to this GameObject.
 */
using UnityEngine;

public class AttachUnitMain : MonoBehaviour
{
	void Awake()
	{
		this.gameObject.AddComponent<UnitMain>();
	}
}
