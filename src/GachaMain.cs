/*
 * Runs the gacha screen as a small state machine. Update calls whatever delegate m_state holds.
 * StateInitialize reads a Gacha from CommonUIMain.CurrentParameter, builds the banner and text
 * image, shows the panel for the gacha type with campaign-adjusted prices, and asks the server for
 * prize rates. GachaMoiveStart takes a draw result, hides the panels and starts LoadData, which
 * loads the draw movie and hands m_state to MoiveUpdate; that steps through MOVIE_SEQUENCE,
 * choosing motions by prize rarity, and a touch skips straight to the result icons built by
 * LotCheckDisp and ChangeIcon. OnListButton clears the icons, shows any bonus prizes and sets END,
 * which reloads the user status and puts m_state back on StateInitialize.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Belrador.System.API;
using UnityEngine;

/// <summary>
/// Per-screen state lives in m_state, m_Gacha, m_GachaResponse and m_MovieSequence. OnBack is
/// passed as the return callback when opening GachaWebView, so coming back reruns StateInitialize.
/// </summary>
public class GachaMain : BelradorUIMain, ICustomBack
{
	/// <summary>
	/// シーン名定義
	/// </summary>
	public static readonly string SceneName = "Gacha";

	#region SERIALIZE

	/// <summary>
	/// OnBoxDisp passes the current gacha code to it.
	/// </summary>
	[SerializeField]
	private BoxContent m_BoxContent = null;

	/// <summary>
	/// Parent for the banner from m_Gacha.GetBanner(), which is placed at zero local position and
	/// unit scale under it.
	/// </summary>
	[SerializeField]
	private GameObject m_banner = null;

	/// <summary>
	/// Parent for the text image from m_Gacha.GetTextImage(), placed the same way as the banner.
	/// </summary>
	[SerializeField]
	private GameObject m_textImage = null;

	/// <summary>
	/// Filled only when the master SaleStartAt is neither null nor empty; otherwise it keeps its
	/// scene text.
	/// </summary>
	[SerializeField]
	private UILabel m_Period = null;

	[SerializeField]
	private OkDialog m_Percentage = null;

	/// <summary>
	/// ガチャ選択ダイアログ
	/// </summary>
	[SerializeField]
	private GachaDialog m_CheckDialog = null;

	/// <summary>
	/// Hidden in GachaMoiveStart and shown again when the sequence reaches END.
	/// </summary>
	[SerializeField]
	private GameObject m_CommonObj = null;

	/// <summary>
	/// Off while the draw movie plays and back on in LotCheckDisp.
	/// </summary>
	[SerializeField]
	private GameObject m_UICamera = null;

	/// <summary>
	/// Result window for any draw whose prize count is not one.
	/// </summary>
	[SerializeField]
	private GameObject m_LotTenCheckWindow = null;

	/// <summary>
	/// Result window for a single-prize draw; its icon is centred.
	/// </summary>
	[SerializeField]
	private GameObject m_LotCheckWindow = null;

	/// <summary>
	/// プロスカウトガチャ
	/// </summary>
	[SerializeField]
	private GameObject m_ProScout = null;

	/// <summary>
	/// プロスカウトガチャ
	/// </summary>
	[SerializeField]
	private UILabel m_ProScoutTotalTicketLabel = null;

	/// <summary>
	/// プロスカウトガチャ
	/// </summary>
	[SerializeField]
	private UILabel m_ProScoutCrystalLabel = null;

	/// <summary>
	/// プロスカウトガチャ
	/// </summary>
	[SerializeField]
	private UILabel m_ProScoutCrystalTenLabel = null;

	/// <summary>
	/// プロスカウトガチャ
	/// </summary>
	[SerializeField]
	private UILabel m_ProScoutTicketLabel = null;

	/// <summary>
	/// 武器召喚ガチャ
	/// </summary>
	[SerializeField]
	private GameObject m_Weapon = null;

	/// <summary>
	/// 武器召喚ガチャ
	/// </summary>
	[SerializeField]
	private UILabel m_WeaponTotalTicketLabel = null;

	/// <summary>
	/// 武器召喚ガチャ
	/// </summary>
	[SerializeField]
	private UILabel m_WeaponCrystalLabel = null;

	/// <summary>
	/// 武器召喚ガチャ
	/// </summary>
	[SerializeField]
	private UILabel m_WeaponCrystalTenLabel = null;

	/// <summary>
	/// 武器召喚ガチャ
	/// </summary>
	[SerializeField]
	private UILabel m_WeaponTicketLabel = null;

	/// <summary>
	/// フレンドガチャ
	/// </summary>
	[SerializeField]
	private GameObject m_Friend = null;

	/// <summary>
	/// フレンドガチャ
	/// </summary>
	[SerializeField]
	private UILabel m_FriendTotalPointLabel = null;

	/// <summary>
	/// フレンドガチャ
	/// </summary>
	[SerializeField]
	private UILabel m_FriendPointLabel = null;

	/// <summary>
	/// フレンドガチャ
	/// </summary>
	[SerializeField]
	private UILabel m_FriendPointTenLabel = null;

	/// <summary>
	/// フレンドガチャ
	/// </summary>
	[SerializeField]
	private UILabel m_FriendPointNumberLabel = null;

	/// <summary>
	/// フレンドガチャ
	/// </summary>
	[SerializeField]
	private GameObject m_FriendFree = null;

	/// <summary>
	/// フレンドガチャ
	/// </summary>
	[SerializeField]
	private GameObject m_FriendTenButton = null;

	/// <summary>
	/// フレンドガチャ
	/// </summary>
	[SerializeField]
	private GameObject m_FriendTenButton2 = null;

	/// <summary>
	/// イベントガチャ
	/// </summary>
	[SerializeField]
	private GameObject m_Event = null;

	/// <summary>
	/// イベントガチャ
	/// </summary>
	[SerializeField]
	private UILabel m_EventTotalPointLabel = null;

	/// <summary>
	/// イベントガチャ
	/// </summary>
	[SerializeField]
	private UILabel m_EventPointLabel = null;

	/// <summary>
	/// イベントガチャ
	/// </summary>
	[SerializeField]
	private UILabel m_EventPointTenLabel = null;

	/// <summary>
	/// イベントガチャ
	/// </summary>
	[SerializeField]
	private GameObject m_EventBox = null;

	/// <summary>
	/// イベントガチャ
	/// </summary>
	[SerializeField]
	private UILabel m_EventBoxTotalPointLabel = null;

	/// <summary>
	/// イベントガチャ
	/// </summary>
	[SerializeField]
	private UILabel m_EventBoxPointLabel = null;

	/// <summary>
	/// イベントガチャ
	/// </summary>
	[SerializeField]
	private UILabel m_EventBoxPointTenLabel = null;

	/// <summary>
	/// 期間限定ガチャ
	/// </summary>
	[SerializeField]
	private GameObject m_Special = null;

	/// <summary>
	/// 期間限定ガチャ
	/// </summary>
	[SerializeField]
	private UILabel m_SpecialTotalTicketLabel = null;

	/// <summary>
	/// 期間限定ガチャ
	/// </summary>
	[SerializeField]
	private UILabel m_SpecialCrystalLabel = null;

	/// <summary>
	/// 期間限定ガチャ
	/// </summary>
	[SerializeField]
	private UILabel m_SpecialCrystalTenLabel = null;

	/// <summary>
	/// 期間限定ガチャ
	/// </summary>
	[SerializeField]
	private UILabel m_SpecialTicketLabel = null;

	/// <summary>
	/// 期間限定ボックスガチャ
	/// </summary>
	[SerializeField]
	private GameObject m_SpecialBox = null;

	/// <summary>
	/// 期間限定ボックスガチャ
	/// </summary>
	[SerializeField]
	private UILabel m_SpecialBoxTotalTicketLabel = null;

	/// <summary>
	/// 期間限定ボックスガチャ
	/// </summary>
	[SerializeField]
	private UILabel m_SpecialBoxCrystalLabel = null;

	/// <summary>
	/// 期間限定ボックスガチャ
	/// </summary>
	[SerializeField]
	private UILabel m_SpecialBoxCrystalTenLabel = null;

	/// <summary>
	/// 期間限定ボックスガチャ
	/// </summary>
	[SerializeField]
	private UILabel m_SpecialBoxTicketLabel = null;

	/// <summary>
	/// R提供割合
	/// </summary>
	[SerializeField]
	private UILabel m_R_Label = null;

	/// <summary>
	/// HR提供割合
	/// </summary>
	[SerializeField]
	private UILabel m_HR_Label = null;

	/// <summary>
	/// SR提供割合
	/// </summary>
	[SerializeField]
	private UILabel m_SR_Label = null;

	/// <summary>
	/// Hidden at the end of LoadData and shown again with the result window.
	/// </summary>
	[SerializeField]
	private GameObject m_Bg = null;

	/// <summary>
	/// Template copied under each icon whose prize has the box flag set.
	/// </summary>
	[SerializeField]
	private GameObject m_BoxLabel = null;


	#endregion SERIALIZE

	/// <summary>
	/// Taken from CurrentParameter in StateInitialize; the button handlers and LoadData all
	/// dereference it.
	/// </summary>
	private Gacha m_Gacha = null;

	/// <summary>
	/// Tickets of the master TradeItemCode held at the last initialization; OnCheckDialog compares
	/// it against the per-draw ticket cost.
	/// </summary>
	private int m_TicketNum = 0;

	/// <summary>
	/// 状態更新コールバック
	/// </summary>
	private Action m_state = null;

	/// <summary>
	/// Movie instance from LoadData, destroyed in LotCheckDisp once the result icons exist.
	/// </summary>
	private GameObject m_LotMovieObj;
	/// <summary>
	/// Motion component inside the movie; MotionPlay and GetStateNumber use MOVIE_MOTION values as
	/// ints.
	/// </summary>
	private Motion m_LotMovieMotion;
	/// <summary>
	/// The "movie_base/LotTexture" child, whose UITextures receive the prize images.
	/// </summary>
	private GameObject m_LotTexture;
	/// <summary>
	/// Set in GachaMoiveStart and read by MoiveUpdate, LotCheckDisp and OnListButton.
	/// </summary>
	private GachaResponse m_GachaResponse;

	/// <summary>
	/// 抽選画面
	/// </summary>
	enum MOVIE_SEQUENCE
	{
		/// <summary>
		/// Also the value after END, so MoiveUpdate does nothing until the next draw sets START.
		/// </summary>
		NONE,
		/// <summary>
		/// Opening motion is playing; the next motion depends on the prizes.
		/// </summary>
		START,
		OPEN,
		OPEN2,
		LIST,
		/// <summary>
		/// Result list is showing; stays here until OnListButton sets END.
		/// </summary>
		WAIT,
		END,
	};

	/// <summary>
	/// Indexed by GachaType - 1. Types 1 to 5 map to the five entries, types 2 and 5 share
	/// "Lot_Event", and any other type falls outside the array.
	/// </summary>
	static string[] Lot_Moive = {
		"Lot_Friend",
		"Lot_Event",
		"Lot_Scout",
		"Lot_Weapon",
		"Lot_Event"
	};

	/// <summary>
	/// モーションリスト
	/// </summary>
	enum MOVIE_MOTION
	{
		/// <summary>
		/// Numbering starts at 1 and runs in declaration order, so SINGLE_N is 3, MULTI_SR is 10,
		/// MULTI_SR_2 is 11 and MULTI_SR_2_1 is 12; reordering members changes which motion plays.
		/// </summary>
		MOVIE00 = 1,	//	絆召喚
		MOVIE01,		//	絆召喚（SR出現！）
		SINGLE_N ,		//	絆召喚単体N
		SINGLE_R,		//	絆召喚単体R
		SINGLE_HR,		//	絆召喚単体HR
		SINGLE_SR,		//	絆召喚単体SR
		MULTI_N,		//	絆召喚10連N
		MULTI_R,		//	絆召喚10連R
		MULTI_HR,		//	絆召喚10連HR
		MULTI_SR,		//	絆召喚10連SR
		MULTI_SR_2,		//	絆召喚10連SR-1st
		MULTI_SR_2_1,	//	絆召喚10連SR-2nd
		SINGLE_R_HR,	//	絆召喚単体R→HR
		SINGLE_R_SR,	//	絆召喚単体R→SR
		SINGLE_HR_SR,	//	絆召喚単体HR→SR
	};

	/// <summary>
	/// One icon per prize, built in LotCheckDisp and destroyed in OnListButton.
	/// </summary>
	private UnityEngine.GameObject[] m_CheckIcon;

	/// <summary>
	/// Index just after the last rarity-4 prize revealed, so OPEN2 resumes its search there.
	/// </summary>
	private int m_SR_Open2_Count = 0;

	/// <summary>
	/// ガチャ抽選のカード表示場所テーブル
	/// </summary>
	private static Vector3[] checkwindowpos =
	{
		new Vector3(-60.0f,100.0f,0),
		new Vector3(60.0f,100.0f,0),

		new Vector3(-180.0f,-15.0f,0),
		new Vector3(-60.0f,-15.0f,0),
		new Vector3(60.0f,-15.0f,0),
		new Vector3(180.0f,-15.0f,0),

		new Vector3(-180.0f,-130.0f,0),
		new Vector3(-60.0f,-130.0f,0),
		new Vector3(60.0f,-130.0f,0),
		new Vector3(180.0f,-130.0f,0),
	};

	/// <summary>
	/// Step of the draw movie; only read while m_state is MoiveUpdate.
	/// </summary>
	MOVIE_SEQUENCE m_MovieSequence;


	/// <summary>
	/// 四捨五入（値を丸める関数）対応 関数
	/// </summary>
	/// <param name="dValue">丸め対象の値</param>
	/// <param name="iDigits">小数点以下の桁数</param>
	/// <returns>値</returns>
	/// <remarks>四捨五入</remarks>
	private double ToHalfAdjust(double dValue, int iDigits)
	{
		// Scale factor for the digit count, e.g. 100 for two digits.
		double dCoef = System.Math.Pow(10, iDigits);

		// Rounds half away from zero: 0.125 with two digits gives 12.5 + 0.5 = 13, floored to 13,
		// so 0.13; -0.125 gives -12.5 - 0.5 = -13, ceiled to -13, so -0.13.
		return dValue > 0 ? System.Math.Floor((dValue * dCoef) + 0.5f) / dCoef : System.Math.Ceiling((dValue * dCoef) - 0.5f) / dCoef;
	}

	protected override void Awake()
	{
		base.Awake();
	}

	protected override IEnumerator Start()
	{
		// Base setup must finish before the tutorial overrides are registered and m_state is set;
		// until then Update has nothing to call.
		yield return StartCoroutine(base.Start());
		// チュートリアル用オーバーライド
		m_tutorialPhaseCtrl.OverrideEvent<GachaMain>(this);
		// The next Update runs StateInitialize.
		m_state = StateInitialize;
	}

	void Update()
	{
		// Null means idle, e.g. while the prize-rate request is pending or after a draw reaches
		// NONE.
		if (m_state != null)
			m_state();
	}

	private void StateInitialize()
	{
		// With no parameter it returns without clearing m_state, so it is retried every frame
		// until one is set. A parameter that is an Action<BelradorUIMain> is first invoked with
		// this screen.
		if (CommonUIMain.CurrentParameter != null)
		{
			Action<BelradorUIMain> callback = CommonUIMain.CurrentParameter as Action<BelradorUIMain>;
			if (callback != null)
				callback(this);
		}
		else
			return;

		// The same parameter is then read as a Gacha, and all the code below dereferences m_Gacha.
		m_Gacha = CommonUIMain.CurrentParameter as Gacha;

		Debug.Log(m_Gacha); // for debug
		Debug.Log(m_Gacha.MstGacha.GetGachaTypeString()); // for debug
		Debug.Log(m_Gacha.MstGacha.Code); // for debug
		Debug.Log(m_Gacha.MstGacha.LotteryType); // for debug

		// ガチャ画面、戻ってきた時専用
		if (m_tutorialPhaseCtrl.IsShown
			&& TutorialProgress.CurrentPhaseNo == 24
			&& DataManager.Instance.GetTicketsCount(m_Gacha.MstGacha.TradeItemCode) == 0
		)
		{
			// Runs only when the tutorial is shown, its phase number is 24 and no trade tickets
			// are held. It advances the phase and registers this screen's event overrides again,
			// the same call Start makes.
			m_tutorialPhaseCtrl.ShowNextPhase();
			m_tutorialPhaseCtrl.OverrideEvent<GachaMain>(this);
		}

		// バナー作成
		{
			// The banner is reparented, reset to zero position and unit scale, and made
			// unclickable.
			GameObject banner = m_Gacha.GetBanner();
			banner.transform.parent = m_banner.transform;
			banner.transform.localPosition = Vector3.zero;
			banner.transform.localScale = Vector3.one;

			// バナーをクリックしないよう設定
			banner.GetComponent<Banner>().NotClick = true;
		}
		// 画像作成
		GameObject image = m_Gacha.GetTextImage();
		image.transform.parent = m_textImage.transform;
		image.transform.localPosition = Vector3.zero;
		image.transform.localScale = Vector3.one;

		// 開催表示更新
		if ( (!string.Empty.Equals(m_Gacha.MstGacha.SaleStartAt)) &&
			 (m_Gacha.MstGacha.SaleStartAt != null) )
		{
			// SaleEndAt is parsed whenever SaleStartAt passes the check above.
			DateTime start = DateUtil.Parse(m_Gacha.MstGacha.SaleStartAt);
			DateTime end = DateUtil.Parse(m_Gacha.MstGacha.SaleEndAt);
			// The label shows its heading, a newline, then both dates in DateTime's default string
			// form.
			m_Period.text = string.Format("開催期間{0}{1}〜 {2}まで！", Environment.NewLine, start, end);
		}


		// Read again on every initialization, so the counts are fresh after a draw or return.
		m_TicketNum = DataManager.Instance.GetTicketsCount(m_Gacha.MstGacha.TradeItemCode);

		// 増減データを反映
		MstGachaCampaign[] campaign = MstGachaCampaign.FindByCodeWithCurrentDate(m_Gacha.MstGacha.Code);

		// Values start from the master row. Every campaign of type 2 replaces price, chain count
		// and chain price, so with several the last in the array wins. TradeItemNum is never
		// replaced; e.g. master price 300 and a type-2 campaign price 250 shows 250.
		int price = m_Gacha.MstGacha.Price;
		int chain = m_Gacha.MstGacha.ChainCount;
		int chainprice = m_Gacha.MstGacha.ChainPrice;
		int ticketnum = m_Gacha.MstGacha.TradeItemNum;
		foreach (MstGachaCampaign c in campaign)
		{
			switch (c.GachaCampaignType)
			{
				// Campaign types other than 2 have no effect here.
				case 2:
					price = c.Price;
					chain = c.ChainCount;
					chainprice = c.ChainPrice;
					break;
			}
		}

		// GachaType picks the panel: 3, 4, 1, 2 and 5 each have their own. Types 2 and 5 split
		// again on LotteryType 1 or 2, and any other combination shows no panel.
		if (m_Gacha.MstGacha.GachaType == 3)
			{
				m_ProScout.SetActive(true);
				m_ProScoutTotalTicketLabel.text = m_TicketNum.ToString();
				m_ProScoutCrystalLabel.text = price.ToString();
				m_ProScoutCrystalTenLabel.text = chainprice.ToString();
				m_ProScoutTicketLabel.text = ticketnum.ToString();
			}
		else if (m_Gacha.MstGacha.GachaType == 4)
			{
				m_Weapon.SetActive(true);
				m_WeaponTotalTicketLabel.text = m_TicketNum.ToString();
				m_WeaponCrystalLabel.text = price.ToString();
				m_WeaponCrystalTenLabel.text = chainprice.ToString();
				m_WeaponTicketLabel.text = ticketnum.ToString();
			}
		else if (m_Gacha.MstGacha.GachaType == 1)
				{
				m_Friend.SetActive(true);
				// The friend panel shows the user's friend points, the price, the chain price and
				// the chain count rather than tickets.
				m_FriendTotalPointLabel.text = DataManager.Instance.User.FriendPoint.ToString();
				m_FriendPointLabel.text = price.ToString();
				m_FriendPointTenLabel.text = chainprice.ToString();
				m_FriendPointNumberLabel.text = chain.ToString();

				// When GetGachaFreeOnceDay returns false, the free marker and the second ten-draw
				// button are shown. Each branch sets all three objects, so a rerun overrides the
				// earlier state.
				if (!DataManager.Instance.User.GetGachaFreeOnceDay(m_Gacha.MstGacha.Code))
				{
					// フレンドガチャ初回のみ
					m_FriendFree.SetActive(true);
					m_FriendTenButton.SetActive(false);
					m_FriendTenButton2.SetActive(true);
				}
				else
				{
					m_FriendFree.SetActive(false);
					m_FriendTenButton.SetActive(true);
					m_FriendTenButton2.SetActive(false);
				}
			}
		else if (m_Gacha.MstGacha.GachaType == 2)
			{
				if (m_Gacha.MstGacha.LotteryType == 1)
				{
					m_Event.SetActive(true);
					m_EventTotalPointLabel.text = m_TicketNum.ToString();
					m_EventPointLabel.text = ticketnum.ToString();
					// The ten-draw cost is TradeItemNum times 10, not ChainPrice; e.g. 5 tickets
					// per draw shows 50.
					m_EventPointTenLabel.text = string.Format("{0}", ticketnum * 10);
				}
				else if (m_Gacha.MstGacha.LotteryType == 2)
				{
					m_EventBox.SetActive(true);
					m_EventBoxTotalPointLabel.text = m_TicketNum.ToString();
					m_EventBoxPointLabel.text = ticketnum.ToString();
					m_EventBoxPointTenLabel.text = string.Format("{0}", ticketnum * 10);
				}
			}
		else if (m_Gacha.MstGacha.GachaType == 5)
			{
				if (m_Gacha.MstGacha.LotteryType == 1)
				{
					m_Special.SetActive(true);
					m_SpecialTotalTicketLabel.text = m_TicketNum.ToString();
					m_SpecialCrystalLabel.text = price.ToString();
					m_SpecialCrystalTenLabel.text = chainprice.ToString();
					m_SpecialTicketLabel.text = ticketnum.ToString();
				}
				else if (m_Gacha.MstGacha.LotteryType == 2)
				{
					m_SpecialBox.SetActive(true);
					m_SpecialBoxTotalTicketLabel.text = m_TicketNum.ToString();
					m_SpecialBoxCrystalLabel.text = price.ToString();
					m_SpecialBoxCrystalTenLabel.text = chainprice.ToString();
					m_SpecialBoxTicketLabel.text = ticketnum.ToString();
				}
			}



		// Cleared before the request so initialization is not repeated while waiting; OnBack or
		// the movie END sets it again.
		m_state = null;

		// 提供割合の取得
		Server.Instance.GachasPrizeRateMap(m_Gacha.MstGacha.Code,
			delegate(GachasPrizeRateMapResponse res) { 
				// Each rate with rarity 2, 3 or 4 fills the R, HR or SR label to two decimals,
				// e.g. 0.125 shows "0.13％". Other rarities are skipped.
				foreach (GachasPrizeRateMapResponse.ResponseData.RateMap rate in res.Data.Rate_map)
				{
					switch (rate.Rarity)
					{
						case 2:
							m_R_Label.text = string.Format("{0}％", ToHalfAdjust(rate.Rate, 2));
							break;
						case 3:
							m_HR_Label.text = string.Format("{0}％", ToHalfAdjust(rate.Rate, 2));
							break;
						case 4:
							m_SR_Label.text = string.Format("{0}％", ToHalfAdjust(rate.Rate, 2));
							break;
					}
				}

				// The common UI appears only after the rates arrive.
				CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
			},
			delegate(){
				// A failed rate request leaves the gacha and goes to Home.
				CommonUIMain.GotoNextScene("Home");
			}
		);
	}

	/// <summary>
	/// 確率表示ボタン
	/// </summary>
	public void OnPercentage()
	{
		// Chooses the rate page URL by gacha type; type 1 and unknown types return without opening
		// anything.
		if (m_Gacha.MstGacha.GachaType == 3)
		{
			GachaWebView.weburl = ServerInfo.URLs.GachaProscout;
		}
		else if (m_Gacha.MstGacha.GachaType == 4)
		{
			GachaWebView.weburl = ServerInfo.URLs.GachaWeapon;
		}
		else if (m_Gacha.MstGacha.GachaType == 2)
		{
			GachaWebView.weburl = ServerInfo.URLs.GachaEvent;
		}
		else if (m_Gacha.MstGacha.GachaType == 5)
		{
			GachaWebView.weburl = ServerInfo.URLs.GachaSpecail;
		}
		else
		{
			// なにもしない
			return;
		}
		
		// 確認画面
		CommonUIMain.GotoNextScene("GachaWebView",false,null,OnBack);
	}

	/// <summary>
	/// 確認画面閉じられたイベント受信
	/// </summary>
	public void OnPercentageOff()
	{
		// 公開内容の中身について確認してOKボタンを押した状態
		CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
	}

	public void OnCheckDialog()
	{
		// Second argument is true when held tickets cover one draw, e.g. 4 held with TradeItemNum
		// 5 gives false; 1 marks a single draw.
		m_CheckDialog.SetData(m_Gacha, (m_TicketNum >= m_Gacha.MstGacha.TradeItemNum) ? true : false, 1);
		if (m_tutorialPhaseCtrl.IsShown)
			m_tutorialPhaseCtrl.ShowNextStep(false);
	}

	public void OnCheckDialogTen()
	{
		// The ten draw passes true only for GachaType 2, whatever the ticket count, and 2 marks
		// the ten draw.
		m_CheckDialog.SetData(m_Gacha, (m_Gacha.MstGacha.GachaType == 2) ? true : false, 2);
	}

	public void OnCrystalShop()
	{
		// クリスタルショップへ遷移
		CommonUIMain.GotoNextScene("Crystalshop");
		// SE
		SoundManager.Instance.PlaySE(SoundManager.SE_02);
	}

	/*
	 * ガチャ楽屋
	 */
	public void GachaMoiveStart(GachaResponse gachares)
	{
		// 表示OFFにする
		m_ProScout.SetActive(false);
		// Every panel is hidden whichever one was shown, along with the common objects and UI
		// camera.
		m_Weapon.SetActive(false);
		m_Friend.SetActive(false);
		m_Event.SetActive(false);
		m_EventBox.SetActive(false);
		m_Special.SetActive(false);
		m_SpecialBox.SetActive(false);
		m_CommonObj.SetActive(false);
		m_UICamera.SetActive(false);

		// Stored before LoadData starts because every later movie step reads it.
		m_GachaResponse = gachares;

		StartCoroutine(LoadData());
	}

	/// <summary>
	/// Called each frame through m_state from the end of LoadData until END sets NONE.
	/// </summary>
	private void MoiveUpdate()
	{
		switch( m_MovieSequence )
		{
			case MOVIE_SEQUENCE.START:
				// A touch in START, OPEN or OPEN2 skips straight to the result list.
				if (GameTouch.GetTouch(1))
				{
					LotCheckDisp();
					m_MovieSequence = MOVIE_SEQUENCE.LIST;
				}
				else
				if (m_LotMovieMotion.IsPlaying())
				{
					// Single draw. Rarity 1 or lower plays SINGLE_N and rarity 2 plays SINGLE_R.
					// Any draw length other than 1 or 10 stays in START.
					if (m_GachaResponse.Data.Gacha_prizes.Length == 1)
					{
						if (1 >= m_GachaResponse.Data.Gacha_prizes[0].Rarity)
						{
							m_LotMovieMotion.MotionPlay((int)MOVIE_MOTION.SINGLE_N);

						}
						else if (m_GachaResponse.Data.Gacha_prizes[0].Rarity == 2)
						{
							m_LotMovieMotion.MotionPlay((int)MOVIE_MOTION.SINGLE_R);
						}
						else if (m_GachaResponse.Data.Gacha_prizes[0].Rarity == 3)
						{
							// Range gives 0 to 99, so 5 in 100 rarity-3 draws show the R-to-HR
							// motion and the rest show SINGLE_HR.
							int no = UnityEngine.Random.Range(0, 100);
							if (5 > no)
							{
								m_LotMovieMotion.MotionPlay((int)MOVIE_MOTION.SINGLE_R_HR);
							}
							else
							{
								m_LotMovieMotion.MotionPlay((int)MOVIE_MOTION.SINGLE_HR);
							}
						}
						else if (m_GachaResponse.Data.Gacha_prizes[0].Rarity == 4)
						{
							// Range gives 0 to 999: only 0 plays R-to-SR (1 in 1000), 1 to 49
							// plays HR-to-SR (49 in 1000), and the rest play SINGLE_SR.
							int no = UnityEngine.Random.Range(0, 1000);
							if (1 > no)
							{
								m_LotMovieMotion.MotionPlay((int)MOVIE_MOTION.SINGLE_R_SR);
							}
							else if (50 > no)
							{
								m_LotMovieMotion.MotionPlay((int)MOVIE_MOTION.SINGLE_HR_SR);
							}
							else
							{
								m_LotMovieMotion.MotionPlay((int)MOVIE_MOTION.SINGLE_SR);
							}
						}

						// テクスチャの修正
						m_LotTexture.transform.FindChild("Texture").GetComponent<UITexture>().mainTexture = ChangeTexture(m_GachaResponse.Data.Gacha_prizes[0].PrizeType, m_GachaResponse.Data.Gacha_prizes[0].PrizeCode );
						// A rarity above 4 plays no new motion but still moves on; for one prize,
						// OPEN then ends at LIST.
						m_MovieSequence = MOVIE_SEQUENCE.OPEN;
					}
					else
					if (m_GachaResponse.Data.Gacha_prizes.Length == 10)
					{
						// Inactive children are included. Prize i's image goes to the i-th
						// UITexture, and the highest rarity is kept, e.g. rarities 2, 1, 3, 2 give
						// 3.
						UITexture[] textures = m_LotTexture.GetComponentsInChildren<UITexture>(true);
						int rarirevel = 0;
						int i = 0;
						foreach (GachaResponse.ResponseData.GachaData data in m_GachaResponse.Data.Gacha_prizes)
						{
							textures[i].mainTexture = ChangeTexture(data.PrizeType, data.PrizeCode);
							if (rarirevel < data.Rarity)
							{
								rarirevel = data.Rarity;
							}
							i++;
						}

						// The motion follows the highest rarity among the ten.
						if (1 >= rarirevel)
						{
							m_LotMovieMotion.MotionPlay((int)MOVIE_MOTION.MULTI_N);
						}
						else if (rarirevel == 2)
						{
							m_LotMovieMotion.MotionPlay((int)MOVIE_MOTION.MULTI_R);
						}
						else if (rarirevel == 3)
						{
							// 5 in 100 rarity-3 draws show the R motion instead of HR.
							int no = UnityEngine.Random.Range(0, 100);
							if (5 > no)
							{
								m_LotMovieMotion.MotionPlay((int)MOVIE_MOTION.MULTI_R);
							}
							else
							{
								m_LotMovieMotion.MotionPlay((int)MOVIE_MOTION.MULTI_HR);
							}
						}
						else if (rarirevel == 4)
						{
							// For a rarity-4 best: 0 shows MULTI_R, 1 to 49 shows MULTI_HR, and
							// the rest show MULTI_SR.
							int no = UnityEngine.Random.Range(0, 1000);
							if (1 > no)
							{
								m_LotMovieMotion.MotionPlay((int)MOVIE_MOTION.MULTI_R);
							}
							else if (50 > no)
							{
								m_LotMovieMotion.MotionPlay((int)MOVIE_MOTION.MULTI_HR);
							}
							else
							{
								m_LotMovieMotion.MotionPlay((int)MOVIE_MOTION.MULTI_SR);
							}
						}
						m_MovieSequence = MOVIE_SEQUENCE.OPEN;
					}
				}
				break;

			case MOVIE_SEQUENCE.OPEN:
				// タッチを検出すると一部モーションが飛ばされる
				if (GameTouch.GetTouch(1))
				{
					LotCheckDisp();
					m_MovieSequence = MOVIE_SEQUENCE.LIST;
				}
				else
				if (m_LotMovieMotion.IsPlaying())
				{
					// Ten draw: finds the first rarity-4 prize, shows its image on the "Texture"
					// child, plays MULTI_SR_2 and moves to OPEN2. E.g. rarity 4 at indexes 2 and 7
					// stores 3.
					if (m_GachaResponse.Data.Gacha_prizes.Length == 10)
					{
						// 多分１セだけなのでしょうがないよね
						m_SR_Open2_Count = 0;
						// The counter is reset first, so this scan always starts from the first
						// prize.
						for (int i = m_SR_Open2_Count; i < m_GachaResponse.Data.Gacha_prizes.Length; i++)
						{
							if (m_GachaResponse.Data.Gacha_prizes[i].Rarity == 4)
							{
								m_LotTexture.transform.FindChild("Texture").GetComponent<UITexture>().mainTexture = ChangeTexture(m_GachaResponse.Data.Gacha_prizes[i].PrizeType, m_GachaResponse.Data.Gacha_prizes[i].PrizeCode);
								m_LotMovieMotion.MotionPlay((int)MOVIE_MOTION.MULTI_SR_2);
								m_MovieSequence = MOVIE_SEQUENCE.OPEN2;
								m_SR_Open2_Count = i + 1;
								// Returning skips the end-of-movie code below.
								return;
							}
						}
					}

					// 演出終了
					LotCheckDisp();
					// Reached when a ten draw has no rarity-4 prize or the draw was single.
					m_MovieSequence = MOVIE_SEQUENCE.LIST;
				}
				break;

			case MOVIE_SEQUENCE.OPEN2:
				// タッチを検出すると終わる
				if (GameTouch.GetTouch(1))
				{
					LotCheckDisp();
					m_MovieSequence = MOVIE_SEQUENCE.LIST;
				}
				else
				if (m_LotMovieMotion.IsPlaying())
				{
					// 次を探す
					for (int i = m_SR_Open2_Count; i < m_GachaResponse.Data.Gacha_prizes.Length; i++)
					{
						// Continues from the stored index: in the example it finds 7 and stores 8,
						// and the next pass finds none and ends.
						if (m_GachaResponse.Data.Gacha_prizes[i].Rarity == 4)
						{
							m_LotTexture.transform.FindChild("Texture").GetComponent<UITexture>().mainTexture = ChangeTexture(m_GachaResponse.Data.Gacha_prizes[i].PrizeType, m_GachaResponse.Data.Gacha_prizes[i].PrizeCode);

							// Alternates between the two SR reveal motions by the current state
							// number. If the state is neither, no motion starts, but the index
							// still advances.
							if (m_LotMovieMotion.GetStateNumber() == (int)MOVIE_MOTION.MULTI_SR_2)
							{
								m_LotMovieMotion.MotionPlay((int)MOVIE_MOTION.MULTI_SR_2_1);
							}
							else
							if (m_LotMovieMotion.GetStateNumber() == (int)MOVIE_MOTION.MULTI_SR_2_1)
							{
								m_LotMovieMotion.MotionPlay((int)MOVIE_MOTION.MULTI_SR_2);
							}
							m_SR_Open2_Count = i + 1;
							return;
						}
					}

					// 演出終了
					LotCheckDisp();
					m_MovieSequence = MOVIE_SEQUENCE.LIST;
				}
				break;

			case MOVIE_SEQUENCE.LIST:
				// LIST lasts one frame: it moves to WAIT and shows the current tutorial step.
				m_MovieSequence = MOVIE_SEQUENCE.WAIT;

				if (m_tutorialPhaseCtrl.IsShown)
					m_tutorialPhaseCtrl.ShowCurrentStep();
				break;

			case MOVIE_SEQUENCE.WAIT:
				break;
				
			case MOVIE_SEQUENCE.END:

				// END restores the common objects. After the user status reloads, the main BGM
				// plays and StateInitialize runs again to refresh counts and panels.
				m_CommonObj.SetActive(true);
				CommonUI.ReloadUserStatus(delegate(User user)
				{
					SoundManager.Instance.PlayBGM(SoundManager.BGM_02_MAIN, true);
					m_state = StateInitialize;
				});

				if ( m_tutorialPhaseCtrl.IsShown )
				{
					m_tutorialPhaseCtrl.ShowNextStep(false);
				}

				// Set at once so END's work runs only once; frames before the reload callback do
				// nothing.
				m_MovieSequence = MOVIE_SEQUENCE.NONE;
				break;
		}

	}

	/// <summary>
	/// Maps a prize type and code to a large image. Types 2, 4 and 6 look up MstItem, 3 matches the
	/// element name, 7 MstUnit and 9 MstEvolveMaterial. Type 5, unknown types and unknown element
	/// names give null.
	/// </summary>
	private Texture ChangeTexture(int no, string str)
	{
		Texture image = null;
		if (no == 1)
		{
			image = OtherItem.Gold.ImageTexture;
		}
		else if (no == 2)
		{
			MstItem temp = MstItem.FindByCode(str);
			image = temp.Image;
		}
		else if (no == 3)
		{
			if ("fire" == str)
			{
				image = OtherItem.ElementFire.ImageTexture;
			}
			else if ("water" == str)
			{
				image = OtherItem.ElementWater.ImageTexture;
			}
			else if ("thunder" == str)
			{
				image = OtherItem.ElementThunder.ImageTexture;
			}
			else if ("light" == str)
			{
				image = OtherItem.ElementLight.ImageTexture;
			}
			else if ("dark" == str)
			{
				image = OtherItem.ElementDark.ImageTexture;
			}
		}
		else if (no == 4)
		{
			MstItem temp = MstItem.FindByCode(str);
			image = temp.Image;
		}
		else if (no == 5)
		{
			Debug.LogError("ドロップ宝箱（オーパーツ）");
		}
		else if (no == 6)
		{
			MstItem temp = MstItem.FindByCode(str);
			image = temp.Image;
		}
		else if (no == 7)
		{
			MstUnit temp = MstUnit.FindByCode(str);
			image = temp.Image;
		}
		else if (no == 8)
		{
			image = OtherItem.Crystal.IconTexture;
		}
		else if (no == 9)
		{
			MstEvolveMaterial temp = MstEvolveMaterial.FindByCode(str);
			image = temp.Image;
		}
		return image;
	}

	private void LotCheckDisp()
	{
		// 音
		SoundManager.Instance.StopAllSE();

		// Background and UI camera come back for the result view.
		m_Bg.SetActive(true);
		m_UICamera.SetActive(true);

		GameObject parentobj;
		// One prize uses the single window; any other count uses the ten window.
		if (m_GachaResponse.Data.Gacha_prizes.Length == 1)
		{
			parentobj = m_LotCheckWindow;
			m_LotCheckWindow.SetActive(true);
		}
		else
		{
			parentobj = m_LotTenCheckWindow;
			m_LotTenCheckWindow.SetActive(true);
		}
		m_CheckIcon = new GameObject[m_GachaResponse.Data.Gacha_prizes.Length];

		for (int i = 0; i < m_GachaResponse.Data.Gacha_prizes.Length;i++)
		{
			// アイコン作成
			m_CheckIcon[i] = ChangeIcon(parentobj, m_GachaResponse.Data.Gacha_prizes[i].PrizeType, m_GachaResponse.Data.Gacha_prizes[i].PrizeCode, m_GachaResponse.Data.Gacha_prizes[i].PrizeNum, m_GachaResponse.Data.Gacha_prizes[i].is_send_box);
			// A lone icon is centred. Otherwise prize i takes slot i of checkwindowpos: two across
			// the top, then two rows of four.
			if (m_CheckIcon.Length == 1)
			{
				// 中央位置
				m_CheckIcon[i].transform.localPosition = Vector3.zero;
			}
			else
			{
				m_CheckIcon[i].transform.localPosition = checkwindowpos[i];
			}

			m_CheckIcon[i].transform.localScale = Vector3.one;

			// タッチはなしで
			if (m_GachaResponse.Data.Gacha_prizes[i].PrizeType == 7)
			{
				// Unit icons for type 7 and weapon icons for type 4 have touch turned off here as
				// well.
				m_CheckIcon[i].GetComponent<UnitIcon>().DisableTouch = true;
			}
			else if (m_GachaResponse.Data.Gacha_prizes[i].PrizeType == 4)
			{
				m_CheckIcon[i].GetComponent<ItemIcon>().DisableTouch = true;
			}
		}


		// Each caller moves to LIST right after this, so the movie is destroyed once per draw.
		Destroy(m_LotMovieObj);


	}

	/// <summary>
	/// Builds the result icon for one prize under parentobj. Types 1, 3 and 8 also show num. Types
	/// 4 and 7 build a Weapon or Unit icon on this object and then reparent it. Type 5 and unknown
	/// types leave pf null and log the type.
	/// </summary>
	private GameObject ChangeIcon(GameObject parentobj, int no, string str, int num, bool box)
	{
		GameObject pf = null;
		
		// ここ切り替え
		if (no == 1)
		{
			ItemIcon item = ItemIcon.CreateItemIcon(parentobj);
			item.IconTexture = OtherItem.Gold.IconTexture;
			item.DisableTouch = true;
			item.SetNumber(num);
			pf = item.gameObject;
		}
		else if (no == 2)
		{
			ItemIcon item = ItemIcon.CreateItemIcon(parentobj);
			item.IconTexture = MstItem.FindByCode(str).IconTexture;
			item.DisableTouch = true;
			pf = item.gameObject;
		}
		else if (no == 3)
		{
			Texture texture = null;
			if ("fire" == str)
			{
				texture = OtherItem.ElementFire.IconTexture;
			}
			else if ("water" == str)
			{
				texture = OtherItem.ElementWater.IconTexture;
			}
			else if ("thunder" == str)
			{
				texture = OtherItem.ElementThunder.IconTexture;
			}
			else if ("light" == str)
			{
				texture = OtherItem.ElementLight.IconTexture;
			}
			else if ("dark" == str)
			{
				texture = OtherItem.ElementDark.IconTexture;
			}
			ItemIcon item = ItemIcon.CreateItemIcon(parentobj);
			item.IconTexture = texture;
			item.DisableTouch = true;
			item.SetNumber(num);
			pf = item.gameObject;
		}
		else if (no == 4)
		{
			MstItem temp = MstItem.FindByCode(str);
			// Weapon built from the item master's code and element.
			Weapon wepan = new Weapon(temp.Code, temp.ElementType);
			pf = ItemIcon.CreateInstance(wepan, this.gameObject, IconBase.DISP_TYPE.LV);
			pf.transform.parent = parentobj.transform;
			pf.GetComponent<ItemIcon>().DisableTouch = true;
		}
		else if (no == 5)
		{
			Debug.LogError("ドロップ宝箱（オーパーツ）");
		}
		else if (no == 6)
		{
			ItemIcon item = ItemIcon.CreateItemIcon(parentobj);
			item.IconTexture = MstItem.FindByCode(str).IconTexture;
			item.DisableTouch = true;
			pf = item.gameObject;
		}
		else if (no == 7)
		{
			MstUnit temp = MstUnit.FindByCode(str);
			// Unit built from the unit master's code, element and rarity.
			Unit unit = new Unit(0, temp.Code, temp.ElementType, temp.Rarity, 1);
			pf = UnitIcon.CreateInstance(unit, null, this.gameObject, IconBase.DISP_TYPE.LV);
			pf.transform.parent = parentobj.transform;
			pf.GetComponent<UnitIcon>().DisableTouch = true;
		}
		else if (no == 8)
		{
			ItemIcon item = ItemIcon.CreateItemIcon(parentobj);
			item.IconTexture = OtherItem.Crystal.IconTexture;
			item.DisableTouch = true;
			item.SetNumber(num);
			pf = item.gameObject;
		}
		else if (no == 9)
		{
			ItemIcon item = ItemIcon.CreateItemIcon(parentobj);
			item.IconTexture = MstEvolveMaterial.FindByCode(str).IconTexture;
			item.DisableTouch = true;
			pf = item.gameObject;
		}

		// The box flag adds a copy of m_BoxLabel 55 units below the icon.
		if (box == true)
		{
			GameObject label = (GameObject)Instantiate(m_BoxLabel);
			label.SetActive(true);
			label.transform.parent = pf.transform;
			label.transform.localPosition = new Vector3(0, -55, 0);
			label.transform.localScale = Vector3.one;
		}

		if (null == pf)
		{
			Debug.LogError(no.ToString());
		}

		return pf;
	}

	private IEnumerator LoadData()
	{
		// ガチャの種類に合わせたモーションの設定
		GameObject gachaMovie = PersistentAssetLoader.GetMovie( (string)Lot_Moive[m_Gacha.MstGacha.GachaType-1] );
		// Waits one frame before using the loaded movie.
		yield return null;

		m_LotMovieObj = gachaMovie;
		m_LotMovieMotion = gachaMovie.GetComponentInChildren<Motion>();
		// This child path is the one MoiveUpdate and the ten-draw texture fill rely on.
		m_LotTexture = gachaMovie.transform.FindChild("movie_base/LotTexture").gameObject;

		// 30 in 100 draws open with MOVIE01; the choice ignores the prizes.
		int no = UnityEngine.Random.Range(0, 100);
		if (30 > no)
		{
			m_LotMovieMotion.MotionPlay((int)MOVIE_MOTION.MOVIE01);
		}
		else
		{
			m_LotMovieMotion.MotionPlay((int)MOVIE_MOTION.MOVIE00);
		}

		m_MovieSequence = MOVIE_SEQUENCE.START;
		SoundManager.Instance.PlayBGM(SoundManager.BGM_08_GACHA, true);

		// Switched only after the opening motion and START are set, so MoiveUpdate never sees NONE
		// here.
		m_state = MoiveUpdate;

		m_Bg.SetActive(false);
	}

	public void OnListButton()
	{
		// Result icons are destroyed and both windows hidden before any bonus is shown.
		foreach (GameObject obj in m_CheckIcon)
		{
			Destroy(obj);
		}
		m_LotCheckWindow.SetActive(false);
		m_LotTenCheckWindow.SetActive(false);

		SoundManager.Instance.PlaySE(SoundManager.SE_02);
		// With no bonus prizes, END runs on the next frame; otherwise it waits until the bonus
		// dialog is closed.
		if (m_GachaResponse.Data.Bonus_prizes.Length == 0)
		{
			m_MovieSequence = MOVIE_SEQUENCE.END;
		}
		else
		{
			OkDialog dialog = OkDialog.Open(this.gameObject, "おまけ報酬を入手しました", string.Empty, 
				delegate()
				{
					m_MovieSequence = MOVIE_SEQUENCE.END;
				}
			);

			Transform contents = dialog.transform.FindChild("Container/Window");
			// Window depth 0 above Cover depth -1 keeps the icons on the window visible.
			contents.GetComponent<UISprite>().depth = +0;
			dialog.transform.FindChild("Container/Cover").GetComponent<UISprite>().depth = -1;

			// Up to five bonus slots: centre, left and right on the upper row, then two on the
			// lower row.
			Vector2[] layoutpos = 
			{
				new Vector2(0.0f, 120.0f),
				new Vector2(-130.0f, 120.0f),
				new Vector2(130.0f, 120.0f),
				new Vector2(-65.0f, 0.0f),
				new Vector2(65.0f, 0.0f),
			};

			int i = 0;
			foreach (GachaResponse.ResponseData.GachaData data in m_GachaResponse.Data.Bonus_prizes)
			{
				GameObject obj = ChangeIcon(contents.gameObject, data.PrizeType, data.PrizeCode, data.PrizeNum, data.Is_send_box);
				obj.transform.localPosition = layoutpos[i];
				obj.transform.localScale = Vector3.one;

				i++;
				// Bonus prizes past the fifth are not shown.
				if (5 <= i)
				{
					break;
				}
			}
		}
	}

	/// <summary>
	/// ボックス表示ボタン
	/// </summary>
	public void OnBoxDisp()
	{
		m_BoxContent.SetStart(m_Gacha.MstGacha.Code);
		SoundManager.Instance.PlaySE(SoundManager.SE_02);
	}

	/// <summary>
	/// ボックスリセットを押したとき
	/// </summary>
	public void OnBoxReset()
	{
		SoundManager.Instance.PlaySE(SoundManager.SE_02);
		// 確認画面
		CommonUIMain.Instance.HideCommonUI(true, true, true, true);
		// The common UI is hidden first; the No path, the reset-complete dialog and a failed reset
		// each show it again.
		YesNoDialog.Open(this.gameObject, "確認", "ボックスガチャをリセットします。", 
			delegate
			{
				OnBoxResetYes();
			}, 
			delegate
			{
				OnBoxResetNo();
			}
		);
	}

	/// <summary>
	/// 確認画面YESボタンを押したとき
	/// </summary>
	private void OnBoxResetYes()
	{
		// On success an OK dialog reports the reset and reshows the common UI when closed; on
		// failure it is reshown directly.
		Server.Instance.GachasResetGainedBoxPrize(m_Gacha.MstGacha.Code,
			delegate(GachasResetGainedBoxPrizesResponse res) {
				OkDialog.Open(this.gameObject, "リセット完了", "ボックスガチャをリセットしました",
					delegate()
					{
						CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
					}
				);
			},
			delegate(){
				CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
			}
		);
	}

	/// <summary>
	/// 確認画面NOボタンを押したとき
	/// </summary>
	private void OnBoxResetNo()
	{
		CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
	}

	/// <summary>
	/// Puts m_Gacha back into CurrentParameter, where StateInitialize reads it on the next frame.
	/// </summary>
	public void OnBack(BelradorUIMain self)
	{
		// 再初期化
		CommonUIMain.CurrentParameter = m_Gacha;
		m_state = StateInitialize;
	}
}
