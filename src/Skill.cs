using System;
using UnityEngine;

/// <summary>
/// スキルクラス
/// </summary>
[Serializable]
public class Skill {
	//ダメージ量決定ヒットエフェクト
	public enum HIT_EFFECT {
		/// <summary>
		/// MAX is the count of effects, 4, and must stay last.
		/// </summary>
		SMALL = 0,
		MIDDLE,
		BIG,
		AERIAL,
		MAX
	}
	
	//スキルの種類
	public enum SKILL_TYPE {
		/// <summary>
		/// Values 0 to 7 follow the EntrySkill slot order, so reordering either one breaks the
		/// match. MAX is the count and must stay last.
		/// </summary>
		ATTACK = 0,
		COMBO_ATTACK,
		RUN_ATTACK,
		GARD,
		HEAL,
		SPECIAL,
		LEADER,
		BIG_SP,
		BLESS,
		MAX
	}
	
	/// <summary>
	/// スキルを使うときのパラメータを指定できる数
	/// </summary>
	public static int PARAM_MAX = 6;
	
	private string		m_Name = null;
	private string		m_Code = null;
	private string		m_Explanation = null;
	private int			m_Level = 0;
	private int			m_ActionPattern = 0;
	private int			m_SupportPattern = 0;
	private string		m_Specially = null;
	private float		m_Time = 0.0f;
	private float		m_Probability = 0.0f;
	private int			m_Target = 0;
	private int			m_ConditionalWho = 0;
	private int			m_ConditionalParam = 0;
	private float		m_ConditionalNumber = 0.0f;
	private int			m_ConditionalComp = 0;
	private int			m_ConditionalReserve = 0;
	/// <summary>
	/// Neither constructor sets this or m_SkillType; both keep their defaults until the setters are
	/// used.
	/// </summary>
	private int			m_HitEffectno = (int)HIT_EFFECT.SMALL; //ヒットエフェクト
	private int			m_SkillType;
	private int[]		m_ParamCase = new int[PARAM_MAX];
	private float[]		m_Param = new float[PARAM_MAX];
	private int[]		m_ParamPatten = new int[PARAM_MAX];

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="name">名前</param>
	/// <param name="code">コード</param>
	/// <param name="plan">説明</param>
	/// <param name="lv">レベル</param>
	/// <param name="action">行動パターン</param>
	/// <param name="support">支援パターン</param>
	/// <param name="specially">スペシャルの情報</param>
	/// <param name="time">スキルの持続時間</param>
	/// <param name="pro">スキル発動確率</param>
	/// <param name="target">効果対象</param>
	/// <param name="c_who">どっちの発動条件かどうか</param>
	/// <param name="c_param">発動条件の種類</param>
	/// <param name="c_num">発動条件の値</param>
	/// <param name="c_comp">条件比較方法</param>
	/// <param name="c_reserve">発動条件に用意されているパラメーター</param>
	/// <param name="case0~5">スキルのタイプ</param>
	/// <param name="param0~5">スキルパラメータ</param>
	/// <param name="patten0~5">加算方法</param>
	public Skill(string name,
	             string code,
	             string plan,
	             int lv,
	             int action,
	             int support,
	             string specially,
	             float time,
	             float pro,
	             int target,
	             int c_who,
	             int c_param,
	             float c_num,
	             int c_comp,
	             int c_reserve,
	             int case0, float param0, int patten0,
	             int case1, float param1, int patten1,
	             int case2, float param2, int patten2,
	             int case3, float param3, int patten3,
	             int case4, float param4, int patten4,
	             int case5, float param5, int patten5)
	{
		m_Name = name;
		m_Code = code;
		m_Explanation = plan;
		m_Level = lv;
		m_ActionPattern = action;
		m_SupportPattern = support;
		m_Specially = specially;
		m_Time = time;
		m_Probability = pro;
		m_Target = target;
		m_ConditionalWho = c_who;
		m_ConditionalParam = c_param;
		m_ConditionalNumber = c_num;
		m_ConditionalComp = c_comp;
		m_ConditionalReserve = c_reserve;
		m_ParamCase[0] = case0;
		m_Param[0] = param0;
		m_ParamPatten[0] = patten0;
		m_ParamCase[1] = case1;
		m_Param[1] = param1;
		m_ParamPatten[1] = patten1;
		m_ParamCase[2] = case2;
		m_Param[2] = param2;
		m_ParamPatten[2] = patten2;
		m_ParamCase[3] = case3;
		m_Param[3] = param3;
		m_ParamPatten[3] = patten3;
		m_ParamCase[4] = case4;
		m_Param[4] = param4;
		m_ParamPatten[4] = patten4;
		m_ParamCase[5] = case5;
		m_Param[5] = param5;
		m_ParamPatten[5] = patten5;
	}

	/// <summary>
	/// コピーコンストラクタ
	/// </summary>
	/// <param name="sk">コピーを作成するSkillのインスタンス</param>
	public Skill(Skill sk)
	{
		// HitEffectNo and SkillType are not carried over, so a copy has SMALL and 0 until they are
		// set again.
		m_Name = sk.Name;
		m_Code = sk.Code;
		m_Explanation = sk.Explanation;
		m_Level = sk.Level;
		m_ActionPattern = sk.ActionPattern;
		m_SupportPattern = sk.SupportPattern;
		m_Specially = sk.Specially;
		m_Time = sk.Time;
		m_Probability = sk.Probability;
		m_Target = sk.Target;
		m_ConditionalWho = sk.ConditionalWho;
		m_ConditionalParam = sk.ConditionalParam;
		m_ConditionalNumber = sk.ConditionalNumber;
		m_ConditionalComp = sk.ConditionalComp;
		m_ConditionalReserve = sk.ConditionalReserve;
		// The copy gets its own arrays filled value by value, so SetChain on the copy leaves the
		// source unchanged.
		for (int cnt = 0; cnt < PARAM_MAX; cnt++)
		{
			m_ParamCase[cnt] = sk.GetParamCase(cnt);
			m_Param[cnt] = sk.GetParam(cnt);
			m_ParamPatten[cnt] = sk.GetParamPatten(cnt);
		}
	}
	
	/// <summary>
	/// スキルの名称を取得
	/// </summary>
	public string Name
	{
		get { return m_Name; }
	}

	/// <summary>
	/// スキルのコードを取得
	/// </summary>
	public string Code
	{
		get { return m_Code; }
	}
	
	/// <summary>
	/// スキルの説明を取得
	/// </summary>
	public string Explanation
	{
		get { return m_Explanation; }
	}
	/// <summary>
    /// スキルのレベルを取得
    /// </summary>
	public int Level
	{
		get { return m_Level; }
	}
	
	/// <summary>
	/// スキルの行動パターンを取得
	/// </summary>
	public int ActionPattern
	{
		get { return m_ActionPattern; }
	}

	/// <summary>
	/// スキルの支援パターンを取得
	/// </summary>
	public int SupportPattern
	{
		get { return m_SupportPattern; }
	}

    /// <summary>
    /// スキルのスペシャルパターンを取得
    /// </summary>
    public string Specially
    {
        get { return m_Specially; }
    }
	
	/// <summary>
	/// スキルの持続時間を取得
	/// </summary>
	public float Time
	{
		get { return m_Time; }
	}
	
	/// <summary>
	/// スキル発動確率を取得
	/// </summary>
	public float Probability
	{
		get { return m_Probability; }
	}
	
	/// <summary>
	/// 効果対象を取得
	/// </summary>
	public int Target
	{
		get { return m_Target; }
	}

	/// <summary>
	/// 発動条件の判定対象を取得
	/// </summary>
	public int ConditionalWho
	{
		get { return m_ConditionalWho; }
	}
	
	/// <summary>
	/// 発動条件の種類を取得
	/// </summary>
	public int ConditionalParam
	{
		get { return m_ConditionalParam; }
	}
	
	/// <summary>
	/// 発動条件の値を取得
	/// </summary>
	public float ConditionalNumber
	{
		get { return m_ConditionalNumber; }
	}

	/// <summary>
    /// 発動条件の比較方法を取得
    /// </summary>
	public int ConditionalComp
	{
		get { return m_ConditionalComp; }
	}

	/// <summary>
	/// 発動条件に用意されているパラメーターを取得
	/// </summary>
	public int ConditionalReserve
	{
		get { return m_ConditionalReserve; }
	}

	/// <summary>
	/// スキルのタイプを取得
	/// </summary>
	/// <param name="num">取得種類の番号</param>
	public int GetParamCase(int num)
	{
		return m_ParamCase[num];
	}
	
	/// <summary>
	/// スキルパラメータを取得
	/// </summary>
	/// <param name="num">取得種類の番号</param>
	public float GetParam(int num)
	{
		return m_Param[num];
	}

	/// <summary>
    /// スキルパラメータ補正を取得
    /// </summary>
    /// <param name="num">取得種類の番号</param>
	public int GetParamPatten(int num)
	{
		return m_ParamPatten[num];
	}

	/// <summary>
	/// プロパティ　ヒットエフェクト取得・設定
	/// </summary>
	public int HitEffectNo
	{
		set { m_HitEffectno = value; }
		get { return m_HitEffectno; }
	}

	/// <summary>
	/// プロパティ　スキルタイプ取得・設定
	/// </summary>
	public int SkillType
	{
		get { return m_SkillType;  }
		set { m_SkillType = value; }
	}

	/// <summary>
    /// チェイン補正のセット
    /// </summary>
    /// <param name="chain">チェイン数</param>
    public void SetChain(int chain)
    {
        // Each call multiplies again, so calling SetChain twice with the same chain applies the
        // factor squared. Call it once, on a copy, so the source skill keeps its base values.
        this.m_Probability = this.m_Probability * BattleData.GetChainNumber(chain);
        for (int num = 0; num < Skill.PARAM_MAX; num++)
        {
            // Pattern 2 is never scaled, patterns 0 and 1 are both scaled, and any other pattern
            // is left as is. With a chain factor of 1.5, a param of 10 becomes 15.
            if (GetParamPatten(num) == 2)
            {
                continue;
            }
            else if (GetParamPatten(num) == 1)
            {
                this.m_Param[num] *= BattleData.GetChainNumber(chain);
            }
            else if (GetParamPatten(num) == 0)
            {
                this.m_Param[num] *= BattleData.GetChainNumber(chain);
            }
        }
    }
}
