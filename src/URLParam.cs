/*
 * Unity component whose only member is a public url string.
 */
using UnityEngine;

public class URLParam : MonoBehaviour
{
	public string url;
}
