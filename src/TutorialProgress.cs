using Belrador.System;
using UnityEngine;

/// <summary>
/// 初回プレイのチュートリアルの進み具合。今のフェーズの番号（Tutorial.Phase）を PlayerPrefs に残し、
/// 最後のフェーズを終えると No999_MAX になる。
/// </summary>
public static class TutorialProgress
{
	/// <summary>
	/// 今のフェーズの番号。新しいプレイヤーは最初のフェーズから。
	/// </summary>
	public static AppConfig<int> CurrentPhaseNo = new AppConfig<int>(
		"TutorialProgress.CurrentPhaseNo", (int)TutorialPhase.PhaseTable.First.No, "チュートリアルのフェーズ");

	/// <summary>
	/// 途中から再開したフェーズの中か（その間は SkipInResume のパネルを飛ばす）
	/// </summary>
	private static bool s_isResumed = false;

	/// <summary>
	/// チュートリアルを終えているか
	/// </summary>
	public static bool IsFinished
	{
		get { return CurrentPhaseNo.Value >= (int)Tutorial.Phase.No999_MAX; }
	}

	public static bool IsResumed
	{
		get { return s_isResumed; }
	}

	/// <summary>
	/// チュートリアルを終えたことにする（機種変更で引き継いだときなど）
	/// </summary>
	public static void Finish()
	{
		s_isResumed = false;
		CurrentPhaseNo.Value = (int)Tutorial.Phase.No999_MAX;
	}

	/// <summary>
	/// 今のフェーズを終えて次のフェーズへ進める
	/// </summary>
	public static void FinishCurrentPhase()
	{
		s_isResumed = false;
		CurrentPhaseNo.Value = TutorialPhase.PhaseTable.NextNo(CurrentPhaseNo.Value);
	}

	/// <summary>
	/// タイトルからチュートリアルを始める。登録したばかりのプレイヤー（hasMoved が false）は最初のフェーズから、
	/// 既にいたプレイヤーは残っているフェーズから続ける。そのあと onResumed を呼ぶ（行き先は
	/// TutorialPhaseController.GotoResumeScene）。
	/// </summary>
	/// <param name="parent">呼び出したタイトル画面</param>
	/// <param name="hasMoved">既に登録されていたユーザを読み込んだか</param>
	/// <param name="onResumed">再開の準備ができたときに呼ぶ</param>
	public static void Resume(GameObject parent, bool hasMoved, System.Action onResumed)
	{
		if (hasMoved)
		{
			s_isResumed = true;
		}
		else
		{
			s_isResumed = false;
			CurrentPhaseNo.Value = (int)TutorialPhase.PhaseTable.First.No;
		}
		onResumed();
	}
}
