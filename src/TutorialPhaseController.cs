/*
 * Runs the first-play tutorial phase that belongs to one screen. Each BelradorUIMain creates its
 * own instance, and the static s_current decides which one GetInstanceAsync hands to the screen's
 * parts. CreateCurrentPhase loads the phase's flow prefab and event component through ShowPhase.
 * The event then replaces button handlers via OverrideEvent, which records the previous handlers
 * so ShowNextPhase can restore them. A phase ends through ShowNextPhase, which advances
 * TutorialProgress and shows the next phase on the same screen, or through Finish, which advances
 * it and closes; OnStepsFinished chooses between these for phases that end with their steps.
 */
using System.Collections;
using System.Collections.Generic;
using TutorialPhase;
using UnityEngine;

/// <summary>
/// 画面ごとのチュートリアルのフェーズの制御。画面（BelradorUIMain）が Awake で1つ作り、今のフェーズがその画面の
/// シーンのものならフェーズを出す。出している間は、画面が渡したボタンの処理をフェーズのイベント
/// （TutorialXX_Event）で差し替え、プレイヤーが求められたことをするとステップやフェーズを進める。
/// 画面の部品は GetInstanceAsync で今の画面のものを受け取る。
/// </summary>
public class TutorialPhaseController
{
	/// <summary>
	/// 今の画面のもの（GetInstanceAsync が渡す）
	/// </summary>
	private static TutorialPhaseController s_current;

	/// <summary>
	/// Compared with Unity's null, so IsAlive turns false once the screen object is destroyed.
	/// </summary>
	private BelradorUIMain m_main;

	/// <summary>
	/// この画面で出しているフェーズ
	/// </summary>
	private Phase m_phase;

	private TutorialFlowController m_flow;

	private TutorialEvent m_event;

	private bool m_isShown = false;

	private System.Action m_onClosed;

	/// <summary>
	/// イベントで差し替えたボタンと、差し替える前の処理
	/// </summary>
	private List<KeyValuePair<UIButton, List<EventDelegate>>> m_overriddenButtons = new List<KeyValuePair<UIButton, List<EventDelegate>>>();

	private TutorialPhaseController(BelradorUIMain main)
	{
		m_main = main;
	}

	// ======== Static =========

	/// <summary>
	/// 今のフェーズ。チュートリアルを終えていれば null
	/// </summary>
	public static Phase CurrentPhase
	{
		get { return PhaseTable.Find(TutorialProgress.CurrentPhaseNo.Value); }
	}

	/// <summary>
	/// 画面のものを作る。同じシーンで既にフェーズを出している画面があれば、部品にはそちらを渡し続ける。
	/// </summary>
	public static TutorialPhaseController CreateInstance(BelradorUIMain main)
	{
		TutorialPhaseController ctl = new TutorialPhaseController(main);
		// A controller whose screen still exists and shows a phase keeps being s_current; a new
		// screen only takes over if that one is gone or idle.
		if (s_current == null || !s_current.IsAlive || !s_current.IsShown)
		{
			s_current = ctl;
		}
		return ctl;
	}

	/// <summary>
	/// 今の画面のものを次のフレーム以降に（画面の Awake が済んでから）callback に渡す
	/// </summary>
	public static void GetInstanceAsync(MonoBehaviour caller, System.Action<TutorialPhaseController> callback)
	{
		caller.StartCoroutine(WaitForInstance(callback));
	}

	private static IEnumerator WaitForInstance(System.Action<TutorialPhaseController> callback)
	{
		// The do-while waits at least one frame, giving the screen's Awake and CreateCurrentPhase
		// time to set s_current.
		do
		{
			yield return null;
		}
		while (s_current == null || !s_current.IsAlive);
		callback(s_current);
	}

	/// <summary>
	/// 今のフェーズを再開するシーンへ移る
	/// </summary>
	public static void GotoResumeScene()
	{
		CommonUIMain.GotoNextScene(CurrentPhase.ResumeSceneName, true, reloadResource: true);
	}

	// ======== Method =========

	/// <summary>
	/// 今のフェーズをこの画面に出す。フェーズを閉じたら onClosed、出し終えたら onInitialized を呼ぶ。
	/// </summary>
	public void CreateCurrentPhase(System.Action onClosed, System.Action onInitialized)
	{
		m_onClosed = onClosed;
		ShowPhase(CurrentPhase);
		// Set after ShowPhase so this screen becomes s_current even if CreateInstance kept another
		// one.
		s_current = this;
		if (onInitialized != null)
		{
			onInitialized();
		}
	}

	/// <summary>
	/// 画面のボタンの処理を今のフェーズのイベントで差し替える（T は画面・部品のクラス）。
	/// フェーズを出していないか、フェーズにイベントがなければ何もしない。
	/// </summary>
	public void OverrideEvent<T>(T owner, UIButton target = null) where T : MonoBehaviour
	{
		if (!m_isShown || m_event == null)
		{
			return;
		}
		if (target != null)
		{
			// A copy of onClick is taken before the event rewrites it, so RestoreOverriddenButtons
			// can put the old handlers back.
			m_overriddenButtons.Add(new KeyValuePair<UIButton, List<EventDelegate>>(target, new List<EventDelegate>(target.onClick)));
		}
		m_event.OverrideEvent<T>(target, this);
	}

	/// <summary>
	/// 次のステップへ。フェーズのステップを最後まで進めたら、ステップで終わるフェーズは終えて次のフェーズの
	/// シーンへ移り、それ以外はボタンが押されるのを待つ（表示は消す）。
	/// </summary>
	/// <param name="isAnimated">演出付きで出すか（何も描かない代役ではどちらも同じ）</param>
	public void ShowNextStep(bool isAnimated = true)
	{
		if (!m_isShown || m_flow.IsFinished)
		{
			return;
		}
		// Reactivates the flow in case HideCurrentStep hid it.
		m_flow.gameObject.SetActive(true);
		m_flow.Next();
	}

	/// <summary>
	/// 隠していた今のステップを delay 秒後に出し直す
	/// </summary>
	public void ShowCurrentStep(float delay = 0f)
	{
		if (!m_isShown)
		{
			return;
		}
		if (delay > 0f)
		{
			m_main.StartCoroutine(ShowCurrentStepLater(delay));
			return;
		}
		if (!m_flow.IsFinished)
		{
			m_flow.gameObject.SetActive(true);
		}
	}

	private IEnumerator ShowCurrentStepLater(float delay)
	{
		yield return new WaitForSeconds(delay);
		ShowCurrentStep();
	}

	/// <summary>
	/// 今のステップを隠す（画面が通信や演出をしている間）
	/// </summary>
	public void HideCurrentStep()
	{
		if (!m_isShown)
		{
			return;
		}
		m_flow.gameObject.SetActive(false);
	}

	/// <summary>
	/// 今のフェーズを終え、同じ画面で次のフェーズを出す。画面はこのあと OverrideEvent で次のフェーズのイベントを付け直す。
	/// </summary>
	/// <param name="onClosed">次のフェーズを閉じたときにも呼ぶ</param>
	/// <param name="destroyComingPrevDialog">前のフェーズの表示を消すか（false なら隠しておく）</param>
	/// <param name="preserveOverrideEvents">前のフェーズが差し替えたボタンの処理をそのまま残すか（false なら元に戻す）</param>
	public void ShowNextPhase(System.Action onClosed = null, bool destroyComingPrevDialog = false, bool preserveOverrideEvents = false)
	{
		if (!m_isShown)
		{
			return;
		}
		if (!preserveOverrideEvents)
		{
			RestoreOverriddenButtons();
		}
		// Advances the stored number, so CurrentPhase below already returns the next phase.
		TutorialProgress.FinishCurrentPhase();
		if (destroyComingPrevDialog)
		{
			Object.Destroy(m_flow.gameObject);
		}
		else
		{
			m_flow.gameObject.SetActive(false);
		}
		if (onClosed != null)
		{
			// Added to rather than replaced, so every onClosed given so far runs when the screen's
			// phases close.
			m_onClosed += onClosed;
		}

		Phase next = CurrentPhase;
		if (next == null)
		{
			Close();
			return;
		}
		ShowPhase(next);
	}

	/// <summary>
	/// 今のフェーズを終える（次のフェーズはそのシーンの画面が出す）
	/// </summary>
	public void Finish()
	{
		if (!m_isShown)
		{
			return;
		}
		TutorialProgress.FinishCurrentPhase();
		Object.Destroy(m_flow.gameObject);
		Close();
	}

	private void ShowPhase(Phase phase)
	{
		m_phase = phase;
		m_flow = TutorialController.CreateFlow(phase.Code);
		m_event = null;
		if (phase.EventType != null)
		{
			// Uses the event component already on the prefab when present, otherwise adds one of
			// the phase's type.
			m_event = m_flow.GetComponent(phase.EventType) as TutorialEvent;
			if (m_event == null)
			{
				m_event = m_flow.gameObject.AddComponent(phase.EventType) as TutorialEvent;
			}
		}
		m_isShown = true;
		m_flow.Begin(OnStepsFinished);
	}

	/// <summary>
	/// フェーズのステップを最後まで進めた（またはスキップした）
	/// </summary>
	private void OnStepsFinished()
	{
		// Phases ended by a button event, the quest result, the login bonus or the screen only
		// hide the flow here and wait for that trigger.
		if (m_phase.FinishedBy != FinishTrigger.Steps)
		{
			m_flow.gameObject.SetActive(false);
			return;
		}

		if (PhaseTable.NextNo((int)m_phase.No) == (int)Tutorial.Phase.No999_MAX)
		{
			// 最後のフェーズ：チュートリアルの完了をサーバに知らせてから終える
			m_flow.gameObject.SetActive(false);
			// Finish runs only from the server response, so the last phase stays current until
			// completion has been reported.
			Server.Instance.TutorialsComplete((res) =>
			{
				Finish();
			});
			return;
		}

		Finish();
		// Finish has advanced the number, so this goes to the next phase's scene; e.g. after
		// No18_Home it loads "LoginBonus".
		CommonUIMain.GotoNextScene(CurrentPhase.SceneName, true);
	}

	private void Close()
	{
		m_isShown = false;
		m_flow = null;
		m_event = null;
		if (m_onClosed != null)
		{
			m_onClosed();
		}
	}

	/// <summary>
	/// 差し替えたボタンの処理を元に戻す（同じボタンを何度も差し替えたときは最初のものに戻るよう、後から順に）
	/// </summary>
	private void RestoreOverriddenButtons()
	{
		for (int i = m_overriddenButtons.Count - 1; i >= 0; i--)
		{
			UIButton button = m_overriddenButtons[i].Key;
			if (button != null)
			{
				button.onClick.Clear();
				button.onClick.AddRange(m_overriddenButtons[i].Value);
			}
		}
		m_overriddenButtons.Clear();
	}

	// ======== Propaty =========

	/// <summary>
	/// この画面でフェーズを出しているか
	/// </summary>
	public bool IsShown { get { return m_isShown; } }

	private bool IsAlive { get { return m_main != null; } }
}
