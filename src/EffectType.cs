/// <summary>
/// スキルの効果の種類（MstSkill.EffectType）。BattleData casts the master's number to this type
/// and hands it on to Skill, which keeps it as its action pattern number (Status.ACTION_PATTERN).
/// </summary>
public struct EffectType
{
	private readonly int m_value;

	private EffectType(int value)
	{
		this.m_value = value;
	}

	public static explicit operator EffectType(int value)
	{
		return new EffectType(value);
	}

	public static implicit operator int(EffectType type)
	{
		return type.m_value;
	}

	public override string ToString()
	{
		return m_value.ToString();
	}
}
