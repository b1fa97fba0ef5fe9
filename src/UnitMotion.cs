using UnityEngine;

/// <summary>
/// ユニットのモーションスクリプト
/// </summary>
public class UnitMotion : Motion
{
	/// <summary>
	/// モーション
	/// </summary>
	public enum MOTION
	{
		// ニュートラルモーション
		STANDBY,
		
		// 歩く
		WALK,
		
		// 走る
		RUN,
		
		// 構え
		STYLE,
		
		// 倒れる
		DOWN,
		
		// 吹き飛ぶ
		BLOWN,
		
		// 攻撃移動
		ATTACK,

		// 攻撃
		ATTACK2,

		// 防御
		GARD,

		// 攻撃待機
		ATTACK_STANDBY,

		// 勝利
		VICTORY,

		// 発見
		FIND,

		// 被ダメージ
		HIT,

		// リーダースキル
		LEADER_SKILL,

		// 走り攻撃
		RUN_ATTACK,

		// 突進
		BIG_ATTACK,

		// 必殺１
		SP_SKILL1,

		// 必殺２
		SP_SKILL2,

		// 必殺３
		SP_SKILL3,

		// 必殺４
		SP_SKILL4,

		// 必殺５
		SP_SKILL5,

		// 散歩モーション
		MOTION_WALK,

		// 散歩モーション
		MOTION_RUN,

        /// <summary>
        /// m_MotionStateName is indexed by these values, so the two lists must stay in the same
        /// order. MAX has no name entry, so passing it to SendMotionPlay would index past the end.
        /// </summary>
        MAX
	}
	
	// モーション
	public static string[] m_MotionStateName = new string[]
	{
		"Standby",
		"Walk",
		"Run",
		"Style",
		"Down",
		"Blown",
		"Attack",
		"Attack2",
		"Gard",
		"AttackStady",
		"Victory",
		"Find",
		"Hit",
		"LeaderSkill",
		"RunAttack",
		"BigAttack",
		"SpSkill1",
		"SpSkill2",
		"SpSkill3",
		"SpSkill4",
		"SpSkill5",
		"MotionWalk",
		"MotionRun",
	};

	/// <summary>
	/// 親ユニット
	/// </summary>
	private UnitMain m_UnitMain;

	/// <summary>
	/// 終了しましたか？
	/// 終了したらMotionCallBackを呼び出し
	/// 終了したら、繰り返し動作をしない
	/// </summary>
	private	bool	m_End;
	/// <summary>
	/// The offset is recorded by SendMotionPlay and applied by SendMotionStart, then zeroed so that
	/// it is applied only once.
	/// </summary>
	private Vector3 m_AddPos;

	/// <summary>
	/// この動作は移動動作ですか？
	/// </summary>
	private bool	m_MoveFlag;

	/// <summary>
	/// ユニットのコリジョン情報
	/// 現在の進む方向に有る物をチェックする為に使用
	/// </summary>
	private Collider m_MainCollider;
	
	/// <summary>
	/// 戦闘不能になった時、オフになる
	/// </summary>
	public bool m_GravityOff;
	/// <summary>
	/// This holds the gravity state last applied. Update writes rigidbody.useGravity only when
	/// m_GravityOff differs from it.
	/// </summary>
	private bool m_BuffGravityOff;
	
	#region プロパティ
	public bool MoveFlag { get { return m_MoveFlag; } set { m_MoveFlag = value; } }
	public UnitMain UnitMain { get { return m_UnitMain; } }
	public Collider MainCollider { get { return m_MainCollider; } }
	#endregion
	
	/// <summary>
	/// 初期化
	/// </summary>

	private void Start()
	{
		MotionSetUp();
		
		m_UnitMain = GetComponentInParent< UnitMain >();
		m_MainCollider = GetComponent< Collider >();
		m_MoveFlag = false;
	}

	/// <summary>
	/// 更新
	/// </summary>
	private void Update()
	{
		if( null != m_UnitMain )
		{
			// 重力(戦闘不能になった時) OFF
			if( m_GravityOff && !m_BuffGravityOff  )
			{
				m_UnitMain.rigidbody.useGravity = false; 
				m_BuffGravityOff = true;
			}
			// 重力(戦闘可能になった時) ON
			else if( !m_GravityOff && m_BuffGravityOff )
			{
				m_UnitMain.rigidbody.useGravity = true; 
				m_BuffGravityOff = false;
			}
		}
	}
	
	/// <summary>
	/// 再生
	/// </summary>
	private void SendMotionStart()
	{
		MotionStart();
		
		if( null != m_UnitMain )
		{
			m_UnitMain.AddMotionPos( m_AddPos );
			m_AddPos.Set( 0, 0, 0 );
		}
		m_MoveFlag = false;
	}
	
	// アニメーションスタート
	public void SendMotionPlay( int state )
	{
		// When facing right, x is mirrored. For example, localPosition (0.5, 1, 0) is stored as
		// (-0.5, 1, 0).
		MotionPlay( m_MotionStateName[ state ], true );
		// The animation still plays for a unit with no data, but no offset is recorded.
		if( m_UnitMain.Unit == null ) return;	
		if( m_UnitMain.Unit.NowStatus.Look == Status.LOOK.RIGHT )
		{
			m_AddPos = new Vector3( -transform.localPosition.x, 
									 transform.localPosition.y, 
									 transform.localPosition.z );
		}
		else
		{
			m_AddPos = transform.localPosition;	
		}
	}
	
	// 終了
	private void SendMotionEnd()
	{
		MotionEnd();
	}
	
	public void StartMotionWalk( int param )
	{
		if( m_UnitMain.Unit == null ) return;	
		
		// Range(0, 100) returns 0 to 99, so param is a percent chance. 30 triggers about 30 times
		// in 100, 0 never triggers, and 100 or more always triggers.
		int rand = UnityEngine.Random.Range( 0, 100 );
		if( param > rand ) m_UnitMain.StartMotinWalk();
	}
	
	/// <summary>
	/// 散歩移動に変化
	/// </summary>
	/// <param name="type">Type.</param>
	public void SetMotionWalk( UnitMain.MOTION_MOVE_TYPE type )
	{
		if( m_UnitMain.Unit == null ) return;	
		// The second argument is 1 for walk here and 2 for run in SetMotionRun.
		m_UnitMain.SetMotinMove( type, 1 );
	}
	
	public void StartMotionRun( int param )
	{
		if( m_UnitMain.Unit == null ) return;	
		
		int rand = UnityEngine.Random.Range( 0, 100 );
		if( param > rand ) m_UnitMain.StartMotinRun();
	}

	/// <summary>
	/// 散歩移動に変化
	/// </summary>
	/// <param name="type">Type.</param>
	public void SetMotionRun( UnitMain.MOTION_MOVE_TYPE type )
	{
		if( m_UnitMain.Unit == null ) return;	
		m_UnitMain.SetMotinMove( type, 2 );
	}
	
	private void SetMove()
	{
		m_MoveFlag = true;	
	}
}
