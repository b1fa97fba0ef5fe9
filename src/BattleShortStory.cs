using System.Collections;
using UnityEngine;

/// <summary>
/// バトル中（開始時・クリア後）のショートストーリー（アセットバンドルのプレハブに付く）。
/// バトルの団員をそのまま配役にする。StartShortShory で配役を整え、整ったら（GetSetEnd）
/// 姫さまごとの演出番号で MotionPlay し、物語の長さだけ再生する。
/// </summary>
public class BattleShortStory : MonoBehaviour
{
	/// <summary>
	/// 配役を整える時間（秒）
	/// </summary>
	[SerializeField]
	private float m_setTime = 1f;

	/// <summary>
	/// 物語の長さ（秒）
	/// </summary>
	[SerializeField]
	private float m_playTime = 10f;

	private UnitMain[] m_units;

	private bool m_isSetEnd;

	private bool m_isFinished;

	private int m_motionNo;

	/// <summary>
	/// 演出している姫さまの番号（+1）。0 before MotionPlay.
	/// </summary>
	public int MotionNo
	{
		get { return m_motionNo; }
	}

	/// <summary>
	/// ショートストーリーを始める。The battle's units (null entries allowed) act in it.
	/// </summary>
	public void StartShortShory(UnitMain[] units)
	{
		m_units = units;
		m_isSetEnd = false;
		m_isFinished = false;
		m_motionNo = 0;
		StartCoroutine(SetUp());
	}

	private IEnumerator SetUp()
	{
		yield return new WaitForSeconds(m_setTime);
		m_isSetEnd = true;
	}

	/// <summary>
	/// 配役が整ったか
	/// </summary>
	public bool GetSetEnd()
	{
		return m_isSetEnd;
	}

	/// <summary>
	/// 演出を再生する。motionNo is the princess number plus one.
	/// </summary>
	public void MotionPlay(int motionNo)
	{
		m_motionNo = motionNo;
		StartCoroutine(Play());
	}

	private IEnumerator Play()
	{
		yield return new WaitForSeconds(m_playTime);
		m_isFinished = true;
	}

	/// <summary>
	/// Despite its name, true once the story has played to its end: the battle waits on it to
	/// fade out and end the story.
	/// </summary>
	public bool IsPlaying()
	{
		return m_isFinished;
	}

	/// <summary>
	/// 開始時のショートストーリーを終える。The units face the enemies again (right), as the
	/// battle sets them when the story is skipped, and the story is removed.
	/// </summary>
	public void EndShoortStory()
	{
		if (m_units != null)
		{
			foreach (var unit in m_units)
			{
				if (unit == null) { continue; }
				unit.ChangeLook(Status.LOOK.RIGHT);
			}
		}
		Destroy(gameObject);
	}

	/// <summary>
	/// クリア後のショートストーリーを終える（破棄する）。The battle ends after it, so the units
	/// are left as they are.
	/// </summary>
	public void EndAfterShoortStory()
	{
		Destroy(gameObject);
	}
}
