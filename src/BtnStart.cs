/*
 * Unity component whose Start and Update hooks are empty, adding no behaviour.
 */
using UnityEngine;


public class BtnStart : MonoBehaviour
{
	// Start
	void Start()
	{

	}

	// Update
	void Update()
	{
	
	}
}
