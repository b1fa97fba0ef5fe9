/*
 * Data holder for a support bonus: a code, a job condition, and base and job-limited attack and HP
 * increases. Each value is exposed through a get/set property that performs no checks.
 */
using UnityEngine;

public class SupportBonus
{
	/// <summary>
	/// ボーナス名
	/// </summary>
	private string m_Code;

	/// <summary>
	/// 条件職名
	/// </summary>
	private int m_Job;

	/// <summary>
	/// 基礎攻上昇値
	/// </summary>
	private int m_BaseAtk;

	/// <summary>
	/// 基礎HP上昇値
	/// </summary>
	private int m_BaseHp;

	/// <summary>
	/// 職業限定攻上昇値
	/// </summary>
	private int m_JobAtk;

	/// <summary>
	/// 職業限定HP上昇値
	/// </summary>
	private int m_JobHp;

    public string Code
	{
		get
		{
			return this.m_Code;
		}
		set
		{
			this.m_Code = value;
		}
	}

	/// <summary>
	/// Job is stored as a plain int; the setter does no conversion or validation.
	/// </summary>
	public int Job
	{
		get
		{
			return this.m_Job;
		}
		set
		{
			this.m_Job = value;
		}
	}

	public int BaseAtk
	{
		get
		{
			return this.m_BaseAtk;
		}
		set
		{
			this.m_BaseAtk = value;
		}
	}

	public int BaseHp
	{
		get
		{
			return this.m_BaseHp;
		}
		set
		{
			this.m_BaseHp = value;
		}
	}

	public int JobAtk
	{
		get
		{
			return this.m_JobAtk;
		}
		set
		{
			this.m_JobAtk = value;
		}
	}

	public int JobHp
	{
		get
		{
			return this.m_JobHp;
		}
		set
		{
			this.m_JobHp = value;
		}
	}
}
