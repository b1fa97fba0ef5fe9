/*
 * Base for a scene's main UI behaviour. Awake loads the shared common scene and may start a
 * tutorial phase. The Start coroutine fades the scene in and waits for CommonUIMain, the tutorial
 * phase and SoundManager to be ready. It then shows the common UI, reloads user status, plays BGM,
 * opens the scene's own tutorial and offers a return to Title when master data versions differ.
 * Subclasses read this progress through IsInitialized, IsFadeInFinished, IsTutorialInitialized and
 * TutorialOpened, and can keep the scene open by overriding BeforeExitScene.
 */
using System;
using System.Collections;
using System.Reflection;
using Belrador.Extensions;
using RSG;
using UnityEngine;

public class BelradorUIMain : BelradorUI
{
	[TooltipAttribute("ナビゲーションボタンを表示するかどうか")]
	[ObsoleteAttribute("それぞれのMainクラスのスクリプト内で設定する方式に変更")]
	public bool IsShowFooter = true;

	[TooltipAttribute("戻るボタンを表示するかどうか")]
	[ObsoleteAttribute("それぞれのMainクラスのスクリプト内で設定する方式に変更")]
	public bool IsShowBackButton = true;

	[TooltipAttribute("ユーザステータスを表示するかどうか")]
	[ObsoleteAttribute("それぞれのMainクラスのスクリプト内で設定する方式に変更")]
	public bool IsShowStatus = true;

	[TooltipAttribute("チュートリアルのコード")]
	public string m_tutorialCode;

	[TooltipAttribute("チュートリアル(審査中)のコード")]
	public string m_tutorialCodeInReview;

	[Range(0, 13)]
	[TooltipAttribute("BGMのコード(0:no BGM)")]
	public int m_bgmNumber;

	[TooltipAttribute("システムメニューボタンを表示するかどうか")]
	[ObsoleteAttribute("それぞれのMainクラスのスクリプト内で設定する方式に変更")]
	public bool IsShowSysMenuButton;

	[TooltipAttribute("ユーザ情報の取得を抑制するかどうか")]
	public bool DisableReloadUser;

	/// <summary>
	/// Set only at the end of Start; once true, a later run of Start stops right after the fade
	/// step.
	/// </summary>
	bool m_isInitalized = false;

	/// <summary>
	/// Gets a value indicating whether this instance (initialized).
	/// </summary>
	/// <value><c>true</c> if this instance is initialized; otherwise, <c>false</c>.</value>
	protected virtual bool IsInitialized{ get { return m_isInitalized; } }

	/// <summary>
	/// Gets the name of the current scene.
	/// </summary>
	/// <value>The name of the current scene.</value>
	string CurrentScene { get { return GetSceneName (this.GetType ()); } }

	/// <summary>
	/// Gets the name of the scene.
	/// </summary>
	/// <returns>The scene name.</returns>
	/// <param name="t">T.</param>
	public static string GetSceneName (Type t)
	{
		// Reads a public field named SceneName by reflection, and GetValue(null) works only when
		// that field is static. A missing field logs a warning and returns the placeholder name; a
		// value that is not a string returns null.
		FieldInfo selfNameField = t.GetField ("SceneName");
		if (selfNameField == null) {
			Debug.LogWarning ("Typeからシーン名が取得できませんでした type:" + t.Name);
			return "__UNKNOWN__";
		}
		return selfNameField.GetValue (null) as string;
	}

	protected TutorialPhaseController m_tutorialPhaseCtrl;

	/// <summary>
	/// The tutorial phase is set up here, before Start, so m_tutorialOpened is already true for a
	/// phase that applies to this scene. CreateInstance may return null, and the phase is checked
	/// only when a controller exists.
	/// </summary>
	protected override void Awake ()
	{
		base.Awake ();
		CommonUIMain.LoadCommonScene ();
		m_tutorialPhaseCtrl = TutorialPhaseController.CreateInstance (this);
		if (m_tutorialPhaseCtrl != null) {
			var currentPhase = TutorialPhaseController.CurrentPhase;
			if (currentPhase != null && currentPhase.IsAppliedTo (this)) {
                m_tutorialOpened = true;
				// The first callback clears m_tutorialOpened; the second marks the tutorial as
				// initialized, which Start waits for when the controller is shown.
				m_tutorialPhaseCtrl.CreateCurrentPhase (delegate() {
				    m_tutorialOpened = false;
                }, delegate() {
					m_isTutorialInitialized = true;
				});
			}
		}
	}

	bool m_isTutorialInitialized;

    bool m_tutorialOpened = false;

    protected virtual IEnumerator Start ()
	{
	    // With m_SceneStartFade false, the scene fades in from black, and the finish flag and
	    // OnFadeinFinishedFunc are handled in the fade callback; when it is true, they run at
	    // once. This comes before the m_isInitalized guard, so it runs on every call of Start.
	    if (m_SceneStartFade == false) {
			Fade.StartAlphaFade (Color.black, true, Fade.FADE_TIME, 0.1f, delegate() {
				m_isFadeInFinished = true;
				if (OnFadeinFinishedFunc != null) {
					OnFadeinFinishedFunc ();
				}
			});
	    } else {
		    m_isFadeInFinished = true;
		    if (OnFadeinFinishedFunc != null) {
		        OnFadeinFinishedFunc();
		    }
	    }
		// 初回呼び出し以後は何もしない
		if (m_isInitalized) {
			yield break;
		}

		// CommonUIの初期化完了を待つ
		while (CommonUIMain.IsSceneLoaded == false) {
			yield return null;
		}
		m_commonUI = CommonUIMain.Instance;
		while (m_commonUI.IsInitialized == false) {
			yield return null;
		}

		m_commonUI.HideCommonUI (true, true, true, true);

	    // This checks m_tutorialPhaseCtrl for null first, since Awake allows
	    // CreateInstance to return null.
	    if (this.m_tutorialPhaseCtrl != null && this.m_tutorialPhaseCtrl.IsShown) {
	        while (this.IsTutorialInitialized == false) {
	            yield return null;
	        }
	    }
		m_commonUI.ShowCommonUI (IsShowFooter, IsShowStatus, IsShowBackButton, IsShowSysMenuButton);
		m_commonUI.ResetMenuButton ();

		// 登録済みのユーザに対するユーザ情報の再取得
		// (The status shown needs master data, which a device that took over an account has not
		// downloaded yet when it comes back to the title.)
		if (ClientInfo.IsRegisteredUser.Value && ClientInfo.IsMasterDownloaded.Value && DisableReloadUser == false) {
			m_commonUI.UserData = null;
			m_commonUI.ReloadUserStatus (
				delegate(User user) {
					Debug.Log ("*** Reload user : " + user);
				});
		}

		// サウンド設定読み込み
		var sm = SoundManager.Instance;
		while (sm.IsInitialized == false) {
			yield return null;
			DebugCommon.Trace ("*** Wait for initialize SoundManager.");
		}
		// Example: m_bgmNumber 3 plays track 3; 0 plays DefaultBGM instead, and nothing plays when
		// DefaultBGM is null.
		if (m_bgmNumber > 0)
			sm.PlayBGM (m_bgmNumber, true);
		else if (DefaultBGM != null)
			sm.PlayBGM (DefaultBGM, true);

	    if (TutorialProgress.IsFinished &&
	        string.IsNullOrEmpty (TutorialCode) == false &&
	        TutorialStatus.IsFinished(TutorialCode) == false) {

		    m_tutorialOpened = true;
	        TutorialController.ShowTutorial (TutorialCode, delegate() {
	            m_tutorialOpened = false;	            
	        }, true);
	    }

		// The version check skips Title and the scenes marked as reached from inside Title. A
		// mismatch in either the master or the period master version opens a dialog whose OK
		// returns to Title with MasterDownload.
		if (TutorialProgress.IsFinished
			&& "Title" != CurrentScene
			&& "UserEntry" != CurrentScene
			&& "ModelChange" != CurrentScene
			&& "LoginBonus" != CurrentScene // Title.cs 内部で遷移される、元イベント扱いでタイトルを差さない
			&& "DailyWord" != CurrentScene // Title.cs 内部で遷移される、元イベント扱いでタイトルを差さない
			&& "Announcements" != CurrentScene // Title.cs 内部で遷移される、元イベント扱いでタイトルを差さない
			&& "Maintenance" != CurrentScene) // Title.cs 内部で遷移される、元イベント扱いでタイトルを差さない
		{
			if (ClientInfo.MasterVersion.Value != ServerInfo.MasterVersion
			|| ClientInfo.PeriodMasterVersion.Value != ServerInfo.PeriodMasterVersion) {
				OkDialog.Open(gameObject, "データ更新チェック", "更新データが存在します。\nタイトルに戻り更新データをダウンロードします。", () => {
					CommonUIMain.GotoNextScene("Title", true, TitleMain.Parameter.MasterDownload);
				});
			}
		}

		CommonUI.CheckBalloon ();
		// Set last, after every wait, so IsInitialized is true only once the whole sequence has
		// run.
		m_isInitalized = true;
	}

	protected System.Action OnFadeinFinishedFunc {
		get {
			DebugCommon.Trace("=== " + GetHashCode() + " " + this.name + " Get OnFadeinFinishedFunc " + m_onFadeInFinished);
			return m_onFadeInFinished;
		}
		set {
		    DebugCommon.Trace ("=== " + GetHashCode () + " " + this.name + " Set OnFadeinFinishedFunc " +
		                       ((value as MulticastDelegate).GetHashCode ()));
		    m_onFadeInFinished = value;
		}
	}

	bool m_isFadeInFinished;

	public bool SceneStartFade { set { m_SceneStartFade = value; } }

	bool m_SceneStartFade = false;

	System.Action m_onFadeInFinished;

    protected AudioClip DefaultBGM { get; set; }
	protected CommonUIMain CommonUI { get { return m_commonUI; } }

	protected bool IsFadeInFinished { get { return m_isFadeInFinished; } }

    /// <summary>
    /// Returns m_tutorialCodeInReview while the server is reviewing and that code is non-empty;
    /// otherwise returns m_tutorialCode, and when that is null or empty Start opens no tutorial.
    /// </summary>
    public string TutorialCode {
        get {
            if (ServerInfo.IsReviewing && string.IsNullOrEmpty(m_tutorialCodeInReview) == false) {
                return m_tutorialCodeInReview;
            }
            return m_tutorialCode;
        }
    }

	CommonUIMain m_commonUI;

	protected bool IsTutorialInitialized {
		get { return m_isTutorialInitialized; }
    }

    protected bool TutorialOpened {
        get { return m_tutorialOpened; }
    }

    /// <summary>
    /// By default the scene may close, with true reported through CallLater rather than inside this
    /// call. An override can pass false to keep the scene open; isBack is not used here.
    /// </summary>
    public virtual void BeforeExitScene (System.Action<bool> canClose, bool isBack)
	{
		this.CallLater (() => {
			canClose (true);
		});
	}
}
