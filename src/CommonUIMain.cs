/*
 * Acts as the persistent shared UI layer that sits above every scene: the footer menu, the user
 * status panel, the back and system-menu buttons, and the notification badges. Static helpers load
 * scenes through a black fade and hand them a parameter through CurrentParameter, slide between
 * panels, and open detail or sort windows. Every one of these helpers pushes an entry onto one
 * back-button stack owned by the single instance, and OnBackButtonClicked pops and runs the top
 * entry. Per-frame work is a chain of Action states in m_currentState that refreshes the
 * home-screen balloons, plus a coroutine that redraws stamina and the recovery countdown once a
 * second. The instance must exist, and its Start must have run, before panel changes are allowed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using Belrador.Extensions;
using Belrador.System.Exception;
using Debug = UnityEngine.Debug;

/// <summary>
/// Scene-wide singleton reached through Instance. The loading flag, the current level, the
/// transition parameter and the UIMain cache are static, so they outlive the object, while the back
/// stack and all widgets belong to the instance.
/// </summary>
public class CommonUIMain : BelradorUI
{
	/// <summary>
	/// Scene names passed to SysLoad.SceneLoad and compared against the requested name in
	/// GotoNextScene_Impl and ToggleSelecedButton, so each value must match the scene name exactly,
	/// including its case.
	/// </summary>
	public const string SCENE_HOME = "Home";
	public const string SCENE_USER_ENTRY = "UserEntry";
	public const string SCENE_MODEL_CHANGE = "ModelChange";
	public const string SCENE_PRINCESS_ROOM = "PrincessRoom";
	public const string SCENE_TITLE = "Title";
	public const string SCENE_DAILY_WORD = "DailyWord";
	public const string SCENE_USER_REGISTRATION = "UserRegistration";
	public const string SCENE_LOGIN_BONUS = "LoginBonus";
	public const string SCENE_ANNOUNCEMENTS = "Announcements";
	public const string SCENE_GACHA_MENU = "Gachamenu";
	public const string SCENE_PARTY_MENU = "PartyMenu";
	public const string SCENE_FRIEND_MENU = "FriendMenu";
	public const string SCENE_QUEST = "Quest";
	public const string SCENE_SYSTEM_MENU = "SystemMenu";
	public const string SCENE_MESSAGE_BOX = "MessageBoxList";
	public const string SCENE_CRYSTAL_SHOP = "Crystalshop";
	public const string SCENE_MAINTENANCE = "Maintenance";
	public const string SCENE_ITEM_LIST = "Itemlist";

	/// <summary>
	/// Set to true in Awake and back to false in Destroy; LoadCommonScene refuses to start another
	/// additive load while it is true.
	/// </summary>
	public static bool IsSceneLoaded
	{
		get { return CommonUIMain.m_isSceneLoaded; }
		set { CommonUIMain.m_isSceneLoaded = value; }
	}

	private static bool m_isSceneLoaded;
	private static CommonUIMain m_instance;
	private bool m_initialized;
	/// <summary>
	/// -1 means no OnLevelWasLoaded call has happened yet; GotoNextScene_Impl sees a negative value
	/// and falls back to level 1 as the back target.
	/// </summary>
	private static int m_currentLevel = -1;
	private static string m_currentLevelName;
	/// <summary>
	/// Written just before each SysLoad.SceneLoad so the newly loaded scene can read it. A forward
	/// move stores the caller's parameter here, and a back move stores the afterBack
	/// Action&lt;BelradorUIMain&gt;.
	/// </summary>
	private static object m_parameter;
	/// <summary>
	/// Lazy cache for UIMain, cleared in OnLevelWasLoaded so that each new scene's BelradorUIMain
	/// is looked up again.
	/// </summary>
	private static BelradorUIMain s_uiMainCache;
	/// <summary>
	/// LIFO history of back-button actions. The bottom entry is the "(Home)" action pushed by Start
	/// or InitBackButtonStack, and each panel, window or scene move pushes one more entry above it.
	/// </summary>
	private System.Collections.Generic.Stack<CommonUIMain.BackBehaviour> m_backButtonFuncs = new Stack<BackBehaviour>();

	[SerializeField, AssertNotNull]
	private UnityEngine.GameObject m_footerMenu;
	[SerializeField, AssertNotNull]
	private UnityEngine.GameObject m_statusPanel;
	[SerializeField, AssertNotNull]
	private UILabel m_userName;
	[SerializeField, AssertNotNull]
	private UILabel m_level;
	[SerializeField, AssertNotNull]
	private UISprite m_levelGuage;
	[SerializeField, AssertNotNull]
	private UILabel m_gold;
	[SerializeField, AssertNotNull]
	private UILabel m_crystal;
	[SerializeField, AssertNotNull]
	private UILabel m_currentStamina;
	[SerializeField, AssertNotNull]
	private UILabel m_maxStamina;
	[SerializeField, AssertNotNull]
	private UISprite m_staminaGauge;
	[SerializeField, AssertNotNull]
	private UISprite m_staminaGaugeFrame;
	[SerializeField, AssertNotNull]
	private UIButton m_systemMenuButton;
	[SerializeField, AssertNotNull]
	private UIButton m_backButton;
	[SerializeField, AssertNotNull]
	private UIButton m_homeButton;
	[SerializeField, AssertNotNull]
	private UIButton m_gatchaButton;
	[SerializeField, AssertNotNull]
	private UIButton m_partyButton;
	[SerializeField, AssertNotNull]
	private UIButton m_friendButton;
	[SerializeField, AssertNotNull]
	private UIButton m_questButton;
	[SerializeField]
	private UIButton m_raidButton;
	[SerializeField, AssertNotNull]
	private UISprite m_raidClosedButton;
	[SerializeField, AssertNotNull]
	private UIButton m_messageBox;
	[SerializeField, AssertNotNull]
	private UISprite m_presentCountBase;
	[SerializeField, AssertNotNull]
	private UILabel m_presentCount;
	[SerializeField, AssertNotNull]
	private UISprite m_saleBalloon;
	[SerializeField, AssertNotNull]
	private UISprite m_campaignGachaBalloon;
	[SerializeField, AssertNotNull]
	private UISprite m_eventGachaBalloon;
	[SerializeField, AssertNotNull]
	private UnityEngine.GameObject m_GachaNotice;
	[SerializeField, AssertNotNull]
	private UILabel m_GachaNoticeLabel;
	[SerializeField, AssertNotNull]
	private UISprite m_guerrilaQuestBalloon;
	[SerializeField, AssertNotNull]
	private UISprite m_eventQuestBalloon;
	[SerializeField, AssertNotNull]
	private UILabel m_apRemainBase;
	[SerializeField, AssertNotNull]
	private UILabel m_apRemainLabel;
	[SerializeField, AssertNotNull]
	private UISprite m_friendOfferBase;
	[SerializeField, AssertNotNull]
	private UILabel m_friendOfferCountLabel;
	[SerializeField, AssertNotNull]
	private UISprite m_raidNotificationIcon;
	[SerializeField, AssertNotNull]
	private ButtonToggler m_homeButtonToggle;
	[SerializeField, AssertNotNull]
	private ButtonToggler m_gatchaButtonToggle;
	[SerializeField, AssertNotNull]
	private ButtonToggler m_partyButtonToggle;
	[SerializeField, AssertNotNull]
	private ButtonToggler m_friendButtonToggle;
	[SerializeField, AssertNotNull]
	private ButtonToggler m_questButtonToggle;
	[SerializeField, AssertNotNull]
	private ButtonToggler m_raidButtonToggle;
	private UnityEngine.GameObject m_touchEffect;

	/// <summary>
	/// Format pattern read from the label's inspector text in Awake; SetUserStatus fills it with
	/// the remaining recovery time.
	/// </summary>
	private string m_apBalloonFormat;

	/// <summary>
	/// Each of these six fields holds the button's first onClick delegate, saved in Awake so
	/// ResetEventHandler can put it back after OverrideButtonEvent has replaced it.
	/// </summary>
	private EventDelegate m_homeOriginalHandler;

	private EventDelegate m_gatchaOriginalHandler;

	private EventDelegate m_partyOriginalHandler;

	private EventDelegate m_friendOriginalHandler;

	private EventDelegate m_questOriginalHandler;

	private EventDelegate m_messageBoxOriginalHandler;

	/// <summary>
	/// Current step of the balloon-check state machine, run once per Update. Each step assigns the
	/// next one, and null stops the chain.
	/// </summary>
	private System.Action m_currentState;

	/// <summary>
	/// Handle to the running RecoveryAP coroutine, started in Start.
	/// </summary>
	private IEnumerator m_reecovery;

	/// <summary>
	/// Code of the first available gacha whose GachaType is 1, found by InitFreeGachaCode and used
	/// for the gacha notice badge.
	/// </summary>
	private string m_FriendGachacode;

	private User m_user;
	private int m_friendOfferCount;

	/// <summary>
	/// シーン遷移時に渡すパラメータ
	/// </summary>
	public static object CurrentParameter
	{
		get { return CommonUIMain.m_parameter; }
		set { CommonUIMain.m_parameter = value; }
	}

	/// <summary>
	/// 現在のシーンのUIMainを返す
	/// </summary>
	/// <value>The U I main.</value>
	public static BelradorUIMain UIMain
	{
		get
		{
			// Unity's == also reports a destroyed object as null, so a BelradorUIMain left over
			// from an unloaded scene triggers a fresh FindObjectOfType.
			if(null == s_uiMainCache)
			{
				s_uiMainCache = UnityEngine.Object.FindObjectOfType<BelradorUIMain>();
			}
			return s_uiMainCache;
		}
	}

	/// <summary>
	/// CommonUIMainインスタンス
	/// </summary>
	public static CommonUIMain Instance
	{
		get
		{
			// インスタンスがnullならどっかから取得する。それでもnullならEX
			if (CommonUIMain.m_instance == (CommonUIMain) null)
			{
				// Used only when no instance is cached yet. More than one CommonUIMain in the
				// loaded scenes throws ApplicationError, and none at all throws
				// CommonUIIsNullError.
				CommonUIMain[] c = UnityEngine.Object.FindObjectsOfType<CommonUIMain>();
				if (1 < c.Length)
				{
					throw new Belrador.System.Exception.ApplicationError("CommonUIが二重に読み込まれていrます");
				}
				if (c.Length > 0 && c[0] != null)
				{
					CommonUIMain.m_instance = c[0];
					// Keeps the found instance alive across later scene loads, so it is only
					// searched for once.
					UnityEngine.Object.DontDestroyOnLoad(m_instance);
					DebugCommon.Trace("Get CommonUI instance: {0}" + m_instance.GetInstanceID());
				}
				else
				{
					throw new Belrador.System.Exception.CommonUIIsNullError();
				}
			}
			return CommonUIMain.m_instance;
		}
	}

	/// <summary>
	/// CommonUIの利用可能かどうか。
	/// </summary>
	public static bool IsAvailable
	{
		get
		{
			// Checks only the cached field without searching the scene, so it stays false until
			// Instance has been read successfully at least once.
			return (CommonUIMain.m_instance != (CommonUIMain)null);
		}
	}

	/// <summary>
	/// 次のパネルに遷移する。
	/// </summary>
	/// <param name="currentPanelObj">Current panel object.</param>
	/// <param name="nextPanelObj">Next panel object.</param>
	/// <param name="tweenForwardFinishedFunc">Tween forward finished func.</param>
	/// <param name="tweenBackBeforeFunc">Tween back before func.</param>
	/// <param name="tweenBackFinishedFunc">Tween back finished func.</param>
	public static void GotoNextPanel(UnityEngine.GameObject currentPanelObj, 
	                                 UnityEngine.GameObject nextPanelObj,
	                                 System.Action tweenForwardFinishedFunc = null,
	                                 System.Action tweenBackBeforeFunc = null,
	                                 System.Action tweenBackFinishedFunc = null,
	                                 System.Func <UnityEngine.GameObject> getCurrentPanelFunc = null, 
	                                 System.Func<UnityEngine.GameObject> getNextPanelFunc = null
	                                 )
	{
		// Reading Instance here can throw when no CommonUIMain exists. IsInitialized becomes true
		// only at the end of Start, so calling this method from an Awake throws.
		if(!CommonUIMain.Instance.IsInitialized)
		{
			throw new ApplicationError("初期化が未完了です");
		}

		if(null == currentPanelObj)
		{
			throw new ApplicationError("遷移元のパネルが設定されていない");
		}

		// nextPanelObj is dereferenced without a check, so callers must pass a live object.
		var currentPanel = currentPanelObj.GetComponent<UIPanel>();
		var nextPanel = nextPanelObj.GetComponent<UIPanel>();

		// PanelChange makes IsUILocked true, so back presses are ignored until the fade-in
		// completion action sets the state back to Normal.
		CommonUIMain.Instance.BehaviourState = State.PanelChange;
		TweenManager.PlayTween(currentPanel.gameObject, TweenManager.TWEEN_PANEL_ZOOM_FADE_OUT, true, true);
		// Only the incoming panel's tween gets a completion action, so tweenForwardFinishedFunc
		// runs once, after the new panel has faded in.
		TweenManager.PlayTween(nextPanel.gameObject, TweenManager.TWEEN_PANEL_ZOOM_FADE_IN, true, false, () =>
		{
			if(null != tweenForwardFinishedFunc)
			{
				tweenForwardFinishedFunc();
			}
			CommonUIMain.Instance.BehaviourState = State.Normal;
		});

		// The two panels are captured as locals so the back action can replace them through
		// getCurrentPanelFunc and getNextPanelFunc when the captured objects have since been
		// destroyed.
		UnityEngine.GameObject backTo = currentPanelObj;
		UnityEngine.GameObject backFrom = nextPanelObj;
		// The entry is tagged with the source panel's name, so RemoveBackButtonBehavior can
		// discard a run of entries from the same panel. When cancel is called, ExecuteBack pushes
		// this entry back onto the stack.
		CommonUIMain.Instance.PushBackButtonBehavior((System.Action cancel) =>
		{
			// 結局ここを抜けた後にバックボタンが元に戻るので、戻先、遷移先のパネルが何回も
			// 実行される場合はインスタンスがおかしくなる。
			// 参照渡しの予定だったがここで再取得する。
			if(null == backTo && null != getCurrentPanelFunc)
			{
				backTo = getCurrentPanelFunc();
			}

			if(null == backFrom && null != getNextPanelFunc)
			{
				backFrom = getNextPanelFunc();
			}

			// Unity's null check is also true after the UIPanel component has been destroyed; the
			// panel is then fetched again from backFrom, which may itself have just been
			// re-fetched.
			if(null == nextPanel)
			{
				// ここはMonobehaviorが指すUIPanelなのでGetComponentしていい
				nextPanel = backFrom.GetComponent<UIPanel>();
			}

			// Reverse move: the previous panel (backTo) is given the fade-out tween with the first
			// bool false, which looks like a reverse play, and is assumed to bring it back. The UI
			// stays locked until that tween's completion action runs tweenBackFinishedFunc and
			// returns to Normal.
			System.Action back = new System.Action(() => {
				if(null != tweenBackBeforeFunc)
				{
					tweenBackBeforeFunc();
				}

				CommonUIMain.Instance.BehaviourState = State.PanelChange;
				TweenManager.PlayTween(backTo, TweenManager.TWEEN_PANEL_ZOOM_FADE_OUT, false, false,
				                       () => {
					if(null != tweenBackFinishedFunc)
					{
						tweenBackFinishedFunc();
					}
					CommonUIMain.Instance.BehaviourState = State.Normal;
				});
				TweenManager.PlayTween(backFrom, TweenManager.TWEEN_PANEL_ZOOM_FADE_IN, false, true);
			});

			// Panels with unsaved changes show a confirmation dialog. Yes discards the changes and
			// goes back. No calls cancel, which pushes this entry back so a later press can try
			// again.
			BelradorUIPanel belradorPanel = nextPanel.GetComponent<BelradorUIPanel>();
			if(null != belradorPanel && belradorPanel.IsNeedConfirm())
			{
				belradorPanel.ConfirmDialog.SetYesClicked(new EventDelegate.Callback(() => {
					belradorPanel.DiscardChanges();
					belradorPanel.AfterConfirm();
					back();
				}));
				belradorPanel.ConfirmDialog.SetNoClicked(new EventDelegate.Callback(() => {
					belradorPanel.AfterConfirm();
					cancel();
				}));
				belradorPanel.BeforeConfirm();
				belradorPanel.ConfirmDialog.Show();
			}
			else
			{
				// Without a confirmation, the move is handed to CallLater on the panel and is not
				// started within this call.
				nextPanel.CallLater(back);
			}

		}, currentPanelObj.name);
	}

	/// <summary>
	/// 共通UIシーンをロードする。
	/// </summary>
	public static void LoadCommonScene()
	{
		// Warns and returns while the flag is set, so a second additive load of CommonUI is not
		// started. The flag becomes true only when the loaded object's Awake runs.
		if(CommonUIMain.m_isSceneLoaded)
		{
			UnityEngine.Debug.LogWarning("シーンのロード中です");
			return;
		}
		SysLoad.SceneLoadAdditive("CommonUI");
	}
	
	/// <summary>
	/// 指定したシーンに遷移する。シーン遷移完了までは画面がロックされ操作を受け付けない。
	/// </summary>
	/// <param name="sceneName">Scene name.</param>
	/// <param name="notReturnToCurrentScene">Makes it not return to current scene.</param>
	/// <param name="parameter">Parameter.</param>
	/// <param name="afterBack">Execute After Back</param>
	/// <param name="playSE">遷移時に決定音を鳴らす</param>
	/// <param name="reloadResource">読み込み済みのアセットバンドルを解放し、遷移先で読み直させる</param>
	/// <param name="isSave">今のシーンの終了前処理（BeforeExitScene、保存など）を行う</param>
	/// <param name="onFailed">終了前処理が遷移を断ったときに呼ぶ</param>
	public static void GotoNextScene(string sceneName, bool notReturnToCurrentScene = false, object parameter = null, System.Action<BelradorUIMain> afterBack = null, bool playSE = false, bool reloadResource = false, bool isSave = true, System.Action onFailed = null)
    {
		// The sound plays and bundles are unloaded before the save check, so both happen even when
		// BeforeExitScene later refuses the move.
		if(playSE)
		{
			SoundManager.Instance.PlaySE(SoundManager.SE_02);
		}
		if(reloadResource)
		{
			AssetBundleManager.UnloadAll();
		}
		// When isSave is true and the scene has a BelradorUIMain, the move waits for its
		// asynchronous BeforeExitScene. Success continues into GotoNextScene_Impl, and refusal
		// calls only onFailed, leaving the back stack and the current scene unchanged.
		if(null != UIMain && isSave)
		{
			UIMain.BeforeExitScene((bool isSuccess) => 
			{
				if(isSuccess)
				{
					GotoNextScene_Impl(sceneName, notReturnToCurrentScene, parameter, afterBack);
				}
				else if(null != onFailed)
				{
					onFailed();
				}
			}, false);
		}
		else
		{
			GotoNextScene_Impl(sceneName, notReturnToCurrentScene, parameter, afterBack);
		}
	}

	/// <summary>
	/// ルール違反ユーザを強制送還
	/// </summary>
	public static void GotoTitleForcibly()
	{
		// Fades to black over 1.0 seconds, then removes any Loading overlay and loads Title
		// directly, skipping GotoNextScene and the back stack entirely.
		Fade.StartAlphaFade(UnityEngine.Color.black, 0, 1.0f, 0, () => 
		                    {
			var loadingPanel = UnityEngine.Object.FindObjectOfType<Loading>();
			if(null != loadingPanel)
			{
				UnityEngine.Object.Destroy(loadingPanel.gameObject);
			}
			SysLoad.SceneLoad(SCENE_TITLE);
		});
	}

	/// <summary>
	/// 指定したシーンに遷移する。シーン遷移完了までは画面がロックされ操作を受け付けない。
	/// </summary>
	/// <param name="sceneName">Scene name.</param>
	/// <param name="notReturnToCurrentScene">Makes it not return to current scene.</param>
	/// <param name="parameter">Parameter.</param>
	private static void GotoNextScene_Impl(string sceneName, bool notReturnToCurrentScene = false, object parameter = null, System.Action<BelradorUIMain> afterBack = null)
	{
		// If today's login bonus has not been received, the login bonus scene is loaded instead
		// of the home scene.
		if(SCENE_HOME == sceneName && TutorialProgress.IsFinished && !User.TodaysLoginBonusReceived)
		{
			// Home becomes LoginBonus while today's bonus has not been received. The next check
			// can't then undo it, because it needs the opposite flag value; it only turns a direct
			// LoginBonus request into DailyWord once the bonus has been received. Neither swap
			// happens before the tutorial has finished.
			sceneName = SCENE_LOGIN_BONUS;
		}
		if(SCENE_LOGIN_BONUS == sceneName && TutorialProgress.IsFinished && User.TodaysLoginBonusReceived)
		{
			sceneName = SCENE_DAILY_WORD;
		}

		// Passing true skips pushing an entry that returns to the current scene; the footer
		// buttons use this after clearing the stack.
		if(!notReturnToCurrentScene)
		{
			// 戻り先シーンを予約。遷移先でGotoNextScene関数内の引数からこのシーンに戻るバックボタン動作が登録される。
			var backToLevel = m_currentLevel;
			// Example: before any OnLevelWasLoaded call, m_currentLevel is -1, so the back entry
			// loads level 1, which the warning names as HOME.
			if(0 > backToLevel)
			{
				UnityEngine.Debug.LogWarning("*** 現在のシーンインデックスが取得できなかった為、戻り先をHOMEに設定します。");
				backToLevel = 1;
			}
			UnityEngine.Debug.Log("*** reserve back to level : " + backToLevel);

			// A scene that implements ICustomBack supplies its OnBack as afterBack, unless the
			// caller passed its own. The value later reaches the returning scene through
			// CurrentParameter.
			var mainView = UnityEngine.Object.FindObjectOfType<BelradorUIMain>();
			if(mainView is ICustomBack && null == afterBack)
			{
				afterBack = (mainView as ICustomBack).OnBack;
			}

			// The entry is tagged with the name of the scene being left. Its back action reloads
			// that scene by build index, which OnLevelWasLoaded recorded.
			CommonUIMain.Instance.PushBackButtonBehavior((System.Action beak) =>
			{
				System.Action back = new System.Action(() => {
					UnityEngine.Debug.Log("Back to : " + backToLevel);

					CommonUIMain.Instance.BehaviourState = State.SceneChange;
					Fade.StartAlphaFade(UnityEngine.Color.black, 0, Fade.FADE_TIME, 0, () =>
					{
						CommonUIMain.CurrentParameter = afterBack;
						SysLoad.SceneLoad(backToLevel);
						CommonUIMain.Instance.BehaviourState = State.Normal;
					});
				});

				// Leaving through the back button also asks the current scene's BeforeExitScene
				// (with true this time). A refusal calls the cancel action, which pushes this
				// entry back so the user stays put and can press again.
				if(null != UIMain)
				{
					UIMain.BeforeExitScene((bool canClose) => {
						if(canClose)
						{
							back();
						}
						else
						{
							beak();
						}
					}, true);
				}
				else
				{
					back();
				}
			}, m_currentLevelName);
		}

		// The UI is locked while the screen fades out, and the parameter and scene load are
		// applied only after the fade completes.
		CommonUIMain.Instance.BehaviourState = State.SceneChange;
		Fade.StartAlphaFade(UnityEngine.Color.black, 0, Fade.FADE_TIME, 0, () =>
        {
			// Set before SysLoad.SceneLoad so the parameter is already in place when the next
			// scene's objects start.
			CurrentParameter = parameter;
			SysLoad.SceneLoad(sceneName);
			CommonUIMain.Instance.BehaviourState = State.Normal;
		});
		// 遷移先のボタンを選択状態にする。
		CommonUIMain.Instance.ToggleSelecedButton(sceneName, parameter);
	}
  
	/// <summary>
	/// キャラクター詳細の表示
	/// </summary>
	public static void ShowCharacterDetail(UnityEngine.GameObject parent, Unit unit, 
	                                       bool lockdisp, bool buttondisp, bool evolutionbutton, System.Action callback = null)
	{
		// Detail window sequence: hide the caller's non-GUI objects and all common UI, load the
		// prefab, then push a back entry that undoes both. The saved UIState brings back only the
		// parts that were visible before.
		BelradorUI ui = parent.GetComponentInParent<BelradorUI>();
		ui.HideNonGUIObjects();
		CommonUIMain.UIState savedState = CommonUIMain.Instance.HideCommonUI();
		var obj = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("UI/Common/CharacterDetail")) as UnityEngine.GameObject;
		CharacterDetail unitDetail = obj.GetComponent<CharacterDetail>();
		unitDetail.UnitData = unit;
		unitDetail.LockButtonDisp = lockdisp;
		unitDetail.ButtonDisp = buttondisp;
		unitDetail.EvolutionDisp = evolutionbutton;
		unitDetail.Show();
		// The back entry never calls cancel, so one back press always closes the window. callback
		// runs after Hide returns and is not part of Hide's completion action.
		CommonUIMain.Instance.PushBackButtonBehavior((System.Action cancel) =>
        {
			unitDetail.Hide(() => 
			{
				ui.RestoreHiddenObjects();
				CommonUIMain.Instance.RestoreUIState(savedState);
			}, true);
			if(null != callback)
			{
				callback();
			}
		}, m_currentLevelName);
	}
  
	/// <summary>
	/// 武器詳細の表示
	/// </summary>
	public static void ShowWeaponDetail(UnityEngine.GameObject parent, Weapon weapon, 
	                                    bool buttondisp, System.Action callback = null)
	{
		// Same sequence as ShowCharacterDetail, applied to the weapon detail prefab.
		BelradorUI ui = parent.GetComponentInParent<BelradorUI>();
		ui.HideNonGUIObjects();
		CommonUIMain.UIState savedState = CommonUIMain.Instance.HideCommonUI();
		var obj = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("UI/Common/WeaponDetail")) as UnityEngine.GameObject;
		WeaponDetail weaponDetail = obj.GetComponent<WeaponDetail>();
		weaponDetail.WeaponData = weapon;
		weaponDetail.ButtonDisp = buttondisp;
		weaponDetail.Show();
		CommonUIMain.Instance.PushBackButtonBehavior((System.Action cancel) =>
        {
			weaponDetail.Hide(() => 
			{
				ui.RestoreHiddenObjects();               
				CommonUIMain.Instance.RestoreUIState(savedState);
			}, true);
			if(null != callback)
			{
				callback();
			}
		}, m_currentLevelName);
	}

	/// <summary>
	/// Unitの並べ替え処理
	/// </summary>
	/// <param name="original">元データ</param>
	/// <param name="sortField">ソートフィールド名</param>
	/// <param name="sortDir">ソートディレクション名</param>
	/// <param name="sortType">ソートタイプ</param>
	/// <returns>並び替え後の配列</returns>
	public static Unit[] SortUnitsByCurrentSetting(Unit[] original, out string sortField, out string sortDir, out int sortType)
	{
		// Applies the saved unit-list sort settings without opening a window and reports the field
		// name, direction name and TargetField through the out parameters. The settings are read
		// but not written.
		var sorter = new UnitSorter();
		sorter.TargetField = SortSetting.UnitListSortField.Value;
		sorter.SortDirection = SortSetting.UnitListSortDir.Value;
		var result = sorter.Sort(original);
		sortField = sorter.SortFieldString;
		sortDir = sorter.SortDirString;
		sortType = sorter.TargetField;
		return result;
	}
	
	/// <summary>
	/// Unitソートダイアログを開く
	/// </summary>
	/// <param name="parent">親</param>
	/// <param name="original">ソート対象のUnit</param>
	/// <param name="callback">コールバック（変更されたソート情報、SorterMain）</param>
	public static void OpenUnitSortWindow(UnityEngine.GameObject parent, 
	                                      Unit[] original,
	                                      System.Action <string, string, int, Unit[]> callback)
	{
		BelradorUI ui = parent.GetComponentInParent<BelradorUI>();
		ui.HideNonGUIObjects();
		// The arguments to HideCommonUI keep the back button visible, so the window can be closed
		// through the back stack.
		CommonUIMain.UIState savedState = CommonUIMain.Instance.HideCommonUI(true, true, false);
		var obj = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("UI/Common/Sorter/UnitSorter")) as UnityEngine.GameObject;
		UnitSorterMain sorterMain = obj.GetComponent<UnitSorterMain>();
		// The window starts from the saved settings. OnDecision sorts the original array with the
		// chosen sorter, calls callback, and only then saves the new field and direction to
		// SortSetting.
		sorterMain.sorter = new UnitSorter { TargetField = SortSetting.UnitListSortField.Value, SortDirection = SortSetting.UnitListSortDir.Value };
		sorterMain.OnDecision = ( (UnitSorter newSorter) => 
                         {
			Unit[] result = newSorter.Sort(original);
			callback(newSorter.SortFieldString, newSorter.SortDirString, newSorter.TargetField, result);
			CommonUIMain.Instance.RestoreUIState(savedState);
			SortSetting.UnitListSortField.Value = newSorter.TargetField;
			SortSetting.UnitListSortDir.Value = newSorter.SortDirection;
			ui.RestoreHiddenObjects();
		});
		sorterMain.Show();
		// Back closes the window without sorting and without saving any settings. Choosing an
		// option through OnDecision does not pop this entry.
		CommonUIMain.Instance.PushBackButtonBehavior((System.Action beak) => 
        {
			CommonUIMain.Instance.RestoreUIState(savedState);
			sorterMain.Hide(() =>
			{
				ui.RestoreHiddenObjects();
			}, true);
		}, m_currentLevelName);
	}
	
	/// <summary>
	/// 武器の並べ替え処理
	/// </summary>
	/// <param name="original">元データ</param>
	/// <param name="sortField">ソートフィールド名</param>
	/// <param name="sortDir">ソートディレクション名</param>
	/// <param name="sortType">ソートタイプ</param>
	/// <returns>並び替え後の配列</returns>
	public static Weapon[] SortWeaponsByCurrentSetting(Weapon[] original, out string sortField, out string sortDir, out int sortType)
	{	
		// Weapon counterpart of SortUnitsByCurrentSetting, using the weapon-list settings.
		var sorter = new WeaponSorter();
		sorter.TargetField = SortSetting.WeaponListSortField.Value;
		sorter.SortDirection = SortSetting.WeaponListSortDir.Value;
		var result = sorter.Sort(original);
		sortField = sorter.SortFieldString;
		sortDir = sorter.SortDirString;
		sortType = sorter.TargetField;
		return result;
	}

	/// <summary>
	/// 武器ソートダイアログを開く
	/// </summary>
	/// <param name="parent">親</param>
	/// <param name="original">ソート対象の武器</param>
	/// <param name="callback">コールバック（変更されたソート情報、SorterMain）</param>
	public static void OpenWeaponSortWindow(UnityEngine.GameObject parent, 
	                                        Weapon[] original,
	                                        System.Action <string, string, int, Weapon[]> callback)
	{
		BelradorUI ui = parent.GetComponentInParent<BelradorUI>();
		ui.HideNonGUIObjects();
		// Same flow as OpenUnitSortWindow, applied to weapons and their WeaponListSort settings.
		CommonUIMain.UIState savedState = CommonUIMain.Instance.HideCommonUI(true, true, false);
		var obj = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("UI/Common/Sorter/WeaponSorter")) as UnityEngine.GameObject;
		WeaponSorterMain sorterMain = obj.GetComponent<WeaponSorterMain>();
		sorterMain.sorter = new WeaponSorter { TargetField = SortSetting.WeaponListSortField.Value, SortDirection = SortSetting.WeaponListSortDir.Value };
		sorterMain.OnDecision = ( (WeaponSorter newSorter) => 
		                         {
			Weapon[] result = newSorter.Sort(original);
			callback(newSorter.SortFieldString, newSorter.SortDirString, newSorter.TargetField, result);
			CommonUIMain.Instance.RestoreUIState(savedState);
			SortSetting.WeaponListSortField.Value = newSorter.TargetField;
			SortSetting.WeaponListSortDir.Value = newSorter.SortDirection;
			ui.RestoreHiddenObjects();
		});
		sorterMain.Show();
		CommonUIMain.Instance.PushBackButtonBehavior((System.Action beak) => 
		{
			CommonUIMain.Instance.RestoreUIState(savedState);
			sorterMain.Hide(() => 
			{
				ui.RestoreHiddenObjects();	
			}, true);
		}, m_currentLevelName);
	}
	
	/// <summary>
	/// 幻想水晶並べ替え処理
	/// </summary>
	/// <param name="original">元データ</param>
	/// <param name="sortField">ソートフィールド名</param>
	/// <param name="sortDir">ソートディレクション名</param>
	/// <returns>並び替え後の配列</returns>
	public static Reinforcement[] SortReinforcementByCurrentSetting(Reinforcement[] original, out string sortField, out string sortDir)
	{
		// Unlike the unit and weapon versions, this reports no sort type, only the field and
		// direction strings.
		var sorter = new ReinforcementSorter();
		sorter.TargetField = SortSetting.ReinforcementListSortField.Value;
		sorter.SortDirection = SortSetting.ReinforcementListSortDir.Value;
		var result = sorter.Sort(original);
		sortField = sorter.SortFieldString;
		sortDir = sorter.SortDirString;
		return result;
	}
	
	/// <summary>
	/// 幻想水晶ソートダイアログを開く
	/// </summary>
	/// <param name="parent">親</param>
	/// <param name="original">ソート対象のReinforcement配列</param>
	/// <param name="callback">コールバック（変更されたソート情報、SorterMain）</param>
	public static void OpenReinforcementSortWindow(UnityEngine.GameObject parent, 
	                                               Reinforcement[] original,
	                                               System.Action <string, string, Reinforcement[]> callback)
	{
		// Same flow as OpenUnitSortWindow. The callback receives no TargetField, although the
		// field is still saved to SortSetting.
		BelradorUI ui = parent.GetComponentInParent<BelradorUI>();
		ui.HideNonGUIObjects();
		CommonUIMain.UIState savedState = CommonUIMain.Instance.HideCommonUI(true, true, false);
		var obj = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("UI/Common/Sorter/ReinforcementSorter")) as UnityEngine.GameObject;
		ReinforcementSorterMain sorterMain = obj.GetComponent<ReinforcementSorterMain>();
		sorterMain.sorter = new ReinforcementSorter { TargetField = SortSetting.ReinforcementListSortField.Value, SortDirection = SortSetting.ReinforcementListSortDir.Value };
		sorterMain.OnDecision = ( (ReinforcementSorter newSorter) => 
		                         {
			Reinforcement[] result = newSorter.Sort(original);
			callback(newSorter.SortFieldString, newSorter.SortDirString, result);
			CommonUIMain.Instance.RestoreUIState(savedState);
			SortSetting.ReinforcementListSortField.Value = newSorter.TargetField;
			SortSetting.ReinforcementListSortDir.Value = newSorter.SortDirection;
			ui.RestoreHiddenObjects();
		});
		sorterMain.Show();
		CommonUIMain.Instance.PushBackButtonBehavior((System.Action beak) =>
		{
			CommonUIMain.Instance.RestoreUIState(savedState);
			sorterMain.Hide(() =>
			                {		
				ui.RestoreHiddenObjects();
			}, true);
		}, m_currentLevelName);
	}

	/// <summary>
	/// シングルトンを（共通UIのオブジェクトごと）破棄する。OnDestroyには警告が表示される為ここで実装。
	/// </summary>
	public static void Destroy()
	{
		// The flag is cleared before the check, so LoadCommonScene works again even when no
		// instance was ever cached.
		CommonUIMain.m_isSceneLoaded = false;
		if (CommonUIMain.m_instance != null)
		{
			UnityEngine.Object.Destroy(CommonUIMain.m_instance.gameObject);
		}
	}

	#region プロパティ
	/// <summary>
	/// 初期化完了しているか
	/// </summary>
	/// <value><c>true</c> if this instance is initialized; otherwise, <c>false</c>.</value>
	public bool IsInitialized
	{
		get
		{
			return this.m_initialized;
		}
	}

	public User UserData
	{
		get {
			return this.m_user;
		}
		set {
			this.m_user = value;
		}
	}

	public int FriendOfferCount
	{
		get {
			return this.m_friendOfferCount;
		}
		set {
			this.m_friendOfferCount = value;
			// Zero or negative hides the badge and empties the label. 1 to 99 shows the number,
			// and 100 or more shows "99+"; for example, 120 displays "99+".
			if(0 < this.m_friendOfferCount) {
				this.m_friendOfferBase.gameObject.SetActive(true);
				if(99 >= this.m_friendOfferCount) {
					this.m_friendOfferCountLabel.text = this.m_friendOfferCount.ToString();
				}
				else {
					this.m_friendOfferCountLabel.text = "99+";
				}
			}
			else {
				this.m_friendOfferBase.gameObject.SetActive(false);
				this.m_friendOfferCountLabel.text = String.Empty;
			}
		}
	}

	/// <summary>
	/// Initial is the default value (0) before Awake runs. Every value except Normal makes
	/// IsUILocked true.
	/// </summary>
	public enum State : int {
		Initial = 0,
		Normal = 1,
		PanelChange = 2,
		SceneChange = 3
	}
	private State m_behaviourState;
	private State BehaviourState
	{
		get {
			return this.m_behaviourState;
		}
		set {
			this.m_behaviourState = value;
		}
	}
	#endregion
	
	#region MonobehaviorMethods
	/// <summary>
	/// 初期化処理
	/// </summary>
	protected override void Awake()
	{
		// Sets the loaded flag and saves each button's first onClick delegate. Each of those
		// buttons needs at least one handler assigned in the inspector, or reading onClick[0]
		// throws.
		base.Awake();

	    CommonUIMain.m_isSceneLoaded = true;

		// Buttonのデフォルトイベントを退避
		this.m_homeOriginalHandler = this.m_homeButton.onClick[0];
		this.m_gatchaOriginalHandler = this.m_gatchaButton.onClick[0];
		this.m_partyOriginalHandler = this.m_partyButton.onClick[0];
		this.m_friendOriginalHandler = this.m_friendButton.onClick[0];
		this.m_questOriginalHandler = this.m_questButton.onClick[0];
		this.m_messageBoxOriginalHandler = this.m_messageBox.onClick[0];

		// The label's design-time text is kept as the format pattern and cleared, so it is never
		// shown unfilled.
		this.m_apBalloonFormat = this.m_apRemainLabel.text;
		this.m_apRemainLabel.text = string.Empty;

		// Requires a TouchEffect object in the loaded scenes. It is kept alive across loads and
		// destroyed in OnDestroy together with this object.
		this.m_touchEffect = UnityEngine.Object.FindObjectOfType<TouchEffect>().gameObject;
		UnityEngine.Object.DontDestroyOnLoad(this.m_touchEffect);

		// 非表示の状態で開始する (Time.timeScaleが変になると短い時間でUIが出たり消えたりするのでその対策
		HideCommonUI();

		// Set after HideCommonUI so that scenes call ShowCommonUI themselves; it also unlocks
		// IsUILocked.
		BehaviourState = State.Normal;
	}

	private void OnDestroy()
	{
		// The touch effect was detached through DontDestroyOnLoad, so it would outlive this object
		// unless destroyed here.
		UnityEngine.Object.Destroy(this.m_touchEffect);
	}

	/// <summary>
	/// GetUIRootの実装。子階層からRootを取得する。
	/// </summary>
	/// <returns>The U I root.</returns>
	protected override UIRoot GetUIRoot()
	{
		return GetComponentInChildren<UIRoot>();
	}

	// Use this for initialization
	void Start()
	{
		// バックボタンは票示姿勢は常に表示されているので、動作を登録しておく
		// 遷移先でGotoNextScene関数内の引数からこのシーンに戻るバックボタン動作が登録される。
		this.PushBackButtonBehavior((System.Action cancel) =>
		{
			// Bottom stack entry, tagged "(Home)". Pressing back with nothing else on the stack
			// goes Home without pushing a return entry.
			GotoNextScene(SCENE_HOME, true);
		}, "(Home)");

		// User status, the AP coroutine, the gacha code and the balloon chain start only when
		// master data has already been downloaded; otherwise Start only registers the Home entry
		// and marks initialization done.
		if(ClientInfo.IsMasterDownloaded)
		{
            User user = DataManager.Instance.User;
            if (user != null)
			{
                this.SetUserStatus(user, false);
			}
			this.m_reecovery = this.RecoveryAP();
			StartCoroutine(this.m_reecovery);
			this.InitFreeGachaCode();
			this.m_currentState = State_CheckBaloon;
		}

		// Set last; GotoNextPanel throws until this flag is true.
		this.m_initialized = true;

		UnityEngine.Debug.Log("*** CommonUIMain initialized");
	}

	/// <summary>
	/// イベント遷移で帰ってきた時にやることがあったりする時に呼ぶ
	/// </summary>
	public void CheckBalloon()
	{
		// Restarts the balloon chain from the beginning on the next Update.
		this.m_currentState = State_CheckBaloon;
	}

	// Update is called once per frame
	void Update()
	{
		// Runs one state step per frame. A full pass through the chain therefore takes five frames
		// on the home screen and one frame on any other scene.
		if (null != m_currentState)
		{
			this.m_currentState();
		}

		// プッシュON推奨設定対応
		var user = this.UserData;
		// Push registration runs only while the server's PushRequire is not On. The sent flag is
		// set as soon as the request goes out, not in the response handler, so the token is not
		// resent on later frames while the reply is pending.
		if(user != null && user.PushRequire != Options.Notifications.On)
		{
			var context = Gamemain.Instance.DeviceContext;

			// ONでToken登録し、受信済みで送信していなければ送る
			if(Options.Notifications.On && !context.IsTokenSent && context.IsTokenReceived)
			{
				DebugCommon.Trace("*** Push token: " + context.CheckPushToken());
				Server.Instance.OptionsPush(true, context.PushToken, (Belrador.System.API.OptionsPushResponse res) => {
					DebugCommon.Trace("*** Pushトークン送信完了");
					user.PushRequire = res.Data.PushRequire;
				});
				context.IsTokenSent = true;
			}
		}
	}

	/// <summary>
	/// Hides all five balloons first, so balloons from a previous scene never linger. The chain
	/// continues only when the current UIMain is a HomeMain.
	/// </summary>
	private void State_CheckBaloon()
	{
		m_saleBalloon.gameObject.SetActive(false);
		m_campaignGachaBalloon.gameObject.SetActive(false);
		m_eventGachaBalloon.gameObject.SetActive(false);
		m_guerrilaQuestBalloon.gameObject.SetActive(false);
		m_eventQuestBalloon.gameObject.SetActive(false);

		if(null != CommonUIMain.UIMain && CommonUIMain.UIMain is HomeMain)
		{
			this.m_currentState = State_CheckSaleBalloon;
		}
		else
		{
			this.m_currentState = null;
		}
	}

	private void State_CheckSaleBalloon()
	{
		// Each step assigns its successor before the tutorial check, so an early return still
		// moves the chain forward instead of repeating the same step.
		m_currentState = State_CheckGachaBalloon;
		if(!TutorialProgress.IsFinished)
		{
			return;
		}

		if(MstShop.IsCrystalDiscountSale)
		{
			m_saleBalloon.gameObject.SetActive(true);
		}
	}

	private void State_CheckGachaBalloon()
	{
		// The campaign and event balloons are set independently, so both can show at the same
		// time.
		m_currentState = State_CheckQuestBaloon;
		if(!TutorialProgress.IsFinished)
		{
			return;
		}

		if(MstGachaCampaign.IsDuringCampaign)
		{
			m_campaignGachaBalloon.gameObject.SetActive(true);
		}

		if(MstGacha.IsDuringEvent || MstGacha.IsDuringSpecial)
		{
			m_eventGachaBalloon.gameObject.SetActive(true);
		}
	}

	private void State_CheckQuestBaloon()
	{
		// Next step checks the raid button, which ends the chain.
		m_currentState = State_CheckRaidButton;
		if(!TutorialProgress.IsFinished)
		{
			return;
		}

		if(MstQuestEventTerm.IsDuringGuerrilaQuest)
		{
			m_guerrilaQuestBalloon.gameObject.SetActive(true);
		}

		if(MstQuestEventTerm.IsDuringEventQuest)
		{
			m_eventQuestBalloon.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// 侵略ボタンの状態をトグルする
	/// </summary>
    private void State_CheckRaidButton() 
    {
        // Ends the chain. Outside a raid event the button is turned gray; nothing here brings the
        // color back once it has changed.
        this.m_currentState = null;
        if (!MstEvent.IsDuringRaidEvent)
        {
            if (this.m_raidButton.defaultColor != Color.gray)
            {
                this.m_raidButton.defaultColor = Color.gray;
                this.m_raidButton.hover = Color.gray;                
            }
        }
    }

	/// <summary>
	/// AP回復処理用Coroutine
	/// </summary>
	private IEnumerator RecoveryAP()
	{
		// Runs for as long as this MonoBehaviour runs coroutines. It waits one frame at a time
		// while the status panel is inactive or no user is set; otherwise it redraws the status
		// with tweens and sleeps one second.
		while(true)
		{
			if(!m_statusPanel.activeSelf)
			{
				yield return null;
				continue;
			}
			
			if(null == UserData)
			{
				yield return null;
				continue;
			}

			SetUserStatus(UserData, true);
			yield return new UnityEngine.WaitForSeconds(1f);
		}
	}
	#endregion
	#region コモンボタンハンドリング
	/// <summary>
	/// フッターメニューの表示・非表示
	/// </summary>
	/// <param name="isShow"></param>
	public void ShowFooterMenu(bool isShow)
	{
		// Sets the footer active or inactive directly, without recording a UIState.
		this.m_footerMenu.SetActive(isShow);
	}

	/// <summary>
	/// ホーム画面に遷移し戻り先をクリア
	/// </summary>
	public void OpenScene_Home()
	{
		// The footer buttons clear the history back to the "(Home)" entry and move without a
		// return entry, so back from these scenes leads Home.
		this.InitBackButtonStack();
		GotoNextScene(SCENE_HOME, true);
	}

	/// <summary>
	/// ガチャシーンに遷移
	/// </summary>
	public void OpenScene_Gacha()
	{
		this.InitBackButtonStack();
		GotoNextScene(SCENE_GACHA_MENU, true);
	}
	
	/// <summary>
	/// パーティーシーンに遷移
	/// </summary>
	public void OpenScene_PartyMenu()
	{
		this.InitBackButtonStack();
		GotoNextScene(SCENE_PARTY_MENU, true);
	}
	
	/// <summary>
	/// フレンドシーンに遷移
	/// </summary>
	public void OpenScene_FriendMenu()
	{
		this.InitBackButtonStack();
		GotoNextScene(SCENE_FRIEND_MENU, true);
	}

    /// <summary>
    /// 協力戦シーンに遷移
    /// </summary>
    public void OpenScene_RaidTop()
    {
        // Outside a raid event nothing loads. A dialog opens with the common UI hidden, and
        // closing it restores the UI and grays the raid button, matching State_CheckRaidButton.
        if (MstEvent.IsDuringRaidEvent)
        {
            this.InitBackButtonStack();
            // The "Raid" parameter lets ToggleSelecedButton select the raid button rather than the
            // quest button, since both lead to the Quest scene.
            GotoNextScene(SCENE_QUEST, true, "Raid");
        }
        else
        {
			var state = this.HideCommonUI();
			OkDialog.Open(this.gameObject, "協力戦", "現在、協力戦は開催されていません", () => {
				RestoreUIState(state);
	            if (this.m_raidButton.defaultColor != Color.gray)
		        {
			        this.m_raidButton.defaultColor = Color.gray;
			        this.m_raidButton.hover = Color.gray;
				}
			});
		}
    }

	/// <summary>
	/// 冒険シーンに遷移
	/// </summary>
	public void OpenScene_Quest()
	{
		this.InitBackButtonStack();
		GotoNextScene(SCENE_QUEST, true);
	}
	
	public void OpenScene_QuestWithParam(string param)
	{
		this.InitBackButtonStack();
		GotoNextScene(SCENE_QUEST, true, param);
	}
	
	/// <summary>
	/// システムメニュー表示
	/// </summary>
	public void OpenScene_SystemMenu()
	{
		// Unlike the footer buttons, this keeps the history and pushes a return entry for the
		// current scene.
		GotoNextScene(SCENE_SYSTEM_MENU);
	}

	/// <summary>
	/// メッセージボックスを開く
	/// </summary>
	public void OpenScene_MessageBox()
	{
		GotoNextScene(SCENE_MESSAGE_BOX);
	}

	/// <summary>
	/// クリスタルショップを開く
	/// </summary>
	public void OpwnScene_CrystalShop()
	{
		// Does nothing when the current scene's BelradorUIMain object is named "CrystalShop",
		// which avoids loading the shop on top of itself.
		var ui = UnityEngine.Object.FindObjectOfType<BelradorUIMain>();
		if(null != ui && ui.name == "CrystalShop")
		{
			return;
		}
		GotoNextScene(SCENE_CRYSTAL_SHOP);
	}
	#endregion
	
	public bool IsUILocked
	{
		get {
			// True during Initial, PanelChange and SceneChange; OnBackButtonClicked ignores
			// presses while it holds.
			return State.Normal != BehaviourState;
		}
	}
	
	/// <summary>
	/// ユーザデータをリロードし、取得した値で共通ステータスを更新する
	/// </summary>
	/// <param name="callback">Callback.</param>
	public void ReloadUserStatus(System.Action<User> callback = null, bool notTween = false, bool withPrincess = false)
	{
		// On success, caches the new user and refreshes the status, present badge, gacha notice
		// and raid icon before calling callback. On failure, moves to Title through GotoNextScene.
		DataManager.Instance.ReloadUser(user => 
		{
			UserData = user;
   			this.SetUserStatus(user, true);
			this.SetPresentBox(user.PresentBoxCount);
			this.SetFriendGachaDisp();
            this.SetRaidNotification();
			if(callback != null)
			{
				callback(user);
			}
		},
		() => 
		{
		GotoNextScene(SCENE_TITLE);
		},
		withPrincess);
	}

	/// <summary>
	/// Also called every second by RecoveryAP. It stores userData as UserData, so the next tick
	/// draws the same object again.
	/// </summary>
	private void SetUserStatus(User userData, bool withTween = false)
	{
		UserData = userData;

    	// 変更がない場合は白のまま、減る場合は赤、増える場合は緑にして同時にアニメーションさせる
		m_userName.text = userData.Name;
		m_level.text = userData.Lv.ToString();
		updateTextWithTween(m_crystal, userData.Crystal.ToString(), withTween);
		updateTextWithTween(m_currentStamina, userData.Stamina.ToString(), withTween);
		updateTextWithTween(m_maxStamina, userData.MaxStamina.ToString(), withTween);
		updateTextWithTween(m_gold, userData.Gold.ToString(), withTween);

		// Stamina above the maximum turns the number yellow and starts a one-second color tween on
		// the gauge frame.
		if(userData.Stamina > userData.MaxStamina)
		{
			this.m_currentStamina.color = UnityEngine.Color.yellow;
			UITweener.Begin<TweenColor>(this.m_staminaGaugeFrame.gameObject, 1.0f);
		}
		else
		{
			this.m_currentStamina.color = UnityEngine.Color.white;
		}

		// The countdown shows only while stamina is below the maximum and is hidden once it is
		// full. Exactly equal stamina is neither yellow nor counting down.
		if(userData.Stamina < userData.MaxStamina)
		{
			this.m_apRemainBase.gameObject.SetActive(true);
			var remain = userData.NextRecoverTime - Belrador.System.ServerDate.Now;
			DebugCommon.Trace("*** next recover time: {0:hh:mm:ss} - server date : {1:hh:mm:ss} => ".FormatWith(userData.NextRecoverTime, Belrador.System.ServerDate.Now));
			DebugCommon.Trace("*** AP回復まであと " + remain.TotalSeconds);
			// The TimeSpan is added to DateTime tick 0 so that date-style format codes can print
			// it. For example, 2 minutes 30 seconds left becomes 00:02:30 on the first day.
			this.m_apRemainLabel.text = this.m_apBalloonFormat.FormatWith(new System.DateTime(0).Add(remain));
		}
		else
		{
			if(this.m_apRemainBase.gameObject.activeSelf)
			{
				this.m_apRemainBase.gameObject.SetActive(false);
			}
		}

		// The ratio is capped at 1.0. For example, 30 stamina out of 20 gives 1.5, which is drawn
		// as a full gauge.
		m_staminaGauge.fillAmount = Mathf.Min(((float)userData.Stamina / (float)userData.MaxStamina), 1.0f);
		// The experience ratio is scaled by 0.66, so full experience fills only 66% of the sprite;
		// a ratio of 0.5 gives 0.33.
		m_levelGuage.fillAmount = userData.GetLevelCalc().ExpRatio * 0.66f;
	}

	private void updateTextWithTween(UILabel target, string newText, bool withTween)
    {
        string prevText = target.text;
        if (withTween)
        {
            // With tweens on, the label and its animation change only when the text differs, so
            // the one-second refresh does not replay the tween for unchanged values.
            if (prevText != newText)
            {
                target.text = newText;
                TweenManager.PlayTween(target.gameObject, TweenManager.TWEEN_UPDATE_NUMBER_WHITE, true);
            }
        }
        else
        {
            target.text = newText;
        }
    }

    
    /// <summary>
    /// バックボタンの履歴を初期化する
    /// </summary>
    public void InitBackButtonStack()
	{
		// Clears every entry and pushes the single "(Home)" base again, so the stack is never left
		// empty.
		this.m_backButtonFuncs.Clear();

		// バックボタンは票示姿勢は常に表示されているので、動作を登録しておく
		// 遷移先でGotoNextScene関数内の引数からこのシーンに戻るバックボタン動作が登録される。
		this.PushBackButtonBehavior((System.Action cancel) =>
        {
            GotoNextScene(SCENE_HOME, true);
        }, "(Home)");
	}

	/// <summary>
	/// バックボタンの履歴をクリアするが、指定されたタグと異なるタグが見つかった場合は終了する
	/// </summary>
	/// <param name="tag">削除対象のタグ名</param>
	public void RemoveBackButtonBehavior(string tag)
	{
		// タグで指定された履歴以外が積まれていたら終了
		while(true)
		{
			// Pops only the run of top entries carrying the given tag. For example, with a top of
			// A, A, B, a call with "A" removes two entries and leaves B on top; an empty stack or
			// a different tag stops it at once.
			if(0 == this.m_backButtonFuncs.Count)
			{
				return;
			}
			
			var func = this.m_backButtonFuncs.Peek();
			if(func.tag != tag)
			{
				return;
			}

			this.m_backButtonFuncs.Pop();
		}
	}

	public BackBehaviour[] BackHistories
	{
		get {
			// Stack.ToArray returns the top entry first.
			return this.m_backButtonFuncs.ToArray();
		}
	}

	/// <summary>
	/// バックボタンを押した時に行う動作を追加する
	/// </summary>
	/// <param name="backButtonFunc">キャンセルメソッド台になるメソッド</param>
	/// <param name="tag">スタックにタグを積める。RemoveBackButtonBehaviorでスタックからタグの情報を削除できる</param>
	public void PushBackButtonBehavior(System.Action <System.Action> backButtonFunc, string tag = null)
	{
		// tag defaults to null; such entries can only be removed by RemoveBackButtonBehavior(null)
		// or by clearing the whole stack.
		this.m_backButtonFuncs.Push(new BackBehaviour() {
			behaviour = backButtonFunc,
			tag = tag
		});
	}

	/// <summary>
	/// 登録されたバックボタンの動作を実行する。キャンセルされた場合は履歴に戻す
	/// </summary>
	public void ExecuteBack()
	{
		// The entry is popped before it runs, and Stack.Pop throws on an empty stack, so callers
		// check Count first, as OnBackButtonClicked does. The action receives a cancel callback
		// that pushes this same entry back on top.
		var func = this.m_backButtonFuncs.Pop();
		if(null != func)
		{
			func.behaviour(() => {
				this.m_backButtonFuncs.Push(func);
			});
		}
	}

	/// <summary>
	/// バックボタン押下時の処理を実行する
	/// </summary>
	public void OnBackButtonClicked()
	{
		// Presses are dropped while a fade or panel change is running, so the next entry can't
		// start in the middle of a transition.
		if(this.IsUILocked)
		{
			return;
		}
		
		if(this.m_backButtonFuncs.Count > 0)
		{
			this.ExecuteBack();
		}
	}

	/// <summary>
	/// One back-stack entry. behaviour is handed a cancel Action that returns the entry to the
	/// stack; tag groups entries for RemoveBackButtonBehavior.
	/// </summary>
	public class BackBehaviour
	{
		public string tag;
		public Action<Action> behaviour;
	}

	/// <summary>
	/// Visibility snapshot taken by HideCommonUI and applied by RestoreUIState. The message box has
	/// no field of its own and follows IsShowSysMenuButton.
	/// </summary>
	public struct UIState {
		public bool IsShowFooter;
		public bool IsShowUserStatus;
		public bool IsShowBackButton;
		public bool IsShowSysMenuButton;
	}

	/// <summary>
	/// UIを隠す
	/// </summary>
	public UIState HideCommonUI(bool hideFooter = true, bool hideStatus = true, bool hideBackButton = true, bool hideSysMenuButton = true)
	{
		var state = new UIState();
		// Each part's visibility is recorded before it is hidden, including parts that are not
		// hidden, so restoring a snapshot returns every part to exactly what it was.
		state.IsShowFooter = this.m_footerMenu.gameObject.activeSelf;
		if(hideFooter)
		{
			m_footerMenu.gameObject.SetActive(false);
		}

		state.IsShowUserStatus = this.m_statusPanel.gameObject.activeSelf;
		if(hideStatus)
		{
			m_statusPanel.gameObject.SetActive(false);
		}

		state.IsShowBackButton = this.m_backButton.gameObject.activeSelf;
		if(hideBackButton)
		{
			m_backButton.gameObject.SetActive(false);
		}

		state.IsShowSysMenuButton = this.m_systemMenuButton.gameObject.activeSelf;
		// The message-box button is hidden together with the system-menu button, but its own
		// visibility is not recorded.
		if(hideSysMenuButton)
		{
			m_systemMenuButton.gameObject.SetActive(false);
			this.m_messageBox.gameObject.SetActive(false);
		}

		return state;
	}

	/// <summary>
	/// UIを表示する
	/// </summary>
	public void RestoreUIState(UIState savedState)
	{
		this.m_footerMenu.gameObject.SetActive(savedState.IsShowFooter);
		this.m_statusPanel.gameObject.SetActive(savedState.IsShowUserStatus);
		this.m_backButton.gameObject.SetActive(savedState.IsShowBackButton);
		this.m_systemMenuButton.gameObject.SetActive(savedState.IsShowSysMenuButton);
		// The message box takes the system-menu flag, so it ends up visible if and only if the
		// system-menu button was visible.
		this.m_messageBox.gameObject.SetActive(savedState.IsShowSysMenuButton);
	}

	/// <summary>
	/// UIを表示する
	/// </summary>
	public void ShowCommonUI()
	{
		// Without a BelradorUIMain in the scene, the footer, status panel and back button are
		// shown, and the system-menu and message-box buttons stay hidden.
		var uiMain = UnityEngine.Object.FindObjectOfType<BelradorUIMain>();
		if(null == uiMain)
		{
			this.ShowCommonUI(true, true, true, false);
		}
		else
		{
			this.ShowCommonUI(
				uiMain.IsShowFooter,
				uiMain.IsShowStatus,
				uiMain.IsShowBackButton,
				uiMain.IsShowSysMenuButton);
		}
	}

	/// <summary>
	/// UIを表示する
	/// </summary>
	public void ShowCommonUI(bool showFooter, bool showStatus, bool showBackButton, bool showSysMenuButton = false)
	{
		this.m_footerMenu.gameObject.SetActive(showFooter);
		this.m_statusPanel.gameObject.SetActive(showStatus);
		this.m_backButton.gameObject.SetActive(showBackButton);

		this.m_systemMenuButton.gameObject.SetActive(showSysMenuButton);
		// チュートリアル中はバックボタン無効
		var bind = m_backButton.GetComponent<UIKeyBinding>();
		// The back button's key binding is turned off until the tutorial is finished, while the
		// button object itself can still be shown.
		bind.enabled = TutorialProgress.IsFinished;

		this.m_messageBox.gameObject.SetActive(showSysMenuButton);
	}

	public struct MenuButton
	{
		/// <summary>
		/// Single-bit flags for HideMenuButton that can be combined with |. For example, HOME |
		/// PARTY is 0x05, which hides the home and party buttons; ALL (0xFF) hides all six.
		/// </summary>
		public const byte HOME = 0x01;
		public const byte LOT = 0x02;
		public const byte PARTY = 0x04;
		public const byte FRIEND = 0x08;
		public const byte QUEST = 0x10;
		public const byte RAID = 0x20;
		public const byte ALL = 0xFF;
	}
	
	public void HideMenuButton(byte buttongFlag)
	{
        // Each bit tested here has the same value as the matching MenuButton constant. Buttons are
        // only hidden here, and ResetMenuButton shows them again.
        if ((buttongFlag & 0x01) != 0)
		{
			this.m_homeButton.gameObject.SetActive(false);
		}
        if ((buttongFlag & 0x02) != 0)
		{
			this.m_gatchaButton.gameObject.SetActive(false);
		}
        if ((buttongFlag & 0x04) != 0)
		{
			this.m_partyButton.gameObject.SetActive(false);
		}
        if ((buttongFlag & 0x08) != 0)
		{
			this.m_friendButton.gameObject.SetActive(false);
		}
        if ((buttongFlag & 0x10) != 0)
		{
			this.m_questButton.gameObject.SetActive(false);
		}
        if ((buttongFlag & 0x20) != 0)
		{
			this.m_raidButton.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Shows all six menu buttons regardless of which ones HideMenuButton hid.
	/// </summary>
	public void ResetMenuButton()
	{
		this.m_homeButton.gameObject.SetActive(true);
		this.m_gatchaButton.gameObject.SetActive(true);
		this.m_partyButton.gameObject.SetActive(true);
		this.m_friendButton.gameObject.SetActive(true);
		this.m_questButton.gameObject.SetActive(true);
		this.m_raidButton.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// レベルがロードされた時に呼ばれる。現在のレベルが設定できるが、レベルの数値は変動する為あまりあてにならない。
	/// </summary>
	/// <param name="level">Level.</param>
	public void OnLevelWasLoaded(int level)
	{
		UnityEngine.Debug.Log("level loaded: " + level);
		// Stores the build index and the name of the loaded scene; GotoNextScene_Impl reads these
		// to build back entries.
		m_currentLevel = level;
		m_currentLevelName = UnityEngine.Application.loadedLevelName;
		// Clearing the cache makes UIMain search again in the new scene.
		s_uiMainCache = null;
	}


	/// <summary>
	/// 遷移先のボタンを選択状態にする
	/// </summary>
	/// <param name="target">Target.</param>
	/// <param name="parameter">Parameter.</param>
	public void ToggleSelecedButton(string target, object parameter)
	{
		// Called as soon as a move is requested, not after the fade, so the footer selection
		// changes before the new scene appears.
		this.m_homeButtonToggle.Selected = (target == SCENE_HOME);
		this.m_gatchaButtonToggle.Selected = (target == SCENE_GACHA_MENU);
		this.m_partyButtonToggle.Selected = (target == SCENE_PARTY_MENU);
		this.m_friendButtonToggle.Selected = (target == SCENE_FRIEND_MENU);
		// Quest and raid share one scene; the parameter "Raid" selects the raid button, and any
		// other parameter, including null, selects quest.
		if(SCENE_QUEST == target)
		{
			// パラメータでRaidを指定されていれば
			var isRaid = (parameter as string == "Raid");
			this.m_questButtonToggle.Selected = !isRaid;
			this.m_raidButtonToggle.Selected = isRaid;
		}
		else
		{
			this.m_questButtonToggle.Selected = false;
			this.m_raidButtonToggle.Selected = false;
		}
	}

	/// <summary>
	/// System and Back are listed here, but OverrideButtonEvent and ResetEventHandler throw
	/// NotSupportedException for both.
	/// </summary>
	public enum CommonUIButtons {
		System,
		Back,
		Home,
		Gacha,
		Party,
		Friend,
		Quest,
		MessageBox
	}

	/// <summary>
	/// Replaces the button's whole onClick list for a single press: the wrapper runs eventHandler,
	/// then ResetEventHandler puts back the delegate saved in Awake. A second override before the
	/// press replaces the first one.
	/// </summary>
	public void OverrideButtonEvent(CommonUIButtons targetButton, EventDelegate eventHandler)
	{
		DebugCommon.Trace("*** ReplaceEventHandler: " + targetButton);
		switch(targetButton)
		{
		case CommonUIButtons.Home:
			EventDelegate.Set(this.m_homeButton.onClick, 
			                  new EventDelegate(new EventDelegate.Callback(() => { eventHandler.Execute(); ResetEventHandler(targetButton);})));
			break;
		case CommonUIButtons.Gacha:
			EventDelegate.Set(this.m_gatchaButton.onClick, 
			                  new EventDelegate(new EventDelegate.Callback(() => { eventHandler.Execute(); ResetEventHandler(targetButton);})));
			break;
		case CommonUIButtons.Party:
			EventDelegate.Set(this.m_partyButton.onClick, 
			                  new EventDelegate(new EventDelegate.Callback(() => { eventHandler.Execute(); ResetEventHandler(targetButton);})));
			break;
		case CommonUIButtons.Friend:
			EventDelegate.Set(this.m_friendButton.onClick, 
			                  new EventDelegate(new EventDelegate.Callback(() => { eventHandler.Execute(); ResetEventHandler(targetButton);})));
			break;
		case CommonUIButtons.Quest:
			EventDelegate.Set(this.m_questButton.onClick, 
			                  new EventDelegate(new EventDelegate.Callback(() => { eventHandler.Execute(); ResetEventHandler(targetButton);})));
			break;
		case CommonUIButtons.MessageBox:
			EventDelegate.Set(this.m_messageBox.onClick, 
			                  new EventDelegate(new EventDelegate.Callback(() => { eventHandler.Execute(); ResetEventHandler(targetButton);})));
			break;
		default:
			throw new System.NotSupportedException();
		}
	}

	/// <summary>
	/// Restores the delegate saved in Awake as the button's only onClick handler.
	/// </summary>
	public void ResetEventHandler(CommonUIButtons targetButton)
	{
		DebugCommon.Trace("*** ResetEventHandler: " + targetButton);

		switch(targetButton)
		{
		case CommonUIButtons.Home:
			EventDelegate.Set(this.m_homeButton.onClick, this.m_homeOriginalHandler);
			break;
		case CommonUIButtons.Gacha:
			EventDelegate.Set(this.m_gatchaButton.onClick, this.m_gatchaOriginalHandler);
			break;
		case CommonUIButtons.Party:
			EventDelegate.Set(this.m_partyButton.onClick, this.m_partyOriginalHandler);
			break;
		case CommonUIButtons.Friend:
			EventDelegate.Set(this.m_friendButton.onClick, this.m_friendOriginalHandler);
			break;
		case CommonUIButtons.Quest:
			EventDelegate.Set(this.m_questButton.onClick, this.m_questOriginalHandler);
			break;
		case CommonUIButtons.MessageBox:
			EventDelegate.Set(this.m_messageBox.onClick, this.m_messageBoxOriginalHandler);
			break;
		default:
			throw new System.NotSupportedException();
		}
	}

	private void SetPresentBox(int presentCount)
	{
		// Zero or fewer presents hides both the badge and the number. Above 99 the label shows
		// "99+", so 150 displays "99+" and 42 displays "42".
		if(0 >= presentCount) {
			m_presentCountBase.gameObject.SetActive(false);
			m_presentCount.gameObject.SetActive(false);
		} else {
			m_presentCountBase.gameObject.SetActive(true);
			m_presentCount.gameObject.SetActive(true);
			if(99 < presentCount) {
				this.m_presentCount.text = "99+";
			}
			else {
				this.m_presentCount.text = presentCount.ToString();
			}
		}
	}

	private void SetFriendGachaDisp()
	{
		// When Start skipped the lookup because master data was not yet downloaded, the gacha code
		// is looked up here instead.
		if(string.IsNullOrEmpty(this.m_FriendGachacode) && ClientInfo.IsMasterDownloaded)
		{
			InitFreeGachaCode();
		}

		// While the once-a-day free draw is still available, the notice shows "!" instead of a
		// count.
		if(!DataManager.Instance.User.GetGachaFreeOnceDay(this.m_FriendGachacode))
		{
			this.m_GachaNotice.SetActive(true);
			this.m_GachaNoticeLabel.text = "!";
		}
		else
		{
			// A campaign of GachaCampaignType 2 that is active today replaces the base price; if
			// several match, the last one in the list wins.
			var gacha = MstGacha.FindByCode(this.m_FriendGachacode);
			var price = gacha.Price;
			var camp = MstGachaCampaign.FindByCodeWithCurrentDate(this.m_FriendGachacode);
			foreach(var item in camp)
			{
				if(item.GachaCampaignType == 2)
				{
					price = item.Price;
				}
			}

			// Integer division gives the number of affordable draws. For example, 250 friend
			// points at a price of 100 gives 2; 99 or fewer points give 0 and the notice is
			// hidden.
			var num = DataManager.Instance.User.FriendPoint / price;
			if(0 < num) {
				this.m_GachaNotice.SetActive(true);
				// 1 to 99 draws show the number, and 100 or more show "99+".
				if(100 > num) {
					this.m_GachaNoticeLabel.text = num.ToString();
				}
				else {
					this.m_GachaNoticeLabel.text = "99+";
				}
			}
			else {
				this.m_GachaNotice.SetActive(false);
			}
		}
	}

	private void InitFreeGachaCode()
	{
		// Takes the first available gacha with GachaType 1. If none matches, the previous code,
		// possibly null, is left as it is.
		foreach (var gacha in MstGacha.FindAvailables())
		{
			if(gacha.GachaType == 1)
			{
				this.m_FriendGachacode = gacha.Code;
				break;
			}
		}
	}

    /// <summary>
    /// The icon is hidden first and shown only when every check passes: tutorial finished, not
    /// already in a QuestMain running in raid mode, a raid event running, and a rescue requested in
    /// the user's raid data.
    /// </summary>
    private void SetRaidNotification()
    {
      // デフォは非表示に
      m_raidNotificationIcon.gameObject.SetActive(false);
      // チュートリアル中は表示しない
      if (!TutorialProgress.IsFinished) return;
      // クエストとレイドイベント時、今表示しているのがレイドイベント時だった場合は表示しない
      var main = UIMain;      
      if (main is QuestMain)
      {
        var questmain = main as QuestMain;
        if (questmain.isRaidMode) return;
      }

      // No raid event running leaves the icon hidden before the user's raid data is read.
      if (!MstEvent.IsDuringRaidEvent) return;

      // 参加しているかどうか チェック
      if (m_user.Raid.RescueRequested == false) return;

      // ここまで来たら表示だ
      if (!m_raidNotificationIcon.gameObject.activeSelf) m_raidNotificationIcon.gameObject.SetActive(true);
    }
}
