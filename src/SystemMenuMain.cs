/*
 * System menu screen with three pages of buttons that lead to other scenes, external pages, a
 * cache reset and a store review with a reward. Start first runs any Action<BelradorUIMain> left
 * in CommonUIMain.CurrentParameter, then unlocks the UI and queues State_Init. Update runs
 * State_Init once to build the pages at m_initialPage. Through OnBack, the current page can be
 * copied into a SystemMenuMain so that it opens there. LockUI and UnlockUI pair hiding the common
 * UI with locking page navigation.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// システムメニューメイン
/// </summary>
public class SystemMenuMain : BelradorUIMain, ICustomBack
{
	#region Fields

	private const int PAGE_MIN = 1;
	private const int PAGE_MAX = 2;

	// ページ用ゲームオブジェクト
	[AssertNotNull]
	[SerializeField]
	private GameObject m_buttonGroup1;

	[SerializeField]
	[AssertNotNull]
	private GameObject m_buttonGroup2;

	[AssertNotNull]
	[SerializeField]
	private GameObject m_buttonGroup3;

	// ページ送りボタン
	[SerializeField]
	[AssertNotNull]
	private UIButton m_prevButton;

	[AssertNotNull]
	[SerializeField]
	private UIButton m_nextButton;

	// ページ用パネル
	[SerializeField]
	[AssertNotNull]
	private UIPanel m_containerPanel;


	// シリアルボタンをはじくためのゲームオブジェクト
	[SerializeField]
	[AssertNotNull]
	private GameObject m_serialButton;

	// クレジットボタン
	[SerializeField]
	[AssertNotNull]
	private UIButton m_creditButton;

	[SerializeField]
	[AssertNotNull]
	private GameObject m_reviewButton;

	[SerializeField]
	[AssertNotNull]
	private YesNoDialog m_reviewDialog;

	// 現在の状態
	private Action m_currentState;

	// ページコントローラ
	private CommonPageController m_pageController;

	// 初期表示ページ
	private int m_initialPage = 1;

	#endregion


	// Awake
	protected override void Awake()
	{
		base.Awake();

		// The controller is built in Awake so LockUI, UnlockUI and OnDisable can use it. The
		// button groups are attached later in State_Init.
		m_pageController = new CommonPageController(m_prevButton, m_nextButton, m_containerPanel, true, false);
	}

	// Start
	protected override IEnumerator Start()
	{
		yield return StartCoroutine(base.Start());

		// 前の画面から戻り処理が指定されていれば実行する
		if (CommonUIMain.CurrentParameter != null)
		{
			// This runs before State_Init, so a page set through SetInitialPage by this action is
			// the one the pages open at.
			if (CommonUIMain.CurrentParameter is Action<BelradorUIMain>)
			{
				(CommonUIMain.CurrentParameter as Action<BelradorUIMain>)(this);
			}
		}

		// Unlocking needs m_pageController, which Awake has already created.
		UnlockUI();

		// 次処理設定
		m_currentState = State_Init;
	}

	private void Update()
	{
		if (m_currentState != null)
		{
			// The only state clears itself, so after the first frame Update does nothing.
			m_currentState();
		}
	}

	// Disable
	private void OnDisable()
	{
		// The guard covers the case where the controller was never created.
		if (m_pageController == null)
			return;

		m_pageController.DetachEventHandler();
	}

	// 操作禁止
	private void LockUI()
	{
		CommonUIMain.Instance.HideCommonUI(true, true, true, true);
		// The page controller is locked along with hiding the common UI, so page turns stop while
		// a dialog is open.
		m_pageController.IsLocked = true;
	}

	// 操作許可
	private void UnlockUI()
	{
		CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
		m_pageController.IsLocked = false;
	}



	// 初期状態
	private void State_Init()
	{
		// The state is cleared first so the initialisation runs only once.
		m_currentState = null;

		// ページコントローラ
		m_pageController.Initialize(new GameObject[] { m_buttonGroup1, m_buttonGroup2, m_buttonGroup3 }, m_initialPage);

		// 審査中はシリアルボタンをはじく
		m_serialButton.SetActive(!ServerInfo.IsReviewing);

		// The serial code and review buttons are both hidden while ServerInfo.IsReviewing is true.
		m_reviewButton.SetActive(!ServerInfo.IsReviewing);
	}

	// 初期表示ページ設定
	public void SetInitialPage(int page)
	{
		// This only has an effect when called before State_Init builds the pages.
		m_initialPage = page;
	}

	#region Button Events

	/// <summary>
	/// お知らせボタンのイベント登録
	/// </summary>
	public void OnAnnoucementsButton()
	{
		CommonUIMain.GotoNextScene("Announcements", false, null, null);
	}

	/// <summary>
	/// ショップボタンのイベント登録
	/// </summary>
	public void OnShopButton()
	{
		CommonUIMain.GotoNextScene("Shop", false, null, null);
	}

	/// <summary>
	/// クリスタル購入ボタンのイベント登録
	/// </summary>
	public void OnPurchaseCrystalButton()
	{
		CommonUIMain.GotoNextScene("Crystalshop", false, null, null);
	}

	/// <summary>
	/// アイテムボタンのイベント登録
	/// </summary>
	public void OnItemBoxButton()
	{
		CommonUIMain.GotoNextScene("Itemlist", false, null, null);
	}

	/// <summary>
	/// プロフィールボタンのイベント登録
	/// </summary>
	public void OnProfileButton()
	{
		CommonUIMain.GotoNextScene("Profile", false, null, null);
	}

	/// <summary>
	/// オプションボタンのイベント登録
	/// </summary>
	public void OnOptionButton()
	{
		CommonUIMain.GotoNextScene("Option", false, null, null);
	}

	// シリアルコード遷移
	public void OnSerialCode()
	{
		CommonUIMain.GotoNextScene("Serialcode", false, null, null);
	}


	// 公式ページ
	public void OnOfficialPage()
	{
		Application.OpenURL(ServerInfo.URLs.MemberTop);
	}

	// ヘルプ
	public void OnHelpPage()
	{
		Application.OpenURL(ServerInfo.URLs.FAQ);
	}

	// ライセンスページ
	public void OnLicense()
	{
		CommonUIMain.GotoNextScene("License", false, null, null);
	}

	// 端末キャッシュデータのクリア
	public void OnClearCache()
	{
		// ロック
		LockUI();

		// On Yes, the cached tables and client timestamps are cleared. On No, the UI is simply
		// unlocked.
		YesNoDialog.Open(gameObject, "データ再ダウンロード", "データの再ダウンロードを行いますか？", () =>
		{
			// テーブルコンテキスト削除
			DataManager.Instance.ClearCacheTables();

			// 各種タイムスタンプ初期化
			ClientInfo.Reset(false, false);

			// The UI stays locked on this path; the only way out is the Title scene, entered with
			// the first flag set to true.
			OkDialog.Open(gameObject, "データ再ダウンロード実行", "タイトルに戻りデータの再ダウンロードを\n開始します", () =>
			{
				// タイトルへ
				CommonUIMain.GotoNextScene("Title", true, null, null);
			});
		},
		() =>
		{
			// 解除
			UnlockUI();
		});
	}

	/// <summary>
	/// クレジットボタンのイベント登録
	/// </summary>
	public void OnCredit()
	{
		CommonUIMain.GotoNextScene("StaffRoll", false, null, null);
	}

	/// <summary>
	/// クリスタル変換履歴ボタンのイベント登録
	/// </summary>
	public void OnCrystalItemize()
	{
		// クリスタル変換履歴パネルを開く
		CommonUIMain.GotoNextScene("CrystalItemize", false, null, null);
	}

	#region ランキング

	// ランクイン
	public void OnRankingResult()
	{
		// The ranking type is passed as the scene parameter, so one scene serves both the ranking
		// and the raid results.
		CommonUIMain.GotoNextScene("RankingResult", false, Belrador.System.API.Common.Ranking.RankingType.Ranking, null);
	}

	public void OnRadRankingResult()
	{
		CommonUIMain.GotoNextScene("RankingResult", false, Belrador.System.API.Common.Ranking.RankingType.Raid, null);
	}
	#endregion

	#region 口コミ

	public void OnWriteReview()
	{
		// 報酬受け取ってない、かつ異なるバージョンで口コミ書いてない時
		if (ClientInfo.ReviewRewardReceivedVer != Gamemain.Instance.DeviceContext.AppVersion)
		{
			// ダイアログで確認後、ストア開いて、査定へ
			m_reviewDialog.SetYesClicked(new EventDelegate.Callback(() => {
				// The store opens before the reward request, whatever the server answers.
				OpenStoreURL();
				Server.Instance.OptionsReviewReward((OptionsReviewRewardResponse res) => {

					// The thanks dialog appears only when the server reports that the reward was
					// sent; otherwise the UI is just unlocked.
					if (res.Data.Send)
					{
						OkDialog.Open(gameObject, "ありがとうございました", "クリスタルをメッセージボックスに\n付与しました。", () =>
						{
							// The version is stored only when the thanks dialog closes. Until
							// then, pressing the button again shows the confirmation again.
							ClientInfo.ReviewRewardReceivedVer.Value = Gamemain.Instance.DeviceContext.AppVersion;
							UnlockUI();
						});
					}
					else
					{
						UnlockUI();
					}

				}, null);
			}));
			m_reviewDialog.SetNoClicked(new EventDelegate.Callback(() => {
				UnlockUI();
			}));
			// The UI is locked before the dialog is shown, and both dialog answers lead to
			// UnlockUI.
			LockUI();
			m_reviewDialog.Show();
		}
		// 報酬受け取った後、もしくは報酬受け取ってない、かつ同バージョンで口コミを書いた時
		else
		{
			// Here the store opens directly, with no dialog and no reward request.
			OpenStoreURL();
		}
	}

	private void OpenStoreURL()
	{
		Application.OpenURL(ServerInfo.URLs.GooglePlayStore);
	}

	#endregion

	#region ICustomBack implementation

	public void OnBack(BelradorUIMain main)
	{
		// ページカウンタ記憶
		SystemMenuMain systemMenuMain = main as SystemMenuMain;
		// This copies this menu's current page into the given menu. The cast assumes that menu is
		// a SystemMenuMain.
		systemMenuMain.SetInitialPage(m_pageController.CurrentPage);
	}

	#endregion

	#endregion
}
