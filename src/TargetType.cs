/// <summary>
/// スキルの発動条件の対象（MstSkill.CondWho）。BattleData casts the master's number to this type
/// and hands it on to Skill as its condition "who" (Skill.WHO_CONDITIONS: 0 none, 1 leader,
/// 2 enemy, 3 party).
/// </summary>
public struct TargetType
{
	private readonly int m_value;

	private TargetType(int value)
	{
		this.m_value = value;
	}

	public static explicit operator TargetType(int value)
	{
		return new TargetType(value);
	}

	public static implicit operator int(TargetType type)
	{
		return type.m_value;
	}

	public override string ToString()
	{
		return m_value.ToString();
	}
}
