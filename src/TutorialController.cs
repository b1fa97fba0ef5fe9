using UnityEngine;

/// <summary>
/// コードで呼ぶチュートリアル（画面ごとの説明、バトル中の説明）を出す。
/// プレハブは Resources の UI/Tutorial/コード。
/// </summary>
public static class TutorialController
{
	/// <summary>
	/// チュートリアルのプレハブの置き場所（Resources 内）
	/// </summary>
	public const string PREFAB_PATH = "UI/Tutorial/";

	/// <summary>
	/// コードのチュートリアルを出し、見終えたら（スキップしたときも）消して onFinished を呼ぶ。
	/// </summary>
	/// <param name="code">チュートリアルのコード</param>
	/// <param name="onFinished">見終えたときに呼ぶ</param>
	/// <param name="saveStatus">見終えたことを TutorialStatus に残し、次からは出さないようにするか</param>
	public static void ShowTutorial(string code, System.Action onFinished, bool saveStatus = false)
	{
		TutorialFlowController flow = CreateFlow(code);
		flow.Begin(delegate()
		{
			if (saveStatus)
			{
				TutorialStatus.SetFinished(code);
			}
			Object.Destroy(flow.gameObject);
			if (onFinished != null)
			{
				onFinished();
			}
		});
	}

	/// <summary>
	/// コードのチュートリアルのプレハブを置く（まだ始めない）
	/// </summary>
	public static TutorialFlowController CreateFlow(string code)
	{
		GameObject prefab = Resources.Load<GameObject>(PREFAB_PATH + code);
		GameObject obj = Object.Instantiate(prefab) as GameObject;
		return obj.GetComponent<TutorialFlowController>();
	}
}
