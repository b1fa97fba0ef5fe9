/*
 * Lists received friend requests through FriendListBase and approves or rejects the selected one.
 * Either answer shows a message and reloads the list, and a failed fetch returns to Home.
 */
using System;
using UnityEngine;
using Belrador.System.API.Common;

/// <summary>
/// フレンド申請画面。届いている申請を選んで承認または拒否する。
/// </summary>
public class FriendConsentMain : FriendListBase
{
	public static readonly string SceneName = "Friendconsent";

	protected override void Retrieve(Action<FriendInfo[]> callback)
	{
		Server.Instance.FriendsOffereds(res => callback(res.data), () => CommonUIMain.GotoNextScene("Home"));
	}

	public void OnApprove()
	{
		ActOnSelected("フレンド申請", "{0}さんとフレンドになりました。", true, (user, done) => Server.Instance.FriendsApproveOffer(user.UserId, res => done()));
	}

	public void OnReject()
	{
		ActOnSelected("フレンド申請", "{0}さんの申請を断りました。", true, (user, done) => Server.Instance.FriendsRejectOffer(user.UserId, res => done()));
	}
}
