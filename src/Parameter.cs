using System;
using System.Globalization;
using Belrador.System.Exception;

/// <summary>
/// パラメータクラス
/// </summary>
public class Parameter
{
	private int m_Level;                /// レベル
	private int m_Cost;                 // コスト
	private int m_Attack;               /// 攻撃力
	private int m_Defense;              /// 防御力
	private int m_MaxHitPoint;          /// 最大ＨＰ
	private float	m_MoveSpeed;		/// 移動速度
	private float m_SpGauge;            /// ＳＰゲージ
	private int[] m_JobMold = null;     /// ジョブ相性型
	private float[] m_JobMoldParam = null;  /// ジョブ相性型パラメータ
	private float	m_ElementMoldParam = 0.0f;	/// 属性相性型パラメータ
	private int[] m_Resistance = null;  /// 属性耐性型
	private float[] m_ResistanceParam = null;   /// 属性耐性型パラメータ
	private float m_StatusResistance = 0.0f;	//状態異常耐性

	/// コンストラクタ文字列
	public Parameter(int level,
	                 int cost,
	                 int atk,
	                 int def,
	                 int hp,
	                 float sp,
	                 float gauge,
	                 string jobmold,
	                 int elementmold,
	                 string resistance,
	                 float stresistance)
	{
		m_Level = level;
		m_Cost = cost;
		m_Attack = atk;
		m_Defense = def;
		m_MaxHitPoint = hp;
		m_SpGauge = gauge;
		// Move speed is stored doubled: sp 1.5 becomes 3.0. Both value constructors double it and
		// the copy constructor does not, so a copy is never doubled twice.
		m_MoveSpeed = sp * 2.0f;	/// 歩く速度(m/s)*2.0f

		// A null or empty string leaves both job arrays null, and GetJobMold then returns 0.
		SetJobMold(jobmold);								/// ジョブ相性型設定
		// The affinity percent becomes a multiplier: 20 gives 1.2, -10 gives 0.9 and 0 gives 1.0.
		// The array constructor expects the multiplier already converted.
		m_ElementMoldParam = elementmold * 0.01f
			+ 1.0f;			/// 属性相性型設定

		// A null or empty string leaves both resistance arrays null, and GetResistance then
		// returns 0.
		SetResistance(resistance);							/// 属性耐性型設定
		m_StatusResistance = stresistance;					/// 状態異常耐性設定
	}
	/// コンストラクタ数値
	public Parameter(int level, int cost, int atk, int def, int hp,
	                 float sp, float gauge,
	                 int[] jobmold, float[] jobmoldparam,
	                 float elementmold,
	                 int[] resistance, float[] resistanceparam,
	                 float stresistance)
	{
		m_Level = level;
		m_Cost = cost;
		m_Attack = atk;
		m_Defense = def;
		m_MaxHitPoint = hp;
		m_MoveSpeed = sp * 2.0f;	/// 歩く速度(m/s)*2.0f
		m_SpGauge = gauge;
		// Arrays are kept by reference, so later edits to the caller's arrays show up here. The
		// job arrays are read in parallel and must be the same length, and so must the resistance
		// arrays.
		m_JobMold = jobmold;
		m_JobMoldParam = jobmoldparam;
		
		m_ElementMoldParam = elementmold;
		
		m_Resistance = resistance;
		m_ResistanceParam = resistanceparam;
		
		m_StatusResistance = stresistance;
	}
	/// <summary>
	/// コピーコンストラクタ
	/// </summary>
	/// <param name="para">コピーを作成するParameterのインスタンス</param>
	public Parameter(Parameter para)
	{
		m_Level = para.m_Level;
		m_Cost = para.m_Cost;
		m_Attack = para.m_Attack;
		m_Defense = para.m_Defense;
		m_MaxHitPoint = para.m_MaxHitPoint;
		m_MoveSpeed = para.m_MoveSpeed;
		m_SpGauge = para.m_SpGauge;
		// Arrays are copied by reference, so the copy and the original share the same job and
		// resistance arrays.
		m_JobMold = para.m_JobMold;
		m_JobMoldParam = para.m_JobMoldParam;
		
		m_ElementMoldParam = para.m_ElementMoldParam;
		
		m_Resistance = para.m_Resistance;
		m_ResistanceParam = para.m_ResistanceParam;
		
		m_StatusResistance = para.m_StatusResistance;
	}
	/// <summary>
	///Levelを設定・取得
	/// </summary>
	/// <value>
	/// レベル
	/// </value>
	public int Level
	{
		get { return m_Level; }
		set { m_Level = value; }
	}
	/// <summary>
    /// Costを取得
    /// </summary>
    /// <value>
    /// コスト
    /// </value>
	public int Cost
	{
		get { return m_Cost; }
	}
	/// <summary>
	/// Attackを設定・取得
	/// </summary>
	/// <value>
	/// 攻撃力
	/// </value>
	public virtual int Attack
	{
		get { return m_Attack; }
		set { m_Attack = value; }
	}
	/// <summary>
	/// Defenseを取得
	/// </summary>
	/// <value>
	/// 防御力
	/// </value>
	public int Defense
	{
		get { return m_Defense; }
	}
	/// <summary>
	/// MaxHitPointを設定・取得
	/// </summary>
	/// <value>
	/// 最大HP
	/// </value>
	public virtual int MaxHitPoint
	{
		get { return m_MaxHitPoint; }
		set { m_MaxHitPoint = value; }
	}
	/// <summary>
	/// 速度を取得
	/// </summary>
	/// <value>速度</value>
	public float MoveSpeed
	{
		get { return m_MoveSpeed; }
	}
	/// <summary>
	/// SpGaugeを取得
	/// </summary>
	/// <value>
	/// SPゲージ
	/// </value>
	public float SpGauge
	{
		get { return m_SpGauge; }
	}
	/// <summary>
    /// JobMoldを取得
    /// </summary>
    /// <value>
    /// ジョブ相性型(int)
    /// </value>
	public int[] JobMold
	{
		get { return m_JobMold; }
	}
	/// <summary>
    /// JobMoldParamを取得
    /// </summary>
    /// <value>
    /// ジョブ相性値0～1(float)
    /// </value>
	public float[] JobMoldParam
	{
		get { return m_JobMoldParam; }
	}
	/// <summary>
    /// ElementMoldParamを取得
    /// </summary>
    /// <value>
    /// 属性相性型パラメータ(float)
    /// </value>
	public float ElementMoldParam
	{
		get { return m_ElementMoldParam; }
	}
	/// <summary>
    /// Resistanceを取得
    /// </summary>
    /// <value>
    /// 属性耐性型(int)
    /// </value>
	public int[] Resistance
	{
		get { return m_Resistance; }
	}
	/// <summary>
    /// ResistanceParamを取得
    /// </summary>
    /// <value>
    /// 属性耐性値0～1(float)
    /// </value>
	public float[] ResistanceParam
	{
		get { return m_ResistanceParam; }
	}
	/// <summary>
    /// StatusResistanceを取得
    /// </summary>
    /// <value>
    /// 状態
    /// </value>
	public float StatusResistance
	{
		get { return m_StatusResistance; }
	}
	/// <summary>
    /// クラスの内容を出力
    /// </summary>
    /// <returns>
    /// 文字列
    /// </returns>
	public override string ToString ()
	{
		return string.Format ("[Parameter: m_Level={0}, m_Cost={1}, m_Attack={2}, m_Defense={3}, m_MaxHitPoint={4}, m_MoveSpeed={5}, m_SpGauge={6}, m_JobMold={7}, m_JobMoldParam={8}, m_ElementMoldParam={9}]", m_Level, m_Cost, m_Attack, m_Defense, m_MaxHitPoint, m_MoveSpeed, m_SpGauge, m_JobMold, m_JobMoldParam, m_ElementMoldParam);
	}

	/// <summary>
    /// ジョブ補正値を取得
    /// </summary>
    /// <returns>
    /// 相性値
    /// </returns>
	public float GetJobMold(int jobtype)
	{
		// A null table and an unlisted job both give 0, while a listed job gives a multiplier near
		// 1.0.
		if (m_JobMold == null)					// ジョブ相性がないなら
		{
			return 0.0f;						// 補正値なし
		}

		// The first entry for a job wins; m_JobMoldParam is indexed in parallel with m_JobMold.
		for (int cnt = 0; cnt < m_JobMold.Length; cnt++)
		{
			if (m_JobMold[cnt] == jobtype)		// ジョブが登録されていたら
			{
				return m_JobMoldParam[cnt];		// 相性値を返す
			}
		}

		return 0.0f;							// 補正値なし
	}

	/// <summary>
    /// ジョブ相性値設定
    /// </summary>
    /// <param name="str">設定文字列</param>
	private void SetJobMold(string str)
	{
		if (str == null)
		{
			return;
		}
		if (String.Empty == str)
		{
			return;
		}

		// Format is comma-separated NAME:percent pairs; for example "JOB_KNIGHT:20,JOB_ARCHER:-10"
		// gives jobs 2 and 5 with 1.2 and 0.9. A pair without ':' throws on ml[1].
		string[] molds = str.Split(new char[]{','});

		m_JobMold = new int[molds.Length];
		m_JobMoldParam = new float[molds.Length];

		for (int cnt = 0; cnt < molds.Length; cnt++)
		{
			string[] ml = molds[cnt].Split(new char[]{':'});

			// Names map to job numbers 1 to 6. Any other name, including one with a space before
			// it, throws InvalidMasterSettingError and stops construction.
			switch (ml[0])
			{
			case "JOB_FIGHTER":
				m_JobMold[cnt] = 1;
				break;
			case "JOB_KNIGHT":
				m_JobMold[cnt] = 2;
				break;
			case "JOB_CLERIC":
				m_JobMold[cnt] = 3;
				break;
			case "JOB_MAGICIAN":
				m_JobMold[cnt] = 4;
				break;
			case "JOB_ARCHER":
				m_JobMold[cnt] = 5;
				break;
			case "JOB_MARCIAL_ARTIST":
				m_JobMold[cnt] = 6;
				break;

			default:
				throw new InvalidMasterSettingError("未定義のジョブ種別:" + ml[0]);
			}

			// Percent to multiplier: 20 becomes 0.2, then 1.2.
			m_JobMoldParam[cnt] = float.Parse(ml[1], CultureInfo.InvariantCulture);
			m_JobMoldParam[cnt] *= 0.01f;
			m_JobMoldParam[cnt]++;
		}
	}

	/// <summary>
    /// 属性耐性を取得
    /// </summary>
    /// <returns>
    /// 属性耐性値
    /// </returns>
	public float GetResistance(int no)
	{
		// A null table or an unlisted element gives 0.
		if (m_Resistance == null)					/// 属性耐性がないなら
		{
			return 0.0f;							/// 耐性なし
		}
		
		// The first entry for an element wins; m_ResistanceParam is indexed in parallel with
		// m_Resistance.
		for (int cnt = 0; cnt < m_Resistance.Length; cnt++)
		{
			if (m_Resistance[cnt] == no)			/// 属性が登録されていたら
			{
				return m_ResistanceParam[cnt];		/// 耐性値を返す
			}
		}
		
		return 0.0f;								/// 耐性なし
	}

	/// <summary>
	/// 属性耐性設定
	/// </summary>
	/// <param name="str">設定文字列</param>
	private void SetResistance(string str)
	{
		if (str == null)
		{
			return;
		}
		if (String.Empty == str)
		{
			return;
		}

		// Format is comma-separated element:value pairs such as "1:0.5,3:0.25". Values are stored
		// as parsed, unlike job affinity, which is turned into a multiplier.
		string[] reg = str.Split(new char[]{','});

		m_Resistance = new int[reg.Length];
		m_ResistanceParam = new float[reg.Length];

		for (int cnt = 0; cnt < reg.Length; cnt++)
		{
			string[] rg = reg[cnt].Split(new char[]{':'});

			// A non-numeric part makes Parse throw FormatException, and a pair without ':' throws
			// on rg[1].
			m_Resistance[cnt] = int.Parse(rg[0], CultureInfo.InvariantCulture);
			m_ResistanceParam[cnt] = float.Parse(rg[1], CultureInfo.InvariantCulture);
		}
	}
}
