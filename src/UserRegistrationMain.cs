/*
 * Declares an empty MonoBehaviour with no fields or behaviour.
 */
using Belrador.System;
using Belrador.System.API;
using UnityEngine;

using RSG;

#pragma warning disable 0169 // 警告「参照されていないメソッド」の抑止
#pragma warning disable 0414 // 警告「参照されていないメンバ変数」の抑止
#pragma warning disable 0219 // 警告「参照されていないローカル変数」の抑止

public class UserRegistrationMain : MonoBehaviour {
}
