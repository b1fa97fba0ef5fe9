/*
 * Component whose Start and DoTest methods have empty bodies.
 */
using UnityEngine;
using MsgPack;

using Belrador.System.API;

public class MsgPackTest : MonoBehaviour
{
	public void Start ()
	{
	}
	
    public void DoTest()
    {
    }
}
