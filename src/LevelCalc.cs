using System;

/// <summary>
/// 経験値からレベルを求める計算機。成長マスタ（MstGrowthDetail）の mst_growth_code の行を
/// レベル順に持ち、累計経験値がどのレベルの範囲 [RequireExp, RequireExp + NextExp) に
/// 入るかでレベルを決める。AddExp で経験値を少しずつ足しながらゲージを動かす演出に使う。
/// </summary>
public class LevelCalc
{
	private MstGrowthDetail[] m_details;

	private float m_exp;

	private MstGrowthDetail m_currentGrowth;

	/// <summary>
	/// Reads every level row of the growth code once; exp is the total experience so far.
	/// </summary>
	public LevelCalc(string mstGrowthCode, int exp)
	{
		this.m_details = MstGrowthDetail.FindByCode(mstGrowthCode);
		Array.Sort(this.m_details, (a, b) => a.Lv.CompareTo(b.Lv));
		this.m_exp = exp;
		this.UpdateGrowth();
	}

	/// <summary>
	/// 経験値を加算する。Fractions are kept, so a gain spread over many frames adds up exactly.
	/// </summary>
	public void AddExp(float exp)
	{
		this.m_exp += exp;
		this.UpdateGrowth();
	}

	/// <summary>
	/// 現在のレベルの成長マスタ。Null when the growth code has no rows; the level then reads 1
	/// and the ratio 0.
	/// </summary>
	public MstGrowthDetail currentGrowth
	{
		get { return m_currentGrowth; }
	}

	/// <summary>
	/// 現在のレベル。Exp beyond the last row stays at the last row's level.
	/// </summary>
	public int CurrentLevel
	{
		get { return (m_currentGrowth == null) ? 1 : m_currentGrowth.Lv; }
	}

	/// <summary>
	/// 累計経験値
	/// </summary>
	public float CurrentExp
	{
		get { return m_exp; }
	}

	/// <summary>
	/// 次のレベルになる累計経験値。For example RequireExp 100 and NextExp 50 give 150.
	/// </summary>
	public float NextTotalExp
	{
		get { return (m_currentGrowth == null) ? m_exp : m_currentGrowth.RequireExp + m_currentGrowth.NextExp; }
	}

	/// <summary>
	/// 現在のレベル内での進み具合 (0〜1)。For example exp 120 in a level from 100 needing 50 more
	/// gives 0.4. The last level, whose range the exp may pass, is capped at 1.
	/// </summary>
	public float ExpRatio
	{
		get
		{
			if (m_currentGrowth == null || m_currentGrowth.NextExp <= 0)
			{
				return 0f;
			}
			float ratio = (m_exp - m_currentGrowth.RequireExp) / m_currentGrowth.NextExp;
			return Math.Min(Math.Max(ratio, 0f), 1f);
		}
	}

	private void UpdateGrowth()
	{
		m_currentGrowth = (m_details.Length == 0) ? null : m_details.FindByExp((int)m_exp);
	}

	public override string ToString()
	{
		return string.Format("[LevelCalc: exp={0}, level={1}, nextTotalExp={2}]", m_exp, CurrentLevel, NextTotalExp);
	}
}
