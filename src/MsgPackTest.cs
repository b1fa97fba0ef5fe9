using UnityEngine;
using MsgPack;
using MsgPack.Serialization;

using Belrador.System.API;
using Boomlagoon.JSON;

/// <summary>
/// Placeholder; DoTest does nothing yet.
/// </summary>
public class MsgPackTest : MonoBehaviour
{
	public void Start ()
	{
	}
	
    public void DoTest()
    {
    }
}
