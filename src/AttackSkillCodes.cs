using System;

/// <summary>
/// 攻撃スキルコード群。マスタの attack_skill_code_* の4カラムをまとめて持つ。
/// </summary>
public class AttackSkillCodes
{
	private string m_default;
	private string m_combo;
	private string m_run;
	private string m_bigSpecial;

	/// <summary>
	/// The argument names are the ones MstUnit passes by name; ss_big_attack is read back as
	/// Big_special.
	/// </summary>
	public AttackSkillCodes(string ss_default, string ss_combo, string ss_run, string ss_big_attack)
	{
		m_default = ss_default;
		m_combo = ss_combo;
		m_run = ss_run;
		m_bigSpecial = ss_big_attack;
	}

	/// 通常攻撃スキルコード
	public string Default { get { return m_default; } }

	/// 連撃スキルコード
	public string Combo { get { return m_combo; } }

	/// ダッシュ攻撃スキルコード
	public string Run { get { return m_run; } }

	/// 超必殺技スキルコード
	public string Big_special { get { return m_bigSpecial; } }

	public override string ToString()
	{
		return string.Format("[AttackSkillCodes: default={0}, combo={1}, run={2}, big_special={3}]", m_default, m_combo, m_run, m_bigSpecial);
	}
}
