using System;
using UnityEngine;

/// <summary>
/// 登録時の姫さま選択。ユーザー登録の途中で重ねて読み込まれ、選ばれた姫さまのコードを
/// onSubmit で登録画面へ返す。
/// </summary>
public class SelectPrincessMain : BelradorUIMain
{
	/// <summary>
	/// シーン名
	/// </summary>
	public static readonly string SceneName = "SelectPrincess";

	/// <summary>
	/// 姫さまが選ばれた時に、そのコード（MstPrincessCode）で呼ばれる
	/// </summary>
	public Action<string> onSubmit;

	/// <summary>
	/// 姫さまを選ぶ（各姫さまのボタンからそのコードで呼ばれる）。A code that names no princess is
	/// ignored.
	/// </summary>
	public void OnSelect(string princessCode)
	{
		if (Princess.GetPrincessNumberByCode(princessCode) < 0)
		{
			Debug.LogWarning("*** unknown princess: " + princessCode);
			return;
		}
		if (onSubmit != null)
		{
			onSubmit(princessCode);
		}
	}
}
