using UnityEngine;

/// <summary>
/// Scene main with no behaviour beyond BelradorUIMain.
/// </summary>
public class LotMain : BelradorUIMain
{
	/// <summary>
	/// シーン名定義
	/// </summary>
	public static readonly string SceneName = "Gachamenu";
}
