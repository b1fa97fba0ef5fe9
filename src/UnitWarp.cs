/*
 * Moves or launches a unit once each time m_Start turns true, according to m_Type. It offsets
 * m_WarpObject, places it relative to the unit's target, or applies an impulse to the parent
 * UnitMain's rigidbody. m_BuffStart latches the trigger so the action runs on one Update only, and
 * clearing m_Start re-arms it.
 */
using UnityEngine;

/// <summary>
/// キャラクターのワープ
/// </summary>
public class UnitWarp : MonoBehaviour {
	public enum TYPE
	{
		/// <summary>
		/// 現在地プラス値にワープ
		/// </summary>
		POSITON,

		/// <summary>
		/// ランダム値にワープ
		/// </summary>
		RANDOM,

		/// <summary>
		/// ターゲットからプラス値
		/// </summary>
		TARGET,

		JUMP,

		TARGET_JUMP,
	}

	/// <summary>
	/// 開始します？
	/// </summary>
	public bool m_Start;

	/// <summary>
	/// ワープ対象
	/// </summary>
	public GameObject	m_WarpObject;

	/// <summary>
	/// ワープ種類
	/// </summary>
	public TYPE		m_Type;

	/// <summary>
	/// プラス値
	/// </summary>
	public Vector3	m_Postion;

	/// <summary>
	/// ランダムの距離
	/// </summary>
	public float m_Radius;
	public float m_JumpY;

	/// <summary>
	/// 移動先にターゲットがいない場合の代替
	/// </summary>
	public UnitMotion.MOTION m_NotJumpMotion;

	private bool m_BuffStart;
	private UnitMain	m_UnitMain;

	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start () 
	{
		m_UnitMain = GetComponentInParent< UnitMain >();
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update () 
	{
		// スタート時、ポジション変更
		if( m_Start && !m_BuffStart )
		{
			switch( m_Type )
			{
			// 現在地にプラス値
			case TYPE.POSITON:
				m_WarpObject.transform.localPosition += m_Postion;
				break;
			
			// 現在地にランダム値
			case TYPE.RANDOM:
				{
				Vector3 rand = new Vector3();
				// Random.Range with floats includes both ends, so x and z each shift by up to
				// m_Radius either way while y stays unchanged.
				rand.x = Random.Range( -m_Radius, m_Radius );
				rand.z = Random.Range( -m_Radius, m_Radius );
				rand.y = 0;
				m_WarpObject.transform.localPosition += rand;
				}
				break;

			case TYPE.TARGET:
				{
				Vector3 temp = new Vector3();
				// x is mirrored when the unit has no data or faces left, so the same offset points
				// the other way for a left-facing unit.
				if( null == m_UnitMain.Unit )
				{
					temp.x = -m_Postion.x;
				}
				else if( Status.LOOK.LEFT == m_UnitMain.Unit.NowStatus.Look )
				{
					temp.x = -m_Postion.x;
				}
				else
				{
					temp.x = m_Postion.x;
				}
				temp.y = m_Postion.y;
				temp.z = m_Postion.z;
				if( null != m_UnitMain.ApointObject )
				{
					temp += m_UnitMain.ApointObject.transform.position;
					m_WarpObject.transform.position = temp;
				}
				else
				{
					// With no target, the offset replaces the local position instead of adding to
					// it.
					m_WarpObject.transform.localPosition = temp;
				}
				}
				break;

			case TYPE.JUMP:
				{
				Vector3 temp = new Vector3();
				if( null == m_UnitMain.Unit )
				{
					temp.x = -m_Postion.x;
				}
				else if( Status.LOOK.LEFT == m_UnitMain.Unit.NowStatus.Look )
				{
					temp.x = -m_Postion.x;
				}
				else
				{
					temp.x = m_Postion.x;
				}
				temp.y = m_Postion.y;
				temp.z = m_Postion.z;
				m_UnitMain.rigidbody.AddForce( temp, ForceMode.Impulse );
				}
				break;

			// ターゲットに向かってジャンプ
			case TYPE.TARGET_JUMP:
				{
				Vector3 temp = Vector3.zero;
				if( null != m_UnitMain.ApointObject )
				{
					// x and z are clamped to plus or minus m_Postion, and y only from above.
					// Example: m_Postion (3, 8, 2) and a delta of (10, 4, -5) clamp to (3, 4, -2).
					// Since y 4 is below 5, the fallback motion plays, and the impulse is still
					// applied.
					temp = m_UnitMain.ApointObject.transform.position - m_WarpObject.transform.position;
					if( m_Postion.x < temp.x ) temp.x = m_Postion.x;
					else if( -m_Postion.x > temp.x ) temp.x = -m_Postion.x;

					if( m_Postion.y < temp.y ) temp.y = m_Postion.y;
					
					// 方向セット
					if( m_Postion.z < temp.z ) temp.z = m_Postion.z;
					else if( -m_Postion.z > temp.z ) temp.z = -m_Postion.z;

					if( 5f > temp.y ) // ジャンプ移動距離が無い場合は、スペックのモーションを再生
					{
						m_UnitMain.GetComponentInChildren<  UnitMotion >().SendMotionPlay( (int)m_NotJumpMotion );
					}
				}
				else
				{
					// With no target, the unit is pushed straight up by m_JumpY.
					temp.y = m_JumpY;
				}

				m_UnitMain.rigidbody.AddForce( temp, ForceMode.Impulse );
				}
				break;
			}
			
			m_BuffStart = true;
		}
		// オフなら、再生可能に
		else if( !m_Start )
		{
			m_BuffStart = false;;
		}
	}
}
