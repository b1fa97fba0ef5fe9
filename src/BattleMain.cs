/*
 * Runs one battle scene as a per-frame state machine. Update switches on m_Sequence, which goes
 * from loading through the intro story and start into play, and from there to clear, failure,
 * continue or assist-change branches. Most steps wait for a fade, a load flag or a direction to
 * finish, then step forward with NEXT_SCENE or jump directly. LoadData and ChangeUnitLoad are
 * coroutines that request assets one at a time, poll until the matching Set method fills a field,
 * and raise m_LoadEnd when they are done. Gameplay work is scaled by m_BattleSpeed in LateUpdate
 * and skipped while the shared m_Pause flag is set, and DataSave periodically writes the live
 * state to BattleSave.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Belrador.System.API;

/// <summary>
/// Scene controller for one battle: it owns the four ally slots and the enemy slots. Public getters
/// and commands such as BlessStart, GardSkillStart, ChainStart, the lock-on methods and the item
/// effects are the entry points it offers to other components.
/// </summary>
public class BattleMain : MonoBehaviour {

	/// <summary>
	/// Order matters because NEXT_SCENE advances by incrementing this enum. INIT through START,
	/// START to TUTORIAL, FAILED to CONTINUE and AFTER_SHORT_STORY to AFTER_SHORT_STORY_END all
	/// depend on their neighbours, so inserting or reordering values changes which state follows.
	/// Other states are entered by direct assignment. NONE parks the machine while a fade callback
	/// decides the next state.
	/// </summary>
	private enum SEQUENCE {
		NONE,
		INIT,				// ロード前初期化
		LOAD_END,			// ロード終了
		SET,				// UIセットアップ
		FADE,				// フェードイン
		SHORT_STORY,		// 会話
		SHORT_STORY_END,	// 会話お別れ
		START_FADE,			// スタートフェードイン
		START,				// ゲームスタート入口
		TUTORIAL,			// チュートリアル発動
		TUTORIAL_PLAY1,		// バトル中(入力不定期)
		TUTORIAL_PLAY2,		// バトル中(攻撃入力のみ)
		TUTORIAL_PLAY3,		// バトル中(ギフト入力のみ)
		PLAY,				// バトル中
		CONCENTRATE,		// 集中力研ぎ澄まし発動
		CUTIN,				// ユニットスキル演出
		CLEAR_WAIT,			// クリアした
		CLEAR,				// クリア
		AFTER_SHORT_STORY,			// バトル後会話
		AFTER_SHORT_STORY_END,		// バトル後会話
		FAILED,				// プレイヤー全滅演出入口
		CONTINUE,			// プレイヤー全滅選択
		CONTINUE_WAIT,		// プレイヤー全滅明け
		CONTINUE_CHANGE_WAIT,
		TIME_UP_FAILED,		// 時間切れ失敗
		RESET,				// リセット
		ASSIST_CHANGE,		// アシスタント交代
		ASSIST_CHANGE_WAIT,
		END,
	}
	/// <summary>
	/// Current step of the Update state machine. Besides Update, it is written by CutInStart,
	/// ConcentrateStart, AssistChange, SetBattleReset and fade callbacks.
	/// </summary>
	private SEQUENCE	m_Sequence;		// シーケンス用
	/// <summary>
	/// Set false at the start of LoadData and ChangeUnitLoad and true at their end. LOAD_END,
	/// ASSIST_CHANGE and CONTINUE_CHANGE_WAIT poll it, and it is their only signal that a load
	/// coroutine has finished.
	/// </summary>
	private bool		m_LoadEnd;		// ロード終わったかどうか

	private StageMain	m_Stage;		// ステージ
	/// <summary>
	/// Slots 0 to 2 hold the party, or the assist party after a change, and slot 3 holds the
	/// helper. Empty slots stay null, so loops over the array skip nulls.
	/// </summary>
	private UnitMain[]	m_CharacterUnit = new UnitMain[4];	// キャラ4コ
	/// <summary>
	/// Indexed the same way as BattleData's enemy data. Most loops run to the stage's GetEnemyMax
	/// rather than the array length, so that count has to stay within 30.
	/// </summary>
	private UnitMain[]	m_Enemy = new UnitMain[30];			// エネミー
	private WeaponMain	m_Weapon;		// 武器
	private Bless		m_Bless;		// 祝福
	private BattleCommon m_BattleCommon;// コモン
	private Camera		m_TextCamera;	// 表示用カメラ

	private BattleUI		m_BattleUI;	// UI
	private BattleUIPause	m_BattleUIPause;	// UIポーズ
	private BattleTutorial	m_BattleTutorial;	//チュートリアル
	private BattleUIChangeWindow	m_BattleUIChangeWindow; // UIチェンジウインドウ


	public enum CAMERA_MODE {
		SHORT = 0,
		MIDDLE,
		LONG,
		MAX,
	}

	// ドラッグ用
	private enum LOCKON {
		/// <summary>
		/// Touch lock-on state read by CharacterUnitTouch. WAIT waits for an ally tap, PLAY tracks
		/// a drag or flick from the locked ally, and SEACH takes the next target tap. SET is
		/// entered from SetLockOn, ALL sends orders to every ally, and FLICK_END waits for a new
		/// touch after a flick. NON lasts until the SET sequence step switches it to WAIT.
		/// </summary>
		NON,
		WAIT,
		PLAY,
		SEACH,
		SET,
		ALL,
		FLICK_END,
	}


	/// <summary>
	/// Count of active enemies whose Kind is not 9, rebuilt by each EnemyActiveUpdate call.
	/// EnemyDispNumber compares it with 5.
	/// </summary>
	private int					m_EnemyDisp;		// 敵の数
	/// <summary>
	/// A value of -1 means no enemy counter is used. For ClearType 1 it starts as the number of
	/// loaded enemies whose Kind is not 9, and for ClearType 2 or 10 it starts as ClearValue.
	/// TimeUpdate passes it to the UI for those three types.
	/// </summary>
	private int					m_EnemyCount;		// スコアモードの数
	public int					EnemyCount		{ get { return m_EnemyCount; } set { m_EnemyCount = value; } }
	private BattleSpeech[]		m_CharcterUnitSpeech;	// ユニットセリフ
	private BattleSpeech		m_PrincessSpeech;	// プリセリフ
	/// <summary>
	/// Latch flags that make each princess line play once per crossing. Indices 0 to 2 belong to
	/// the 75, 50 and 25 percent average-HP lines, and index 3 to the crowded-screen line in
	/// EnemyDispNumber.
	/// </summary>
	private bool[]				m_PriWordFiag = new bool[4];	// プリセリフ表示済みフラグ
	// 評価関係
	private BattleSkillDataList	m_BattleSkillDataList = new BattleSkillDataList();	// 味方特技セット用

	/// <summary>
	/// Hand-off slot between a load request and the coroutine. SetUnit stores the unit that
	/// finished loading, and the coroutines poll until it is non-null, copy it into a slot and
	/// reset it to null. The reset makes the next request wait for its own unit.
	/// </summary>
	private UnitMain			m_Unit;				// データ取得一時保存用

	/// <summary>
	/// One instance kept for the whole battle and reused by every DataSave call.
	/// </summary>
	private BattleSave			m_BattleSave = new BattleSave();	// 復旧用データ

	/// <summary>
	/// Multiplier on Time.deltaTime in LateUpdate, also pushed to every unit. It is 1 normally, 3
	/// with speed-up and 0.2 during the clear slow-motion.
	/// </summary>
	private float				m_BattleSpeed;		// バトルのスピード
	private bool				m_Pause;			// ポーズフラグ
	private bool				m_SpeedUp;			// スピードアップフラグ
	/// <summary>
	/// Countdown in battle seconds to the next autosave in TimeUpdate. It is reset to 3 after
	/// loading, after a continue with an assist change, and after an assist change.
	/// </summary>
	private float				m_BattleTimeFixed;	// バトル時間機器数値
	/// <summary>
	/// True only for the single frame on which TimeUpdate autosaves; readable through TimeFixed.
	/// </summary>
	private bool				m_TimeFixed;		// true:機器開始
	private bool				m_BlessOn;			// ブレス発動
	private bool				m_BlessOK;			// ブレスゲージ満杯
	/// <summary>
	/// Counts down from 1 battle second after START. Leader skills cannot trigger until it reaches
	/// zero, and only StartSetLeaderSkill decrements it.
	/// </summary>
	private float				m_StartLeaderSkillWaitTime;		// リーダースキルを発動するまでのウェイト時間
	/// <summary>
	/// Set to 1 second when a cut-in ends, so a second leader skill does not start straight after
	/// the first.
	/// </summary>
	private float				m_DoubleLeaderSkillWaitTime;	// リーダースキルを2回以上発動する時のウェイト時間
	/// <summary>
	/// True from the start of the boss-entry direction until its completion callback. Both leader
	/// skill checks return false while it is set.
	/// </summary>
	private bool				m_IsDangerMotion;
	private Texture				m_LeaderCutinTex;	// リーダースキルカットイン用
	private Texture				m_HelperCutinTex;	// フレンドスキルカットイン用
	public Texture				LeaderCutinTex		{set { m_LeaderCutinTex = value; }}
	public Texture				HelperCutinTex		{set { m_HelperCutinTex = value; }}

	private float				m_SpChainTime;		// SPチェイン用
	private int					m_SpChainNum;		// SPチェイン数

	// コンボ用チェイン
	private int					m_ChainNumber;		// チェイン数
	/// <summary>
	/// Seconds left in the combo window. ChainStart sets it to 3 and ChainUpdate counts it down in
	/// battle time.
	/// </summary>
	private float				m_ChainTime;		// チェイン残り時間

	private bool				m_Clear;			// クリア
	/// <summary>
	/// Set to 2 by Clear and counted down by ClearWait in unscaled Time.deltaTime. As a result, the
	/// clear slow-motion lasts two real seconds whatever the battle speed is.
	/// </summary>
	private float				m_ClaerWaitTime;		// クリア中
	private UnitMain			m_ClearEnemy;			// クリアキャラ
	/// <summary>
	/// For clear types 1, 2, 4, 9 and 10, ClearWait waits for this to become null again.
	/// FinishEffect plays the finish particle at this unit.
	/// </summary>
	public UnitMain				ClearEnemy		{set { m_ClearEnemy = value; }}

	// ロックオン用
	private GameObject			m_LockOnObj;			// 味方ロックオンエフェクト
	private LOCKON				m_LockOnFlag;			// ロックオンフラグ
	private GameObject			m_LockOnUnitObj;		// ロックオンキャラのタッチオブジェクト
	private UnitMain			m_LockOnUnitMain;		// ロックオンキャラのユニットメインデータ

	// 敵ロックオン用
	private GameObject			m_LockOnEnemyObj;		// 敵ロックオンエフェクト
	private UnitMain			m_LockOnEnemyUnitMain;	// ロックオンキャラのユニットメインデータ
	private GameObject			m_LockOnTargetObj;		// ロックオン地点エフェクト

	// ショートストーリー
	private BattleShortStory	m_BattleShortStory;		// ショートストーリーデータ

	// 集中力研ぎ澄ましモード
	private float				m_ConcentrateTime;		// 集中力を研ぎ澄ましCTと表示用

	/// <summary>
	/// Time.deltaTime times m_BattleSpeed, refreshed in LateUpdate. Battle timers, tutorials and
	/// gauges use it instead of Time.deltaTime.
	/// </summary>
	private float				m_BattleDeltaTime;	// バトルの中での時間 通常と3倍差分
	/// <summary>
	/// m_BattleDeltaTime divided by the base frame length, so 1.0 means one base frame has passed.
	/// Gauges that add a per-frame amount multiply by it.
	/// </summary>
	private float				m_BattleFrameRate;	// ２０フレーム基準

	// チュートリアル用
	private int					m_TutoSeq;				// 汎用シーケンス
	/// <summary>
	/// Step inside the current tutorial routine. 0 starts the routine, -1 waits while the tutorial
	/// window is open, and higher values are in-play steps. Each routine resets it to 0 when it
	/// returns true. m_TutoSeq chooses which routine TutorialSequence runs.
	/// </summary>
	private int					m_TutorialFlow;			// チュートリアルフロー
	private float				m_TutorialTime;			// チュートリアル汎用時間
	private int					m_TutorialTrigger;		// チュートリアルトリガー
	/// <summary>
	/// PanelUpdate sets it to 1 when a skill panel fills. Tutorials 03_07, 17_01 and 27_01 clear it
	/// and then wait for a positive value, and 27_01 also branches on 1 versus 2.
	/// </summary>
	public  int					TutorialTrigger		{ set { m_TutorialTrigger = value; }}
	/// <summary>
	/// While true, PanelUpdate does nothing. TutoRialInit sets it for phase 3 and Tutorial03_06
	/// clears it.
	/// </summary>
	private bool				m_TutorialSpGaugeOFF;	// 必殺ゲージを増えなくする
	/// <summary>
	/// Chosen at START from the quest chapter and sub-section as 27 to 30. TutoRialInit and
	/// TutorialSequence read it only when tutorial phases 3, 8 and 17 do not apply.
	/// </summary>
	private int					m_TutorialFlag;			// 汎用フラグ

	// 時間制得をポーズで止める
	private float				m_RidePauseTime;
	/// <summary>
	/// m_RidePauseTime holds Time.realtimeSinceStartup from when the app was suspended during a
	/// QuestType 5 battle, or 0. This field is the separate 3-second save countdown that
	/// ReidPauseTimeUpdate uses while the battle is paused.
	/// </summary>
	private float				m_RidePauseTimeFixed;


	#region CharacterUnitLocation

	/// <summary>
	/// Target positions for party slots 0 to 2 after an assist change. ChangeUnitLoad adds the
	/// world X of a point 0.3 screen widths left of the view, so the new units start off-screen to
	/// the left.
	/// </summary>
	private static Vector3[] ChangePartyUnitPostion = new Vector3[] {
		new Vector3(-9.7f, 0, -1.3f),
		new Vector3(-10.75f, 0,  -5),
		new Vector3(-12.7f, 0,  0.5f),
	};
	#endregion

	/// <summary>
	/// Steps to the next enum value. END is the last value, so the guard keeps the sequence from
	/// stepping past the end.
	/// </summary>
	private void NEXT_SCENE()	{
		if (SEQUENCE.END == m_Sequence) { return; }
		m_Sequence++;
	}

	/// <summary>
	/// Sends the machine back to INIT, which reloads everything through LoadData once the current
	/// fade has ended.
	/// </summary>
	private void RESET_SCENE()	{
		m_Sequence = SEQUENCE.INIT;
	}


	/// <summary>
	/// Returns the array itself, not a copy, so callers see the slot changes that ChangeUnitLoad
	/// makes.
	/// </summary>
	public UnitMain[] GetCharacterUnit() {
		return m_CharacterUnit;
	}

	public UnitMain GetCharacterUnit(int no) {
		return m_CharacterUnit[no];
	}

	public UnitMain GetEnemyUnit(int no) { return m_Enemy[no]; }
	public UnitMain[] GetEnemyUnit() { return m_Enemy; }

	public StageMain	GetStage { get { return m_Stage; } }

	public bool		GetPause { get { return m_Pause; } }
	public float	GetBattleSpeed { get { return m_BattleSpeed; } }

	public bool		TimeFixed { get { return m_TimeFixed; } }

	/// <summary>
	/// Restarts the quest from scratch. After a white fade it asks the server to reset the quest,
	/// fetches the party list, rebuilds BattleData, saves it through a new BattleSave and loads the
	/// Battleloading scene. A failed server call or party fetch returns to Home instead. The lines
	/// after the fade call run immediately, before any of this completes.
	/// </summary>
	public void SetBattleReset () {
		Fade.StartAlphaFade(new Color(1,1,1,1) , 0, 0, 0, () => {
			// クエスト開始
			Server.Instance.QuestsReset (BattleData.GetBattleInfo().ID, (QuestsResetResponse res) => {
				Debug.Log ("questStart: " + res.ToString ());
				
				// BGM停止
				SoundManager.Instance.StopBGM ();
				SoundManager.Instance.PlaySE (SoundManager.SE_05);
				
				// 編成取得
				DataManager.Instance.GetPartyListAndUpdateUnitCache ()
				.Then (parties => {
					// データ設定
					BattleDataLoader.LoardData (parties[res.Data.Party_index - 1], parties[5], res);
					
					// Saves the same six BattleData parts that DataSave writes, but taken straight
					// from the freshly loaded data, with no live scene positions.
					BattleSaveData tmpdata = new BattleSaveData( BattleData.GetBattleInfo(), 
					                                            BattleData.GetCharacterUnitData(),
					                                            BattleData.GetHelperUnitData(),
					                                            BattleData.GetAssistCharacterUnitData(),
					                                            BattleData.GetEnemyData(),
					                                            BattleData.GetStageData() );
					BattleSave saveclass = new BattleSave();
					saveclass.DataSave( tmpdata );
					
					// シーン切り替え
					SysLoad.SceneLoad ("Battleloading");
				})
				.Catch (ex => {
					// クエストのリセットに失敗した場合はホームに戻る。
					CommonUIMain.GotoNextScene ("Home", false, null, null);
				});
			}, () => {
				// エラーの場合はホームに戻る。
				CommonUIMain.GotoNextScene ("Home", false, null, null);
			});
		});

		// Units and enemies are reset on this same frame, and RESET then idles in Update until the
		// scene change happens.
		for (int i=0; i<4; i++) {
			if (null == m_CharacterUnit[i]) { continue; }
			m_CharacterUnit[i].SetReset();
		}

		for (int i=0; i<BattleData.GetStageData().GetEnemyMax(); i++) {
			if (null == m_Enemy[i]) { continue; }
			m_Enemy[i].SetReset();
		}

		m_Sequence = SEQUENCE.RESET;
	}

	// 通常と3倍差分
	public float	DeltaTime() { return m_BattleDeltaTime; }

	// ２０フレーム基準
	public float	FrameRate() { return m_BattleFrameRate; }

	// 計算後に一回処理
	void LateUpdate() {
		// Computes the battle clocks once per frame after every Update, so Update code always uses
		// the values from the previous LateUpdate. Example at 60 fps with speed-up: deltaTime
		// 0.0167 times 3 gives 0.05 battle seconds, and 0.05 divided by FrameSecond 0.0167 gives a
		// frame rate of 3.
		m_BattleDeltaTime = Time.deltaTime * m_BattleSpeed;
		m_BattleFrameRate = m_BattleDeltaTime / BattleData.FrameSecond;
		// 0のままだと止まるので
		if (0.0f >= m_BattleFrameRate) {
			// A non-positive rate, for example when Time.deltaTime is 0, is raised to 0.01 so that
			// gauge increments keep moving.
			m_BattleFrameRate = 0.01f;
		}
	}

	// Use this for initialization
	void Start () {
	
		// Start only resets flags. The real set-up waits until INIT sees the fade finish.
		m_Sequence = SEQUENCE.INIT;	// シーンの一番頭から
		m_LoadEnd = false;

		m_LockOnFlag = LOCKON.NON;
		m_BlessOn = false;
		m_BlessOK = false;
		m_SpeedUp = false;

		m_LockOnUnitMain = null;
		m_LockOnEnemyUnitMain = null;

		m_BattleShortStory = null;

		// PCビルド用
		if (-1 == Application.targetFrameRate) {
			// FrameSecond below is 1 divided by targetFrameRate, so the unset value -1 would give
			// a negative frame length. Forcing 60 gives a FrameSecond of 0.0167.
			Application.targetFrameRate = 60;
		}
		// バトルの頻度初期値設定 基本的に60fpsなのでそれで
		BattleData.FrameSecond = 1.0f / Application.targetFrameRate;

		m_Pause = false;
		m_BattleSpeed = 1;

		m_Clear = false;

		// Non-zero before the first LateUpdate, so anything that multiplies by FrameRate on the
		// first frame still gets a usable value.
		m_BattleFrameRate = 1.0f;
	}

	// Update is called once per frame
	void Update () {

		// Each case waits for one condition, such as a fade end, the load flag, a direction
		// finishing or a story state, and then steps or jumps. A state change takes effect on the
		// next frame's Update.
		switch (m_Sequence)
		{
		case SEQUENCE.INIT:
			// LoadData runs over many frames. Stepping to LOAD_END immediately is why that state
			// has to poll m_LoadEnd.
			if (Fade.FadeEnd()) {
				// データをロード
				StartCoroutine(LoadData());
				NEXT_SCENE();
			}
			break;

		case SEQUENCE.LOAD_END:
			// Runs once when loading is done. It finds the UI and common objects from the
			// additively loaded scenes, fills the UI, prepares the enemy counter, applies the
			// princess support skill and starts the fade to black that SET waits for.
			if (m_LoadEnd) {

				BattleTotalUI tmpObj = GameObject.Find("BattleTotalUI").GetComponent<BattleTotalUI>();
				m_BattleUI = tmpObj.BattleUI;

				m_BattleUIPause = tmpObj.BattleUIPause;
				m_BattleUIChangeWindow = tmpObj.BattleUIChangeWindow;


				// For ClearType 1, only enemies actually loaded into m_Enemy are counted and Kind
				// 9 is skipped. This matches the enemies that ClearCheck case 1 requires to be
				// dead.
				m_EnemyCount = -1;
				// 条件のタイプに固有の事前処理
				if (1 == BattleData.GetBattleInfo().ClearType) {
					m_EnemyCount = 0;
					foreach (var item in m_Enemy) {
						if (null == item) { continue; }
						// イベント配置の場合は条件にないので
						if ( 9 == item.Unit.Attribute.Kind) { continue; }
						m_EnemyCount ++;
					}
				}
				else if (2 == BattleData.GetBattleInfo().ClearType || 10 == BattleData.GetBattleInfo().ClearType) {
					// ClearType 2 and 10 count down from ClearValue instead of the loaded enemy
					// total.
					m_EnemyCount = (int)BattleData.GetBattleInfo().ClearValue;
				}

				// UIのデータを設定
				m_BattleUI.SetData(gameObject.GetComponent<BattleMain>(), m_CharacterUnit, BattleData.GetBattleInfo().Time, m_EnemyCount);
				// The UI is filled but kept hidden. It is shown at START, or earlier by
				// TutoRialInit.
				m_BattleUI.ActiveOff();

				m_BattleUIPause.SetStart(this);
				m_BattleUIPause.gameObject.SetActive(false);

				m_BattleUIChangeWindow.SetData(this, BattleData.GetAssistCharacterUnitData());
				m_BattleUIChangeWindow.gameObject.SetActive(false);

				
				GameObject tmpBattleCommon = GameObject.Find("BattleCommon");
				m_BattleCommon = tmpBattleCommon.GetComponent<BattleCommon>();
				m_LockOnObj = m_BattleCommon.LockOn;
				m_LockOnEnemyObj = m_BattleCommon.LockOnEnemy;
				m_LockOnTargetObj = m_BattleCommon.LockOnTarget;

				m_TextCamera = m_BattleCommon.TextCamera;

				// m_Bless was filled by SetBless during loading. It stays inactive until
				// BlessStart.
				m_Bless.SetData();
				m_Bless.gameObject.SetActive(false);

				// Both save countdowns start at 3 seconds, so the first autosave happens 3 battle
				// seconds into play.
				m_BattleTimeFixed = 3.0f;
				m_RidePauseTimeFixed = 3.0f;

				// お金と宝箱のUI処理
				m_BattleUI.GoldLabel.text = BattleData.GetBattleInfo().GoldCount.ToString();
				m_BattleUI.TreasureLabel.text = BattleData.GetBattleInfo().GetTreasureBox().ToString();

				// バトル補助スキルのセット
				m_BattleSkillDataList.SetData(BattleData.GetBattleInfo().BattleSkill);

				// 祝福の補助スキルのスタート
				StartBlessSupportSkill();

				// チュートリアルロード
				if (!TutorialProgress.IsFinished) {
					// The BattleTutorial scene is loaded only while the tutorial is unfinished, so
					// this lookup happens under the same condition.
					m_BattleTutorial = GameObject.Find("BattleTutorial").GetComponent<BattleTutorial>();
				}

				// セットボタン前にフェード
				Fade.StartAlphaFade(new Color(0, 0, 0, 1), 0, Fade.FADE_TIME);

				NEXT_SCENE();
			}
			break;

		case SEQUENCE.SET:
			if (Fade.FadeEnd()) {

				// Touch lock-on starts accepting input here, and the loading overlay is removed
				// once the fade covers the screen.
				m_LockOnFlag = LOCKON.WAIT;
				Loading load = (Loading)GameObject.Find("Loading").transform.GetComponent<Loading>();
				load.DestoryGameObject();

				// クエストタイプ別にBGM切り替え
				if (1 == BattleData.GetBattleInfo().QuestType) {
					// QuestType values 1 to 5 pick the battle BGM. Any other value leaves the
					// current BGM playing.
					SoundManager.Instance.PlayBGM(SoundManager.BGM_04_RUMOR_BATTLE, true);
				}
				else if (3 == BattleData.GetBattleInfo().QuestType) {
					SoundManager.Instance.PlayBGM(SoundManager.BGM_05_EVENT_BATTLE, true);
				}
				else if (2 == BattleData.GetBattleInfo().QuestType) {
					SoundManager.Instance.PlayBGM(SoundManager.BGM_06_DAILY_BATTLE, true);
				}
				else if (4 == BattleData.GetBattleInfo().QuestType) {
					SoundManager.Instance.PlayBGM(SoundManager.BGM_05_EVENT_BATTLE, true);
				}
				else if (5 == BattleData.GetBattleInfo().QuestType) {
					SoundManager.Instance.PlayBGM(SoundManager.BGM_13_RUMOR_BOSS, true);
				}

				// ショートストーリー無しと再会のすれ違い時はスキップでスタートへ
				if (null == m_BattleShortStory 
				    || BattleData.GetBattleInfo().IsSandTime
				    || (Options.Battle.SkipShortStory && BattleData.GetBattleInfo().Played)) {

					// Skipping the story: fade back in, turn allies to face right, reveal enemies
					// whose rules are already met, apply the camera distance, and jump over the
					// story states straight to START_FADE.
					Fade.StartAlphaFade(new Color(0, 0, 0, 1), 1, Fade.FADE_TIME);

					for (int i=0; i<4; i++) {
						if (null == m_CharacterUnit[i]) { continue; }
						m_CharacterUnit[i].ChangeLook(Status.LOOK.RIGHT);
					}
					EnemyActiveUpdate();
					SetCameraPostion();
					m_Sequence = SEQUENCE.START_FADE;
				}
				else {
					// Story path: FADE, SHORT_STORY and SHORT_STORY_END then follow through
					// NEXT_SCENE as the story object reports each stage.
					m_BattleShortStory.gameObject.SetActive(true);
					m_BattleShortStory.StartShortShory(m_CharacterUnit);
					NEXT_SCENE();
				}

			}
			break;

		case SEQUENCE.FADE:
			// GetSetEnd gates the story motion. MotionPlay receives the princess number plus one.
			if (m_BattleShortStory.GetSetEnd()) {
				m_BattleShortStory.MotionPlay(BattleData.GetPtincessNumber() + 1);
				NEXT_SCENE();
			}
			break;

		case SEQUENCE.SHORT_STORY:
			// Once IsPlaying returns true, a fade to black starts, and SHORT_STORY_END waits for
			// it before ending the story.
			if (m_BattleShortStory.IsPlaying()) {
				Fade.StartAlphaFade(new Color(0, 0, 0, 1), 0, Fade.FADE_TIME);
				NEXT_SCENE();
			}
			break;

		case SEQUENCE.SHORT_STORY_END:
			if (Fade.FadeEnd()) {

				Fade.StartAlphaFade(new Color(0, 0, 0, 1), 1, Fade.FADE_TIME);
				m_BattleShortStory.EndShoortStory();

				// 幅寄せ
				EnemyActiveUpdate();
				SetCameraPostion();

				NEXT_SCENE();
			}
			break;

		case SEQUENCE.START_FADE:
			if (Fade.FadeEnd()) {
				// Direction 1 is the opening, and START waits for QuestDirectionIsPlay before the
				// battle begins. This class also uses codes 0, 2 on clear, 3 on wipe-out, 4 on
				// boss entry, 5 on time-up and 6 on assist change.
				m_BattleCommon.QuestDirection(1);
				NEXT_SCENE();
			}
			break;

		case SEQUENCE.START:

			// 通信パネルの状態によっては演出の再生を始めない
			if (ConnectingPanel.GetConnectObjectEnd()) {
				// While GetConnectObjectEnd reports true, the frame is skipped and the start is
				// retried on the next one.
				break;
			}
			// One-time battle start. Units, enemies and the stage start, the UI appears with the
			// princess start line, and the leader skill delay is armed before the tutorial or
			// normal path is chosen.
			if (m_BattleCommon.QuestDirectionIsPlay()) {

				// スタートの処理
				for (int i=0; i<4; i++) {
					if (null == m_CharacterUnit[i]) { continue; }
					m_CharacterUnit[i].StartBattle();
				}
				
				for (int i=0; i<BattleData.GetStageData().GetEnemyMax(); i++) {
					if (null == m_Enemy[i]) { continue; }
					m_Enemy[i].StartBattle();
				}
				
				// ステージスタート
				m_Stage.StartStage();

				// UIのスタート
				m_BattleUI.BattleWindow.SetPrincessWindowData(m_PrincessSpeech.GetWord(BattleSpeech.TYPE.START));
				m_BattleUI.gameObject.SetActive(true);
				m_StartLeaderSkillWaitTime = 1.0f;  // リーダースキルまでのウェイト時間
				m_DoubleLeaderSkillWaitTime = 0.0f;

				// 武器の特殊スキル発動
				StartWeaponSkill();

				// Quest master data decides the chapter tutorials. Chapter 1 sub-sections 2 to 4
				// and chapter 2 sub-section 1 each map to one tutorial key and an m_TutorialFlag
				// of 27 to 30. Once that key is finished, the battle goes straight to PLAY.
				var tmpQuest = MstQuest.FindByCode(BattleData.GetBattleInfo().QuestCode);
					
				// 各チャプターの初めのチュートリアルをここで開始
				// 画面への表示だけやー
				// 優先度はエピソードID順
				if (!TutorialProgress.IsFinished) {
					// Unfinished tutorial progress takes priority over the chapter checks.
					// NEXT_SCENE moves from START to TUTORIAL.
					TutoRialInit();
					NEXT_SCENE();
				}
				else if (1 == tmpQuest.Chapter && 2 == tmpQuest.SubSection) {
					if (!TutorialStatus.IsFinished("Tutorial27_01_Battle")) {
						m_TutorialFlag = 27;
						TutoRialInit();
						NEXT_SCENE();
					}
					else {
						m_Sequence = SEQUENCE.PLAY;
					}
				}
				else if (1 == tmpQuest.Chapter && 3 == tmpQuest.SubSection) {
					if (!TutorialStatus.IsFinished("Tutorial28_01_Battle")) {
						m_TutorialFlag = 28;
						TutoRialInit();
						NEXT_SCENE();
					}
					else {
						m_Sequence = SEQUENCE.PLAY;
					}
				}
				else if (1 == tmpQuest.Chapter && 4 == tmpQuest.SubSection) {
					if (!TutorialStatus.IsFinished("Tutorial29_01_Battle")) {
						m_TutorialFlag = 29;
						TutoRialInit();
						NEXT_SCENE();
					}
					else {
						m_Sequence = SEQUENCE.PLAY;
					}
				}
				else if (2 == tmpQuest.Chapter && 1 == tmpQuest.SubSection) {
					if (!TutorialStatus.IsFinished("Tutorial30_01_Battle")) {
						m_TutorialFlag = 30;
						TutoRialInit();
						NEXT_SCENE();
					}
					else {
						m_Sequence = SEQUENCE.PLAY;
					}
				}
				else {
					
					m_Sequence = SEQUENCE.PLAY;
				}
			}
			break;

		case SEQUENCE.TUTORIAL:
			// TutorialSequence returns TUTORIAL until the current routine completes, and then
			// returns the play state that the routine belongs to.
			m_Sequence = TutorialSequence();
			break;

		case SEQUENCE.TUTORIAL_PLAY1:
			// TUTORIAL_PLAY1 is the guided first battle. TutorialCheck can send control back to
			// TUTORIAL on any frame. There is no unit touch, AI order or leader skill processing
			// here, so units get commands only inside the tutorial steps.
			if (TutorialCheck()) { m_Sequence = SEQUENCE.TUTORIAL; return; }
			if (Clear()) {
				m_Sequence = SEQUENCE.CLEAR_WAIT;
			}
			else {
				if (m_Pause) { return; }
				PanelUpdate();
				TimeUpdate();
				EnemyActiveUpdate();
				PrincessWordUpDate();
				m_BattleUI.BattleWindow.DispUpdate(DeltaTime());
			}
			break;

		case SEQUENCE.TUTORIAL_PLAY2:
			// TUTORIAL_PLAY2 (phase 8) runs normal play without the bless gauge, chain, guard
			// gauge or failure checks. It has no TutorialCheck, so it runs until Clear succeeds.
			if (Clear()) {
				m_Sequence = SEQUENCE.CLEAR_WAIT;
			}
			else {
				if (m_Pause) { return; }
				CharacterUnitTouch();
				PanelUpdate();
				TimeUpdate();
				EnemyActiveUpdate();
				PrincessWordUpDate();
				OrderUpdate();

				// バトル中スキルのカウントダウン
				m_BattleSkillDataList.DataUpdate(DeltaTime());
				// 特定条件下のステータス変化 ダメージを受けた時じゃないもの
				if (!StartSetLeaderSkill()) {
					// The helper leader skill is tried only on frames where the party leader skill
					// did not start.
					StartSetHelperLeaderSkill();
				}

				m_BattleUI.BattleWindow.DispUpdate(DeltaTime());

			}
			break;

		case SEQUENCE.TUTORIAL_PLAY3:
			// TUTORIAL_PLAY3 (phase 17) matches PLAY2, but it also updates the bless gauge and
			// lets TutorialCheck return to the bless tutorial step.
			if (TutorialCheck()) { m_Sequence = SEQUENCE.TUTORIAL; return; }
			if (Clear()) {
				m_Sequence = SEQUENCE.CLEAR_WAIT;
			}
			else {
				// Called before the pause check because BlessGaugeUpdate is also what ends a
				// running bless motion and lifts its pause. After the pause return, it would never
				// be reached while that pause is on.
				BlessGaugeUpdate();
				if (m_Pause) { return; }
				
				CharacterUnitTouch();
				PanelUpdate();
				TimeUpdate();
				EnemyActiveUpdate();
				PrincessWordUpDate();
				OrderUpdate();
				
				// バトル中スキルのカウントダウン
				m_BattleSkillDataList.DataUpdate(DeltaTime());
				// 特定条件下のステータス変化 ダメージを受けた時じゃないもの
				if (!StartSetLeaderSkill()) {
					StartSetHelperLeaderSkill();
				}
				
				m_BattleUI.BattleWindow.DispUpdate(DeltaTime());
			}
			break;

		case SEQUENCE.PLAY:

			// Clear is checked first each frame, so a clear on the same frame as a wipe-out or
			// time-up takes priority.
			if (Clear()) {
				m_Sequence = SEQUENCE.CLEAR_WAIT;
			}
			else {
				// Placed ahead of the pause check for the same reason as in TUTORIAL_PLAY3.
				BlessGaugeUpdate();
				if (m_Pause) {
					// For QuestType 5 the timer keeps running while paused, so the clock cannot be
					// stopped through the pause menu.
					if (5 == BattleData.GetBattleInfo().QuestType) {
						ReidPauseTimeUpdate();
					}
					return;
				}

				// Order within play: touch commands, panels, timer, enemy reveals, speech, AI
				// orders, chains and guard gauge, then leader skills. Failed and FailedTimeUp are
				// checked only after all of these.
				CharacterUnitTouch();

				PanelUpdate();
				TimeUpdate();
				EnemyActiveUpdate();
				PrincessWordUpDate();
				OrderUpdate();
				ChainUpdate();
				GardSkillUpdate();

				// バトル中スキルのカウントダウン
				m_BattleSkillDataList.DataUpdate(DeltaTime());
				// 特定条件下のステータス変化 ダメージを受けた時じゃないもの
				if (!StartSetLeaderSkill()) {
					StartSetHelperLeaderSkill();
				}

				m_BattleUI.BattleWindow.DispUpdate(DeltaTime());

				// 味方全滅
				if (Failed ()) {
					// スキップとポーズを解除
					BattleSpeedUp(false);

					// UIを一旦なくす
					m_BattleUI.ActiveOff();

					// ポーズを止める
					PauseOn();

					// チェインリセット
					ChainReset();

					// アシスタントキャラが入ってれば交代起動
					if (!BattleData.GetBattleInfo().IsAssistChange 
					    && null != BattleData.GetAssistCharacterUnitData(0)) {
						// The first wipe-out brings in the assist party when slot 0 of the assist
						// data exists and no change has happened yet. A later wipe-out, or no
						// assist data, leads to the normal failure.
						StartCoroutine(ChangeUnitLoad());
						m_Sequence = SEQUENCE.ASSIST_CHANGE;
					}
					// 通常の失敗起動
					else {
						// QuestType 5 has no continue and goes to the time-up failure, which ends
						// the battle as a loss.
						m_BattleCommon.QuestDirection(3);
						if (5 != BattleData.GetBattleInfo().QuestType) {
							m_Sequence = SEQUENCE.FAILED;
						}
						else {
							m_Sequence = SEQUENCE.TIME_UP_FAILED;
						}
					}
				}
				// 時間切れ失敗
				else if (FailedTimeUp()) {
					// スキップとポーズを解除
					BattleSpeedUp(false);

					// UIを一旦なくす
					m_BattleUI.ActiveOff();
					// A time-up uses direction 5 instead of the wipe-out direction 3.
					m_BattleCommon.QuestDirection(5);

					// ポーズを止める
					PauseOn();

					// チェインリセット
					ChainReset();

					// この辺のクリア条件は失敗演出が誤爆するので回避
					if (7 == BattleData.GetBattleInfo().ClearType 
					    || 8 == BattleData.GetBattleInfo().ClearType 
					    || 5 == BattleData.GetBattleInfo().QuestType) {
						// ClearType 7 and 8 never reach this point because FailedTimeUp returns
						// false for them. QuestType 5 goes to the loss result without the continue
						// window.
						m_Sequence = SEQUENCE.TIME_UP_FAILED;
					}
					else {
						m_Sequence = SEQUENCE.FAILED;
					}
				}
			}
			break;

		case SEQUENCE.CONCENTRATE:
			// Concentrate and cut-in return to TUTORIAL_PLAY2 or TUTORIAL_PLAY3 when tutorial
			// phase 8 or 17 is current. For any other phase they resume PLAY.
			if (ConcentrateUpdate()) {
				if (8 == TutorialProgress.CurrentPhaseNo.Value) {
					m_Sequence = SEQUENCE.TUTORIAL_PLAY2;
				}
				else if (17 == TutorialProgress.CurrentPhaseNo.Value) {
					m_Sequence = SEQUENCE.TUTORIAL_PLAY3;
				}
				else {
					m_Sequence = SEQUENCE.PLAY;
				}
			}
			break;

		case SEQUENCE.CUTIN:
			if (CutInUpdate()) {
				if (8 == TutorialProgress.CurrentPhaseNo.Value) {
					m_Sequence = SEQUENCE.TUTORIAL_PLAY2;
				}
				else if (17 == TutorialProgress.CurrentPhaseNo.Value) {
					m_Sequence = SEQUENCE.TUTORIAL_PLAY3;
				}
				else {
					m_Sequence = SEQUENCE.PLAY;
				}
			}
			break;

		case SEQUENCE.FAILED:
			// After the failure direction, the continue window opens and CONTINUE waits for the
			// player's choice.
			if (m_BattleCommon.QuestDirectionIsPlay()) {
				m_BattleCommon.QuestDirection(0);
				// UIを非表示
				m_BattleUI.ActiveOff();

				m_BattleUIPause.gameObject.SetActive(true);
				m_BattleUIPause.DispContinueWindow();

				NEXT_SCENE();
			}
			break;

		case SEQUENCE.CONTINUE:
			// コンティニュー
			if (m_BattleUIPause.ReturnContinue()) {
				// ReturnContinue turns true once a continue has been accepted in the pause UI.
				m_BattleUIPause.gameObject.SetActive(false);

				// 時間制限を元に戻す
				if (7 != BattleData.GetBattleInfo().ClearType 
				    && 8 != BattleData.GetBattleInfo().ClearType) {
					// The timer refills to the full quest time, except for ClearType 7 and 8,
					// whose clear depends on the timer running out.
					BattleData.GetBattleInfo().BattleTime = BattleData.GetBattleInfo().Time;
				}
				// IsContinue rules out BonusSpeed in Clear.
				BattleData.GetBattleInfo().IsContinue = true;

				// プレイヤーキャラ全部戻す
				for (int i = 0; i < 3; i++) {
					// Party data and assist data for slots 0 to 2 are both revived at full HP and
					// facing left, whichever group is on the field. The helper data is not touched
					// here, only the scene units through SetRevial.
					if (null != BattleData.GetCharacterUnitData(i)) {
						BattleData.GetCharacterUnitData(i).NowStatus.Look = Status.LOOK.LEFT;
						BattleData.GetCharacterUnitData(i).NowStatus.SetBadState(Status.BadStatus.DEAD, false);
						BattleData.GetCharacterUnitData(i).NowStatus.HitPoint = BattleData.GetCharacterUnitData(i).NowStatus.MaxHitPoint;
					}
					if (null != BattleData.GetAssistCharacterUnitData(i)) {
						BattleData.GetAssistCharacterUnitData(i).NowStatus.Look = Status.LOOK.LEFT;
						BattleData.GetAssistCharacterUnitData(i).NowStatus.SetBadState(Status.BadStatus.DEAD, false);
						BattleData.GetAssistCharacterUnitData(i).NowStatus.HitPoint = BattleData.GetAssistCharacterUnitData(i).NowStatus.MaxHitPoint;
					}
				}

				// Without an assist change, the current units are revived in place. After a
				// change, ChangeUnitLoad runs again, which flips IsAssistChange back and reloads
				// the original party.
				if (!BattleData.GetBattleInfo().IsAssistChange) {
					PauseOff();

					// 生き返らせ
					SetRevial();
					DataSave();
					m_Sequence = SEQUENCE.CONTINUE_WAIT;
				}
				// 交代状態だった場合
				else {
					StartCoroutine(ChangeUnitLoad());
					m_Sequence = SEQUENCE.CONTINUE_CHANGE_WAIT;
				}
			}
			break;

		// Stays here until no loaded ally still carries DEAD.
		case SEQUENCE.CONTINUE_WAIT:
			// 味方の復帰を待つ
			if (ContinueWait()) {
				m_BattleUI.gameObject.SetActive(true);
				m_Sequence = SEQUENCE.PLAY;
			}
			break;

		case SEQUENCE.CONTINUE_CHANGE_WAIT:
			// Resumes once ChangeUnitLoad finishes: it saves, unpauses, restarts the units and
			// resets the autosave countdown.
			if (m_LoadEnd) {
				DataSave();
				PauseOff();
				m_BattleUI.gameObject.SetActive(true);
				for (int i=0; i<4; i++) {
					if (null == m_CharacterUnit[i]) { continue; }
					m_CharacterUnit[i].ReStartBattle();
				}

				m_BattleTimeFixed = 3.0f;

				m_Sequence = SEQUENCE.PLAY;
			}
			break;

		case SEQUENCE.CLEAR_WAIT:
			// The battle window keeps updating during the slow-motion wait.
			m_BattleUI.BattleWindow.DispUpdate(DeltaTime());
			// ClearWait first runs out the slow-motion timer and then waits according to clear
			// type. When it succeeds, BGM stops, speed returns to normal and clear direction 2
			// starts.
			if (ClearWait()) {

				// 効果音停止
				SoundManager.Instance.StopBGM();
				SoundManager.Instance.PlaySE(SoundManager.SE_06);
				
				BattleSpeedUp(false);
				m_BattleCommon.QuestDirection(2);
				
				// UIを消す
				m_BattleUI.ActiveOff();
				
				// チェインリセット
				ChainReset();
				
				m_Sequence = SEQUENCE.CLEAR;

			}
			break;

		case SEQUENCE.CLEAR:
	
			// Once the clear direction finishes, a fade to black starts and the state is parked at
			// NONE. The fade callback later chooses AFTER_SHORT_STORY or END. The after-battle
			// story is skipped only when the skip option is on and the quest was already cleared.
			if (m_BattleCommon.QuestDirectionIsPlay()) {
				// ショートストーリーありかつスキップなしかつクリアしてないの
				if (null != BattleData.GetBattleInfo().AfterBattleShortStoryCode 
				    && !( Options.Battle.SkipShortStory && BattleData.GetBattleInfo().Cleared) ) {

					Fade.StartAlphaFade(new Color(0, 0, 0, 1), 0, Fade.FADE_TIME, 0, () => {
						
						// BGM起動
						SoundManager.Instance.PlayBGM(SoundManager.BGM_09_RESULT, true);

						// ショートストーリー呼び出し
						MstShortStory msgData = MstShortStory.FindByCode(BattleData.GetBattleInfo().AfterBattleShortStoryCode);
						m_BattleShortStory = PersistentAssetLoader.GetShortStory<BattleShortStory>(msgData.BundleName);
						m_BattleShortStory.gameObject.SetActive(true);
						m_BattleShortStory.StartShortShory(m_CharacterUnit);
						
						// 幅寄せ
						Camera.main.transform.parent.transform.localPosition = new Vector3(0, 8.3f, -26); // -- 見た目補正
						
						// 敵キャラ消し
						foreach (var item in m_Enemy) {
							if (null == item) { continue; }
							// Enemies are destroyed before the after-battle story, so only the
							// allies stay in the scene.
							Destroy(item.gameObject);
						}
						// キャラ皆勝利
						foreach (var item in m_CharacterUnit) {
							if (null == item) { continue; }
							item.InitAfterShortStory();
						}
						
						m_Sequence = SEQUENCE.AFTER_SHORT_STORY;
					});
				}
				else {
					Fade.StartAlphaFade(new Color(0, 0, 0, 1), 0, Fade.FADE_TIME, 0, () => {
						m_Sequence = SEQUENCE.END;
					});
				}
				// ここで前のシーケンスに戻ると色々な演出が始まると。
				m_Sequence = SEQUENCE.NONE;

			}
			break;

		case SEQUENCE.AFTER_SHORT_STORY:	// フェード待ち
			// Same gating as FADE, reused for the after-battle story.
			if (m_BattleShortStory.GetSetEnd()) {
				m_BattleShortStory.MotionPlay(BattleData.GetPtincessNumber() + 1);
				NEXT_SCENE();
			}
			break;

		case SEQUENCE.AFTER_SHORT_STORY_END:
			if (m_BattleShortStory.IsPlaying()) {
				Fade.StartAlphaFade(new Color(0, 0, 0, 1), 0, Fade.FADE_TIME);

				// The after-battle story ends on the same frame the fade starts. END then waits
				// for that fade before loading the result.
				m_BattleShortStory.EndAfterShoortStory();

				m_Sequence = SEQUENCE.END;
			}
			break;

		case SEQUENCE.TIME_UP_FAILED:

			// Loss path: the result is marked Lose and not Retire, and Result loads without
			// SetResultData.
			if (m_BattleCommon.QuestDirectionIsPlay()) {
				m_BattleCommon.QuestDirection(0);

				BattleData.GetResultData().Retire = false;
				BattleData.GetResultData().Lose = true;

				SysLoad.SceneLoad("Result");
			}
			break;

		case SEQUENCE.END:
			// SetResultData copies the battle info into the result right before the scene switch.
			if (Fade.FadeEnd()) {
				// ロード
				BattleData.GetResultData().SetResultData( BattleData.GetBattleInfo() );
				SysLoad.SceneLoad("Result");
			}
			break;

		case SEQUENCE.RESET:
			// RESET idles while the server calls and scene load from SetBattleReset proceed.
			break;

		// アシスタント交代処理
		case SEQUENCE.ASSIST_CHANGE:
			// When the assist units are ready, IsAssistChange is set and the state is saved, so a
			// restore reloads the assist party.
			if (m_LoadEnd) {
				m_BattleCommon.QuestDirection(6);

				BattleData.GetBattleInfo().IsAssistChange = true;
				DataSave();
				m_Sequence = SEQUENCE.ASSIST_CHANGE_WAIT;
			}
			break;
		case SEQUENCE.ASSIST_CHANGE_WAIT:

			// After direction 6, the battle resumes with the new units and the princess
			// party-change line.
			if (m_BattleCommon.QuestDirectionIsPlay()) {
				m_BattleUI.gameObject.SetActive(true);
				PauseOff();

				for (int i=0; i<4; i++) {
					if (null == m_CharacterUnit[i]) { continue; }
					m_CharacterUnit[i].ReStartBattle();
				}

				m_BattleTimeFixed = 3.0f;

				m_BattleUI.BattleWindow.SetPrincessWindowData(m_PrincessSpeech.GetWord(BattleSpeech.TYPE.PARTY_CHANGE));

				m_Sequence = SEQUENCE.PLAY;
			}
			break;
		}

	}

	/// <summary>
	/// Spawns a copy of the common finish effect at m_ClearEnemy. Nothing happens if no clear enemy
	/// was set.
	/// </summary>
	private void FinishEffect(){

		if (null == m_ClearEnemy) { return; }

		GameObject efobj = (GameObject)Instantiate( m_BattleCommon.FinishEffect );
		efobj.SetActive(true);
		BattleParticle particleClass = efobj.GetComponentInChildren<BattleParticle>();
		particleClass.Play(m_ClearEnemy.GetPos());
	}

	// false 行っていいよ？
	private bool Clear() {
		// Returns true only on the frame ClearCheck succeeds. It slows the battle to 0.2, sets
		// every ally and surviving enemy to goal, computes the three bonus flags and arms the
		// 2-second clear wait. Each caller then leaves its play state, so the work is not
		// repeated.
		if (ClearCheck()) {

			BalllespeedDown();
			FinishEffect();

			for (int i=0; i<4; i++) {
				if (null == m_CharacterUnit[i]) { continue; }
				m_CharacterUnit[i].SetGoal();
			}

			// ボーナスフラグ判定（ここでしかできねえ）
			BattleData.GetBattleInfo().BonusNoDie = true;
			// BonusNoDie starts true and is cleared if any party slot 0 to 2, any assist slot or
			// the helper data carries DEAD.
			Unit[] tmpCharUnit = BattleData.GetCharacterUnitData();
			for (int i=0; i<3; i++) {
				if (null == tmpCharUnit[i]) { continue; }
				if (tmpCharUnit[i].NowStatus.GetBadState(Status.BadStatus.DEAD)) {
					BattleData.GetBattleInfo().BonusNoDie = false;
				}
			}
			Unit[] tmpAssitUnit = BattleData.GetAssistCharacterUnitData();
			for (int i=0; i<3; i++) {
				if (null == tmpAssitUnit[i]) { continue; }
				if (tmpAssitUnit[i].NowStatus.GetBadState(Status.BadStatus.DEAD)) {
					BattleData.GetBattleInfo().BonusNoDie = false;
				}
			}
			// 表面ヘルパーのやつ
			if ( BattleData.GetHelperUnitData().NowStatus.GetBadState(Status.BadStatus.DEAD) ) {
				BattleData.GetBattleInfo().BonusNoDie = false;
			}

			// ボーナスフラグ判定（敵）
			int deadenemycount = 0;
			// Empty enemy slots count as defeated. Example: with GetEnemyMax 30 the threshold is
			// (int)(30 * 0.9) = 27. With 7 it is (int)6.3 = 6, so 6 dead out of 7 earns
			// BonusMassDefeat.
			for (int i=0; i<BattleData.GetStageData().GetEnemyMax(); i++) {
				if (null == m_Enemy[i]) {
					deadenemycount++;
					continue;
				}
				if (  m_Enemy[i].Unit.NowStatus.GetBadState(Status.BadStatus.DEAD) ) {
					deadenemycount++;
				}
				else {
					m_Enemy[i].SetGoal();
				}

			}
			// 倒しているかの判定 留守番と援軍込みで9割倒れてたらOK
			int massdefeat = (int)((BattleData.GetStageData().GetEnemyMax() ) * 0.9f);
			if (deadenemycount >= massdefeat) {
				BattleData.GetBattleInfo().BonusMassDefeat = true;
			}

			// 時間内にクリアできているか判定
			if (!BattleData.GetBattleInfo().IsContinue
			    && BattleData.GetBattleInfo().BattleTime > BattleData.GetBattleInfo().Time * 0.25f) {
				// BattleTime counts down, so this means more than a quarter of the quest time is
				// left. With Time 180, more than 45 seconds must remain, and any continue rules
				// the bonus out.
				BattleData.GetBattleInfo().BonusSpeed = true;
			}

			m_Clear = true;
			m_ClaerWaitTime = 2.0f;
			m_BattleUI.SetClearActive();
			m_Stage.Goal = true;

			return true;
		}	
		return false;
	}

	// タイプ別条件判定
	private bool ClearCheck() {
		// Each ClearType has its own test. Types 3 and 5 never return true here, and neither does
		// any value outside 1 to 10.
		switch (BattleData.GetBattleInfo().ClearType) {
		case 1:
			// 特殊な敵キャラを上にしているのと、生きてないか
			foreach (var item in m_Enemy) {
				if (null == item) { continue; }
				// Every enemy in m_Enemy whose Kind is not 9 must carry DEAD, including enemies
				// not yet revealed.
				if (9 != item.Unit.Attribute.Kind
				    && !item.Unit.NowStatus.GetBadState(Status.BadStatus.DEAD)) {
					return false;
				}
			}
			return true;
		// Clear when ClearEnemyCount reaches ClearValue; for example, 10 kills with ClearValue 10.
		case 2:
			// 敵の残りと簡単確認
			if (BattleData.GetBattleInfo().ClearEnemyCount >= (int)BattleData.GetBattleInfo().ClearValue) {
				return true;
			}
			break;
		case 3:
			// 破壊したギミック
			break;
		case 4:
			// 押したフラグの数
			if (BattleData.GetBattleInfo().ClearGimmickCount >= (int)BattleData.GetBattleInfo().ClearValue) {
				return true;
			}
			break;
		case 5:
			break;
		// Type 6 reads StageMain.Goal. Clear also sets Goal to true, so once it is set the test
		// keeps passing.
		case 6:
			// ゴール
			if (m_Stage.Goal) {
				return true;
			}
			break;
		// Types 7 and 8 clear when the timer reaches zero. For the same reason, FailedTimeUp and
		// the continue refill skip them.
		case 7:
			// 倒すより前に時間切れになる
			if (BattleData.GetBattleInfo().BattleTime <= 0.0f) {
				return true;
			}			break;
		case 8:
			// 時間切れならクリア
			if (BattleData.GetBattleInfo().BattleTime <= 0.0f) {
				return true;
			}
			break;
		// One dead BOSS_L enemy is enough, even if other BOSS_L enemies are alive.
		case 9:
			// ボスを倒したらクリアになる
			foreach(UnitMain item in m_Enemy){
				if (null == item) { continue; }
				// 種族タイプを絞る
				if ((int)Status.TYPE.BOSS_L != item.Unit.Attribute.Type) {
					continue;
				}
				// 倒しているか
				if ( item.Unit.NowStatus.GetBadState(Status.BadStatus.DEAD) ) {
					return true;
				}
			}
			break;
		// 規定の数倒したら終わり
		case 10:
			if (BattleData.GetBattleInfo().ClearEnemyCount >= (int)BattleData.GetBattleInfo().ClearValue) {
				return true;
			}
			break;
		}
		return false;
	}

	// 終わるまで待つ
	private bool ClearWait(){
		// First phase is the 2-second real-time slow-motion. On the frame the timer drops below
		// zero, normal speed is restored (unless paused) and SetGoal is sent to every unit again.
		// If the timer lands exactly on 0, that block is skipped and the next frame goes straight
		// to the per-type check.
		if (0 < m_ClaerWaitTime){
			m_ClaerWaitTime -= Time.deltaTime;

			if (0 > m_ClaerWaitTime) {
				BattleSpeedUp(false);
				for (int i=0; i<4; i++) {
					if (null == m_CharacterUnit[i]) { continue; }
					m_CharacterUnit[i].SetGoal();
				}
				for (int i=0; i<BattleData.GetStageData().GetEnemyMax(); i++) {
					if (null == m_Enemy[i]) { continue; }
					m_Enemy[i].SetGoal();
				}
			}

			return false;
		}

		// Second phase by ClearType. Enemy-based types wait until m_ClearEnemy is cleared through
		// the ClearEnemy setter, goal and timer types finish at once, and types 3 and 5 keep
		// waiting.
		switch (BattleData.GetBattleInfo().ClearType){
		case 1:
		case 2:
		case 4:
		case 9:
		case 10:
			if (null == m_ClearEnemy) { return true; }
			break;
		case 3:
			break;
		case 5:
			break;
		case 6:
			return true;
		case 7:
		case 8:
			return true;
		}

		return false;
	}

	/// <summary>
	/// Prepares the UI for the first tutorial step. Phase 3 shows the UI in clear mode and blocks
	/// SP gauge filling, and phases 8 and 17 show their tutorial UI. Chapter tutorials 27 to 30
	/// just show the UI. Every branch restarts m_TutoSeq at 0.
	/// </summary>
	private void TutoRialInit() {
		// 祝福チュートリアル時は先にこっち起動
		if (3 == TutorialProgress.CurrentPhaseNo.Value) {
			m_BattleUI.gameObject.SetActive(true);
			m_BattleUI.SetClearActive();
			m_TutoSeq = 0;
			m_TutorialSpGaugeOFF = true;
		}
		
		else if (8 == TutorialProgress.CurrentPhaseNo.Value) {
			m_BattleUI.gameObject.SetActive(true);
			m_BattleUI.DispTutorial08();
			m_TutoSeq = 0;
		}
		else if (17 == TutorialProgress.CurrentPhaseNo.Value) {
			m_BattleUI.gameObject.SetActive(true);
			m_BattleUI.DispTutorial17();
			// With an auto charge of 1 per base frame, the gauge passes 100 after about 101
			// unpaused frames, under two seconds at 60 fps.
			BattleData.GetBattleInfo().BattleSkill.BlessGaugeAutoCharge = 1.0f;
			m_TutoSeq = 0;
		}

		// 各チャプター初めのチュートリアルはここでUI準備だけ
		else if (27 == m_TutorialFlag) {
			m_BattleUI.gameObject.SetActive(true);
			m_TutoSeq = 0;
		}
		else if (28 == m_TutorialFlag) {
			m_BattleUI.gameObject.SetActive(true);
			m_TutoSeq = 0;
		}
		else if (29 == m_TutorialFlag) {
			m_BattleUI.gameObject.SetActive(true);
			m_TutoSeq = 0;
		}
		else if (30 == m_TutorialFlag) {
			m_BattleUI.gameObject.SetActive(true);
			m_TutoSeq = 0;
		}
	}

	// 03_01
	private bool Tutorial03_01_Battle() {

		// Pause is a toggle. The first call stops the battle for the tutorial window and the one
		// in the callback resumes it. The routine then lets 3 battle seconds pass before reporting
		// completion.
		if (0 == m_TutorialFlow) {
			m_TutorialFlow = -1;
			Pause();
			TutorialController.ShowTutorial("Tutorial03_01_Battle", () => {
				m_TutorialFlow = 1;
				m_TutorialTime = 3.0f;
				Pause();
			});
		}
		else if (1 == m_TutorialFlow) {
			m_TutorialTime -= DeltaTime();
			if (0 > m_TutorialTime) {
				m_TutorialFlow = 0;
				return true;
			}
		}
		return false;
	}

	// 03_02
	private bool Tutorial03_02_Battle() {

		// Guides a tap on party slot 1 and then a tap at the cursor. Only that unit is released
		// from the pause through PauseRelese, so it runs to the point while everything else stays
		// frozen. The final Pause call clears the global pause on arrival.
		if (0 == m_TutorialFlow) {
			m_TutorialFlow = -1;
			Pause();
			// テキストが出終わったらタッチ処理不能になり右下の二コマがなくなる
			TutorialController.ShowTutorial("Tutorial03_02_Battle", ()=>{
				// チュートリアルの制御クラス スクロールの位置を取る場所がこっちにしかない。
				UnitMain[] chararray = new UnitMain[1];
				chararray[0] = m_CharacterUnit[1];
				// SetData receives only slot 1, which the hand and the camera scroll follow.
				m_BattleTutorial.SetData(chararray, m_Stage);
				m_BattleTutorial.DispHand( new Vector3( m_CharacterUnit[1].GetPos().x, m_CharacterUnit[1].GetComponent<BoxCollider>().size.y, m_CharacterUnit[1].GetPos().z), 1 );
				m_TutorialFlow = 1;
			});
		}
		// ユニットのタッチでロックオン
		else if (1 == m_TutorialFlow) {
			// The tap target is the unit's MainData/Touch child, and a successful tap attaches the
			// ally lock-on effect to that unit.
			GameObject tmpobj = m_CharacterUnit[1].transform.FindChild("MainData/Touch").gameObject;
			if (GameTouch.ObjectTouch(tmpobj, COLLIDER_GROUP.UNIT)) {
				// コライダーチェック兼タグチェック
				m_LockOnUnitObj = tmpobj;
				m_LockOnUnitMain = m_CharacterUnit[1];
				m_LockOnUnitMain.LockOnAttachObject(m_LockOnObj);

				m_BattleTutorial.DispCursor( new Vector3(16.5f, 0, -4.5f) );
				m_BattleTutorial.DispHand( new Vector3(16.5f, 0.7f, -4.5f), 1);
				m_TutorialFlow = 2;
				SoundManager.Instance.PlaySE(SoundManager.SE_01);
			}
		}
		// カーソルで指定の地点にタッチ移動指示
		else if (2 == m_TutorialFlow) {
			// Once the cursor is touched, the touched world point becomes the run target and the
			// ground marker is shown there.
			if (m_BattleTutorial.GetTouchCursor()) {
				Vector3 pos = new Vector3();
				if (GameTouch.GetTouchworldPos(ref pos, COLLIDER_GROUP.ALL)) {
					m_LockOnUnitMain.PauseRelese();
					m_LockOnUnitMain.SetApointRun(pos);
					LockOnTargetStart(pos);
					m_BattleTutorial.DispOffCursor();
					m_BattleTutorial.DispOffHand();
					SoundManager.Instance.PlaySE(SoundManager.SE_01);
					m_TutorialFlow = 3;
				}
			}
		}
		// 到着したらゲーム起動
		else if (3 == m_TutorialFlow) {

			// The tutorial controller scrolls the camera after the moving unit until its
			// APOINT_RUN_WAIT action ends.
			m_BattleTutorial.CameraScroll(m_Stage.GetCameraPos());

			if ( m_LockOnUnitMain.GetActionEnd(UnitMain.ACTION_KIND.APOINT_RUN_WAIT) ) {
				m_BattleTutorial.ReturnData();
				Pause();

				m_LockOnTargetObj.SetActive(false);
				m_LockOnUnitMain.LockOnDetachObject();
				
				m_TutorialFlow = 0;
				return true;
			}		
		}
		return false;
	}

	// 03_03
	private bool Tutorial03_03_Battle() {
		// フリック移動
		if (0 == m_TutorialFlow) {
			// Same pattern for a flick: touch the unit, then flick. A plain hold that leaves flick
			// mode, or a unit-layer touch, drops back to waiting for the touch.
			m_TutorialFlow = -1;
			Pause();
			TutorialController.ShowTutorial("Tutorial03_03_Battle", ()=>{
				// チュートリアルの制御クラス スクロールの位置を取る場所がこっちにしかない。
				UnitMain[]	chararray = new UnitMain[1];
				chararray[0] = m_CharacterUnit[1];
				m_LockOnUnitMain = m_CharacterUnit[1];

				m_BattleTutorial.SetData(chararray, m_Stage);
				m_BattleTutorial.DispHand( new Vector3(m_LockOnUnitMain.GetPos().x, m_LockOnUnitMain.GetComponent<BoxCollider>().size.y, m_LockOnUnitMain.GetPos().z), 2 );
				m_TutorialFlow = 1;
			});
		}
		// タッチオン待ち
		else if (1 == m_TutorialFlow) {
			GameObject tmpobj = m_LockOnUnitMain.transform.FindChild("MainData/Touch").gameObject;
			if (GameTouch.ObjectTouch(tmpobj, COLLIDER_GROUP.UNIT)) {
				// コライダーチェック兼タグチェック
				GameTouch.TouchStart();
				m_TutorialFlow = 2;
			}
		}
		// リリース待ち
		else if (2 == m_TutorialFlow) {
			Vector3 pos = new Vector3();
			// Flick fills pos with the flick value, and the release point is converted into a
			// world position. SetRunWait receives both.
			if (GameTouch.Flick(ref pos)) {
				Vector3 movepos = GameTouch.InputPosition;
				GameTouch.ChangeTouchworldPos(ref movepos);

				m_LockOnUnitMain.PauseRelese();
				m_LockOnUnitMain.SetRunWait(pos, movepos);

				m_BattleTutorial.DispOffHand();

				m_TutorialFlow = 3;
				SoundManager.Instance.PlaySE(SoundManager.SE_01);
			} else if (!GameTouch.FlickMode) {
				// 押しっぱなしノーマル移動に切り替わる
				m_TutorialFlow = 1;
			} else if (GameTouch.GetTouch(COLLIDER_GROUP.UNIT)) {
				// ドラッグで離す
				m_TutorialFlow = 1;
			}
		}
		// 到着したら切り上げ
		else if (3 == m_TutorialFlow) {
			// On arrival, Pause toggles the global pause off again.
			if ( m_LockOnUnitMain.GetActionEnd(UnitMain.ACTION_KIND.RUN_WAIT) ) {
				Pause();
				m_BattleTutorial.ReturnData();
				
				m_TutorialFlow = 0;
				return true;
			}
		}

		return false;
	}
	// 03_04
	private bool Tutorial03_04_Battle() {
		// Text-only step: pause and show the window, then on the frame after it closes toggle the
		// pause off and finish. 03_05, 08_01 and 28 to 30 follow the same pattern.
		if (0 == m_TutorialFlow) {
			m_TutorialFlow = -1;
			Pause();
			TutorialController.ShowTutorial("Tutorial03_04_Battle", ()=>{
				m_TutorialFlow = 1;
			});
		}
		else if (1 == m_TutorialFlow) {
			Pause();
			m_TutorialFlow = 0;
			return true;
		}
		return false;
	}
	// 03_05
	private bool Tutorial03_05_Battle() {
		if (0 == m_TutorialFlow) {
			m_TutorialFlow = -1;
			Pause();
			TutorialController.ShowTutorial("Tutorial03_05_Battle", ()=>{
				m_TutorialFlow = 1;
			});
		}
		else if (1 == m_TutorialFlow) {
			Pause();
			m_TutorialFlow = 0;
			return true;
		}
		return false;
	}
	// 03_06
	private bool Tutorial03_06_Battle() {
		// Like the text-only steps, but the callback prepares the SP demonstration. Slot 0's gauge
		// and stock go to 0, slot 1's gauge goes to 80, and PanelUpdate is re-enabled so slot 1's
		// panel can fill during play.
		if (0 == m_TutorialFlow) {
			m_TutorialFlow = -1;
			Pause();
			TutorialController.ShowTutorial("Tutorial03_06_Battle", ()=>{
				m_CharacterUnit[0].Unit.NowStatus.SpGauge = 0;
				m_CharacterUnit[0].Unit.NowStatus.SpStock = 0;

				m_CharacterUnit[1].Unit.NowStatus.SpGauge = 80;
				m_CharacterUnit[1].Unit.NowStatus.SpStock = 0;

				m_BattleUI.DispTutorial03();
				m_TutorialTrigger = 0;
				m_TutorialSpGaugeOFF = false;

				m_TutorialFlow = 1;
			});
		}
		else if (1 == m_TutorialFlow) {
			Pause();
			m_TutorialFlow = 0;
			return true;
		}
		return false;
	}
	// 03_07
	private bool Tutorial03_07_Battle() {

		// チュートリアルウインドゥ後
		if (0 == m_TutorialFlow) {
			// No window here: the routine pauses, points the hand at the skill panel and clears
			// the trigger. When the trigger turns positive, slot 1 fires its special skill.
			// Completion waits on ConcentrateUpdate, which only counts once m_ConcentrateTime has
			// been armed (TutorialConcentrateStart arms it) and unpauses when it runs out.
			m_TutorialFlow = 1;
			
			// チュートリアルウインドゥ後
			Pause();
			
			m_BattleUI.DispTutorialHand(new Vector3(-250, -58, 0), 180.0f);
			m_TutorialTrigger = 0;
		}
		// SP押しゲージが満タンになったとき起動
		else if (1 == m_TutorialFlow) {
			
			if (0 < m_TutorialTrigger) {
				// 攻撃処理
				m_CharacterUnit[1].TutorialSpecialSkill();
				m_BattleUI.DispTutorialOffHand();
				m_TutorialFlow = 2;
			}
		}
		// UI出現演出中シーケンス移動
		else if (2 == m_TutorialFlow) {
			if (ConcentrateUpdate()) {
				m_BattleUI.gameObject.SetActive(true);
				m_BattleUI.DispTutorial03();
				m_TutorialFlow = 0;
				return true;
			}
		}
		return false;
	}
	// 03_08
	private bool Tutorial03_08_Battle() {
		
		if (0 == m_TutorialFlow) {
			// Waits for ClearWait to finish first, because TutorialCheck step 7 already ran Clear
			// and armed the wait. Only then does the final window show.
			if (ClearWait()) {
				m_TutorialFlow = 1;
			}
		}
		else if (1 == m_TutorialFlow) {
			m_TutorialFlow = -1;
			Pause();
			TutorialController.ShowTutorial("Tutorial03_08_Battle", ()=>{
				m_TutorialFlow = 2;
			});
		}
		// 終わり
		else if (2 == m_TutorialFlow) {
			Pause();
			m_TutorialFlow = 0;
			return true;
		}
		return false;
	}

	// 08_01
	private bool Tutorial08_01_Battle() {
		if (0 == m_TutorialFlow) {
			m_TutorialFlow = -1;
			Pause();
			TutorialController.ShowTutorial("Tutorial08_01_Battle", ()=>{
				m_TutorialFlow = 1;
			});
		}
		else if (1 == m_TutorialFlow) {
			Pause();
			m_TutorialFlow = 0;
			return true;
		}
		return false;
	}

	// 17_01
	private bool Tutorial17_01_Battle() {
		// Bless tutorial: pause, cover the UI and point at the bless control. When the trigger
		// turns positive, the pause is lifted and BlessStart runs, which pauses again for the
		// bless motion.
		if (0 == m_TutorialFlow) {
			m_TutorialFlow = 1;
			
			// チュートリアルウインドゥ後
			Pause();
			
			m_BattleUI.DispTutorialHand(new Vector3(-484, 100, 0), 0.0f);
			m_BattleUI.DispTutorialCover(true);
			m_TutorialTrigger = 0;
		}
		else if (1 == m_TutorialFlow) {
			
			if (0 < m_TutorialTrigger) {
				Pause();
				m_TutorialFlow = 0;
				
				m_BattleUI.DispTutorialOffHand();
				m_BattleUI.DispTutorialCover(false);
				BlessStart();
				SoundManager.Instance.PlaySE(SoundManager.SE_01);
				SoundManager.Instance.StopSE(SoundManager.SE_26);
				return true;
			}
		}
		return false;
	}

	#region scene_chapter1

	// 27_01
	private bool Tutorial27_01_Battle() {
		// The callback shows the chapter 27 choice UI. Trigger 1 calls SetRun(false) and trigger 2
		// calls SetRun(true) on every loaded ally before the battle resumes in PLAY.
		if (0 == m_TutorialFlow) {
			m_TutorialFlow = -1;
			Pause();
			TutorialController.ShowTutorial("Tutorial27_01_Battle", ()=>{
				m_BattleUI.DispTutorial27(true);
				m_TutorialTrigger = 0;
				m_TutorialFlow = 1;
			}, true);
		}
		else if (1 == m_TutorialFlow && 0 < m_TutorialTrigger) {
			foreach (var item in m_CharacterUnit) {
				if (null == item) { continue; }
				if (1 == m_TutorialTrigger) {
					item.SetRun(false);
				}
				else if (2 == m_TutorialTrigger) {
					item.SetRun(true);
				}
			}
			m_BattleUI.DispTutorial27(false);
			Pause();
			m_TutorialFlow = 0;
			return true;
		}
		return false;
	}

	// 28_01
	private bool Tutorial28_01_Battle() {
		if (0 == m_TutorialFlow) {
			m_TutorialFlow = -1;
			Pause();
			TutorialController.ShowTutorial("Tutorial28_01_Battle", ()=>{
				m_TutorialFlow = 1;
			}, true);
		}
		else if (1 == m_TutorialFlow) {
			Pause();
			m_TutorialFlow = 0;
			return true;
		}
		return false;
	}

	// 29_01
	private bool Tutorial29_01_Battle() {
		if (0 == m_TutorialFlow) {
			m_TutorialFlow = -1;
			Pause();
			TutorialController.ShowTutorial("Tutorial29_01_Battle", ()=>{
				m_TutorialFlow = 1;
			}, true);
		}
		else if (1 == m_TutorialFlow) {
			Pause();
			m_TutorialFlow = 0;
			return true;
		}
		return false;
	}

	// 30_01
	private bool Tutorial30_01_Battle() {
		if (0 == m_TutorialFlow) {
			m_TutorialFlow = -1;
			Pause();
			TutorialController.ShowTutorial("Tutorial30_01_Battle", ()=>{
				m_TutorialFlow = 1;
			}, true);
		}
		else if (1 == m_TutorialFlow) {
			Pause();
			m_TutorialFlow = 0;
			return true;
		}
		return false;
	}

	#endregion

	// 連鎖起動
	// 実際のチュートリアルが発動するクエストを二つから分ける場合ここで
	private SEQUENCE TutorialSequence() {
		// Each phase is a list of routines indexed by m_TutoSeq, and the current routine is called
		// every frame in TUTORIAL. When it finishes, the index moves on and its play state resumes
		// until TutorialCheck sends control back. Phase 3 ends in CLEAR_WAIT after step 7, and the
		// other phases end in their play state or in PLAY.
		if (3 == TutorialProgress.CurrentPhaseNo.Value) {
			switch (m_TutoSeq) {
			case 0:
				// ゲージタッチ演出
				if (Tutorial03_01_Battle()) {
					m_TutoSeq ++;
					return SEQUENCE.TUTORIAL_PLAY1;
				}
				break;
			case 1:
				// ユニットタップ + 味方に移動指示
				if (Tutorial03_02_Battle()) {
					m_TutoSeq ++;
					return SEQUENCE.TUTORIAL_PLAY1;
				}
				break;
			case 2:
				// 味方にフリック移動
				if (Tutorial03_03_Battle()) {
					m_TutoSeq ++;
					return SEQUENCE.TUTORIAL_PLAY1;
				}
				break;
			case 3:
				// ユニット画面のゲージ説明
				if (Tutorial03_04_Battle()) {
					m_TutoSeq ++;
					return SEQUENCE.TUTORIAL_PLAY1;
				}
				break;
			case 4:
				// 攻撃タイミングゲージと手数かかることの説明
				if (Tutorial03_05_Battle()) {
					m_TutoSeq ++;
					return SEQUENCE.TUTORIAL_PLAY1;
				}
				break;
			case 5:
				// 三国とのUIの説明
				if (Tutorial03_06_Battle()) {
					m_TutoSeq ++;
					return SEQUENCE.TUTORIAL_PLAY1;
				}
				break;
			case 6:
				// SP押しゲージ発射
				if (Tutorial03_07_Battle()) {
					m_TutoSeq ++;
					return SEQUENCE.TUTORIAL_PLAY1;
				}
				break;
			case 7:
				// 残り条件説明クリア
				if (Tutorial03_08_Battle()) {
					return SEQUENCE.CLEAR_WAIT;
				}
				break;
			}
		}
		else if (8 == TutorialProgress.CurrentPhaseNo.Value) {
			switch (m_TutoSeq) {
			case 0:
				if (Tutorial08_01_Battle()) {
					m_TutoSeq ++;
					return SEQUENCE.TUTORIAL_PLAY2;
				}
				break;

			}
		}
		else if (17 == TutorialProgress.CurrentPhaseNo.Value) {
			switch (m_TutoSeq) {
			case 0:
				// Phase 17 step 0 passes straight to TUTORIAL_PLAY3 so the gauge can fill. Step 1
				// is the bless tutorial, and after it TutorialCheck no longer interrupts this
				// phase.
				m_TutoSeq ++;
				return SEQUENCE.TUTORIAL_PLAY3;
			case 1:
				if (Tutorial17_01_Battle()) {
					m_TutoSeq ++;
					return SEQUENCE.TUTORIAL_PLAY3;
				}
				break;
			}
		}

		// 各チャプターの初めのクエストのチュートリアル制御はここで
		else if (27 == m_TutorialFlag) {
			// Chapter tutorials have one routine each and end in PLAY.
			switch (m_TutoSeq) {
			case 0:
				if (Tutorial27_01_Battle()) {
					m_TutoSeq ++;
					return SEQUENCE.PLAY;
				}
				break;
			}
		}
		else if (28 == m_TutorialFlag) {
			switch (m_TutoSeq) {
			case 0:
				if (Tutorial28_01_Battle()) {
					m_TutoSeq ++;
					return SEQUENCE.PLAY;
				}
				break;
			}
		}
		else if (29 == m_TutorialFlag) {
			switch (m_TutoSeq) {
			case 0:
				if (Tutorial29_01_Battle()) {
					m_TutoSeq ++;
					return SEQUENCE.PLAY;
				}
				break;
			}
		}
		else if (30 == m_TutorialFlag) {
			switch (m_TutoSeq) {
			case 0:
				if (Tutorial30_01_Battle()) {
					m_TutoSeq ++;
					return SEQUENCE.PLAY;
				}
				break;
			}
		}

		// Stays in TUTORIAL while the routine is still running, or when no branch matches.
		return SEQUENCE.TUTORIAL;
	}

	// 発動条件のチェックを兼ねたチュートリアル進行
	private bool TutorialCheck() {
		// 体験バトル用
		if (3 == TutorialProgress.CurrentPhaseNo.Value) {
			// Phase 3 has one condition per m_TutoSeq. Steps 0 and 1 interrupt at once, step 2
			// waits for any enemy within the view's X range, and step 3 waits for slot 1 to
			// attack. Step 4 waits for the first counted kill, step 5 for an active mid boss in
			// view, step 6 for a positive trigger, and step 7 for Clear.
			switch (m_TutoSeq) {
			case 0:
				return true;

			case 1:
				return true;

			case 2:
				// 画面内に敵が入ったら先に進める
				if (!EnemyViewOutside()) {
					return true;
				}
				break;

			case 3:
				// いったん動かす
				if (m_CharacterUnit[1].GetAttack()) {
					return true;
				}
				break;

			case 4:
				// 敵の数が減っていたら先に
				if (0 < BattleData.GetBattleInfo().ClearEnemyCount) {
					return true;
				}
				break;

			case 5:
				// 画面内にミッドボスが入ったら先に進める
				if (!EnemyMidBossViewOutside()) {
					return true;
				}
				break;

			case 6:
				// SP押しゲージが満タンになったとき起動
				if (0 < m_TutorialTrigger) {
					return true;
				}
				break; 

			case 7:
				// クリア
				if (Clear()) {
					// Clear has side effects (slow-down, bonuses and the clear wait) and runs from
					// here, which is why Tutorial03_08 starts by waiting on ClearWait.
					return true;
					
				}
				break;
			}
		}
		// 祝福起動
		else if (17 == TutorialProgress.CurrentPhaseNo.Value) {
			// 祝福の説明は一度だけ（説明のあとはゲージが満タンになっても普通に祝福する）
			if (1 == m_TutoSeq && m_BlessOK) {
				// Only step 1 of phase 17 reacts to a full gauge, so the explanation interrupts
				// once and later full gauges wait for the player.
				return true;
			}
		}
		return false;
	}


	// 非同期ロード
	private IEnumerator LoadData() {

		// Loads in strict order: sound ready, then the UI, common and optional tutorial scenes,
		// stage, party or assist units, helper, weapons, enemies and their weapons, bless, story
		// and text. Each asset request is followed by a wait on the field that its Set method
		// fills, so no two requests overlap.
		m_LoadEnd = false;

		var sm = SoundManager.Instance;
		while (!sm.IsInitialized) { yield return null; }

		var l_async = SysLoad.SceneLoadAdditiveAsync("BattleUI");
		while (!l_async.isDone) { yield return null; }

		// BattleCommon
		l_async = SysLoad.SceneLoadAdditiveAsync("BattleCommon");
		while (!l_async.isDone) { yield return null; }

		// チュートリアル初回の時
		if (!TutorialProgress.IsFinished) {
			l_async = SysLoad.SceneLoadAdditiveAsync("BattleTutorial");
			while (!l_async.isDone) { yield return null; }
		}

		// ステージ
		PersistentAssetLoader.GetStage(BattleData.GetStageData().LoadName);
		// Waits until SetStage stores the stage. SetStage also sets the stage camera to the stage
		// data's X.
		while (null == m_Stage) { yield return null; }

		// ユニットデータを取る
		Unit[] unitdata;
		// A restored battle that had already switched to the assist party loads the assist data
		// into slots 0 to 2.
		if (!BattleData.GetBattleInfo().IsAssistChange) {
			unitdata = BattleData.GetCharacterUnitData();
		}
		else {
			unitdata = BattleData.GetAssistCharacterUnitData();
		}

		// キャラ
		for (int i=0; i<3; i++) {
			if (null == unitdata[i]) { continue; }

			PersistentAssetLoader.GetCharacterUnit(unitdata[i].LoadName);
			while (null == m_Unit) { yield return null; }


			m_CharacterUnit[i] = m_Unit;
			m_CharacterUnit[i].Unit = unitdata[i];
			m_CharacterUnit[i].SetPos(BattleData.GetStageData().GetPartyPostion(i));
			m_CharacterUnit[i].AIPatten = BattleData.GetAIPattenData(m_Unit.Unit.AICode);
			// Cleared after each copy so the next wait does not see the previous unit.
			m_Unit = null;
		}
		// フレンドキャラ
		if(null != BattleData.GetHelperUnitData()) {

			// When helper data exists, the helper goes to slot 3 at the stage's helper position.
			PersistentAssetLoader.GetCharacterUnit(BattleData.GetHelperUnitData().LoadName);
			while (null == m_Unit) { yield return null; }

			m_CharacterUnit[3] = m_Unit;
			m_CharacterUnit[3].Unit = BattleData.GetHelperUnitData();
			m_CharacterUnit[3].SetPos(BattleData.GetStageData().GetHelperPostion());
			m_CharacterUnit[3].AIPatten = BattleData.GetAIPattenData(m_Unit.Unit.AICode);
			m_Unit = null;
		}

		// 武器
		string tmpstring;
		for (int i=0; i<3; i++) {
			if (null == unitdata[i]) { continue; }
			tmpstring = unitdata[i].WeaponCode;
			// Units with a null or empty WeaponCode keep their default weapon. Party weapons load
			// by the item bundle name and enemy weapons by Weapon.LoadName.
			if (null == tmpstring || string.Empty == tmpstring) { continue; }

			PersistentAssetLoader.GetWeapon(unitdata[i].Weapon.MstItem.BundleName);
			while (null == m_Weapon) { yield return null; }

			m_CharacterUnit[i].ChangeWeapon(m_Weapon.gameObject);
			m_Weapon = null;
		}
		if(null != BattleData.GetHelperUnitData()) {
			tmpstring = BattleData.GetHelperUnitData().WeaponCode;
			if (null != tmpstring && string.Empty != tmpstring) {

				PersistentAssetLoader.GetWeapon(BattleData.GetHelperUnitData().Weapon.MstItem.BundleName);
				while (null == m_Weapon) { yield return null; }

				m_CharacterUnit[3].ChangeWeapon(m_Weapon.gameObject);
				m_Weapon = null;
			}
		}

		// 敵
		for (int i=0; i<BattleData.GetEnemyData().Length; i++) {
			// Enemy data entry i goes to m_Enemy[i], so gaps in the data leave null slots. The
			// enemy data length has to stay within the 30 slots.
			if (null == BattleData.GetEnemyDataUnit(i)) { continue; }

			PersistentAssetLoader.GetEnemy( BattleData.GetEnemyDataUnit(i).Code);
			while (null == m_Unit) { yield return null; }

			m_Enemy[i] = m_Unit;
			m_Enemy[i].Unit = BattleData.GetEnemyDataUnit(i);
			// Stage enemy positions pack a rotation into Y. X and Z place the enemy on the ground
			// plane, and Y becomes its Y rotation.
			m_Enemy[i].SetPos( new Vector3( BattleData.GetStageData().GetEnemyPostion(i).x, 0, BattleData.GetStageData().GetEnemyPostion(i).z));
			m_Enemy[i].SetRotateY(BattleData.GetStageData().GetEnemyPostion(i).y);
			m_Enemy[i].AIPatten = BattleData.GetAIPattenData(m_Unit.Unit.AICode);
			// Enemies start inactive. EnemyActiveUpdate shows each one when its appearance rule is
			// met.
			m_Enemy[i].gameObject.SetActive(false);
			m_Unit = null;
		}

		// 武器 敵
		for (int i=0; i<BattleData.GetEnemyData().Length; i++) {
			if (null == m_Enemy[i]) { continue; }
			tmpstring = m_Enemy[i].Unit.WeaponCode;
			if (null == tmpstring || string.Empty == tmpstring) { continue; }

			PersistentAssetLoader.GetWeapon( m_Enemy[i].Unit.Weapon.LoadName);
			while (null == m_Weapon) { yield return null; }

			m_Enemy[i].ChangeWeapon(m_Weapon.gameObject);
			m_Weapon = null;
		}

		// 祝福
		MstSkill bless = BattleData.GetPrincess().Bless;
		// ロード中
		GameObject tmpobj = PersistentAssetLoader.GetBless(bless.BundleName);

		// ショートストーリー読み込み
		if (null != BattleData.GetBattleInfo().BattleShortStoryCode) {
			// The pre-battle story object is created only when a code is set. A null
			// m_BattleShortStory later makes SET skip the story.
			MstShortStory shortStory = MstShortStory.FindByCode(BattleData.GetBattleInfo().BattleShortStoryCode);
			m_BattleShortStory = PersistentAssetLoader.GetShortStory<BattleShortStory>(shortStory.BundleName);
		}

		TextLoad();
		// Text is loaded before m_LoadEnd is raised, because the states after loading read the
		// speech objects.
		m_LoadEnd = true;

	}
	
	// 非同期ロード
	private IEnumerator ChangeUnitLoad() {
		// Swaps the three party slots for the other group. Non-helper units are destroyed,
		// IsAssistChange flips, and the new units load one by one into slots 0 to 2, off-screen
		// left at ChangePartyUnitPostion. The helper in slot 3 stays and is revived.
		m_LoadEnd = false;

		// いったん消す
		for (int i=0; i<m_CharacterUnit.Length; i++) {
			if (null == m_CharacterUnit[i]) { continue; }
			if (!m_CharacterUnit[i].Unit.Helper) {
				Destroy(m_CharacterUnit[i].gameObject);
			}
		}

		// 左によるための値、一つ目が右から出てくれないことがあったから
		Vector3 moveScreenPostion = Camera.main.ViewportToWorldPoint(new Vector3(-0.3f, 0.0f, Camera.main.nearClipPlane));

		// Cleared first so a stale value cannot satisfy the first wait below.
		m_Unit = null;

		// ユニットデータを取る
		Unit[] unitdata;
		// Toggling here lets the same coroutine run both ways. The first call brings in the assist
		// party, and a second call (on continue after a change) brings the original party back.
		if (BattleData.GetBattleInfo().IsAssistChange) {
			unitdata = BattleData.GetCharacterUnitData();
			BattleData.GetBattleInfo().IsAssistChange = false;
		}
		else {
			unitdata = BattleData.GetAssistCharacterUnitData();
			BattleData.GetBattleInfo().IsAssistChange = true;
		}
		// キャラ
		for (int i=0; i<3; i++) {
			if (null == unitdata[i]) { continue; }

			GameObject obj = PersistentAssetLoader.GetCharacterUnit(unitdata[i].LoadName);

			// Sprites of the requested object stay hidden until it is positioned, so it does not
			// appear at its default position.
			SpriteRenderer[] ss = obj.GetComponentsInChildren<SpriteRenderer>();
			foreach (var s in ss) {
				s.enabled = false;
			}


			while (null == m_Unit) { yield return null; }

			m_CharacterUnit[i] = m_Unit;
			m_CharacterUnit[i].Unit = unitdata[i];
			// Example: slot 0 gets X -9.7 plus the world X of the off-screen-left point, with Y
			// and Z as listed.
			Vector3 pos = ChangePartyUnitPostion[i];
			pos.x += moveScreenPostion.x;
			m_CharacterUnit[i].SetPos(pos);
			m_CharacterUnit[i].AIPatten = BattleData.GetAIPattenData(m_Unit.Unit.AICode);
			foreach (var s in ss) {
				s.enabled = true;
			}

			m_Unit = null;
		}

		// 武器
		for (int i=0; i<3; i++) {
			if (null == unitdata[i]) { continue; }
			string tmpstring = unitdata[i].WeaponCode;
			if (null == tmpstring || string.Empty == tmpstring) { continue; }

			PersistentAssetLoader.GetWeapon(unitdata[i].Weapon.MstItem.BundleName);
			while (null == m_Weapon) { yield return null; }

			m_CharacterUnit[i].ChangeWeapon(m_Weapon.gameObject);
			m_Weapon = null;
		}

		// ロード付きなので
		m_BattleUI.ChangeSetData(m_CharacterUnit);

		// アシスタントキャラが出現する場合ドローフラグを切り替えてるので
		for (int i=0; i<m_CharacterUnit.Length; i++) {
			if (null == m_CharacterUnit[i]) { continue; }
			// The helper stays on the field through the change, so it is revived here. The waiting
			// states call ReStartBattle later.
			if (m_CharacterUnit[i].Unit.Helper) {
				m_CharacterUnit[i].SetRevial(true);
			}
		}

		TextLoad();
		m_LoadEnd = true;
	}

	private void TextLoad() {

		// Rebuilt on each call, so the speech array matches the current slots, and empty slots
		// stay null.
		m_CharcterUnitSpeech = new BattleSpeech[4];

		for (int i=0; i<4; i++) {
			if (null == m_CharacterUnit[i]) { continue; }
			m_CharcterUnitSpeech[i] = new BattleSpeech();
			// ロード
			m_CharcterUnitSpeech[i].UnitTextLoad(m_CharacterUnit[i].Unit);
		}

		m_PrincessSpeech = new BattleSpeech();
		// ロード
		m_PrincessSpeech.PrincessTextLoad();
	}

	// ユニット指定でセリフ表示
	public void SetWindowData(Unit unit, BattleSpeech.TYPE word) {

		// キャラ以外は戻る
		if (Status.TYPE.CHARACTER != unit.NowStatus.Type) { return; }

		// 死んでていいわ ヒールの兼ね合いで戻しちゃいかんだったわ
		if (unit.NowStatus.GetBadState(Status.BadStatus.DEAD)) {
			// Dead units get no line, and non-character units were already filtered out above.
			return;
		}

		// Finds the slot by reference equality on the Unit object and shows that slot's speech.
		for (int i=0; i<4; i++) {
			if (null == m_CharacterUnit[i]) { continue; }
			if (m_CharacterUnit[i].Unit == unit) {
				m_BattleUI.BattleWindow.SetWindowData(i, m_CharcterUnitSpeech[i].GetWord(word));

				break;
			}
		}
	}

	// 番号指定でセリフ表示
	public void SetWindowData(int no, BattleSpeech.TYPE word) {

		// The same checks by slot number, which must be 0 to 3.
		if (null == m_CharacterUnit[no]) { return; }

		// 死んでいる、キャラでない場合のリターン
		if (Status.TYPE.CHARACTER != m_CharacterUnit[no].Unit.NowStatus.Type) { return; }
		
		// 死んでていいわ ヒールの兼ね合いで戻しちゃいかんだったわ
		if (m_CharacterUnit[no].Unit.NowStatus.GetBadState(Status.BadStatus.DEAD)) {
			return;
		}

		m_BattleUI.BattleWindow.SetWindowData(no, m_CharcterUnitSpeech[no].GetWord(word));
	}

	/// <summary>
	/// Filled during LoadData. Besides storing the stage, it puts the stage camera at the stage
	/// data's starting X.
	/// </summary>
	private void SetStage(StageMain stage) {
		m_Stage = stage;
		m_Stage.SetCameraPos(BattleData.GetStageData().GetCameraPosX());	// カメラセット
	}

	/// <summary>
	/// This and the two lines below only store their argument. LoadData and ChangeUnitLoad poll
	/// m_Unit and m_Weapon for it.
	/// </summary>
	private void SetUnit(UnitMain unit) { m_Unit = unit; }
	private void SetWeapon(WeaponMain weapon) { m_Weapon = weapon; }
	private void SetBless(Bless bless) { m_Bless = bless; }

	/// <summary>
	/// Two modes. While a bless runs, it waits for the bless object's IsMotion, then restores the
	/// camera, UI and lock-on marker and lifts the pause. Otherwise it fills the gauge unless
	/// paused, in IsSandTime, or already full.
	/// </summary>
	private void BlessGaugeUpdate() {
		// 演出中
		if (m_BlessOn) {
			if (m_Bless.IsMotion()) {
				// カメラオン
				m_Stage.GetComponentInChildren<Camera>().enabled = true;
				// UIオン
				m_BattleUI.gameObject.SetActive(true);
				// 祝福ロックオン
				m_Stage.transform.FindChild("CameraPos/animation").gameObject.SetActive(true);
				// モーション終了
				m_Bless.EndMotion();

				// OFF
				m_BlessOn = false;
				// ポーズ解除
				PauseOff();

			}
		}
		else {
			if (m_Pause) { return; }	// ポーズ中はメーター動かない
			if (BattleData.GetBattleInfo().IsSandTime) { return; } // ショートストーリー中はたまらない
			if (!m_BlessOK) {
				// 攻撃ヒット演出
				for (int i = 0; i < 4; i++) {
					// Every loaded ally whose attack hit flag is set adds BlessGaugeCharge this
					// frame.
					if (null == m_CharacterUnit[i]) { continue; }
					if (m_CharacterUnit[i].GetAttackHitFlag()) {
						BattleData.GetBattleInfo().BlessGauge += BattleData.GetBattleInfo().BattleSkill.BlessGaugeCharge;
					}
				}
				// 自動加算
				BattleData.GetBattleInfo().BlessGauge += BattleData.GetBattleInfo().BattleSkill.BlessGaugeAutoCharge * m_BattleFrameRate;
				// バーセット
				if (100 < BattleData.GetBattleInfo().BlessGauge) {
					// The gauge has to pass 100 before it is capped and marked full; exactly 100
					// stays below the mark, while BlessStart already accepts 100. Once full,
					// filling stops and the effect, princess line and sound are triggered.
					BattleData.GetBattleInfo().BlessGauge = 100;
					m_BlessOK = true;
					m_BattleUI.GetComponent<BattleUI>().OpartsEffect.SetActive(true);
					m_BattleUI.BattleWindow.SetPrincessWindowData(m_PrincessSpeech.GetWord(BattleSpeech.TYPE.BLESS_GAUGE_MAX));
					SoundManager.Instance.PlaySE (SoundManager.SE_26);
				}
				// Maps 0 to 100 onto a fill of 0.35 to 1.0: a gauge of 0 gives 0.35, 50 gives
				// 0.675 and 100 gives 1.0.
				m_BattleUI.BlessGaugeSprite.fillAmount = BattleData.GetBattleInfo().BlessGauge * 0.0065f + 0.35f;
			}
		}
	}
	/// <summary>
	/// Needs a gauge of at least 100 and no clear yet. It pauses everything, moves the bless object
	/// to the camera X, hides the stage camera, UI and marker, and empties the gauge. m_BlessOn
	/// then makes BlessGaugeUpdate wait for the motion to end.
	/// </summary>
	public void BlessStart() {
		// 100未満ならスタートできない
		if (100 > BattleData.GetBattleInfo().BlessGauge) {
			return;
		}
		if (m_Clear) { return; }
		
		PauseOn();
		m_Bless.StartMotion();
		m_Bless.transform.position = new Vector3( m_Stage.transform.FindChild("CameraPos").position.x
		                                         ,m_Bless.transform.position.y
		                                         ,m_Bless.transform.position.z );
		// カメラオフ
		m_Stage.GetComponentInChildren<Camera>().enabled = false;
		// UIオフ
		m_BattleUI.ActiveOff();
		// ロックオン
		m_Stage.transform.FindChild("CameraPos/animation").gameObject.SetActive(false);
		// メーター
		BattleData.GetBattleInfo().BlessGauge = 0;
		// ON
		m_BlessOn = true;
		m_BlessOK = false;
		m_BattleUI.GetComponent<BattleUI>().OpartsEffect.SetActive(false);
	}
	/// <summary>
	/// The auto charge scales with the frame rate, and each ally with GardFlag set adds a flat
	/// charge this frame. The total is capped at 300.
	/// </summary>
	private void GardSkillUpdate() {
		// 自動加算
		BattleData.GetBattleInfo().GardSkillGauge += BattleData.GetBattleInfo().BattleSkill.GardSkillGaugeAutoCharge * m_BattleFrameRate;
		// ヒットダメージの加算
		for (int i=0; i<4; i++) {
			if (null == m_CharacterUnit[i]) { continue; }
			if (m_CharacterUnit[i].GardFlag) {
				BattleData.GetBattleInfo().GardSkillGauge += BattleData.GetBattleInfo().BattleSkill.GardSkillGaugeCharge;
			}
		}
		// 最大値管理
		if (300 < BattleData.GetBattleInfo().GardSkillGauge) {
			BattleData.GetBattleInfo().GardSkillGauge = 300;
		}

		m_BattleUI.GardSkillUpdate(BattleData.GetBattleInfo().GardSkillGauge);
	}

	/// <summary>
	/// Spends the whole gauge. 300 or more gives every loaded ally level 3, 200 to 299 gives level
	/// 2, and 100 to 199 gives level 1. Below 100 no level is applied, but the gauge still resets
	/// to 0.
	/// </summary>
	public void GardSkillStart() {
		// 発動
		if (300 <= BattleData.GetBattleInfo().GardSkillGauge) {
			for (int i=0; i<4; i++) {
				if (null == m_CharacterUnit[i]) { continue; }
				m_CharacterUnit[i].GardSkill(3);
			}
		}

		else if (200 <= BattleData.GetBattleInfo().GardSkillGauge) {
			for (int i=0; i<4; i++) {
				if (null == m_CharacterUnit[i]) { continue; }
				m_CharacterUnit[i].GardSkill(2);
			}
		}

		else if (100 <= BattleData.GetBattleInfo().GardSkillGauge) {
			for (int i=0; i<4; i++) {
				if (null == m_CharacterUnit[i]) { continue; }
				m_CharacterUnit[i].GardSkill(1);
			}
		}
		
		BattleData.GetBattleInfo().GardSkillGauge = 0;
		
	}

	/// <summary>
	/// Both cut-in starters switch to CUTIN, pause and hide the UI. CutInUpdate reverses this when
	/// either cut-in motion reports its end.
	/// </summary>
	private void CutInStart(Texture tex, string name) {
		m_BattleCommon.CutInStart(tex, name);
		m_Sequence = SEQUENCE.CUTIN;
		PauseOn();
		m_BattleUI.ActiveOff();
	}
	private void CutInHelperStart(Texture tex, string name) {
		m_BattleCommon.CutInHelperStart(tex, name);
		m_Sequence = SEQUENCE.CUTIN;
		PauseOn();
		m_BattleUI.ActiveOff();
	}
	private bool CutInUpdate() {
		if (m_BattleCommon.GetCutInMotionEnd() || m_BattleCommon.GetCutInHelperMotionEnd()) {
			m_BattleUI.gameObject.SetActive(true);
			PauseOff();
			// カットイン中に出来ればここで
			m_DoubleLeaderSkillWaitTime = 1.0f;
			return true;
		}
		return false;
	}

	// 出現演出
	public void ConcentrateStart() {
		// Switches to CONCENTRATE for 0.75 battle seconds, dims every stage light by 0.4, covers
		// the UI and pauses. ConcentrateUpdate adds the 0.4 back, so dimming and restoring must
		// stay paired.
		m_Sequence = SEQUENCE.CONCENTRATE;
		m_ConcentrateTime = 0.75f;

		// カメラ前のライトを減らす
		Light[] lights = m_Stage.GetComponentsInChildren<Light>();
		foreach(Light l in lights) {
			l.intensity -= 0.4f;
		}

		m_BattleUI.DispCover(true);
		PauseOn(); 
	}
	/// <summary>
	/// Tutorial variant: arms the same timer and dimming but keeps the current sequence and pause
	/// state and hides the UI. Tutorial03_07 drives ConcentrateUpdate itself.
	/// </summary>
	public void TutorialConcentrateStart() {
		m_ConcentrateTime = 0.75f;
		
		// カメラ前のライトを減らす
		Light[] lights = m_Stage.GetComponentsInChildren<Light>();
		foreach(Light l in lights) {
			l.intensity -= 0.4f;
		}

		m_BattleUI.ActiveOff();
	}
	/// <summary>
	/// Returns true once, on the frame the timer drops below zero, and then restores the lights,
	/// removes the cover and unpauses.
	/// </summary>
	private bool ConcentrateUpdate() {
		if (0 < m_ConcentrateTime) {
			m_ConcentrateTime -= DeltaTime();
			if (0 > m_ConcentrateTime) {
				// カメラ前のライトを戻す
				Light[] lights = m_Stage.GetComponentsInChildren<Light>();
				foreach(Light l in lights) {
					l.intensity += 0.4f;
				}
				m_BattleUI.DispCover(false);
				PauseOff();

				return true;
			}
		}
		return false;
	}
	// とりあえずカメラはX軸だけで動かす
	// 一番画面端のキャラのXの値を取る
	private float GetTopCharacterUnitPosX() {
		// Finds the X of the rightmost living ally, or -1 when no ally is alive. The first loop
		// picks a starting living ally, and the second moves the pick to any living ally further
		// right.
		UnitMain charUnit, maxCharUnit;
		int topindex = -1;

		for (int i=0; i<4; i++) {
			if (null == m_CharacterUnit[i]) { continue; }
			if (null == m_CharacterUnit[i].Unit) { continue; }
			if (m_CharacterUnit[i].Unit.NowStatus.GetBadState(Status.BadStatus.DEAD)) { continue; }

			topindex = i;
			break;
		}
		if (-1 == topindex) {
			return -1;
		}

		for (int i=0; i<4; i++) {
			if (topindex == i) { continue; }
			if (null == m_CharacterUnit[i]) { continue; }
			if (null == m_CharacterUnit[i].Unit) { continue; }
			if (m_CharacterUnit[i].Unit.NowStatus.GetBadState(Status.BadStatus.DEAD)) { continue; }

			charUnit = m_CharacterUnit[topindex];
			maxCharUnit = m_CharacterUnit[i];

			if (null == charUnit && null == maxCharUnit) { continue; }
			if (null == charUnit) {
				topindex = i;
				continue;
			}
			if (null == maxCharUnit) {
				continue;
			}

			// 一番右のキャラを取る
			if (charUnit.GetPos().x < maxCharUnit.GetPos().x) {
				topindex = i;
			}
		}

		// 最大値を取って返す
		return m_CharacterUnit[topindex].GetPos().x;
	}

	/// <summary>
	/// An active BOSS_L within the view's X range overrides the allies. It switches the stage to
	/// SCROLL mode and returns the boss X.
	/// </summary>
	public float GetScroollUnitPosX() {
		Transform bossTrans = EnemyBossViewOutside ();
		if (null == bossTrans) {
			return GetTopCharacterUnitPosX ();
		}

		// ボスがいるとき
		m_Stage.ScrollMode = StageMain.SCROLL_MODE.SCROLL;
		return bossTrans.position.x;
	}
	
	// タイムのUI 停止とか滅亡の為にこっちに置いておく
	private void TimeUpdate(){
		// Counts the quest timer down by battle time without going below 0, and writes it back
		// after the UI update.
		float time = BattleData.GetBattleInfo().BattleTime;
		time -= DeltaTime();
		if (0 > time) {
			time = 0;
		}

		// Autosaves every 3 battle seconds, which is one real second at triple speed.
		m_BattleTimeFixed -= DeltaTime();
		m_TimeFixed = false;
		if (0 > m_BattleTimeFixed) {
			m_BattleTimeFixed = 3.0f;
			m_TimeFixed = true;
			DataSave();
		}
		m_BattleUI.TimeUpdate(time);
		BattleData.GetBattleInfo().BattleTime = time;
		// CourseTime accumulates elapsed battle time and drives the time-based enemy appearances.
		BattleData.GetBattleInfo().CourseTime += DeltaTime();

		if(BattleData.GetBattleInfo().ClearType == 1 ||
		   BattleData.GetBattleInfo().ClearType == 2 ||
		   BattleData.GetBattleInfo().ClearType == 10) {
			m_BattleUI.DispCountEenemy(m_EnemyCount);
		}
	}

	// タイムのUI 実際のポーズ中も時間制限を動かすタイプ
	private void ReidPauseTimeUpdate(){
		// Paused variant for QuestType 5. The timer and CourseTime keep moving, and saves continue
		// every 3 seconds on their own countdown, but the UI is not updated.
		float time = BattleData.GetBattleInfo().BattleTime;
		time -= DeltaTime();
		if (0 > time) {
			time = 0;
		}

		BattleData.GetBattleInfo().BattleTime = time;
		BattleData.GetBattleInfo().CourseTime += DeltaTime();

		m_RidePauseTimeFixed -= DeltaTime();
		if (0 > m_RidePauseTimeFixed){
			m_RidePauseTimeFixed = 3.0f;
			DataSave();
		}
	}

	// お金の加算と表示
	public void DispGoldLabel(int add) {
		// Adds to the gold count and refreshes the label. BattlePause later parses this label back
		// to an int.
		BattleData.GetBattleInfo().GoldCount += add;
		m_BattleUI.GoldLabel.text = BattleData.GetBattleInfo().GoldCount.ToString();
	}

	// 宝箱の表示
	public void DispTreasureLabel() {
		m_BattleUI.TreasureLabel.text = BattleData.GetBattleInfo().GetTreasureBox().ToString();
	}

	// 宝箱カウントアップ
	public void BoxCount( int g, int s, int c ) {
		// Adds the gold, silver and copper chest counts and refreshes the chest label from
		// GetTreasureBox.
		BattleData.GetBattleInfo().GoldBoxCount += g;
		BattleData.GetBattleInfo().SilverBoxCount += s;
		BattleData.GetBattleInfo().CopperBoxCount += c;
		DispTreasureLabel();
	}
	
	// バトルスキップボタン起動など
	public void BattleSpeedUp(){

		// Toggles between normal and triple speed.
		if (!m_SpeedUp) {
			BattleSpeedUp(true);
		}
		else {
			BattleSpeedUp(false);
		}
	}
	// バトルスキップボタン起動など
	public void BattleSpeedUp(bool sw){
		// Ignored while paused. Otherwise it sets 3 or 1, pushes the value to every loaded unit
		// and enemy, and shows or hides the speed panel.
		if (m_Pause) { return; }
		m_SpeedUp = sw;
		if (m_SpeedUp) {
			m_BattleSpeed = 3.0f;
		}
		else {
			m_BattleSpeed = 1.0f;
		}
		for (int i=0; i<4; i++) {
			if (null == m_CharacterUnit[i]) { continue; }
			m_CharacterUnit[i].SetBattleSpeed(m_BattleSpeed);
		}
		for (int i=0; i<BattleData.GetStageData().GetEnemyMax(); i++) {
			if (null == m_Enemy[i]) { continue; }
			m_Enemy[i].SetBattleSpeed(m_BattleSpeed);
		}

		// スキップ画面設置
		m_BattleUI.DispSpeedPanel(m_SpeedUp);
	}

	/// <summary>
	/// Clear slow-motion at 0.2. Unlike BattleSpeedUp, it does not check the pause or touch the
	/// speed panel.
	/// </summary>
	private void BalllespeedDown () {
		m_BattleSpeed = 0.2f;

		for (int i=0; i<4; i++) {
			if (null == m_CharacterUnit[i]) { continue; }
			m_CharacterUnit[i].SetBattleSpeed(m_BattleSpeed);
		}
		for (int i=0; i<BattleData.GetStageData().GetEnemyMax(); i++) {
			if (null == m_Enemy[i]) { continue; }
			m_Enemy[i].SetBattleSpeed(m_BattleSpeed);
		}
	}

	// バトルポーズボタン起動
	public void BattlePause() {
		// Blocked during bless, cut-in and concentrate, which control the pause themselves.
		// Opening shows the pause window with chest counts and gold and releases any UI drag lock,
		// and closing brings the UI back. Pause then toggles the actual pause.
		if (m_BlessOn) { return; }
		if (m_Sequence == SEQUENCE.CUTIN) { return; }
		if (m_Sequence == SEQUENCE.CONCENTRATE) { return; }

		if (!m_Pause) {
			m_BattleUI.ActiveOff();
			m_BattleUIPause.gameObject.SetActive(true);
			m_BattleUIPause.DispPauseWindow(BattleData.GetBattleInfo().GoldBoxCount
			                                ,BattleData.GetBattleInfo().SilverBoxCount
			                                ,BattleData.GetBattleInfo().CopperBoxCount
			                                ,int.Parse(m_BattleUI.GoldLabel.text) );

			m_BattleUI.UnLockAllSelect();	// ロックドラッグ中の情報を消す
		}
		else {
			m_BattleUI.gameObject.SetActive(true);
			m_BattleUIPause.gameObject.SetActive(false);
		}
		Pause();
	}
	// ポーズ
	private void Pause() {
		// Toggles the global pause. Pausing stops every loaded ally, every enemy and the stage.
		// Resuming releases them and pushes the current m_BattleSpeed to each unit again.
		if (!m_Pause) {
			m_Pause = true;
			for (int i=0; i<4; i++) {
				if (null == m_CharacterUnit[i]) { continue; }
				m_CharacterUnit[i].Pause();
			}
			for (int i=0; i<BattleData.GetStageData().GetEnemyMax(); i++) {
				if (null == m_Enemy[i]) { continue; }
				m_Enemy[i].Pause();
			}
			m_Stage.Pause();


		}
		else {
			m_Pause = false;
			for (int i=0; i<4; i++) {
				if (null == m_CharacterUnit[i]) { continue; }
				m_CharacterUnit[i].PauseRelese();
				m_CharacterUnit[i].SetBattleSpeed(m_BattleSpeed);
			}
			for (int i=0; i<BattleData.GetStageData().GetEnemyMax(); i++) {
				if (null == m_Enemy[i]) { continue; }
				m_Enemy[i].PauseRelese();
				m_Enemy[i].SetBattleSpeed(m_BattleSpeed);
			}
			m_Stage.PauseRelease();
		}
	}
	// 自分だけオンにしたい時に
	private void PauseOn() {
		// PauseOn and PauseOff wrap the toggle for callers that need a definite state.
		if (m_Pause) { return; }
		Pause();
	}
	// 自分だけオフにしたい時に
	private void PauseOff() {
		if (!m_Pause) { return; }
		Pause();
	}


	// ロックオン
	public void SetLockOn(UnitMain unitmain) {
		// Moves the ally lock-on effect to the given unit and switches to SET, where the next
		// touch decides the action.
		for (int i=0; i<4; i++) {
			if (null == m_CharacterUnit[i]) { continue; }
			m_CharacterUnit[i].LockOnDetachObject();
		}
		m_LockOnUnitObj = unitmain.transform.FindChild("MainData/Touch").gameObject;
		m_LockOnUnitMain = unitmain;
		m_LockOnUnitMain.LockOnAttachObject(m_LockOnObj);
		m_LockOnFlag = LOCKON.SET;
	}
	// 全体、戻り値はロック中かどうか
	public bool SetLockOnAll() {
		// Toggles the group lock. From ALL it detaches every effect and returns false. Otherwise
		// it attaches the effect to each living ally and returns true.
		if (m_LockOnFlag == LOCKON.ALL) {
			for (int i=0; i<4; i++) {
				if (null == m_CharacterUnit[i]) { continue; }
				m_CharacterUnit[i].LockOnDetachObject();
			}
			m_LockOnFlag = LOCKON.WAIT;
			return false;
		}
		// 死んでたらスルー
		for (int i=0; i<4; i++) {
			if (null == m_CharacterUnit[i]) { continue; }
			if (m_CharacterUnit[i].Unit.NowStatus.GetBadState(Status.BadStatus.DEAD)) { continue; }
			m_CharacterUnit[i].LockOnAttachObject(m_LockOnObj);
		}
		m_LockOnFlag = LOCKON.ALL;
		return true;

	}
	public void UnLockOnAll() {
		for (int i=0; i<4; i++) {
			if (null == m_CharacterUnit[i]) { continue; }
			m_CharacterUnit[i].LockOnDetachObject();
		}
		m_LockOnFlag = LOCKON.WAIT;
	}

	/// <summary>
	/// Shows the ground marker at pos and replays its particles. CharacterUnitTouch hides it once
	/// every ally has finished APOINT_RUN_WAIT.
	/// </summary>
	private void LockOnTargetStart (Vector3 pos) {
		m_LockOnTargetObj.SetActive(true);
		m_LockOnTargetObj.transform.position = pos;
		ParticleSystem[] particleList =  m_LockOnTargetObj.GetComponentsInChildren<ParticleSystem>();
		foreach (var item in particleList) {
			item.Play();
		}
	}

	/// <summary>
	/// Per-frame touch handling driven by m_LockOnFlag. Each state checks its touches in priority
	/// order, and the first match wins.
	/// </summary>
	private void CharacterUnitTouch() {
		bool touch = false;
		Vector3 pos = new Vector3();
		switch(m_LockOnFlag) {
		// 待機中
		case LOCKON.WAIT:
			GameObject tmpobj;
			// Tapping a living ally locks it on and starts touch tracking for a drag or flick.
			for (int i=0; i<4; i++) {
				if (null == m_CharacterUnit[i]) { continue; }
				if (m_CharacterUnit[i].Unit.NowStatus.GetBadState(Status.BadStatus.DEAD)) { continue; }
				tmpobj = m_CharacterUnit[i].TouchObject;
				if (GameTouch.ObjectTouch(tmpobj, COLLIDER_GROUP.UNIT)) {
					m_LockOnUnitObj = tmpobj;
					m_LockOnUnitMain = m_CharacterUnit[i];
					m_CharacterUnit[i].LockOnAttachObject(m_LockOnObj);
					GameTouch.TouchStart();

					m_LockOnFlag = LOCKON.PLAY;
					break;
				}
			}
			break;
		// キャラが動いているときキャラにタッチ（二回目のロックオンも同様操作にする）
		case LOCKON.PLAY:
			// In PLAY, a UI tap cancels back to WAIT, and tapping the locked unit again stops it
			// and waits for a target. A flick sends it running, and a hold that leaves flick mode
			// also waits for a target.
			if (GameTouch.GetTouchTagSort(m_BattleUI.UICamera, "UesrInterface", COLLIDER_GROUP.UI)) {
				GameTouch.TouchEnd();
				m_LockOnFlag = LOCKON.WAIT;
				SoundManager.Instance.PlaySE(SoundManager.SE_01);
			}
			else if (GameTouch.ObjectTouch(m_LockOnUnitObj, COLLIDER_GROUP.ALL)) {
				m_LockOnUnitMain.SetStadyWait();
				m_LockOnFlag = LOCKON.SEACH;
				SoundManager.Instance.PlaySE(SoundManager.SE_01);
			}
			else if (GameTouch.Flick(ref pos)) {
				Vector3 movepos = GameTouch.InputPosition;
				GameTouch.ChangeTouchworldPos(ref movepos);
				m_LockOnUnitMain.SetRunWait(pos, movepos);
				m_LockOnFlag = LOCKON.FLICK_END;
				SoundManager.Instance.PlaySE(SoundManager.SE_01);
			}
			else if (!GameTouch.FlickMode) {// 押しっぱなしノーマル移動に切り替わった時
				if (GameTouch.GetTouch(COLLIDER_GROUP.ALL)) {
					m_LockOnFlag = LOCKON.SEACH;
					SoundManager.Instance.PlaySE(SoundManager.SE_01);
				}
			}
			break;
		// キャラをタッチしたら
		case LOCKON.SEACH:
			// In SEACH, tapping an ally moves the lock to it and returns to PLAY. Tapping an enemy
			// orders the locked ally to attack and marks the enemy, and a stage tap orders a move
			// with a marker; both of these stay in SEACH for further orders.
			for (int i=0; i<4; i++) {
				if (null == m_CharacterUnit[i]) { continue; }
				tmpobj = m_CharacterUnit[i].TouchObject;

				if (GameTouch.ObjectTouch(tmpobj, COLLIDER_GROUP.UNIT)) {
					if (m_LockOnEnemyUnitMain) {
						m_LockOnEnemyUnitMain.LockOnDetachObject();
					}
					if (m_LockOnUnitObj != tmpobj) {
						m_LockOnUnitMain.LockOnDetachObject();
						m_LockOnUnitObj = tmpobj;
						m_LockOnUnitMain =  m_CharacterUnit[i];
						m_CharacterUnit[i].LockOnAttachObject(m_LockOnObj);
					}

					GameTouch.TouchStart();
					m_LockOnFlag = LOCKON.PLAY;
					touch = true;
					break;
				}
			}

			// 敵へのタッチチェック
			if (!touch) {
				for (int i=0; i<BattleData.GetStageData().GetEnemyMax(); i++) {
					if (null == m_Enemy[i]) { continue; }
					tmpobj = m_Enemy[i].TouchObject;
					if (GameTouch.ObjectTouch(tmpobj, COLLIDER_GROUP.ALL)) {
						// ロックオン中のキャラに攻撃指示
						m_LockOnUnitMain.SetRunAttack(m_Enemy[i].transform.FindChild("MainData").gameObject);

						if (m_LockOnEnemyUnitMain) {
							m_LockOnEnemyUnitMain.LockOnDetachObject();
						}
						m_Enemy[i].LockOnEnemyAttachObject(m_LockOnEnemyObj);
						m_LockOnEnemyUnitMain = m_Enemy[i];
						touch = true;
						break;
					}
				}
			}

			if (!touch) {
				Vector3 pos2 = new Vector3();
				// Only taps on objects tagged TouchStage count as move orders.
				if (GameTouch.GetTouchTagSort(Camera.main, "TouchStage", COLLIDER_GROUP.ALL)) {
					if (GameTouch.GetTouchworldPos(ref pos2, COLLIDER_GROUP.ALL)) {
						if (m_LockOnEnemyUnitMain) {
							m_LockOnEnemyUnitMain.LockOnDetachObject();
						}
						m_LockOnUnitMain.SetApointRun(pos2);	
						LockOnTargetStart(pos2);
					}
				}
			}

			break;

		case LOCKON.SET:
			
			// In SET, tapping the locked unit starts a drag, a UI tap cancels, and any other
			// unit-layer touch goes to SEACH.
			if (GameTouch.ObjectTouch(m_LockOnUnitObj, COLLIDER_GROUP.UNIT)) {
				GameTouch.TouchStart();
				m_LockOnFlag = LOCKON.PLAY;
			}
			else if (GameTouch.GetTouchTagSort(m_BattleUI.UICamera, "UesrInterface", COLLIDER_GROUP.UNIT)) {
				GameTouch.TouchEnd();
				m_LockOnFlag = LOCKON.WAIT;
			}
			else if (GameTouch.GetTouch(COLLIDER_GROUP.UNIT)) {
				m_LockOnFlag = LOCKON.SEACH;
			}
			
			break;

		case LOCKON.ALL:
			// In ALL, UI taps are ignored. A living-ally tap drops the group lock and locks that
			// ally alone. An enemy tap makes every ally attack it, and a stage tap makes every
			// ally run to the point, both keeping the ALL state.
			if (GameTouch.GetTouchTagSort(m_BattleUI.UICamera, "UesrInterface", COLLIDER_GROUP.ALL)) {
				break;
			}

			for (int i=0; i<4; i++) {
				if (null == m_CharacterUnit[i]) { continue; }
				if (m_CharacterUnit[i].Unit.NowStatus.GetBadState(Status.BadStatus.DEAD)) { continue; }
				tmpobj = m_CharacterUnit[i].TouchObject;
				if (GameTouch.ObjectTouch(tmpobj, COLLIDER_GROUP.ALL)) {
					m_LockOnUnitObj = tmpobj;
					m_LockOnUnitMain = m_CharacterUnit[i];
					GameTouch.TouchStart();
					
					m_LockOnFlag = LOCKON.PLAY;
					touch = true;
					break;
				}
			}

			if (touch) {
				if (m_LockOnEnemyUnitMain) {
					m_LockOnEnemyUnitMain.LockOnDetachObject();
				}
				for (int i=0; i<4; i++) {
					if (null == m_CharacterUnit[i]) { continue; }
					m_CharacterUnit[i].LockOnDetachObject();
				}
				m_LockOnUnitMain.LockOnAttachObject(m_LockOnObj);
			}
			else {
				touch = false;
				for (int i=0; i<BattleData.GetStageData().GetEnemyMax(); i++) {
					if (null == m_Enemy[i]) { continue; }
					tmpobj = m_Enemy[i].TouchObject;
					if (GameTouch.ObjectTouch(tmpobj, COLLIDER_GROUP.ALL)) {
						// 全部のキャラに追加
						for (int j=0; j<4; j++) {
							if (null == m_CharacterUnit[j]) { continue; }
							m_CharacterUnit[j].SetRunAttack(m_Enemy[i].transform.FindChild("MainData").gameObject);
						}
						

						if (m_LockOnEnemyUnitMain) {
							m_LockOnEnemyUnitMain.LockOnDetachObject();
						}
						m_Enemy[i].LockOnEnemyAttachObject(m_LockOnEnemyObj);
						m_LockOnEnemyUnitMain = m_Enemy[i];
						touch = true;
						break;
					}
				}
				if (!touch) {
					// ゲームタッチから受け取った情報を入れる用の箱
					Vector3 pos2 = new Vector3();
					if (GameTouch.GetTouchTagSort(Camera.main, "TouchStage", COLLIDER_GROUP.ALL)) {
						if (GameTouch.GetTouchworldPos(ref pos2, COLLIDER_GROUP.ALL)) {
							if (m_LockOnEnemyUnitMain) {
								m_LockOnEnemyUnitMain.LockOnDetachObject();
							}
							for (int i=0; i<4; i++) {
								if (null == m_CharacterUnit[i]) { continue; }
								m_CharacterUnit[i].SetApointRun(pos2);
							}
							LockOnTargetStart(pos2);
						}
					}
				} 
			}

			break;

		case LOCKON.FLICK_END:
			// After a flick, the next touch anywhere goes to SEACH.
			if (GameTouch.GetTouch(COLLIDER_GROUP.ALL)) {
				m_LockOnFlag = LOCKON.SEACH;
			}
			break;
		}

		// 全員が到着したらマーカーを消す
		if (m_LockOnTargetObj.activeSelf) {
			// The marker stays while any loaded ally has not finished APOINT_RUN_WAIT.
			touch = false;
			for (int i=0; i<4; i++) {
				if (null == m_CharacterUnit[i]) { continue; }
				if (!m_CharacterUnit[i].GetActionEnd(UnitMain.ACTION_KIND.APOINT_RUN_WAIT)){
					touch = true;
				}
			}
			if (!touch) {
				m_LockOnTargetObj.SetActive(false);
			}
		}
	}

	// ゲージMAXチェック
	private void PanelUpdate() {
		// Skipped while the tutorial blocks SP gauges. Each slot whose panel reports full gets its
		// SP line and sound, and the tutorial trigger is set to 1.
		if (m_TutorialSpGaugeOFF) { return; }
		for (int i=0; i<4; i++) {
			if (m_BattleUI.PanelUpdate(i)) {
				SetWindowData(i, BattleSpeech.TYPE.SP_GAUGE_MAX);
				SoundManager.Instance.PlaySE(SoundManager.SE_23);
				// チュートリアルトリガー
				m_TutorialTrigger = 1;
			}
		}
	}

	/// <summary>
	/// Applies the option camera distance to the camera parent's Y and Z, keeping X, then copies
	/// position, rotation and field of view to the text camera so both views line up.
	/// </summary>
	private void SetCameraPostion() {
		if (Options.Battle.CameraView == Options.Battle.CAMERA_VIEW.SHORT) {
			Camera.main.transform.parent.transform.localPosition = new Vector3(Camera.main.transform.parent.transform.localPosition.x, 7.5f, -23);
		} else if (Options.Battle.CameraView == Options.Battle.CAMERA_VIEW.MIDDLE) {
			Camera.main.transform.parent.transform.localPosition = new Vector3(Camera.main.transform.parent.transform.localPosition.x, 8.3f, -26); 
		} else if (Options.Battle.CameraView == Options.Battle.CAMERA_VIEW.LONG) {
			Camera.main.transform.parent.transform.localPosition = new Vector3(Camera.main.transform.parent.transform.localPosition.x, 11.0f, -31.5f);
		}

		m_TextCamera.transform.localPosition = Camera.main.transform.parent.transform.localPosition;
		m_TextCamera.transform.localRotation = Camera.main.transform.parent.transform.localRotation;
		m_TextCamera.fieldOfView = Camera.main.fieldOfView;
	}

	/// <summary>
	/// True when no enemy, active or not, has a viewport X strictly between 0 and 1. Y and depth
	/// are not checked.
	/// </summary>
	public bool EnemyViewOutside() {
		Vector3 enemyViewPos;
		for (int i=0; i<BattleData.GetStageData().GetEnemyMax(); i++) {
			if (null == m_Enemy[i]) { continue; }
			enemyViewPos = Camera.main.WorldToViewportPoint(m_Enemy[i].transform.position);
			if (0 < enemyViewPos.x && 1 > enemyViewPos.x) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// The same check limited to active BOSS_M enemies.
	/// </summary>
	public bool EnemyMidBossViewOutside() {
		Vector3 enemyViewPos;
		for (int i=0; i<BattleData.GetStageData().GetEnemyMax(); i++) {
			if (null == m_Enemy[i]) { continue; }
			if ((int)Status.TYPE.BOSS_M != m_Enemy[i].Unit.Attribute.Type) { continue; }
			if (!m_Enemy[i].gameObject.activeSelf) { continue; }

			enemyViewPos = Camera.main.WorldToViewportPoint(m_Enemy[i].transform.position);
			if (0 < enemyViewPos.x && 1 > enemyViewPos.x) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Returns the first active BOSS_L enemy inside the view horizontally, or null.
	/// </summary>
	private Transform EnemyBossViewOutside () {
		Vector3 enemyViewPos;
		for (int i=0; i<BattleData.GetStageData().GetEnemyMax(); i++) {
			if (null == m_Enemy[i]) { continue; }
			if ((int)Status.TYPE.BOSS_L != m_Enemy[i].Unit.Attribute.Type) { continue; }
			if (!m_Enemy[i].gameObject.activeSelf) { continue; }
			
			enemyViewPos = Camera.main.WorldToViewportPoint(m_Enemy[i].transform.position);
			if (0 < enemyViewPos.x && 1 > enemyViewPos.x) {
				return m_Enemy[i].transform;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Returns the motion object of the first living enemy, in slot order, whose Kind is not 9 and
	/// whose local X is below x. It picks by slot order, not by distance.
	/// </summary>
	public GameObject EnemySelfViewLeft(float x) {
		for (int i=0; i<BattleData.GetStageData().GetEnemyMax(); i++) {
			if (null == m_Enemy[i]) { continue; }
			if (m_Enemy[i].Unit.NowStatus.GetBadState(Status.BadStatus.DEAD)) { continue; }
			if (x > m_Enemy[i].transform.localPosition.x && 9 != m_Enemy[i].Unit.Attribute.Kind) {
				return m_Enemy[i].GetComponentInChildren<UnitMotion>().gameObject; 
			}
		}
		return null;
	}
	
	/// <summary>
	/// True when no living ally has a local X below x, including when no ally is alive.
	/// </summary>
	public bool GetCharacterUnitRight(float x) {
		for (int i=0; i<4; i++) {
			if (null == m_CharacterUnit[i]) { continue; }
			if (m_CharacterUnit[i].Unit.NowStatus.GetBadState(Status.BadStatus.DEAD)) { continue; }
			if (x > m_CharacterUnit[i].transform.localPosition.x) {
				return false;
			}
		}
		return true;
	}

	// 移動後座標で取れるからこいつが確実
	// 味方が右からたくさんいてだめだった
	public bool GetCharacterUnitAlive() {
		// True as soon as one loaded ally lacks DEAD.
		for (int i=0; i<4; i++) {
			if (null == m_CharacterUnit[i]) { continue; }
			if (m_CharacterUnit[i].Unit.NowStatus.GetBadState(Status.BadStatus.DEAD)) { continue; }
			return true;
		}
		return false;
	}

	/// <summary>
	/// True when no living enemy whose Kind is not 9 has a local X above x.
	/// </summary>
	public bool GetEnemyLeft(float x) {
		for (int i=0; i<BattleData.GetStageData().GetEnemyMax(); i++) {
			if (null == m_Enemy[i]) { continue; }
			if (m_Enemy[i].Unit.NowStatus.GetBadState(Status.BadStatus.DEAD)) { continue; }
			if (x < m_Enemy[i].transform.localPosition.x && 9 != m_Enemy[i].Unit.Attribute.Kind) {
				return false;
			}
		}
		return true;
	}

	// 敵が一定の位置にいたら表示させる処理
	private void EnemyActiveUpdate() {
		// Reveals hidden enemies by their appearance pattern and recounts the active ones.
		// GetAppearancePattern returns the pattern and fills displayData with its parameter.
		bool set;
		// 外部参照用文字列 受け取った出現条件から見える場所ならクリア、敵のコードなら倒したらクリア
		string displayData = null;
		Vector3 enemyViewPos;
		m_EnemyDisp = 0;
		for (int i=0; i<BattleData.GetStageData().GetEnemyMax(); i++) {
			
			if (null == m_Enemy[i]) { continue; }
			// 画面外なら 
			if(!m_Enemy[i].gameObject.activeSelf) {
				set = false;

				// イベント配置の登録出現場所を見たいな
				switch ( BattleData.GetBattleInfo().GetAppearancePattern(m_Enemy[i].Unit.placementCode, ref displayData) ) {
				// カメラから見たビューポートのＸ座標で比較するよ
				case 0:
					// Pattern 0 appears once the viewport X drops below the number in displayData.
					// For example, 0.8 reveals the enemy once it is within 80 percent of the
					// screen width from the left. A string that does not parse gives 0.
					float argument = 0.0f;
					float.TryParse(displayData, out argument);
					enemyViewPos = Camera.main.WorldToViewportPoint(m_Enemy[i].transform.position);
					if (argument > enemyViewPos.x) {
						set = true;
					}
					break;
				case 1:
					// 経過時間で出現
					float argument2 = 0.0f;
					// Pattern 1 appears once CourseTime exceeds the parsed seconds.
					float.TryParse(displayData, out argument2);
					if (argument2 < BattleData.GetBattleInfo().CourseTime) {
						set = true;
					}
					break;
				case 2:
					// そのコードの敵が倒れていたら
					set = true;
					// Pattern 2 treats displayData as an enemy code. Only the first loaded enemy
					// with that code is checked, and if no enemy has it, the hidden enemy appears
					// at once.
					for (int j=0; j<BattleData.GetEnemyData().Length; j++) {
						if (null == m_Enemy[j]) { continue; }
						// コードチェック
						if (m_Enemy[j].Unit.Code != displayData) { continue; }
						// 生きていたらだめ
						if (!m_Enemy[j].Unit.NowStatus.GetBadState(Status.BadStatus.DEAD)) {
							set = false;
						}
						break;
					}

					break;
				default:
					// Default: a BOSS_L appears from viewport X under 3.0, two screen widths past
					// the right edge, and other enemies from under 1.5, half a screen past it.
					enemyViewPos = Camera.main.WorldToViewportPoint(m_Enemy[i].transform.position);
					if((int)Status.TYPE.BOSS_L == m_Enemy[i].Unit.Attribute.Type){
						if( 3.0f > enemyViewPos.x){
							set = true;
						}
					}else if( 1.5f > enemyViewPos.x){
						set = true;
					}
					break;
				}

				if (set) {
					if((int)Status.TYPE.BOSS_L == m_Enemy[i].Unit.Attribute.Type){
						// A boss is activated only during PLAY. In other states it stays hidden
						// and is tried again on later frames. The danger direction and its
						// princess line play once per battle through IsDangerDirection.
						if (m_Sequence == SEQUENCE.PLAY) {
							m_Enemy[i].gameObject.SetActive(true);

							// ボス演出起動
							if (!BattleData.GetBattleInfo().IsDangerDirection) {
								// The callback shows the UI again and clears m_IsDangerMotion,
								// which lets the leader skill checks run again.
								m_BattleCommon.QuestDirection(4, ()=>{ 
									m_BattleUI.gameObject.SetActive(true);
									m_IsDangerMotion = false;
								});
								
								m_BattleUI.ActiveOff();
								m_BattleUI.BattleWindow.SetPrincessWindowData(m_PrincessSpeech.GetWord(BattleSpeech.TYPE.PRI_BOSS_ENTER));
								BattleData.GetBattleInfo().IsDangerDirection = true;
								m_IsDangerMotion = true;
							}

							// ボス曲再生
							if (1 == BattleData.GetBattleInfo().QuestType) {
								// QuestType 1 switches to the rumor boss BGM, QuestType 5 keeps
								// the current one, and all other types use the event boss BGM.
								SoundManager.Instance.PlayBGM(SoundManager.BGM_13_RUMOR_BOSS, true);
							} else if (5 == BattleData.GetBattleInfo().QuestType) {
								// RIDEでは同じ曲を使用
							} else {
								SoundManager.Instance.PlayBGM(SoundManager.BGM_07_EVENT_BOSS, true);
							}

							m_BattleUI.BoosDataSet(m_Enemy[i].Unit);
						}
					}
					else {
						m_Enemy[i].gameObject.SetActive(true);
					}
					
				}
			}
			else {
				// Every active enemy whose Kind is not 9 counts, including dead ones that are
				// still active.
				if(9 != m_Enemy[i].Unit.Attribute.Kind){ m_EnemyDisp ++; }
			}
		}

	}

	public bool EnemyDispNumber() {
		// 敵5体ルール
		if (5 < m_EnemyDisp) {
			// More than 5 counted enemies returns true and plays the scroll-stop line once.
			// Dropping to 5 or fewer re-arms the line.
			if (!m_PriWordFiag[3]) {
				m_BattleUI.BattleWindow.SetPrincessWindowData(m_PrincessSpeech.GetWord(BattleSpeech.TYPE.SROLL_STOP));
				m_PriWordFiag[3] = true;
			}
			return true;
		}
		
		if (m_PriWordFiag[3]) {
			m_PriWordFiag[3] = false;
		}
		
		return false;
	}

	// プリセリフ判定本体
	private void PrincessWordUpDate() {
		// 平均HPチェック
		float allHitPointRate = 0;
		// Averages the HP ratio over living allies and plays at most one line per frame, for the
		// lowest band reached. Example: ratios 0.4 and 0.6 average 0.5, which clears the 25 and 50
		// flags and plays the 75 line if it is not already shown.
		float tmpHitRate;
		int maxCount = 0;
		for (int i=0; i<4; i++) {
			if (null == m_CharacterUnit[i]) { continue; }
			if (m_CharacterUnit[i].Unit.NowStatus.GetBadState(Status.BadStatus.DEAD)) { continue; }
			tmpHitRate = m_CharacterUnit[i].Unit.NowStatus.HitPoint / (float)m_CharacterUnit[i].Unit.NowStatus.MaxHitPoint;
			allHitPointRate = allHitPointRate + tmpHitRate;
			maxCount++;
		}
		// With no living ally this is 0 divided by 0, which is NaN. Every comparison below is then
		// false, so all three flags clear and nothing plays.
		allHitPointRate = allHitPointRate / (float)maxCount;

		if (0.25f > allHitPointRate) {
			if (!m_PriWordFiag[2]) {
				m_BattleUI.BattleWindow.SetPrincessWindowData(m_PrincessSpeech.GetWord(BattleSpeech.TYPE.HP25_ALL));
				m_PriWordFiag[2] = true;
			}
			return;
		}
		m_PriWordFiag[2] = false;
		
		if (0.5f > allHitPointRate) {
			if (!m_PriWordFiag[1]) {
				m_BattleUI.BattleWindow.SetPrincessWindowData(m_PrincessSpeech.GetWord(BattleSpeech.TYPE.HP50_ALL));
				m_PriWordFiag[1] = true;
			}
			return;
		}
		m_PriWordFiag[1] = false;
		
		if (0.75f > allHitPointRate) {
			if (!m_PriWordFiag[0]) {
				m_BattleUI.BattleWindow.SetPrincessWindowData(m_PrincessSpeech.GetWord(BattleSpeech.TYPE.HP75_ALL));
				m_PriWordFiag[0] = true;
			}
			return;
		}
		m_PriWordFiag[0] = false;
	}

	// 指定したHpパーセントのキャラを返す
	// 該当なしはnull それ以外は該当キャラのHpの一番少ないのを返す
	public GameObject GetCharacterUnitHitPoint(float hp, UnitMain unitmain) {
		// Among living allies other than unitmain whose HP ratio is at or below hp, returns the
		// one with the lowest absolute HitPoint. Example: with hp 0.5, A at 300 of 1000 and B at
		// 200 of 400 both qualify, and B wins with 200 HP although its ratio is 0.5 against A's
		// 0.3.
		int index = -1;
		for (int i=0; i<4; i++) {
			if (null == m_CharacterUnit[i]) { continue; }
			if (m_CharacterUnit[i].Unit.NowStatus.GetBadState(Status.BadStatus.DEAD)) { continue; }
			if (unitmain.GetInstanceID() == m_CharacterUnit[i].GetInstanceID()) { continue; }

			float distansHp = m_CharacterUnit[i].Unit.NowStatus.HitPoint / (float)m_CharacterUnit[i].Unit.NowStatus.MaxHitPoint;
			if (hp >= distansHp) {
				// 二つ目から
				if (0 <= index) {
					// HPが小さい方を返す
					if (m_CharacterUnit[index].Unit.NowStatus.HitPoint > m_CharacterUnit[i].Unit.NowStatus.HitPoint) {
						index = i;
					}
				}
				// 一つ目はそのまま
				else {
					index = i;
				}
			}
		}
		// 返して終わり
		if (0 <= index) {
			return m_CharacterUnit[index].gameObject;
		}
		
		return null;
	}

	// 一人でもいたらtrue
	private bool GetPartyHpWho(float hp) {
		// True as soon as one living ally's HP ratio is at or below hp.
		for (int i=0; i<4; i++) {
			if (null == m_CharacterUnit[i]) { continue; }
			if (m_CharacterUnit[i].Unit.NowStatus.GetBadState(Status.BadStatus.DEAD)) { continue; }
			
			float distansHp = m_CharacterUnit[i].Unit.NowStatus.HitPoint / (float)m_CharacterUnit[i].Unit.NowStatus.MaxHitPoint;
			if (hp >= distansHp) {
				return true;
			}
		}
		return false;
	}
	
	// 味方キャラ全滅確認
	// 場所別で分けて判定してたが、死亡の連鎖発動によって判定が変わるから分けるの止めた
	private bool Failed (){
		// Every loaded ally must report ActionDownEnd. A party with no loaded ally counts as
		// failed.
		for (int i=0; i<4; i++) {
			if (null == m_CharacterUnit[i]) { continue; }
			if (!m_CharacterUnit[i].ActionDownEnd) {
				return false;
			}
		}
		return true;
	}

	// 死んでいるユニットがいないか確認
	private bool ContinueWait () {
		// True once no loaded ally carries DEAD.
		for (int i=0; i<4; i++) {
			if (null == m_CharacterUnit[i]) { continue; }
			if (m_CharacterUnit[i].Unit.NowStatus.GetBadState(Status.BadStatus.DEAD)) { return false; }
		}
		return true;
	}

	// 時間で起動する失敗
	private bool FailedTimeUp() {
		// クリア条件
		if (7 == BattleData.GetBattleInfo().ClearType
		    || 8 == BattleData.GetBattleInfo().ClearType) { return false;	}
		// Types 7 and 8 clear on timeout, so they never fail here. Other types fail once
		// BattleTime reaches 0.
		if (0 < BattleData.GetBattleInfo().BattleTime) { return false; }

		return true;
	}



	// バトル開始の武器スキル発動時だけ
	private void StartWeaponSkill() {
		// Applies self-targeted weapon skills once at battle start, for party and assist data
		// slots 0 to 2 and the helper data.
		for (int i=0; i<3; i++) {
			SetWeaponSkill(BattleData.GetCharacterUnitData(i));
			SetWeaponSkill(BattleData.GetAssistCharacterUnitData(i));
		}
		SetWeaponSkill(BattleData.GetHelperUnitData());
	}
	// 武器セット
	private void SetWeaponSkill(Unit unit) {
		// nullとnow入りの物を弾く
		if (null == unit) { return; }
		// Only TARGET.MY skills act. HEAL_PARTY skills with SupportPattern over 100 apply
		// GoodStatus, STATUS_UP skills apply StatusUpChange, and anything else is ignored.
		if (null == unit.Weapon) { return; }
		Skill sk =	unit.NowStatus.WeaponSkill;
		if (null == sk) { return; }
		
		// 特技スキル指定が自分だけなら
		if (Status.TARGET.MY == sk.Target) {
			// 回復
			if (Status.ACTION_PATTERN.HEAL_PARTY == sk.ActionPattern) {
				if (100 < sk.SupportPattern) {
					BattleMath.GoodStatus(sk, null, unit);
				}
			}
			// 通常単体ステータス変化
			else if (Status.ACTION_PATTERN.STATUS_UP == sk.ActionPattern) {
				BattleMath.StatusUpChange(sk, null, unit);
			}
		}
	}

	// 共通使用判定
	private bool LeaderSkillConditions(Skill sk, Unit leader) {
		// Picks the units to check: the leader, the enemy data, or the four ally slots. Returns
		// true as soon as one checked unit passes the comparison, and false if none does. A WHO,
		// PARAM or COMP setting outside the handled ones counts as passed.
		Unit[] chackUnit = null;
		float cMin = 0;
		float cMax = 0;

		switch (sk.ConditionalWho) {
		case Skill.WHO_CONDITIONS.LEADER:
			chackUnit = new Unit[1];
			chackUnit[0] = leader;
			break;
		case Skill.WHO_CONDITIONS.ENEMY:
			chackUnit = BattleData.GetEnemyData();
			break;
		case Skill.WHO_CONDITIONS.PARTY:
			chackUnit = new Unit[4];
			for (int i=0; i<4; i++) {
				if (null == m_CharacterUnit[i]) { continue; }
				chackUnit[i] = m_CharacterUnit[i].Unit;
			}
			break;
		default: // 指定なしなら
			return true;
		}
		foreach (var item in chackUnit) {
			if (null == item) { continue; }

			switch (sk.ConditionalParam) {
			case Skill.PARAM_CONDITIONS.HP:
				cMin = item.NowStatus.HitPoint;
				// HP compares current HP with a percentage of max HP. Example: ConditionalNumber
				// 30 on 1000 max HP gives 300, so LESS_AND_EQUAL passes at 300 HP or below.
				cMax = item.NowStatus.MaxHitPoint * (sk.ConditionalNumber * 0.01f);
				break;
			case Skill.PARAM_CONDITIONS.FIRE_ELEMENT:
				cMin = item.NowStatus.GetElementLevel(Status.ELEMENT_TYPE.FIRE);
				// Element conditions compare the element level with MaxHitPoint.
				cMax = item.NowStatus.MaxHitPoint;
				break;
			case Skill.PARAM_CONDITIONS.WATER_ELEMENT:
				cMin = item.NowStatus.GetElementLevel(Status.ELEMENT_TYPE.WATER);
				cMax = item.NowStatus.MaxHitPoint;
				break;
			case Skill.PARAM_CONDITIONS.WIND_ELEMENT:
				cMin = item.NowStatus.GetElementLevel(Status.ELEMENT_TYPE.WIND);
				cMax = item.NowStatus.MaxHitPoint;
				break;
			case Skill.PARAM_CONDITIONS.LIGHT_ELEMENT:
				cMin = item.NowStatus.GetElementLevel(Status.ELEMENT_TYPE.LIGHT);
				cMax = item.NowStatus.MaxHitPoint;
				break;
			case Skill.PARAM_CONDITIONS.DARK_ELEMENT:
				cMin = item.NowStatus.GetElementLevel(Status.ELEMENT_TYPE.DARK);
				cMax = item.NowStatus.MaxHitPoint;
				break;
			default:	// そもそもなければTrue
				return true;
			}
			if (Skill.COMP_CONDITIONS.LESS_AND_EQUAL == sk.ConditionalComp) {
				if (cMin <= cMax) {
					return true;
				}
			}
			else if (Skill.COMP_CONDITIONS.MORE_AND_EQUAL == sk.ConditionalComp) {
				if (cMin >= cMax) {
					return true;
				}
			}
			else if (Skill.COMP_CONDITIONS.LESS == sk.ConditionalComp) {
				if (cMin < cMax) {
					return true;
				}
			}
			else if (Skill.COMP_CONDITIONS.MORE == sk.ConditionalComp) {
				if (cMin > cMax) {
					return true;
				}
			}
			else if (Skill.COMP_CONDITIONS.EQUAL == sk.ConditionalComp) {
				if (cMin == cMax) {
					return true;
				}
			}
			else if (Skill.COMP_CONDITIONS.NO_EQUAL == sk.ConditionalComp) {
				if (cMin != cMax) {
					return true;
				}
			}
			// 比較指定なしならTrue
			else {
				return true;
			}
		}

		return false;
	}

	// カットタッチ待ち時間に使用（文字表示中はタッチできない）
	private bool StartSetLeaderSkill() {
		// ボスの演出中
		if (m_IsDangerMotion) { return false; }

		// The start delay from START is counted down here, and nothing triggers while it is above
		// zero. The double-skill delay after it then blocks every frame until it also runs out.
		if (0 < m_StartLeaderSkillWaitTime) {
			m_StartLeaderSkillWaitTime -= DeltaTime();
			if (0 > m_StartLeaderSkillWaitTime) {
				m_StartLeaderSkillWaitTime = 0;
			}
			else { return false; }
		}

		if (0 < m_DoubleLeaderSkillWaitTime) {
			m_DoubleLeaderSkillWaitTime -= DeltaTime();
			if (0 > m_DoubleLeaderSkillWaitTime) {
				m_DoubleLeaderSkillWaitTime = 0;
			}
			return false;
		}
		
		// Reads the leader from party data slots 0 to 2. If more than one is marked Leader, the
		// last one found is used, and any leader whose LeaderSkillActivate is already set ends the
		// check.
		Skill sk = null;
		Unit unit = null;
		// リーダー持ち監査
		for (int i=0; i<3; i++) {
			if (null == BattleData.GetCharacterUnitData(i) ) {
				continue;
			}
			if (!BattleData.GetCharacterUnitData(i).Leader) {
				continue;
			}
			sk = BattleData.GetCharacterUnitData(i).NowStatus.LeaderSkill;
			unit = BattleData.GetCharacterUnitData(i);

			if (unit.NowStatus.LeaderSkillActivate) {
				return false;
			}
		}

		// リーダースキルなし
		if (null == sk) {
			return false;
		}

		// On success the skill resolves by target. SP_STOCK skills go to the battle skill list,
		// and ALL builds a 7-slot array with party 0 to 2, the helper at 3 and assist 4 to 6. MY
		// targets the leader, and ELEMENT keeps only units sharing the leader's element. Dead
		// units are included.
		if (LeaderSkillConditions(sk, unit)) {
			Unit[] target = null;
			// 特殊スキル対象
			if (Status.TARGET.SP_STOCK == sk.Target) {
				m_BattleSkillDataList.SetSkill(sk);
			}

			// 対象取得
			// 死んでてもOK 条件はTarget（使用不能対策）
			// 自分全員
			else if (Status.TARGET.ALL == sk.Target) {
				target = new Unit[7];
				for (int i=0; i<3; i++) {
					target[i] = BattleData.GetCharacterUnitData(i);
				}
				target[3] = BattleData.GetHelperUnitData();
				for (int i=0; i<3; i++) {
					target[4 + i] = BattleData.GetAssistCharacterUnitData(i);
				} 

			}
			// 自分だけ
			else if (Status.TARGET.MY == sk.Target) {
				target = new Unit[1];
				target[0] = unit;
			}
			// 同属性
			else if (Status.TARGET.ELEMENT == sk.Target) {
				target = new Unit[7];
				for (int i=0; i<3; i++) {
					if (null == BattleData.GetCharacterUnitData(i)) { continue; }
					// 自分と同属性の場合
					if (unit.Attribute.Element == BattleData.GetCharacterUnitData(i).Attribute.Element) {
						target[i] = BattleData.GetCharacterUnitData(i);
					}
				}
				if (unit.Attribute.Element == BattleData.GetHelperUnitData().Attribute.Element) {
					target[3] = BattleData.GetHelperUnitData();
				}
				for (int i=0; i<3; i++) {
					if (null == BattleData.GetAssistCharacterUnitData(i)) { continue; }
					// 自分と同属性の場合
					if (unit.Attribute.Element == BattleData.GetAssistCharacterUnitData(i).Attribute.Element) {
						target[4 + i] = BattleData.GetAssistCharacterUnitData(i);
					}
				}
			}
			
			//武器と同じ
			if (null != target) {
				// 状態変化上昇系（魔法陣はUIで別処理）
				if (Status.ACTION_PATTERN.STATUS_UP == sk.ActionPattern) {
					// When a STATUS_UP raises max HP, an ally on the field matched by Unit ID
					// refills through SetMaxGaugeHp. Off-field data gets HitPoint set to the new
					// max directly.
					int preMaxHp = 0;
					bool maxHpset = false;
					foreach (var item in target) {
						if (null == item) { continue; }
						// 最大値保存
						preMaxHp = item.NowStatus.MaxHitPoint;
						// 倍率かけ
						BattleMath.StatusUpChange(sk, null, item);

						// 今と違ったら代入
						if (preMaxHp < item.NowStatus.MaxHitPoint) {
							// 生きていたら現在HPにも代入
							maxHpset = false;
							for (int unitCnt=0; unitCnt < 4; unitCnt++) {
								if (null == m_CharacterUnit[unitCnt]) { continue; }
								if (item.ID == m_CharacterUnit[unitCnt].Unit.ID) {
									m_CharacterUnit[unitCnt].SetMaxGaugeHp();
									maxHpset = true;
									break;
								}
							}
							if (!maxHpset) {
								item.NowStatus.HitPoint = item.NowStatus.MaxHitPoint;
							}
						}
					}
				}
				
				// 状態変化回復系（味方限定なのでnullチェック不要） 発動条件
				else if (Status.ACTION_PATTERN.HEAL_PARTY == sk.ActionPattern && 100 < sk.SupportPattern) {
					// HEAL_PARTY applies only when SupportPattern is over 100.
					foreach (var item in target) {
						if (null == item) { continue; }
						BattleMath.GoodStatus(sk, null, item);
					}
				}

			}
			// Marks the skill as used, shows the leader's line and starts the cut-in, which
			// switches to CUTIN and pauses. Returning true keeps the helper check from running
			// this frame.
			unit.NowStatus.LeaderSkillActivate = true;
			SetWindowData(unit, BattleSpeech.TYPE.LEADER_SKILL);
			// 演出を起こして処理停止（解除時にとめることに注意）
			CutInStart( m_LeaderCutinTex, sk.Name );
			return true;
		}
		return false;
	}


	// フレンドキャラのスキルの判定専用
	private bool StartSetHelperLeaderSkill() {
		// Waits for the start delay without decrementing it, so it depends on the party check
		// having counted it down. It only considers a helper marked Friend; otherwise sk stays
		// null and nothing fires. The rest mirrors StartSetLeaderSkill, ending in the helper
		// cut-in.
		if (0 < m_StartLeaderSkillWaitTime) {
			return false;
		}
		if (0 < m_DoubleLeaderSkillWaitTime) {
			m_DoubleLeaderSkillWaitTime -= DeltaTime();
			if (0 > m_DoubleLeaderSkillWaitTime) {
				m_DoubleLeaderSkillWaitTime = 0;
			}
			return false;
		}
		// ボスの演出中
		if (m_IsDangerMotion) { return false; }

		Skill sk = null;
		Unit unit = null;
		// リーダー持ち監査 フレンド限定
		if (BattleData.GetHelperUnitData().Friend) {
			unit = BattleData.GetHelperUnitData();
			sk = unit.NowStatus.LeaderSkill;
			if (unit.NowStatus.LeaderSkillActivate) {
				return false;
			}
		}

		// リーダースキルなし
		if (null == sk) {
			return false;
		}
		
		if (LeaderSkillConditions(sk, unit)) {
			Unit[] target = null;
			// 特殊スキル対象
			if (Status.TARGET.SP_STOCK == sk.Target) {
				m_BattleSkillDataList.SetSkill(sk);
			}
			
			// 対象取得
			// 死んでてもOK 条件はTarget（使用不能対策）
			// 自分全員
			else if (Status.TARGET.ALL == sk.Target) {
				target = new Unit[7];
				for (int i=0; i<3; i++) {
					target[i] = BattleData.GetCharacterUnitData(i);
				}
				target[3] = BattleData.GetHelperUnitData();
				for (int i=0; i<3; i++) {
					target[4 + i] = BattleData.GetAssistCharacterUnitData(i);
				} 
				
			}
			// 自分だけ
			else if (Status.TARGET.MY == sk.Target) {
				target = new Unit[1];
				target[0] = unit;
			}
			else if (Status.TARGET.ELEMENT == sk.Target) {
				target = new Unit[7];
				for (int i=0; i<3; i++) {
					if (null == BattleData.GetCharacterUnitData(i)) { continue; }
					// 自分と同属性の場合
					if (unit.Attribute.Element == BattleData.GetCharacterUnitData(i).Attribute.Element) {
						target[i] = BattleData.GetCharacterUnitData(i);
					}
				}
				if (unit.Attribute.Element == BattleData.GetHelperUnitData().Attribute.Element) {
					target[3] = BattleData.GetHelperUnitData();
				}
				for (int i=0; i<3; i++) {
					if (null == BattleData.GetAssistCharacterUnitData(i)) { continue; }
					// 自分と同属性の場合
					if (unit.Attribute.Element == BattleData.GetAssistCharacterUnitData(i).Attribute.Element) {
						target[4 + i] = BattleData.GetAssistCharacterUnitData(i);
					}
				}
			}
			
			//武器と同じ
			if (null != target) {
				// 状態変化上昇系（魔法陣はUIで別処理）
				if (Status.ACTION_PATTERN.STATUS_UP == sk.ActionPattern) {
					int preMaxHp = 0;
					bool maxHpset = false;
					foreach (var item in target) {
						if (null == item) { continue; }
						// 最大値保存
						preMaxHp = item.NowStatus.MaxHitPoint;
						// 倍率かけ
						BattleMath.StatusUpChange(sk, null, item);
						
						// 今と違ったら代入
						if (preMaxHp < item.NowStatus.MaxHitPoint) {
							// 生きていたら現在HPにも代入
							maxHpset = false;
							for (int unitCnt=0; unitCnt < 4; unitCnt++) {
								if (null == m_CharacterUnit[unitCnt]) { continue; }
								if (item.ID == m_CharacterUnit[unitCnt].Unit.ID) {
									m_CharacterUnit[unitCnt].SetMaxGaugeHp();
									maxHpset = true;
									break;
								}
							}
							if (!maxHpset) {
								item.NowStatus.HitPoint = item.NowStatus.MaxHitPoint;
							}
						}
					}
				}
				
				// 状態変化回復系（味方限定なのでnullチェック不要） 発動条件
				else if (Status.ACTION_PATTERN.HEAL_PARTY == sk.ActionPattern && 100 < sk.SupportPattern) {
					foreach (var item in target) {
						if (null == item) { continue; }
						BattleMath.GoodStatus(sk, null, item);
					}
				}
				
			}
			unit.NowStatus.LeaderSkillActivate = true;
			SetWindowData(unit, BattleSpeech.TYPE.LEADER_SKILL);
			CutInHelperStart( m_HelperCutinTex, sk.Name );
			return true;
		}
		return false;
	}

	/// <summary>
	/// Applies the princess support skill once at LOAD_END. SP_STOCK skills go to the skill list,
	/// and ALL applies status-up or heal to every loaded ally and every assist data entry. Other
	/// targets are ignored.
	/// </summary>
	private void StartBlessSupportSkill(){
		Skill sk = BattleData.GetPrincessSupportSkill();
		if(null == sk) { return;}
		
		// 特殊スキル対象
		if (Status.TARGET.SP_STOCK == sk.Target) {
			m_BattleSkillDataList.SetSkill(sk);
		}
		// 味方全員 全員だから条件は無いわ
		else if (Status.TARGET.ALL == sk.Target) {
			int preMaxHp;
			foreach (var item in m_CharacterUnit) {
				if (null == item) { continue; }
				// 状態変化上昇系（魔法陣はUIで別処理）
				if (Status.ACTION_PATTERN.STATUS_UP == sk.ActionPattern) {
					// 最大値保存
					preMaxHp = item.Unit.NowStatus.MaxHitPoint;
					// 倍率かけ
					BattleMath.StatusUpChange(sk, null, item.Unit);
					
					// 今と違ったら代入
					if (preMaxHp < item.Unit.NowStatus.MaxHitPoint) {
						// Loaded allies refill through SetMaxGaugeHp when max HP grows, while
						// assist data below has HitPoint set directly.
						item.SetMaxGaugeHp();
					}
				}
				
				// 状態変化回復系（味方限定なのでnullチェック不要） 発動条件
				else if (Status.ACTION_PATTERN.HEAL_PARTY == sk.ActionPattern && 100 < sk.SupportPattern) {
					BattleMath.GoodStatus(sk, null, item.Unit);
				}
			}

			for (int i=0; i<3; i++) {
				if (null == BattleData.GetAssistCharacterUnitData(i)) { continue; }
				Unit unit = BattleData.GetAssistCharacterUnitData(i);
				// 状態変化上昇系（魔法陣はUIで別処理）
				if (Status.ACTION_PATTERN.STATUS_UP == sk.ActionPattern) {
					// 最大値保存
					preMaxHp = unit.NowStatus.MaxHitPoint;
					// 倍率かけ
					BattleMath.StatusUpChange(sk, null, unit);
					
					// 今と違ったら代入
					if (preMaxHp < unit.NowStatus.MaxHitPoint) {
						unit.NowStatus.HitPoint = unit.NowStatus.MaxHitPoint;
					}
				}
				
				// 状態変化回復系（味方限定なのでnullチェック不要） 発動条件
				else if (Status.ACTION_PATTERN.HEAL_PARTY == sk.ActionPattern && 100 < sk.SupportPattern) {
					BattleMath.GoodStatus(sk, null, unit);
				}
			}
		}
	}

	// 回復
	public void ItemHeal() {
		// Item effects act on every loaded ally, whether dead or alive.
		for (int i=0; i<4; i++) {
			if (null == m_CharacterUnit[i]) { continue; }
			m_CharacterUnit[i].CompelHeal();
		}
	}
	// 医療品
	public void ItemMedical() {
		for (int i=0; i<4; i++) {
			if (null == m_CharacterUnit[i]) { continue; }
			m_CharacterUnit[i].CompelMedical();
		}
	}
	// スペシャルゲージ
	public void ItemSpGauge() {
		for (int i=0; i<4; i++) {
			if (null == m_CharacterUnit[i]) { continue; }
			// Each loaded ally gets 50 SP gauge through BattleMath.
			BattleMath.SpecialSkillGaugeAdd(m_CharacterUnit[i].Unit, 50.0f );
		}
	}
	// 祝福
	public void ItemBlessGauge() {
		// Adds 20 without a cap. BlessGaugeUpdate clamps the gauge to 100 on its next unpaused
		// frame once it passes 100.
		BattleData.GetBattleInfo().BlessGauge += 20;
	}

	// 味方を生き返らせる
	private void SetRevial() {
		// Revives every loaded ally, including the helper in slot 3.
		for (int i=0; i<4; i++) {
			if (null == m_CharacterUnit[i]) { continue; }
			m_CharacterUnit[i].SetRevial( true );
		}
	}
	// ボスが必殺に入るセリフを入れる
	private void SetWordBossSkill() {
		// Shows the boss-special line for every loaded ally. SetWindowData skips dead and
		// non-character units.
		for (int i=0; i<4; i++) {
			if (null == m_CharacterUnit[i]) { continue; }
			SetWindowData(m_CharacterUnit[i].Unit, BattleSpeech.TYPE.BOSS_SP_SKILL);
		}
	}

	// データセーブ
	private void DataSave() {
		// Snapshots live positions into the stage data: party slots 0 to 2, the helper from slot
		// 3, and enemies by slot. It also stores the stage camera position and saves everything
		// with the battle info and unit data through the shared BattleSave.
		Vector3[] unitarray = new Vector3[3];

		for (int i=0; i<3; i++) {
			if (null == m_CharacterUnit[i]) { continue; }
			unitarray[i] = m_CharacterUnit[i].transform.position;
		}
		
		// Enemy arrays are GetEnemyMax long, keeping their indices aligned with m_Enemy.
		Vector3[] enemyarray = new Vector3[BattleData.GetStageData().GetEnemyMax()];
		Unit[] enemyUnitArray = new Unit[BattleData.GetStageData().GetEnemyMax()];
		for (int i=0; i<BattleData.GetStageData().GetEnemyMax(); i++){
			if (null == m_Enemy[i]) { continue; }
			enemyarray[i] = m_Enemy[i].transform.position;
			enemyUnitArray[i] = m_Enemy[i].Unit;
		}
		
		Stage stageData = BattleData.GetStageData();
		stageData.SetUnitPostion(unitarray, m_CharacterUnit[3].transform.position, enemyarray);	// stage
		stageData.SetCameraPos(m_Stage.GetCameraPos());	// カメラ(よく数値変わる）
		// セーブ
		BattleSaveData tmpdata = new BattleSaveData( BattleData.GetBattleInfo(), BattleData.GetCharacterUnitData(), 
		                                            BattleData.GetHelperUnitData(), BattleData.GetAssistCharacterUnitData(), 
		                                            enemyUnitArray, stageData );
		m_BattleSave.DataSave( tmpdata );
	}

	
	// IDで探して取ってくる
	public GameObject GetSeachObject(int id) {
		// Searches allies first, then enemies, by Unit ID and returns the UnitMotion child.
		// Returns null when there is no match.
		for (int i=0; i<4; i++) {
			if (null == m_CharacterUnit[i]) { continue; }
			if (m_CharacterUnit[i].Unit.ID == id) {
				return m_CharacterUnit[i].GetComponentInChildren<UnitMotion>().gameObject; 
			}
		}
		for (int i=0; i<BattleData.GetStageData().GetEnemyMax(); i++) {
			if (null == m_Enemy[i]) { continue; }
			if (m_Enemy[i].Unit.ID == id) {
				return m_Enemy[i].GetComponentInChildren<UnitMotion>().gameObject;
			}
		}
		return null;
	}

	/// <summary>
	/// AI special-skill orders, where NONE does nothing. Each ally has a cool-down in
	/// AISpSkillTime. Once it has run out and the ally holds an SP stock, the order type decides
	/// whether its special skill fires.
	/// </summary>
	public void OrderUpdate(){
		if (BattleInfo.ORDER_TYPE.NONE == BattleData.GetBattleInfo().Order) {
			return;
		}
		
		bool hpPanyFlag = false;
		bool healFlag = false;
		if (    BattleInfo.ORDER_TYPE.HEAL   == BattleData.GetBattleInfo().Order
		     || BattleInfo.ORDER_TYPE.ALL    == BattleData.GetBattleInfo().Order) {

			// The heal flags are computed only for HEAL and ALL orders. hpPanyFlag is set when any
			// living ally is at or below half HP, and healFlag when an ally carries DEAD while
			// GetHitBadStatus also returns true.
			if (GetPartyHpWho(0.50f)) {
				hpPanyFlag = true;
			}

			for (int i=0; i<4; i++) {
				if (null == m_CharacterUnit[i]) { continue; }
				if (m_CharacterUnit[i].Unit.NowStatus.GetBadState(Status.BadStatus.DEAD) && m_CharacterUnit[i].Unit.NowStatus.GetHitBadStatus()) {
					healFlag = true;
					break;
				}
			}

		}
		
		for (int i=0; i<4; i++) {
			if (null == m_CharacterUnit[i]) { continue; }
			// PLAY中のキャラ単位でのAIの制御待ち
			if (0.0f < m_CharacterUnit[i].AISpSkillTime)
			{
				// On the frame the cool-down runs out it is only clamped to 0, so the skill can
				// fire from the next frame.
				m_CharacterUnit[i].AISpSkillTime -= DeltaTime();
				if (0.0f > m_CharacterUnit[i].AISpSkillTime)
				{
					m_CharacterUnit[i].AISpSkillTime = 0.0f;
				}
			}
			else
			{
				// ストック0
				if (0 == m_CharacterUnit[i].Unit.NowStatus.SpStock) { continue; }
				switch (BattleData.GetBattleInfo().Order) {
					
				// ALL handles every pattern. ATTACK, ATTACK_TO_STATUS_UP and HEAL need an
				// ApointObject, HEAL_PARTY and STATUS_UP fire at once, and DEAD_HEAL and HP_PANY
				// wait for their flag.
				case BattleInfo.ORDER_TYPE.ALL:
					
					if (Status.ACTION_PATTERN.ATTACK == m_CharacterUnit[i].Unit.NowStatus.SpecialSkill.ActionPattern)
					{
						if (null != m_CharacterUnit[i].ApointObject)
						{
							m_CharacterUnit[i].SetSpecialSkill(Status.ACTION_PATTERN.ATTACK);
						}
					}
					else if (Status.ACTION_PATTERN.ATTACK_TO_STATUS_UP == m_CharacterUnit[i].Unit.NowStatus.SpecialSkill.ActionPattern)
					{
						if (null != m_CharacterUnit[i].ApointObject)
						{
							m_CharacterUnit[i].SetSpecialSkill(Status.ACTION_PATTERN.ATTACK_TO_STATUS_UP);
						}
					}
					else if (Status.ACTION_PATTERN.HEAL == m_CharacterUnit[i].Unit.NowStatus.SpecialSkill.ActionPattern)
					{
						if (null != m_CharacterUnit[i].ApointObject)
						{
							m_CharacterUnit[i].SetSpecialSkill(Status.ACTION_PATTERN.HEAL);
						}
					}
					else if (Status.ACTION_PATTERN.HEAL_PARTY == m_CharacterUnit[i].Unit.NowStatus.SpecialSkill.ActionPattern)
					{
						m_CharacterUnit[i].SetSpecialSkill(Status.ACTION_PATTERN.HEAL_PARTY);
					}
					else if (Status.ACTION_PATTERN.STATUS_UP == m_CharacterUnit[i].Unit.NowStatus.SpecialSkill.ActionPattern)
					{
						m_CharacterUnit[i].SetSpecialSkill(Status.ACTION_PATTERN.STATUS_UP);
					}
					else if (Status.ACTION_PATTERN.DEAD_HEAL == m_CharacterUnit[i].Unit.NowStatus.SpecialSkill.ActionPattern)
					{
						if (healFlag)
						{
							m_CharacterUnit[i].SetSpecialSkill(Status.ACTION_PATTERN.DEAD_HEAL);
						}
					}
					else if (Status.ACTION_PATTERN.HP_PANY == m_CharacterUnit[i].Unit.NowStatus.SpecialSkill.ActionPattern)
					{
						if (hpPanyFlag)
						{
							m_CharacterUnit[i].SetSpecialSkill(Status.ACTION_PATTERN.HP_PANY);
						}
					}
					
					break;

				// ATTACK uses only attack specials that have a target.
				case BattleInfo.ORDER_TYPE.ATTACK:
					
					if (Status.ACTION_PATTERN.ATTACK == m_CharacterUnit[i].Unit.NowStatus.SpecialSkill.ActionPattern)
					{
						if (null != m_CharacterUnit[i].ApointObject)
						{
							m_CharacterUnit[i].SetSpecialSkill(Status.ACTION_PATTERN.ATTACK);
						}
					}
					
					break;
					
				// SUPPORT uses buff and heal specials, but not plain attacks or the flag-based
				// ones.
				case BattleInfo.ORDER_TYPE.SUPPORT:

					if (Status.ACTION_PATTERN.ATTACK_TO_STATUS_UP == m_CharacterUnit[i].Unit.NowStatus.SpecialSkill.ActionPattern)
					{
						if (null != m_CharacterUnit[i].ApointObject)
						{
							m_CharacterUnit[i].SetSpecialSkill(Status.ACTION_PATTERN.ATTACK_TO_STATUS_UP);
						}
					}
					else if (Status.ACTION_PATTERN.HEAL == m_CharacterUnit[i].Unit.NowStatus.SpecialSkill.ActionPattern)
					{
						if (null != m_CharacterUnit[i].ApointObject)
						{
							m_CharacterUnit[i].SetSpecialSkill(Status.ACTION_PATTERN.HEAL);
						}
					}
					else if (Status.ACTION_PATTERN.HEAL_PARTY == m_CharacterUnit[i].Unit.NowStatus.SpecialSkill.ActionPattern)
					{
						m_CharacterUnit[i].SetSpecialSkill(Status.ACTION_PATTERN.HEAL_PARTY);
					}
					else if (Status.ACTION_PATTERN.STATUS_UP == m_CharacterUnit[i].Unit.NowStatus.SpecialSkill.ActionPattern)
					{
						m_CharacterUnit[i].SetSpecialSkill(Status.ACTION_PATTERN.STATUS_UP);
					}
					
					break;
					
				// HEAL uses only DEAD_HEAL and HP_PANY, each gated by its flag.
				case BattleInfo.ORDER_TYPE.HEAL:

					if (Status.ACTION_PATTERN.DEAD_HEAL == m_CharacterUnit[i].Unit.NowStatus.SpecialSkill.ActionPattern)
					{
						if (healFlag)
						{
							m_CharacterUnit[i].SetSpecialSkill(Status.ACTION_PATTERN.DEAD_HEAL);
						}
					}
					else if (Status.ACTION_PATTERN.HP_PANY == m_CharacterUnit[i].Unit.NowStatus.SpecialSkill.ActionPattern)
					{
						if (hpPanyFlag)
						{
							m_CharacterUnit[i].SetSpecialSkill(Status.ACTION_PATTERN.HP_PANY);
						}
					}
					break;
				}
			}
		}
	}

	// ロックオン解除など
	public void ScrollMode(StageMain.SCROLL_MODE mode) {
		m_Stage.ScrollMode = mode;
	}

	// IOSのホーム、マルチタスク、ロック使用時の処理 

	private void OnApplicationPause( bool pauseStatus ){

		// 時間制限はポーズを挟んでもごまかせないように
		if (5 == BattleData.GetBattleInfo().QuestType) {
			// 解除時
			if (!pauseStatus) {
				// 止まってたのを計算して引けばよかろうよ タイムUP判定は起動中チェックしてるから大丈夫
				if (0f >= m_RidePauseTime) { return; }
				// For QuestType 5, the real time spent suspended comes off the timer on resume.
				// Example: suspended at 100 s real time and resumed at 130 s takes 30 s off
				// BattleTime (clamped at 0) and adds 30 to CourseTime.
				float pauseTime = Time.realtimeSinceStartup - m_RidePauseTime; 
				m_RidePauseTime = 0f;
				BattleData.GetBattleInfo().BattleTime -= pauseTime;
				if (0f > BattleData.GetBattleInfo().BattleTime) { BattleData.GetBattleInfo().BattleTime = 0f; }
				BattleData.GetBattleInfo().CourseTime += pauseTime;
				return;
			}
			else {
				// Records when the suspend began. A value of 0 means nothing was recorded, and a
				// resume then changes nothing.
				m_RidePauseTime = Time.realtimeSinceStartup;
			}
		}
		else {
			// 解除時は何もしない
			if (!pauseStatus) {
				return;
			}
		}
		

		// 起動出来てないとか
		if (null == m_BattleUI) {
			// On suspend, the pause menu opens only if the battle UI exists and is active, the
			// tutorial speed-panel rule allows it, and the game is not already paused. The last
			// check matters because BattlePause toggles and would otherwise unpause.
			return;
		}
		if (!m_BattleUI.gameObject.activeSelf) {
			return;
		}
		if (!m_BattleUI.BattleSpeedPanel.activeSelf && !TutorialProgress.IsFinished) {
			// チュートリアル中でスピードパネルが出ていない時は入らない
			return;
		}
		// 二回起動してポーズ解除してしまわないように
		if (m_Pause) {
			return;
		}
		
		BattlePause();

	}



	// コンボ用途のチェイン
	private void ChainUpdate () {
		// Counts the combo window down in battle time. When it expires, the chain count resets.
		// The gauge shows the time left divided by 3, so 1.5 seconds left shows 0.5.
		if (0 < m_ChainTime) {
			m_ChainTime -= DeltaTime ();
			if(0 > m_ChainTime) {
				m_ChainTime = 0;
				m_ChainNumber = 0;
				m_BattleUI.ChainEnd();
			}

			// UI管理
			float chainGage = m_ChainTime / 3.0f;
			m_BattleUI.ChainGage(chainGage);
			
		}
		else {
			m_BattleUI.ChainGage(0);
		}
	}


	/// <summary>
	/// Clears the chain count, window and UI. Failure, clear and assist change call it.
	/// </summary>
	public void ChainReset () {
		m_ChainTime = 0f;
		m_ChainNumber = 0;
		m_BattleUI.ChainEnd();
		m_BattleUI.ChainGage(0f);
	}
	public int		ChainNumber	{ get { return m_ChainNumber; } }
	public float	ChainTime	{ get { return m_ChainTime; } }

	/// <summary>
	/// Chains count only after the tutorial is finished and with no AI order set. A hit inside the
	/// window adds one and updates the UI, and every accepted hit restarts the 3-second window, so
	/// the first hit only opens it with the count still 0.
	/// </summary>
	public void ChainStart () {
		// チュートリアル中は連鎖を避けておきましょうね
		if (!TutorialProgress.IsFinished) {
			return;
		}
		if (BattleInfo.ORDER_TYPE.NONE != BattleData.GetBattleInfo().Order) {
			return;
		}
		if (0 < m_ChainTime) {
			m_ChainNumber ++;
			m_BattleUI.ChainStart(m_ChainNumber);
		}
		
		m_ChainTime = 3.0f;
	}



	// アシスタント選択機能

	// 交代起動
	public void AssistChange() {
		// チェインリセット
		ChainReset();
		
		// Player-requested swap along the same path as the wipe-out swap. The pause from
		// DispChange stays on until ASSIST_CHANGE_WAIT lifts it.
		StartCoroutine(ChangeUnitLoad());
		m_Sequence = SEQUENCE.ASSIST_CHANGE;
		m_BattleUIChangeWindow.gameObject.SetActive(false);
	}

	// 交代開く
	public void DispChange() {
		// そもそもポーズ押せん
		if (m_BlessOn) { return; }
		// Same guards and toggle as BattlePause, but it opens the assist change window instead of
		// the pause window.
		if (m_Sequence == SEQUENCE.CUTIN) { return; }
		if (m_Sequence == SEQUENCE.CONCENTRATE) { return; }
		
		if (!m_Pause) {
			m_BattleUI.ActiveOff();
			m_BattleUIChangeWindow.gameObject.SetActive(true);
		}
		else {
			m_BattleUI.gameObject.SetActive(true);
			m_BattleUIChangeWindow.gameObject.SetActive(false);
		}
		Pause();
	}
}
