/*
 * An APIRequest subclass for calls that take no parameters. SetParam ignores whatever arguments it
 * is given, so the request never carries any.
 */
using UnityEngine;
using Belrador.System.API.Internal;

namespace Belrador.System.API.Common 
{
	/// <summary>
	/// パラメータを必要としないリクエスト用。
	/// Generate するたびにこれを書くのも冗長かなと思ったので。
	/// buy_gem とかで使うと。
	/// </summary>
	
	public class EmptyRequest : APIRequest {
        public EmptyRequest()
            : base() { }

        public override void SetParam(params object[] requestParams) { }
	}
}
