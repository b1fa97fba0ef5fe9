/*
 * Lists users who helped as reinforcements. Protect goes through ActOnSelected without a reload,
 * while a friend offer opens FriendDialog directly.
 */
using System;
using UnityEngine;
using Belrador.System.API.Common;

/// <summary>
/// 助っ人履歴画面。助っ人をしてくれたユーザーを選んで保護する、またはフレンド申請をする。
/// </summary>
public class HelperHistoryMain : FriendListBase
{
	public static readonly string SceneName = "Helperhistory";

	protected override void Retrieve(Action<FriendInfo[]> callback)
	{
		Server.Instance.ReinforcementsHistories(res => callback(res.data), () => CommonUIMain.GotoNextScene("Home"));
	}

	public void OnProtect()
	{
		ActOnSelected("保護", "{0}さんを保護しました。", false, (user, done) => Server.Instance.ReinforcementsProtect(user.UserId, true, res => done()));
	}

	public void OnFriendOffer()
	{
		// Does nothing, not even play a sound, when no one is selected or the selected user is
		// already a friend.
		if (Selected == null || Selected.ReinforcementUnit.Friend)
		{
			return;
		}
		SoundManager.Instance.PlaySE(SoundManager.SE_02);

		FriendInfo user = Selected;
		FriendDialog.Open(gameObject, user.ReinforcementUnit.ToUnit(), user.UserId, user.Name, user.UserLv, Reload, () => { });
	}
}
