/*
 * Friend menu screen whose buttons each play a sound effect and open their scene. Awake hides the
 * invite buttons when ServerInfo.IsReviewing is set. When the user already has an inviter, Awake
 * also disables the invite-code button and relabels it as already entered. Start clears the shared
 * friend offer count, then asks the server for fresh counts and shows a badge only for each
 * positive count. If that request fails, the player goes back to Home.
 */
using UnityEngine;
using System.Collections;
using Belrador.System.API;

/// <summary>
/// フレンド関係メニュー画面のスクリプトです。
/// </summary>
public class FriendMenuMain : BelradorUIMain
{


	/// <summary>
	/// Scene names passed to CommonUIMain.GotoNextScene by the button handlers.
	/// </summary>
	private const string FRIEND_LIST = "Friendlist";
	private const string FRIEND_CONSENT = "Friendconsent";
	private const string HELPER_HISTORY = "Helperhistory";
	private const string ID_SEARCH = "IDSearch";
	private const string FRIEND_INVITE = "FriendInvite";
	private const string INVITE_CODE = "InviteCode";


	[SerializeField] private GameObject m_inviteButton;

	[SerializeField]
	private GameObject m_FriendList;
	[SerializeField]
	private GameObject m_FriendConsent;
	[SerializeField]
	private GameObject m_HelperHistory;
	[SerializeField]
	private GameObject m_inviteCode;

	[SerializeField]
	private UILabel m_FriendListLabel;
	[SerializeField]
	private UILabel m_FriendConsentLabel;
	[SerializeField]
	private UILabel m_HelperHistoryLabel;

	protected override void Awake()
	{
		base.Awake();

		if (ServerInfo.IsReviewing)
		{
			m_inviteButton.SetActive(false);
			m_inviteCode.SetActive(false);
		}

		if (CommonUIMain.Instance.UserData.InviterUserId.HasValue)
		{
			UIButton uiBtn = m_inviteCode.GetComponent<UIButton>();
			uiBtn.isEnabled = false;
			UILabel uiLabel = m_inviteCode.GetComponentInChildren<UILabel>();
			uiLabel.text = "招待コード入力済";
		}
	}
	
	protected override IEnumerator Start()
	{
		yield return StartCoroutine(base.Start());

		// Cleared on entering this menu, before the server reply arrives.
		CommonUIMain.Instance.FriendOfferCount = 0;

		Server.Instance.FriendsFreshUserCount((res) =>
		{
			// Only a positive count turns a badge on, and it is shown with a plus sign, so 5
			// appears as "5+"; zero leaves the badge as it was.
			if (0 < res.Data.Friends)
			{
				m_FriendList.SetActive(true);
				m_FriendListLabel.text = string.Format("{0}+", res.Data.Friends);
            }
			if (0 < res.Data.Friend_offereds)
			{
				m_FriendConsent.SetActive(true);
				m_FriendConsentLabel.text = string.Format("{0}+", res.Data.Friend_offereds);
            }
			if (0 < res.Data.Reinforcement_histories)
			{
				m_HelperHistory.SetActive(true);
				m_HelperHistoryLabel.text = string.Format("{0}+", res.Data.Reinforcement_histories);
            }

			// The common UI is shown only after the counts arrive, and not at all if the request
			// fails.
			CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
		}, () =>
		{
			CommonUIMain.GotoNextScene("Home");
		});
	}

	public void OnFriendList()
	{
		SoundManager.Instance.PlaySE(SoundManager.SE_02);

		CommonUIMain.GotoNextScene(FRIEND_LIST);
	}

	public void OnFriendConsent()
	{
		SoundManager.Instance.PlaySE(SoundManager.SE_02);

		CommonUIMain.GotoNextScene(FRIEND_CONSENT);
	}

	public void OnHelperhistory()
	{
		SoundManager.Instance.PlaySE(SoundManager.SE_02);

		CommonUIMain.GotoNextScene(HELPER_HISTORY);
	}

	public void OnIDSearch()
	{
		SoundManager.Instance.PlaySE(SoundManager.SE_02);

		CommonUIMain.GotoNextScene(ID_SEARCH);
	}

	public void OnFriendInvite()
	{
		SoundManager.Instance.PlaySE(SoundManager.SE_02);

		CommonUIMain.GotoNextScene(FRIEND_INVITE);
	}

	public void OnInviteCode()
	{
		SoundManager.Instance.PlaySE(SoundManager.SE_02);

		CommonUIMain.GotoNextScene(INVITE_CODE);
	}
}
