/// <summary>
/// スキルの追加効果の種類（MstSkill.AddEffectType）。BattleData casts the master's number to this
/// type and hands it on to Skill, which keeps it as its support pattern number.
/// </summary>
public struct AddEffectType
{
	private readonly int m_value;

	private AddEffectType(int value)
	{
		this.m_value = value;
	}

	public static explicit operator AddEffectType(int value)
	{
		return new AddEffectType(value);
	}

	public static implicit operator int(AddEffectType type)
	{
		return type.m_value;
	}

	public override string ToString()
	{
		return m_value.ToString();
	}
}
