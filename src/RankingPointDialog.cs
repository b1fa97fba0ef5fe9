/*
 * Shows the player's current ranking points and reward points, plus an optional bonus rate, and
 * closes when OK is pressed. Open fills the title, description and labels, wires OK through
 * SetOkClicked with destruction enabled, and moves the dialog to the top.
 */
using System;
using UnityEngine;

public class RankingPointDialog : CommonDialogBase 
{
	[SerializeField]
	private UIButton m_okButton;

    [SerializeField]
    private UILabel m_currentPoint;

    [SerializeField]
	private UILabel m_rewardPoint;

    [SerializeField]
    private GameObject m_bonusBaloon;

    [SerializeField]
    private UILabel m_bonusRate;

    protected override void Awake()
    {
        base.Awake();
    }

    public void Open(GameObject go, string title, string timeLeft, int currentPoint, int rewardPoint, int bonusRate, Action okFunc = null)
	{
		Title = title;

		Description = string.Format ("ランキングクエスト終了まで残り{0}", timeLeft);

        m_currentPoint.text = string.Format("{0} PP", currentPoint);
		m_rewardPoint.text = string.Format("{0} PP", rewardPoint);

        // With a rate of zero or less, the balloon and rate label are left as they were.
        if(bonusRate > 0)
        {
            m_bonusRate.text = string.Format("{0}%", bonusRate);
            m_bonusBaloon.SetActive(true);
        }

		SetOkClicked (() => {
			// okFunc defaults to null, so it is checked before being called.
			if (okFunc != null)
				okFunc();
		}, true);

        NGUIUtility.MoveToTop(gameObject);
    }
    	
    /// <summary>
    /// Pressing OK plays a sound effect and hides the dialog, passing isDestroy to Hide. The
    /// callback runs in Hide's completion action, so it comes after hiding.
    /// </summary>
    public void SetOkClicked(EventDelegate.Callback callback, bool isDestroy = false)
	{
        EventDelegate.Set(m_okButton.onClick, () => {
            SoundManager.Instance.PlaySE(SoundManager.SE_02);
            Hide(() => {
                if (callback != null)
                    callback();
            }, isDestroy);
        });
	}
}
