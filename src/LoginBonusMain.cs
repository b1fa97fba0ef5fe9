/*
 * Runs the login bonus scene as a state machine driven once per frame. Update calls whichever
 * delegate m_currentState holds. Each state either moves on at once or sets the state to null
 * while a server call, timer or dialog is pending, and that callback installs the next state. In
 * order, the scene reloads the user, reports the login mood change and fetches the bonus result.
 * It then stamps earlier days, animates today's stamp and opens the daily, cycle and point dialogs
 * before changing scene. The response data (day count, bonus records, points) is kept in fields so
 * that later states can read it.
 */
using Belrador.System.API;
using System;
using System.Collections;
using UnityEngine;
using Belrador.System;

/// <summary>
/// ログインボーナスシーンメイン
/// </summary>
public class LoginBonusMain : BelradorUIMain
{
	/// <summary>シーン名</summary>
	public static readonly string SceneName = "LoginBonus";

	/// <summary>スタンプの並んでいる UIGrid コンポーネント</summary>
	[SerializeField]
	private UIGrid m_stampGrid;

	/// <summary>連続の通常ログインボーナスダイアログのコントローラ</summary>
	[SerializeField]
	private LoginBonusDialogController m_dailyBonusDialog;

	/// <summary>連続のサイクル中のボーナスダイアログのコントローラ</summary>
	[SerializeField]
	private LoginBonusDialogController m_cycleBonusDialog;

	/// <summary>サイクル数を表示しているラベル</summary>
	[SerializeField]
	private UILabel m_roundLabel;


	/// <summary>
	/// 現在稼働しているステート
	/// </summary>
	private Action m_currentState;

	/// <summary>
	/// 連続ログインの日数
	/// </summary>
	private int m_days;

	/// <summary>
	/// スタンプマスの配列
	/// </summary>
	private BetterList<Transform> m_stampFrames;

	/// <summary>
	/// スタンプマスのスクリプトの配列
	/// </summary>
	private StampController[] m_stampController;
    

	/// <summary>
	/// 通常ボーナスのマスター情報
	/// </summary>
	private MstLoginBonus m_dailyBonus;
	
	/// <summary>
	/// サイクルボーナスのマスター情報
	/// </summary>
	private MstLoginBonus m_cycleBonus;

	/// <summary>
	/// Point entries from the bonus response. State_PointDialog reads each entry's non-null
	/// FriendPoint or EventPoint as a pair and takes element 1 minus element 0.
	/// </summary>
	private Belrador.System.API.UserLoginBonusResponse.ResponseData.Point[] m_reinforcementPoint;

	#region Standard Methods

	protected override void Awake()
	{
		base.Awake();
	}

	protected override IEnumerator Start()
	{
		yield return StartCoroutine(base.Start());
		// m_currentState stays null until base Start completes, so Update does nothing before the
		// base scene setup has finished.
		m_currentState = State_Init;
	}



	/// <summary>
	/// A null state means the scene is waiting for a callback, so nothing runs on that frame.
	/// </summary>
	private void Update()
	{
		if (m_currentState != null) {
			m_currentState();
		}
	}

	#endregion

	/// <summary>
	/// ステート：初期化
	/// </summary>
	private void State_Init()
	{
		// Square i stands for login day i + 1. Later states stamp squares below m_days - 1 and
		// animate square m_days - 1.
		m_stampFrames = m_stampGrid.GetChildList();
		m_stampController = new StampController[m_stampFrames.size];
		// Every square starts unstamped and uncovered, so only the squares that later states mark
		// show a stamp.
		for (int i = 0; i < m_stampFrames.size; i++) {
			m_stampController[i] = m_stampFrames[i].GetComponent<StampController>();
			m_stampController[i].ClearStamp();
			m_stampController[i].Covered = false;
		}

		m_currentState = State_GetUserData;
	}

	/// <summary>
	/// ステート：最新のユーザーデータを取得
	/// </summary>
	private void State_GetUserData()
	{
		// Cleared before the request so that Update does not send it again on the next frames. On
		// failure the scene goes to Title and the sequence stops.
		m_currentState = null;
		DataManager.Instance.ReloadUser(
			user => {
				m_currentState = State_UpdatePrincessTemper;
			},
			() => {
				CommonUIMain.GotoNextScene("Title");
			},
			false
		);
	}

	/// <summary>
	/// ステート：プリンセスの機嫌を更新
	/// </summary>
	private void State_UpdatePrincessTemper()
	{
		m_currentState = null;
		var temperChangeCause = Princess.GetTemperFluctuationByLogin();
		Server.Instance.PrincessTemper(temperChangeCause, 1, res => {
			m_currentState = State_ShowItems;
		});
	}

	/// <summary>
	/// ステート：アイテム出現処理
	/// </summary>
	private void State_ShowItems()
	{
		m_currentState = null;
		// The time the bonus was received is stored before any response fields are read.
		Server.Instance.UserLoginBonus(res => {
			ClientInfo.LoginBonusReceivedAt.Value = ServerDate.Now;

			// ボーナス情報からスタンプのテクスチャを設定する
			var records = MstLoginBonus.FindAllBonus(LoginBonusTypes.NORMAL);
			// Square i shows the icon of the i-th NORMAL record, so FindAllBonus needs at least as
			// many records as there are grid squares.
			for (int i = 0; i < m_stampController.Length; i++) {
				var item = records[i].ToRewardItem();
				m_stampController[i].ItemTexture.mainTexture = item.IconTexture;
			}

			m_reinforcementPoint = res.Data.ReinforcementPoint;

			// ログイン情報をシーン上に反映させるものは先に処理しておく
			m_days = (int) res.Data.BonusDay;
			// The round is shown one-based: a CycleNum of 0 shows "1". State_OpenCycleDialog
			// parses this label text back to an integer.
			m_roundLabel.text = (res.Data.CycleNum + 1).ToString();

			// 画面演出に必要なマスター情報を取得する
			if (res.Data.Daily) {
				// Bonuses[0] holds the daily bonus code and Bonuses[1] the cycle bonus code. The
				// length check guards the second index.
				m_dailyBonus = MstLoginBonus.FindByCode(res.Data.Bonuses[0]);
			}
			if (res.Data.Cycle && res.Data.Bonuses.Length >= 2) {
				m_cycleBonus = MstLoginBonus.FindByCode(res.Data.Bonuses[1]);
			}

			// ボーナスがないのにこのシーンへ来た時は、次のアプリケーションフェイズへ
			if (m_dailyBonus != null || m_cycleBonus != null) {
				m_currentState = State_ShowRecentStamps;
			} else {
				m_currentState = State_OpenNextScene;
			}
		});
	}

	/// <summary>
	/// ステート：過去に押されたスタンプ処理を描画する
	/// </summary>
	private void State_ShowRecentStamps()
	{
		DebugCommon.Trace("=== ShowRecentStamps");
		for (int i = 0; i < m_stampController.Length; i++) {
			// For example, with m_days = 4, squares 0 to 2 get a static stamp and a cover, and
			// square 3 is left for the animation.
			if (i < m_days - 1) {
				m_stampController[i].PutStamp();
				m_stampController[i].Covered = true; // 未加工のスタンプマスなので隠しておく。
			} else {
				break; // 連続ログイン回数を超えたらループを抜けて、スタンプアニメーションに入る。
			}
		}

		m_currentState = State_WaitForFadein;
	}

	/// <summary>
	/// ステート：フェードインの完了を待つ
	/// </summary>
	private void State_WaitForFadein()
	{
		DebugCommon.Trace("=== WaitForFadein");
		// Polled every frame until the base class reports that the fade-in is done.
		if (IsFadeInFinished) {
			m_currentState = State_WaitBeforeStamp;
		}
	}

	/// <summary>
	/// ステート：フェードインが完了してからスタンプアニメーションを始めるまでちょっと待つ
	/// </summary>
	private void State_WaitBeforeStamp()
	{
		// Starting the timer and clearing the state in the same frame keeps the next Update from
		// starting a second timer.
		StartCoroutine(Sleep(1.0f, () => {
			m_currentState = State_StampAnimation;
		}));
		m_currentState = null;
	}
        
	/// <summary>
	/// ステート：スタンプアニメーション
	/// </summary>
	private void State_StampAnimation()
	{
		DebugCommon.Trace("=== StampAnimation");
		// m_days is one-based, so day 4 animates square 3. The sound and the next state wait for
		// the stamp tween's finish callback.
		m_stampController[m_days - 1].PutStampWithAnimation(() => {
			SoundManager.Instance.PlaySE("SE_025");
			m_currentState = State_WaitForOpenDialog;
		});
		m_currentState = null;
	}

	/// <summary>
	/// ステート：ダイアログを開くまで待つ
	/// </summary>
	private void State_WaitForOpenDialog()
	{
		StartCoroutine(Sleep(2.0f, () => {
			m_currentState = State_OpenDailyDialog;
		}));
		m_currentState = null;
	}

	/// <summary>
	/// ステート：通常ログインボーナスを開く
	/// </summary>
	private void State_OpenDailyDialog()
	{
		if (m_dailyBonus != null) {
			// The dialog's close callback advances to the cycle dialog. Without a daily bonus, the
			// cycle and point dialogs are bypassed and the scene moves straight on.
			m_dailyBonusDialog.Show(m_days, m_dailyBonus.ToRewardItem(), m_dailyBonus.RewardNum, () => {
				m_currentState = State_OpenCycleDialog;
			});
			SoundManager.Instance.PlaySE("SE_008");
			m_currentState = null;
		} else {
			m_currentState = State_OpenNextScene;
		}
	}

	/// <summary>
	/// ステート：連続ログインボーナスダイアログを開く
	/// </summary>
	private void State_OpenCycleDialog()
	{
		if (m_cycleBonus != null) {
			// The round number is parsed back from the label, so the dialog shows the same value
			// as the screen.
			m_cycleBonusDialog.Show(m_roundLabel.text.ToInteger(), m_cycleBonus.ToRewardItem(), m_cycleBonus.RewardNum, ()=> {
				m_currentState = State_PointDialog;
			});
			SoundManager.Instance.PlaySE("SE_008");
			m_currentState = null;
		} else {
			m_currentState = State_PointDialog;
		}
	}

	/// <summary>
	/// ステート：ポイント獲得のダイアログを開く
	/// </summary>
	private void State_PointDialog()
	{
		// Each of friendPoint and eventPoint ends up holding the difference for the last entry of
		// its kind. For example, a FriendPoint of {100, 130} gives 30.
		if (m_reinforcementPoint.Length > 0) {
			int friendPoint = 0; // 獲得したフレンドポイント
			int eventPoint = 0; // 獲得したイベントポイント
			int getItemNum = m_reinforcementPoint.Length;

			foreach (var point in m_reinforcementPoint) {
				if (point.FriendPoint != null) {
					// フレンドポイントの獲得
					friendPoint = point.FriendPoint[1] - point.FriendPoint[0];
				} else if (point.EventPoint != null) {
					// イベントポイントの獲得
					eventPoint = point.EventPoint[1] - point.EventPoint[0];
				}
			}
			// The message starts with five blank lines. A sentence is added only for an amount
			// above zero.
			string messageText = "\n\n\n\n\n";
			if (friendPoint > 0) {
				messageText += string.Format("フレンドポイントを{0}ポイント獲得しました。\n", friendPoint);
			}
			if (eventPoint > 0) {
				messageText += string.Format("プリンセスポイントを{0}ポイント獲得しました。\n", eventPoint);
			}
			var dialog = OkDialog.Open(gameObject, "ポイント獲得", messageText, () => {
				m_currentState = State_OpenNextScene;
			});

			// マスクをチラ見せしながら獲得アイコンを表示するため、一旦優先度を調整。
			Vector2[] itempos = { new Vector2(0.0f, 100.0f), new Vector2(-75.0f, 100.0f), new Vector2(75.0f, 100.0f)};
			// Icons take consecutive slots starting at getItemNum - 1. With two entries, pos is 1
			// and then 2, which places them at (-75, 100) and (75, 100). A single entry sits at
			// (0, 100).
			var pos = getItemNum - 1;

			// Icons are created as children of the Window sprite after the depths are set.
			var panel = dialog.transform.FindChild("Container/Window");
			panel.GetComponent<UISprite>().depth = 0;
			dialog.transform.FindChild("Container/Cover").GetComponent<UISprite>().depth = -1;
			foreach (var point in m_reinforcementPoint) {
				// マスク直下でのアイテム生成
				var itemIcon = ItemIcon.CreateItemIcon(panel.gameObject);
				itemIcon.DisableTouch = true;

				if (point.FriendPoint != null) {
					itemIcon.IconTexture = OtherItem.FriendPoint.IconTexture;
					itemIcon.SetNumber(friendPoint);
				} else if (point.EventPoint != null) {
					itemIcon.IconTexture = OtherItem.EventPoint.IconTexture;
					itemIcon.SetNumber(eventPoint);
				}

				// ダイアログに出る矩形マスクからのイメージ
				itemIcon.gameObject.transform.localPosition = itempos[pos];
				pos++;
			}
			// Stays null until OK closes the dialog, whose callback moves to the next scene.
			m_currentState = null;
		} else {
			m_currentState = State_OpenNextScene;
		}
	}

	/// <summary>
	/// ステート：次のシーンへ移動
	/// </summary>
	private void State_OpenNextScene()
	{
		// A finished tutorial leads to DailyWord. Otherwise the current tutorial phase is closed
		// first and the scene goes to Home.
		if (TutorialProgress.IsFinished) {
			CommonUIMain.GotoNextScene("DailyWord", true);
		} else {
			TutorialProgress.FinishCurrentPhase();
			CommonUIMain.GotoNextScene("Home", true);
		}

		m_currentState = null;
	}

	/// <summary>
	/// コルーチン待ち
	/// </summary>
	/// <param name="second">待ち時間（秒）</param>
	/// <param name="callback">待ちが完了した時のコールバック</param>
	private IEnumerator Sleep(float second, Action callback)
	{
		// WaitForSeconds counts scaled game time. The callback runs on a later frame in the
		// coroutine.
		yield return new WaitForSeconds(second);
		callback();
	}
}
