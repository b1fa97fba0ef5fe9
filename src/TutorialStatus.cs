using Belrador.System;

/// <summary>
/// 画面ごとの説明（コードで呼ぶチュートリアル）を見終えたかどうか。コードごとに PlayerPrefs に残る。
/// </summary>
public static class TutorialStatus
{
	/// <summary>
	/// コードの説明を見終えているか
	/// </summary>
	public static bool IsFinished(string code)
	{
		return StatusOf(code).Value;
	}

	/// <summary>
	/// コードの説明を見終えたことを残す
	/// </summary>
	public static void SetFinished(string code)
	{
		StatusOf(code).Value = true;
	}

	private static AppConfig<bool> StatusOf(string code)
	{
		return new AppConfig<bool>("TutorialStatus." + code, false, code);
	}
}
