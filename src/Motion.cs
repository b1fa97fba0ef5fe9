using UnityEngine;

/// <summary>
/// 演出の動き（アニメーション）の基底。MotionPlay で動きを始め、長さ（MOTION_TIME 秒を再生速度で割った
/// ゲーム時間）が過ぎると MotionEnd になる。この実行環境ではアニメーションを描かず、再生の状態だけを持つ。
/// IsPlay は再生中、IsPlaying() は再生が終わったことを表す。
/// </summary>
public class Motion : MonoBehaviour
{
	/// <summary>
	/// 動き1回の長さ（秒、再生速度 1 のとき）
	/// </summary>
	public const float MOTION_TIME = 1f;

	private int m_stateNumber = -1;
	private string m_stateName;
	private bool m_isPlay;
	private bool m_isEnd;
	private bool m_isPause;
	private bool m_isSkip = true;
	private float m_speed = 1f;
	private float m_time;

	protected virtual void Awake()
	{
		MotionSetUp();
	}

	/// <summary>
	/// 動きを止めた初期状態にする
	/// </summary>
	public void MotionSetUp()
	{
		m_stateNumber = -1;
		m_stateName = null;
		m_isPlay = false;
		m_isEnd = false;
		m_isPause = false;
		m_speed = 1f;
		m_time = 0f;
	}

	/// <summary>
	/// 番号の動きを始める
	/// </summary>
	public void MotionPlay(int state)
	{
		m_stateNumber = state;
		m_stateName = null;
		Begin();
	}

	/// <summary>
	/// 名前の動きを始める
	/// </summary>
	/// <param name="restart">同じ動きの再生中でも始めからやり直す</param>
	public void MotionPlay(string stateName, bool restart)
	{
		if (!restart && m_isPlay && stateName == m_stateName)
		{
			return;
		}
		m_stateNumber = -1;
		m_stateName = stateName;
		Begin();
	}

	private void Begin()
	{
		m_time = 0f;
		m_isPause = false;
		MotionStart();
	}

	/// <summary>
	/// 動きが始まった
	/// </summary>
	public void MotionStart()
	{
		m_isPlay = true;
		m_isEnd = false;
	}

	/// <summary>
	/// 動きが終わった
	/// </summary>
	public void MotionEnd()
	{
		m_isPlay = false;
		m_isEnd = true;
	}

	/// <summary>
	/// 再生が終わったら true
	/// </summary>
	public bool IsPlaying()
	{
		return m_isEnd;
	}

	/// <summary>
	/// 再生中
	/// </summary>
	public bool IsPlay
	{
		get { return m_isPlay; }
	}

	/// <summary>
	/// タップで飛ばせる動きか
	/// </summary>
	public bool IsSkip
	{
		get { return m_isSkip; }
	}

	/// <summary>
	/// 再生中の動きの番号（名前で始めたときは -1）
	/// </summary>
	public int GetStateNumber()
	{
		return m_stateNumber;
	}

	public void Pause()
	{
		m_isPause = true;
	}

	public void PauseRelese()
	{
		m_isPause = false;
	}

	/// <summary>
	/// 再生速度を変える（一時停止も解ける）
	/// </summary>
	public void SpeedChange(float speed)
	{
		m_speed = speed;
		m_isPause = false;
	}

	/// <summary>
	/// 飛ばして、すぐ終わりにする
	/// </summary>
	public void SkipMotionStop()
	{
		if (m_isPlay)
		{
			MotionEnd();
		}
	}

	void LateUpdate()
	{
		if (!m_isPlay || m_isPause)
		{
			return;
		}
		m_time += Time.deltaTime * m_speed;
		if (m_time >= MOTION_TIME)
		{
			MotionEnd();
		}
	}
}

/// <summary>
/// UnitMain がユニットに指示する動き。値は UnitMotion.MOTION（UnitMotion.SendMotionPlay の番号）に合わせてある。
/// </summary>
public enum MOTION
{
	/// <summary>待機</summary>
	STADY = (int)UnitMotion.MOTION.STANDBY,
	/// <summary>歩く</summary>
	WALK = (int)UnitMotion.MOTION.WALK,
	/// <summary>走る</summary>
	RUN = (int)UnitMotion.MOTION.RUN,
	/// <summary>倒れる</summary>
	DOWN = (int)UnitMotion.MOTION.DOWN,
	/// <summary>攻撃</summary>
	ATTACK = (int)UnitMotion.MOTION.ATTACK,
	/// <summary>コンボ攻撃</summary>
	ATTACK2 = (int)UnitMotion.MOTION.ATTACK2,
	/// <summary>走り攻撃</summary>
	ATTACK3 = (int)UnitMotion.MOTION.RUN_ATTACK,
	/// <summary>防御</summary>
	GARD = (int)UnitMotion.MOTION.GARD,
	/// <summary>のけぞり（被ダメージ）</summary>
	BEND_BACK = (int)UnitMotion.MOTION.HIT,
	/// <summary>勝利</summary>
	VICTORY = (int)UnitMotion.MOTION.VICTORY,
	/// <summary>発見</summary>
	FIND = (int)UnitMotion.MOTION.FIND,
	/// <summary>回復（スキルの動き）</summary>
	HEAL = (int)UnitMotion.MOTION.LEADER_SKILL,
	/// <summary>必殺１〜５</summary>
	SP_SKILL_01 = (int)UnitMotion.MOTION.SP_SKILL1,
	SP_SKILL_02 = (int)UnitMotion.MOTION.SP_SKILL2,
	SP_SKILL_03 = (int)UnitMotion.MOTION.SP_SKILL3,
	SP_SKILL_04 = (int)UnitMotion.MOTION.SP_SKILL4,
	SP_SKILL_05 = (int)UnitMotion.MOTION.SP_SKILL5,
	/// <summary>散歩（歩く・走る）</summary>
	MOTION_WALK = (int)UnitMotion.MOTION.MOTION_WALK,
	MOTION_RUN = (int)UnitMotion.MOTION.MOTION_RUN,
}
