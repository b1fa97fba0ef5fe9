using UnityEngine;

namespace TutorialPhase
{
	/// <summary>
	/// フェーズを終わらせるもの
	/// </summary>
	public enum FinishTrigger
	{
		/// <summary>フェーズのイベント（TutorialXX_Event）が差し替えたボタンの処理が Finish を呼ぶ</summary>
		Event,
		/// <summary>Result がクエスト終了の応答を受けたときに TutorialProgress.FinishCurrentPhase を呼ぶ</summary>
		QuestResult,
		/// <summary>LoginBonusMain が次のシーンへ移るときに TutorialProgress.FinishCurrentPhase を呼ぶ</summary>
		LoginBonus,
		/// <summary>画面のスクリプトが ShowNextPhase（または Finish）を呼ぶ</summary>
		Screen,
		/// <summary>フェーズのステップを最後まで進めると終わり、次のフェーズのシーンへ移る</summary>
		Steps,
	}

	/// <summary>
	/// チュートリアルの1フェーズ：どのシーンで行うか、再開時にどのシーンから始めるか、
	/// ボタンを差し替えるイベントのクラス、何で終わるか。
	/// </summary>
	public class Phase
	{
		private Tutorial.Phase m_no;
		private string m_sceneName;
		private string m_resumeSceneName;
		private System.Type m_eventType;
		private FinishTrigger m_finishedBy;

		public Phase(Tutorial.Phase no, string sceneName, string resumeSceneName, System.Type eventType, FinishTrigger finishedBy)
		{
			m_no = no;
			m_sceneName = sceneName;
			m_resumeSceneName = resumeSceneName;
			m_eventType = eventType;
			m_finishedBy = finishedBy;
		}

		public Tutorial.Phase No { get { return m_no; } }

		/// <summary>
		/// このフェーズを行うシーン
		/// </summary>
		public string SceneName { get { return m_sceneName; } }

		/// <summary>
		/// 途中から再開するときに開くシーン
		/// </summary>
		public string ResumeSceneName { get { return m_resumeSceneName; } }

		/// <summary>
		/// ボタンのイベントを差し替える TutorialEvent のクラス（差し替えないフェーズは null）
		/// </summary>
		public System.Type EventType { get { return m_eventType; } }

		public FinishTrigger FinishedBy { get { return m_finishedBy; } }

		/// <summary>
		/// フェーズのプレハブのコード（No01_Home なら Tutorial01_Home）
		/// </summary>
		public string Code { get { return "Tutorial" + m_no.ToString().Substring(2); } }

		/// <summary>
		/// この画面がフェーズを行うシーンか。シーン名は画面クラスの SceneName、それを持たない画面は読み込んだシーンの名前。
		/// </summary>
		public bool IsAppliedTo(BelradorUIMain main)
		{
			string sceneName;
			if (main.GetType().GetField("SceneName") != null)
			{
				sceneName = BelradorUIMain.GetSceneName(main.GetType());
			}
			else
			{
				sceneName = Application.loadedLevelName;
			}
			return m_sceneName == sceneName;
		}
	}
}
