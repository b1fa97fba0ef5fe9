// Stand-in for the SocialConnector share plugin: there is no share sheet here, so the text is logged.
using UnityEngine;

public static class SocialConnector
{
	public static void Share(string text)
	{
		Debug.Log("SocialConnector.Share: " + text);
	}
}
