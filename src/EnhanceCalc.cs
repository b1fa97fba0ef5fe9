using System;

/// <summary>
/// 素材（団員・武器）を使った強化の見積もり。素材ごとに売却経験値（RetireExp）を与え、
/// ベースと同じ属性の素材は 1.5 倍。費用はベースのレベル × 100 ゴールドを素材ごとに払う。
/// For example a level 5 fire base with a fire material of 100 exp and a water material of
/// 80 exp gets 150 + 80 = 230 exp for 2 × 5 × 100 = 1000 gold.
/// </summary>
public class EnhanceCalc : IEnhanceCalc
{
	/// <summary>
	/// 同じ属性の素材の経験値倍率
	/// </summary>
	public const float SAME_ELEMENT_RATE = 1.5f;

	/// <summary>
	/// 素材1つあたり、ベースのレベル1につき払うゴールド
	/// </summary>
	public const int GOLD_PER_LEVEL = 100;

	private int m_givenExp;

	private int m_spendGold;

	public EnhanceCalc(IEnhanceable baseTarget, IEnhanceable[] materials)
	{
		float exp = 0f;
		foreach (var material in materials)
		{
			if (material.ElementType == baseTarget.ElementType)
			{
				exp += material.RetireExp * SAME_ELEMENT_RATE;
			}
			else
			{
				exp += material.RetireExp;
			}
		}
		// Rounded down once, on the total.
		m_givenExp = (int)Math.Floor(exp);
		m_spendGold = materials.Length * baseTarget.Level * GOLD_PER_LEVEL;
	}

	/// <summary>
	/// ベースに入る経験値
	/// </summary>
	public int GivenExp
	{
		get { return m_givenExp; }
	}

	/// <summary>
	/// 強化に払うゴールド
	/// </summary>
	public int SpendGold
	{
		get { return m_spendGold; }
	}

	public override string ToString()
	{
		return string.Format("[EnhanceCalc: givenExp={0}, spendGold={1}]", m_givenExp, m_spendGold);
	}
}
