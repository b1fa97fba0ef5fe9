/// <summary>
/// エントリー時スキル状態を保持するクラス
/// </summary>
public class EntrySkill {
	/// <summary>
	/// スロットの番号（Skill.SKILL_TYPE と同じ）
	/// </summary>
	public enum PATTERN {
		SP = (int)Skill.SKILL_TYPE.SPECIAL,
	}

	/// <summary>
	/// Fixed slots: 0 attack, 1 combo, 2 run, 3 guard, 4 heal, 5 SP, 6 leader, 7 big attack. These
	/// match Skill.SKILL_TYPE values 0 to 7, and SetSpecialSkill writes slot 5.
	/// </summary>
	private string[] m_EntrySkill = new string[8];	/// スキル状態

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name='attack'>
	/// 通常攻撃スキルコード.
	/// </param>
	/// <param name='combo'>
	/// コンボ攻撃スキルコード.
	/// </param>
	/// <param name='run'>
	/// 走行攻撃スキルコード.
	/// </param>
	/// <param name='gard'>
	/// ガードスキルコード.
	/// </param>
	/// <param name='heal'>
	/// 回復スキルコード.
	/// </param>
	/// <param name='sp'>
	/// SPスキルコード.
	/// </param>
	/// <param name='leader'>
	/// リーダースキルコード.
	/// </param>
	/// <param name='big_attack'>
	/// 大型スキルコード.
	/// </param>
	public EntrySkill(string attack, string combo, string run, string gard,
	                  string heal, string sp, string leader, string big_attack)
	{
		m_EntrySkill[0] = attack;
		m_EntrySkill[1] = combo;
		m_EntrySkill[2] = run;
		m_EntrySkill[3] = gard;
		m_EntrySkill[4] = heal;
		m_EntrySkill[5] = sp;
		m_EntrySkill[6] = leader;
		m_EntrySkill[7] = big_attack;
	}

	/// <summary>
	/// コピーコンストラクタ
	/// </summary>
	public EntrySkill(EntrySkill entry)
	{
		// Copies element by element into this instance's own array, so later slot changes on
		// either object stay separate.
		for (int cnt = 0; cnt < 8; cnt++)
		{
			m_EntrySkill[cnt] = entry.GetEntrySkill(cnt);
		}
	}
	
	/// <summary>
	/// 状態を得る
	/// </summary>
	/// <returns>
	/// 状態
	/// </returns>
	/// <param name='no'>
	/// スキルNO.
	/// </param>
	public string GetEntrySkill(int no)
	{
		// A no outside 0 to 7 throws IndexOutOfRangeException.
		return m_EntrySkill[no];
	}

    /// <summary>
    /// 状態を得る
    /// </summary>
    /// <returns>
    /// 状態
    /// </returns>
    public string[] GetEntrySkill()
    {
        // Returns the internal array itself, so writes by the caller change this instance.
        return m_EntrySkill;
    }

	/// <summary>
	/// SPスキルを詳細に設定する
	/// </summary>
	/// <param name='sp'>
	/// SPスキル.
	/// </param>
	public void SetSpecialSkill(string sp)
	{
		m_EntrySkill[5] = sp;
	}
	
	/// <summary>
	/// クラスの内容を出力
	/// </summary>
	/// <returns>
	/// クラスの内容
	/// </returns>
	public override string ToString ()
	{
		return string.Format ("[EntrySkill: m_EntrySkill={0}]", string.Join(",", m_EntrySkill));
	}
}
