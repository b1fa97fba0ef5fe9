/*
 * Plays a particle effect tied to a battle unit and copies the unit's pause flag and battle speed
 * onto it each frame. Play and PlayFollow start an effect that stays in place, and ignore=true
 * fixes it at unpaused normal speed. PlayMove starts an effect that drifts on each unpaused frame
 * until its timer runs out, then destroys itself. If there is no unit, a playing effect is
 * destroyed.
 */
using UnityEngine;

/// <summary>
/// バトルで使用するパーティクル
/// </summary>
public class BattleParticle : SysParticle
{
	//ユニットメイン
	private UnitMain m_UnitMain = null;

	//移動量
	private Vector3 m_MoveVector;
	//移動時間
	private float m_Time;
	/// <summary>
	/// When true, Update skips all pause, speed and movement syncing, so the values Play or
	/// PlayFollow set stay in effect.
	/// </summary>
	private bool m_PauseIgnore = false;

	//////////////////////////////////////////////////////////////////////////

	// Update is called once per frame
	void Update ()
	{
		//ユニットメインセット
		if(null != m_UnitMain)
		{
			if(!m_PauseIgnore)
			{
				Pause = m_UnitMain.PauseFlag;
				
				//バトルスピードをセット
				Speed = m_UnitMain.BattleSpeed;
				
				//移動中の動き
				if(false == m_UnitMain.PauseFlag)
				{
					if(0 < m_Time)
					{
						// The timer only counts down on unpaused frames, using the unit's
						// DeltaTime rather than Unity's frame time.
						m_Time -= m_UnitMain.DeltaTime();

						//移動量
						Vector3 v = m_MoveVector*m_UnitMain.BattleSpeed;
						AddPos(v);
						
						//時間が０になったら削除
						if(0 > m_Time)
						{
							Destroy(this.gameObject);
							m_Time = 0;
						}
					}
				}
			}
		}
		//念のためシステム起動中で存在するユニット
		else if(IsPlay)
		{
			Destroy(this.gameObject);
			m_Time = 0;
		}
		
		// This still runs on a frame where Destroy was called, because Unity's Destroy takes
		// effect at the end of the frame.
		SysParticleUpdate();
	}
	
	//再生
	public void Play(UnitMain unit, Vector3 v, bool ignore = false)
	{
		m_UnitMain = unit;
		
		Play(v);
		if(false == ignore)
		{
			Pause = m_UnitMain.PauseFlag;
			//バトルスピードをセット
			Speed = m_UnitMain.BattleSpeed;
		}
		else
		{
			Pause = false;
			Speed = 1.0f;
		}

		// A zero timer means Update never moves this effect, so only PlayMove produces motion.
		m_Time = 0;
		m_PauseIgnore = ignore;
	}

	//再生
	public void PlayFollow(UnitMain unit, Transform tras, Vector3 v, bool ignore = false)
	{
		m_UnitMain = unit;
		
		PlayFollow(tras, v);
		if(false == ignore)
		{
			Pause = m_UnitMain.PauseFlag;
			//バトルスピードをセット
			Speed = m_UnitMain.BattleSpeed;
		}
		else
		{
			Pause = false;
			Speed = 1.0f;
		}

		m_Time = 0;
		m_PauseIgnore = ignore;
	}

	//移動
	public void PlayMove(UnitMain unit, Vector3 s, Vector3 e, float time = 0.5f)
	{
		m_UnitMain = unit;
		
		//パーティクル再生
		Play(s);
		//ポーズ
		Pause = m_UnitMain.PauseFlag;
		//バトルスピードをセット
		Speed = m_UnitMain.BattleSpeed;

		//移動ベクトルを求める
		m_MoveVector = new Vector3(e.x - s.x, e.y - s.y, e.z - s.z);
		//移動量にスピードをセット
		m_MoveVector *= BattleData.FrameSecond;
		//0.5秒で移動するように計算
		m_Time = time;
		m_PauseIgnore = false;
	}
}
