/*
 * Plays every ParticleSystem under one object for PARTICLE_TIME of scaled time, then stops them
 * and destroys its own GameObject. SetParticle must come before Play or PlayFollow. The owner then
 * calls SysParticleUpdate each frame, which moves the effect onto its follow target, advances the
 * timer by deltaTime times Speed and ends the effect. Pause and Speed are applied both to the
 * systems and to that timer.
 */
using UnityEngine;

/// <summary>
/// パーティクル演出。位置を決めて再生し（Play）、対象について行かせる（PlayFollow）こともできる。
/// 一時停止と再生速度はバトルの状態に合わせて毎フレーム設定される。
/// PARTICLE_TIME 秒（再生速度 1 のとき）で終わり、オブジェクトごと消える。
/// 派生クラスは毎フレーム SysParticleUpdate を呼ぶ。
/// </summary>
public class SysParticle : MonoBehaviour
{
	/// <summary>
	/// 再生の長さ（秒）
	/// </summary>
	public const float PARTICLE_TIME = 1f;

	private ParticleSystem[] m_particles = new ParticleSystem[0];
	private Transform m_followTarget;
	private Vector3 m_followOffset;
	private bool m_isPlay;
	private bool m_pause;
	private float m_speed = 1f;
	private float m_time;

	/// <summary>
	/// obj とその子のパーティクルを使う
	/// </summary>
	public void SetParticle(GameObject obj)
	{
		// Inactive children are included as well.
		m_particles = obj.GetComponentsInChildren<ParticleSystem>(true);
	}

	/// <summary>
	/// pos で再生を始める
	/// </summary>
	public void Play(Vector3 pos)
	{
		m_followTarget = null;
		transform.position = pos;
		Begin();
	}

	/// <summary>
	/// target から offset ずれた位置について行きながら再生する
	/// </summary>
	public void PlayFollow(Transform target, Vector3 offset)
	{
		m_followTarget = target;
		m_followOffset = offset;
		transform.position = target.position + offset;
		Begin();
	}

	private void Begin()
	{
		m_isPlay = true;
		m_time = 0f;
		foreach (var particle in m_particles)
		{
			particle.Play();
		}
	}

	/// <summary>
	/// 位置をずらす
	/// </summary>
	public void AddPos(Vector3 v)
	{
		transform.position += v;
	}

	/// <summary>
	/// 再生中
	/// </summary>
	public bool IsPlay
	{
		get { return m_isPlay; }
	}

	public bool Pause
	{
		get { return m_pause; }
		set
		{
			if (m_pause == value)
			{
				return;
			}
			m_pause = value;
			foreach (var particle in m_particles)
			{
				if (m_pause)
				{
					particle.Pause();
				}
				else if (m_isPlay)
				{
					particle.Play();
				}
			}
		}
	}

	/// <summary>
	/// 再生速度
	/// </summary>
	public float Speed
	{
		get { return m_speed; }
		set
		{
			m_speed = value;
			foreach (var particle in m_particles)
			{
				particle.playbackSpeed = value;
			}
		}
	}

	/// <summary>
	/// 毎フレーム呼ぶ。ついて行く位置を更新し、時間を進め、終わったらオブジェクトを消す。
	/// </summary>
	public void SysParticleUpdate()
	{
		if (!m_isPlay)
		{
			return;
		}
		// Following happens before the pause check, so a paused effect still tracks its target.
		if (m_followTarget != null)
		{
			transform.position = m_followTarget.position + m_followOffset;
		}
		if (m_pause)
		{
			return;
		}
		// With Speed 0.5 the timer gains half of each frame's time, so the effect lasts 2 seconds
		// of real time.
		m_time += Time.deltaTime * m_speed;
		if (m_time >= PARTICLE_TIME)
		{
			m_isPlay = false;
			foreach (var particle in m_particles)
			{
				particle.Stop();
			}
			Destroy(gameObject);
		}
	}
}
