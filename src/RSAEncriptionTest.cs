/*
 * A MonoBehaviour whose DoTest only logs a fixed message; inside APITestMain the nested class of
 * the same name is used instead.
 */
using UnityEngine;
using System.Security.Cryptography;
using Belrador.System.API;


#region Local Private Class.
public class RSAEncriptionTest : MonoBehaviour
{
    public void DoTest()
    {
        Debug.Log("Run RSA encription test.");
    }
}
#endregion
