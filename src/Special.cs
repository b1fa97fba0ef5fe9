/*
 * Holds one special-campaign record as read-only data. The constructor copies its scalar arguments
 * into private fields, splits the quest list on commas, and spreads six (case, param, pattern)
 * triples into three parallel arrays of PARAM_MAX entries. Callers read the scalar fields through
 * the properties and read each triple by slot index through GetParamCase, GetParam and
 * GetParamPatten.
 */
using System;
/**
 * スペシャル（特別企画）データ.
 */
public class Special
{

	/*********************************************
	 * 引数取得
	 **/
	/**引数MAX*/
	public static int PARAM_MAX = 6;

	/*********************************************
	 * メンバ変数
	 **/
	/**スペシャル名*/
	private string m_Name;
	/**特別企画コード*/
	private string m_Code;
	/**特別企画内容*/
	private string m_Explanation;
	/**サポートパターン*/
	private int m_SupportPattern;
	/**企画開始日時*/
	private string m_StartTime;
	/**企画終了日時*/
	private string m_EndTime;
	/**適用ステージ*/
	private int m_TargetStage;
	/**対象ユニット*/
	private string m_TargetUnit;
	/**対象クエスト*/
	private string[] m_TargetQuset;
	/**対象唯一の呪文カード種別（0:全種別）*/
	private int m_TargetKind;
	/**対象唯一の呪文カード種族（0:全種族）*/
	private int m_TargetRace;
	/**対象唯一の呪文カード属性（0:全属性）*/
	private int m_TargetElement;
	/**対象唯一の呪文カードステータス（0:全ステータス）*/
	private int m_TargetState;
	/**引数条件(ステータスまたはクエストスキル)*/
	private int[] m_ParamCase = new int[PARAM_MAX];
	/**引数(ステータスまたはクエストスキル)*/
	private float[] m_Param = new float[PARAM_MAX];
	/**引数パターン(ステータスまたはクエストスキル)*/
	private int[] m_ParamPatten = new int[PARAM_MAX];

	/*********************************************
	 * プロパティ
	 **/
	public string Name {
		get{ return m_Name;}
	}
	public string Code {
		get{ return m_Code;}
	}
	public string Explanation {
		get{ return m_Explanation;}
	}
	public int SupportPattern {
		get{ return m_SupportPattern;}
	}
	public string StartTime {
		get{ return m_StartTime;}
	}
	public string EndTime {
		get{ return m_EndTime;}
	}
	public int TargetStage {
		get{ return m_TargetStage;}
	}
	public string TargetUnit {
		get{ return m_TargetUnit;}
	}
	public string[] TargetQuset {
		get{ return m_TargetQuset;}
	}
	public int TargetKind {
		get{ return m_TargetKind;}
	}
	public int TargetRace {
		get{ return m_TargetRace;}
	}
	public int TargetElement {
		get{ return m_TargetElement;}
	}
	public int TargetState {
		get{ return m_TargetState;}
	}

	/**コンストラクタ*/
	public Special (string name, string code, string plan, int support, string start, string end, int stage, string unit, string quest, int kind, int race, int element, int state,
	          int case0, float param0, int patten0,int case1, float param1, int patten1,int case2, float param2, int patten2,
	          int case3, float param3, int patten3,int case4, float param4, int patten4,int case5, float param5, int patten5
	)
	{
		//メンバ変数
		m_Name = name;
		m_Code = code;
		m_Explanation = plan;
		m_SupportPattern = support;
		m_StartTime = start;
		m_EndTime = end;
		m_TargetStage = stage;
		m_TargetUnit = unit;
		if( quest != null ){
			// Split keeps empty and untrimmed entries, so "a,,b" gives three items with an empty
			// middle one, and "a, b" keeps the leading space on "b"; a null quest leaves
			// TargetQuset null, so readers must check it before indexing.
			m_TargetQuset = quest.Split( new char[]{','} );
		}else{
			m_TargetQuset = null; 
		}
		m_TargetKind = kind;
		m_TargetRace = race;
		m_TargetElement = element;
		m_TargetState = state;
		//使用条件
		m_ParamCase[0] = case0;
		m_ParamCase[1] = case1;
		m_ParamCase[2] = case2;
		m_ParamCase[3] = case3;
		m_ParamCase[4] = case4;
		m_ParamCase[5] = case5;
		//使用値
		m_Param[0] = param0;
		m_Param[1] = param1;
		m_Param[2] = param2;
		m_Param[3] = param3;
		m_Param[4] = param4;
		m_Param[5] = param5;
		//使用値パターン
		m_ParamPatten[0] = patten0;
		m_ParamPatten[1] = patten1;
		m_ParamPatten[2] = patten2;
		m_ParamPatten[3] = patten3;
		m_ParamPatten[4] = patten4;
		m_ParamPatten[5] = patten5;
	}
	/*********************************************
	 * 引数取得
	 **/
	/** 引数条件取得 */
	public int GetParamCase( int num ) {
		// num is a slot index from 0 to PARAM_MAX − 1. The same index in GetParam and
		// GetParamPatten reads the other two values of the same triple, and an index outside that
		// range throws IndexOutOfRangeException.
		return m_ParamCase[num];
	}
	/** 引数取得 */
	public float GetParam( int num ){
		return m_Param[num];
	}
	/** 引数パターン取得 */
	public int GetParamPatten( int num ) {
		return m_ParamPatten[num];
	}
}
