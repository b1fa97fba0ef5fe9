using System.Collections;
using UnityEngine;

/// <summary>
/// バトルの前後に流すショートストーリー（アセットバンドルのプレハブに付く）。パーティと協力者を
/// 配役の場所に置き、BGM を流して、物語の長さだけ再生する。
/// </summary>
public class ShortStory : MonoBehaviour
{
	/// <summary>
	/// パーティの団員を置く場所。Entry i takes party member i; a missing place or member is skipped.
	/// </summary>
	[SerializeField]
	private ShortStorySDUnit[] m_partyUnits;

	/// <summary>
	/// 協力者を置く場所。May be null when the story has no place for the helper.
	/// </summary>
	[SerializeField]
	private ShortStorySDUnit m_helperUnit;

	/// <summary>
	/// 物語の長さ（秒）
	/// </summary>
	[SerializeField]
	private float m_playTime = 10f;

	private bool m_isFinished;

	/// <summary>
	/// ショートストーリーを始める
	/// </summary>
	/// <param name="party">パーティの団員</param>
	/// <param name="helper">協力者（null 可）</param>
	/// <param name="bgm">流す BGM</param>
	public void StartShortShory(Unit[] party, Unit helper, string bgm)
	{
		m_isFinished = false;
		if (m_partyUnits != null && party != null)
		{
			for (int i = 0; i < m_partyUnits.Length && i < party.Length; i++)
			{
				if (m_partyUnits[i] != null && party[i] != null)
				{
					m_partyUnits[i].CreateInstance(party[i]);
				}
			}
		}
		if (m_helperUnit != null && helper != null)
		{
			m_helperUnit.CreateInstance(helper);
		}
		SoundManager.Instance.PlayBGM(bgm, true);
		StartCoroutine(Play());
	}

	private IEnumerator Play()
	{
		yield return new WaitForSeconds(m_playTime);
		m_isFinished = true;
	}

	/// <summary>
	/// Despite its name, true once the story has played to its end: the callers wait on it to
	/// fade out and end the story.
	/// </summary>
	public bool IsPlaying()
	{
		return m_isFinished;
	}

	/// <summary>
	/// ショートストーリーを終える（破棄する）
	/// </summary>
	public void EndShoortStory()
	{
		Destroy(gameObject);
	}
}
