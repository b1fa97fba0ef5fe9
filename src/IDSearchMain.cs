/*
 * Looks up a player by knights ID. OnSearch fills m_found and shows the result row, and
 * OnFriendOffer opens FriendDialog for that player.
 */
using System.Collections;
using UnityEngine;
using Belrador.System.API.Common;

/// <summary>
/// ID検索画面。騎士団IDでプレイヤーを探し、見つかったらそのプレイヤーにフレンド申請をする。
/// </summary>
public class IDSearchMain : BelradorUIMain
{
	public static readonly string SceneName = "IDSearch";

	[SerializeField] private UIInput m_knightsId;

	/// <summary>
	/// 見つかったプレイヤーの列（見つかるまで隠す）
	/// </summary>
	[SerializeField] private ReinforcementRow m_result;

	private FriendInfo m_found;

	protected override void Awake()
	{
		base.Awake();
		m_result.gameObject.SetActive(false);
	}

	protected override IEnumerator Start()
	{
		yield return StartCoroutine(base.Start());

		CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
	}

	public void OnSearch()
	{
		// An empty ID sends no request and plays no sound.
		if (string.IsNullOrEmpty(m_knightsId.value))
		{
			return;
		}
		SoundManager.Instance.PlaySE(SoundManager.SE_02);

		// Clearing before the request means a failed search leaves nothing to send a friend offer
		// to, and the old result stays hidden.
		m_found = null;
		m_result.gameObject.SetActive(false);
		Server.Instance.FriendsSearch(m_knightsId.value, res =>
		{
			m_found = res.Data;
			m_result.gameObject.SetActive(true);
			m_result.Reinforcement = m_found.ReinforcementUnit;
		}, () =>
		{
			ErrorDialog.OpenErrorDialog(gameObject, "ID検索", "プレイヤーが見つかりません。");
		});
	}

	public void OnFriendOffer()
	{
		// Only a player found by the last successful search who is not already a friend can
		// receive an offer.
		if (m_found == null || m_found.ReinforcementUnit.Friend)
		{
			return;
		}
		SoundManager.Instance.PlaySE(SoundManager.SE_02);

		FriendDialog.Open(gameObject, m_found.ReinforcementUnit.ToUnit(), m_found.UserId, m_found.Name, m_found.UserLv, () => { }, () => { });
	}
}
