/*
 * Wraps a Motion and adds a SysParticle to the same object in Awake, so one Play call starts both.
 * While it is bound to a unit, Update copies the unit's pause flag and speed onto both. It
 * destroys the object when it has no unit but the particle is playing, or when IsPlaying() returns
 * true; otherwise it advances the particle.
 */
using UnityEngine;

public class BattleParticleMotion : Motion
{
	private UnitMain m_UnitMain = null;
	SysParticle m_SysParticle;

	protected override void Awake()
	{
		m_SysParticle = gameObject.AddComponent<SysParticle>();
		m_SysParticle.SetParticle(gameObject);
		MotionSetUp();
	}

	// Update is called once per frame.
	void Update ()
	{
		if(null != m_UnitMain)
		{
			m_SysParticle.Pause = m_UnitMain.PauseFlag;
			m_SysParticle.Speed = m_UnitMain.BattleSpeed;
			if(m_UnitMain.PauseFlag)
			{
				Pause();
			}
			else
			{
				SpeedChange(m_UnitMain.BattleSpeed);
			}
		}
		else if(m_SysParticle.IsPlay)
		{
			Destroy(this.gameObject);
			return;
		}
		if(IsPlaying())
		{
			Destroy(this.gameObject);
			return;
		}
		m_SysParticle.SysParticleUpdate();
	}
	
	public void Play(UnitMain unit, Vector3 v, int state = 0)
	{
		m_UnitMain = unit;
		m_SysParticle.Play(v);
		m_SysParticle.Pause = m_UnitMain.PauseFlag;
		m_SysParticle.Speed = m_UnitMain.BattleSpeed;

		MotionPlay(state);
	}

	public void PlayFollow(UnitMain unit, Transform tras, Vector3 v, int state)
	{
		m_UnitMain = unit;
		m_SysParticle.PlayFollow(tras, v);
		m_SysParticle.Pause = m_UnitMain.PauseFlag;
		m_SysParticle.Speed = m_UnitMain.BattleSpeed;

		MotionPlay(state);
	}
}
