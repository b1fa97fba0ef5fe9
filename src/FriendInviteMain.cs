/*
 * Shows the player's knights ID and remaining invite count once CommonUI.UserData is available. It
 * lets the player copy the ID to the clipboard or share an invitation message containing the
 * official URL and that ID.
 */
using UnityEngine;
using System.Collections;
using Belrador.System.API;

public class FriendInviteMain : BelradorUIMain
{
	[SerializeField] private UILabel m_knightsId;
	[SerializeField] private UILabel m_restInviteCount;

	protected override void Awake()
	{
		base.Awake();
	}
	
	protected override IEnumerator Start()
	{
		yield return StartCoroutine(base.Start());

		// Polls one frame at a time until user data has loaded, because the labels below read it
		// directly.
		while (CommonUI.UserData == null)
		{
			yield return null;
		}
		m_knightsId.text = CommonUI.UserData.KnightsId;
		m_restInviteCount.text = CommonUI.UserData.RestInviteCount.ToString();

		CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
	}

	public void OnIDCopy()
	{
		SoundManager.Instance.PlaySE(SoundManager.SE_02);
		
		ClipboradHelper.clipBoard = m_knightsId.text;
		OkDialog.Open(gameObject, "友達招待", "騎士団IDをコピーしました。");
	}

	public void OnShare()
	{
		SoundManager.Instance.PlaySE(SoundManager.SE_02);

		SocialConnector.Share( 
			string.Format(
				"新感覚のかんたんタッチプレイストラテジーRPGゲーム「ひめため！」を一緒に遊ぼう。\n" +
				"見ているだけでも楽しい冒険ファンタジーの世界で姫さまのためにオーパーツ探索だ！\n" +
				"{0}\n" +
				"招待コード {1} を入力すれば、ボーナスゲットでより楽しいよ！"
				, ServerInfo.URLs.OfficialTop.Value
				, CommonUI.UserData.KnightsId
			)
		);
	}

}
