/*
 * Plays the evolution result animation over two textures. SetData shows the before and after
 * images and queues MotionStart, which starts motion 1 with a sound effect and silenced BGM.
 * TouchUpdate then waits for its condition, restores the sound, plays motion 0, calls the callback
 * and hides the panel.
 */
using UnityEngine;
using System;

[DefaultInactive]
public class MemberEvolutionResult : MonoBehaviour
{
	[SerializeField]
	private UITexture m_BeforeTexture;
	[SerializeField]
	private UITexture m_AfterTexture;
	[SerializeField]
	private Motion m_Motion;

	private Action m_state;
	private Action m_CallBack;

	void Update()
	{
		if (m_state != null)
		{
			m_state();
		}
	}

	public void SetData(Texture before, Texture after, Action callback)
	{
		m_BeforeTexture.mainTexture = before;
		m_AfterTexture.mainTexture = after;
		gameObject.SetActive(true);
		m_CallBack = callback;
		m_state = MotionStart;
	}

	void MotionStart()
	{
		SoundManager.Instance.PlaySE(SoundManager.SE_12, true);
		SoundManager.Instance.VolumeBGM(0);
		m_Motion.MotionPlay(1);
		m_state = TouchUpdate;
	}

	void TouchUpdate()
	{
		if (GameTouch.GetTouch(1) || m_Motion.IsPlaying())
		{
			SoundManager.Instance.StopSE(SoundManager.SE_12);
			// BGM comes back at a tenth of the option value; for example, 7 gives 0.7.
			SoundManager.Instance.VolumeBGM(Options.BGM.Volume.Value * 0.1f);
			m_Motion.MotionPlay(0);	// 進化アニメーションキャンセル
			m_CallBack();
			gameObject.SetActive(false);
			m_state = null;
		}
	}
}
