using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 攻撃をする為に、攻撃の範囲内に敵ユニットが居る場合、ターゲットと位置を知らせる
/// </summary>
public class UnitSeachCollsion : MonoBehaviour {
	private string m_Str;
	private string m_ComStr;
	private GameObject m_SeachObj;
	private UnitMain m_UnitMain;
	private List< GameObject > m_ListObj = new List< GameObject >();
	public GameObject SeachObj { get { return m_SeachObj; } }
	
	/// <summary>
	/// 初期化
	/// </summary>
	private void Start () 
	{
		// オフビジョン用 Data
		m_Str = string.Format( "MainData" );
		m_ComStr = "Untagged";
		
		m_SeachObj = null;
		
		m_UnitMain = GetComponentInParent< UnitMain >();
	}
	
	/// <summary>
	/// OnTriggerStay refills m_ListObj during the physics step, and it is emptied in FixedUpdate
	/// before each step. A target is kept only while it is still inside the range.
	/// </summary>
	private void FixedUpdate()
	{
		m_ListObj.Clear();
	}

	private void LateUpdate()
	{
		// インターセプター廃止されたので、戻す
		if( null != m_UnitMain.HateTegetObject )
		{
			// ヘイトされている場合は、ヘイト対象を優先ターゲットに戻す
			m_SeachObj = m_UnitMain.HateTegetObject;
		}
		else
		{
			// そうでなければ、好きなの選んでけど、前と一緒なら、変更する
			if( m_ListObj.Count == 0 ) { m_SeachObj = null; }
			else if( null == m_SeachObj )
			{
				m_SeachObj = m_ListObj[ 0 ];
			}
			else
			{
				// Find returns null when the previous target has left the range. The next frame
				// then falls back to the first candidate.
				m_SeachObj = m_ListObj.Find( o => o.GetInstanceID() == m_SeachObj.GetInstanceID() );
			}
		}
	}

	/// <summary>
	/// 範囲内に存在中
	/// </summary>
	/// <param name="other">Other.</param>
	private void OnTriggerStay( Collider other )
	{
		// Only colliders named MainData with the opposing tag count. m_ComStr stays "Untagged"
		// until SetType is called.
		if( !m_Str.Equals( other.name ) ) return;
		if( !other.CompareTag( m_ComStr ) ) return;

		
		// ユニットのスクリプトを取得して、状態の異常などチェック
		// モーションのスクリプトを取得して、ゲーム始動してない物は排除する
		UnitMotion Motion = other.GetComponent< UnitMotion >();
		if( null == Motion ) return;
		if( null == Motion.UnitMain ) return;
		if( Motion.UnitMain.Unit == null ) return;
		if( Motion.UnitMain.Unit.NowStatus.GetBadState(Status.BAD.CONFUSION) ) return;	// 混乱
		if( Motion.UnitMain.Unit.NowStatus.Type == Status.TYPE.GIMMICK )	return;		// ギミックはオフビジョン対象外
		 
		// 追加
		m_ListObj.Add( other.gameObject );
	}
	
	/// <summary>
	/// 種別セット
	/// </summary>
	/// <param name="type">種別</param>
	public void SetType( Status.TYPE type )
	{
		// Friends search for Enemy. Enemies and gimmicks both search for CharacterUnit.
		if( type == Status.TYPE.FRIEND ) m_ComStr = "Enemy";
		else if( type == Status.TYPE.ENEMY ) m_ComStr = "CharacterUnit";
		else if( type == Status.TYPE.GIMMICK ) m_ComStr = "CharacterUnit";
	}
}
