using System;
using Belrador.System.API.Common;

/// <summary>
/// 属性のかけらを使った強化の見積もり。かけら1つで 100 経験値、ベースと同じ属性のかけらは
/// 1.5 倍。費用はかけら1つにつきベースのレベル × 10 ゴールド。属性は 1:炎 2:水 3:雷 4:聖 5:闇。
/// For example a level 3 water base with 2 water and 1 fire piece gets 300 + 100 = 400 exp
/// for 3 × 3 × 10 = 90 gold.
/// </summary>
public class EnhanceWithElementCalc : IEnhanceCalc
{
	/// <summary>
	/// かけら1つの経験値
	/// </summary>
	public const int EXP_PER_PIECE = 100;

	/// <summary>
	/// 同じ属性のかけらの経験値倍率
	/// </summary>
	public const float SAME_ELEMENT_RATE = 1.5f;

	/// <summary>
	/// かけら1つあたり、ベースのレベル1につき払うゴールド
	/// </summary>
	public const int GOLD_PER_LEVEL = 10;

	private int m_givenExp;

	private int m_spendGold;

	public EnhanceWithElementCalc(IEnhanceable baseTarget, ElementPieces pieces)
	{
		// Pieces in element order 1 to 5, matching ElementType.
		int[] counts = { pieces.fire, pieces.water, pieces.thunder, pieces.light, pieces.dark };
		float exp = 0f;
		int total = 0;
		for (int i = 0; i < counts.Length; i++)
		{
			float rate = (baseTarget.ElementType == i + 1) ? SAME_ELEMENT_RATE : 1f;
			exp += counts[i] * EXP_PER_PIECE * rate;
			total += counts[i];
		}
		// Rounded down once, on the total.
		m_givenExp = (int)Math.Floor(exp);
		m_spendGold = total * baseTarget.Level * GOLD_PER_LEVEL;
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
		return string.Format("[EnhanceWithElementCalc: givenExp={0}, spendGold={1}]", m_givenExp, m_spendGold);
	}
}
