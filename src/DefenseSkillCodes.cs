/*
 * Holds a pair of defense skill codes read from master data. They are set only in the constructor
 * and read through getters, and ToString is for logs.
 */
using System;

/// <summary>
/// 防御スキルコード群。マスタの defense_skill_code_* の2カラムをまとめて持つ。
/// </summary>
public class DefenseSkillCodes
{
	private string m_default;
	private string m_cure;

	/// <summary>
	/// Both arguments are stored as given, and null is not checked.
	/// </summary>
	public DefenseSkillCodes(string ss_default, string ss_cure)
	{
		m_default = ss_default;
		m_cure = ss_cure;
	}

	/// 間合い管理スキルコード
	public string Default { get { return m_default; } }

	/// 治療スキルコード
	public string Cure { get { return m_cure; } }

	public override string ToString()
	{
		return string.Format("[DefenseSkillCodes: default={0}, cure={1}]", m_default, m_cure);
	}
}
