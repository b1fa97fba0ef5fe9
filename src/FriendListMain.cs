/*
 * Lists current friends through FriendListBase. Removing a friend asks for confirmation first and
 * then reloads; protecting reports the result without reloading.
 */
using System;
using UnityEngine;
using Belrador.System.API.Common;

/// <summary>
/// フレンド一覧画面。選んだフレンドを削除（確認のうえ）、または保護する。
/// </summary>
public class FriendListMain : FriendListBase
{
	public static readonly string SceneName = "Friendlist";

	protected override void Retrieve(Action<FriendInfo[]> callback)
	{
		Server.Instance.FriendsFriends(res => callback(res.data), () => CommonUIMain.GotoNextScene("Home"));
	}

	public void OnRemove()
	{
		ActOnSelected("フレンド削除", "{0}さんをフレンドから削除しました。", true, (friend, done) =>
		{
			// done runs only after Yes and a server reply, so choosing No shows no message and
			// leaves the list as it is.
			YesNoDialog.Open(gameObject, "フレンド削除", string.Format("{0}さんをフレンドから削除しますか？", friend.Name), () =>
			{
				Server.Instance.FriendsRejectFriend(friend.UserId, res => done());
			});
		});
	}

	public void OnProtect()
	{
		ActOnSelected("保護", "{0}さんを保護しました。", false, (friend, done) => Server.Instance.FriendsProtect(friend.UserId, true, res => done()));
	}
}
