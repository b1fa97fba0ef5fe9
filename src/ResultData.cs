/*
 * Holds one battle's result on a Unity component. SetData records the quest id, party units and
 * quest name, and sizes DefeatedEnemies to the enemy count. SetResultData later copies the bonus
 * flags, replaces that array with the battle's own, and resets Retire and Lose, so those two must
 * be set after it to keep their values.
 */
using UnityEngine;
using Belrador.System.API.Common.Rewards;

public class ResultData : MonoBehaviour {

	private int m_Id;
	private bool m_BonusSpeed;
	private bool m_BonusNoDie;
	private bool m_BonusMassDefeat;
	private bool m_BonusSkillFinish;
	private int m_ClearedTime;
	private string[] m_DefeatedEnemies;
	private string m_QuestName;
	private Unit[] m_Unit;
	private bool m_Retire;
	private bool m_Lose;
	private Belrador.System.API.Common.Rewards.Drop[] m_Drop;
	public Belrador.System.API.Common.Rewards.Drop[] Drop
	{
		get { return m_Drop; }
		set { m_Drop = value; }
	}

	public int ID
	{
		get { return m_Id; }
		set { m_Id = value; }
	}

	public bool BonusSpeed
	{
		get { return m_BonusSpeed; }
		set { m_BonusSpeed = value; }
	}

	public bool BonusNoDie
	{
		get { return m_BonusNoDie; }
		set { m_BonusNoDie = value; }
	}

	public bool BonusMassDefeat
	{
		get { return m_BonusMassDefeat; }
		set { m_BonusMassDefeat = value; }
	}

	public bool BonusSkillFinish
	{
		get { return m_BonusSkillFinish; }
		set { m_BonusSkillFinish = value; }
	}

	/// <summary>
	/// Neither setup method writes ClearedTime; only this setter does.
	/// </summary>
	public int ClearedTime
	{
		get { return m_ClearedTime; }
		set { m_ClearedTime = value; }
	}

	public string QuestName
	{
		get { return m_QuestName; }
		set { m_QuestName = value; }
	}

	public string[] DefeatedEnemies
	{
		get { return m_DefeatedEnemies; }
	}

	/**
	 * パーティユニットを入手する
	 */
	public Unit[] GetPartyUnit()
	{
		// Returns the stored party array itself, not a copy.
		return m_Unit;
	}

	public bool Retire
	{
		get { return m_Retire; }
		set { m_Retire = value; }
	}

	public bool Lose
	{
		get { return m_Lose; }
		set { m_Lose = value; }
	}

	public void SetData( int id, Unit[] unit, int enemymax, string questname )
	{
		m_Id = id;
		m_Unit = unit;
		// Every slot starts null until SetResultData swaps in the battle's array.
		m_DefeatedEnemies = new string[enemymax];
		m_QuestName = questname;
	}

	public void SetResultData( BattleInfo info )
	{
		m_BonusSpeed = info.BonusSpeed;
		m_BonusNoDie = info.BonusNoDie;
		m_BonusMassDefeat = info.BonusMassDefeat;
		m_BonusSkillFinish = info.BonusSkillFinish;
		m_DefeatedEnemies = info.DefeatedEnemies;
		m_Retire = false;
		m_Lose = false;
	}

}
