/*
 * Dialog that shows one day's login bonus: the day number, reward count, icon, name and unit
 * suffix. It then runs a caller-supplied handler once the OK button's hide tween is played. Show
 * must come before OkButton_OnClick, because Show stores the handler.
 */
using UnityEngine;
using System;

[DefaultInactive]
public class LoginBonusDialogController : MonoBehaviour
{
	[SerializeField]
	private UILabel m_dayNum;
	[SerializeField]
	private UILabel m_rewardNum;
	[SerializeField]
	private UITexture m_itemTexture;
	[SerializeField]
	private UILabel m_rewardName;
	[SerializeField]
	private UILabel m_rewardNumSuffix;

	/// <summary>
	/// Set by Show. It is passed, wrapped with a null check, as the completion callback of the hide
	/// tween, so it may be null.
	/// </summary>
	private Action m_buttonHandler;

	// 共用フォーマット
	private string m_nameFormat;
	private string m_suffixFormat;

	// Awake
	private void Awake()
	{
	}

	// 表示
	public void Show(int day, Reward.RewardItem reward, int rewardNum, Action buttonHandler)
	{
		// フォーマット保存
		m_nameFormat = m_rewardName.text;
		// The labels' text at the time of the call is kept as a string.Format template. Its {0} is
		// filled with the reward's Name and Denomination.
		m_suffixFormat = m_rewardNumSuffix.text;

		// 表示内容設定
		m_dayNum.text = day.ToString();
		m_rewardNum.text = rewardNum.ToString();
		m_itemTexture.mainTexture = reward.IconTexture;
		m_rewardName.text = string.Format(m_nameFormat, reward.Name);
		m_rewardNumSuffix.text = string.Format(m_suffixFormat, reward.Denomination);

		// 戻り値を呼ぶ使用としてここで記憶
		m_buttonHandler = buttonHandler;

		// 表示
		TweenManager.PlayTween(gameObject, true, false, null);
	}

	#region Button Events


	// OKボタン
	public void OkButton_OnClick()
	{
		// 消す
		TweenManager.PlayTween(gameObject, false, true, () => {

			// 結果を返す
			if (m_buttonHandler != null)
				m_buttonHandler();
		});
	}
	#endregion
}
