using UnityEngine;

/// <summary>
/// 武器管理
/// </summary>
public class WeaponMain : MonoBehaviour {
	
	/// <summary>
	/// シーケンス管理
	/// </summary>
	private enum SEQUENCE
	{
		NONE,
		INIT,
		END
	}
	
	private int m_Sequence;
	
	/// <summary>
	/// 次シーケンスへ
	/// </summary>
	private void NEXT_SCENE()
	{
		// The sequence advances NONE → INIT → END over two Updates and then stays at END.
		if( m_Sequence == (int)SEQUENCE.END ) return;
		
		++m_Sequence;
	}
	
	private void RESET_SCENE()
	{
		m_Sequence = (int)SEQUENCE.INIT;	
	}
	
	// Use this for initialization
	void Start () 
	{
		GameObject battle = GameObject.Find( "BattleMain" );
		// GetComponentInChildren includes this object. Registration with BattleMain is skipped if
		// no BattleMain object exists.
		WeaponMain obj = gameObject.GetComponentInChildren< WeaponMain >();
		if( battle != null )
		{
			battle.SendMessage( "SetWeapon", obj );
		}

		m_Sequence = (int)SEQUENCE.NONE;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// シーケンス一覧
		switch( m_Sequence )
		{
		// NONE
		case (int)SEQUENCE.NONE:
			NEXT_SCENE();
			break;
			
		// INIT
		case (int)SEQUENCE.INIT:
			NEXT_SCENE();
			break;
			
		// END
		case (int)SEQUENCE.END:
			break;
		}
	}
	
	public void SetPos( Vector3 vec )
	{
		transform.position = vec;
	}
}
