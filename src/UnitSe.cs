/*
 * Finds the hit and critical sound-effect names on SoundSeAttach children named "Se_hit" and
 * "Se_crit", including inactive ones, and plays them on request. A slot with no match stays null,
 * and SePlay then does nothing.
 */
using UnityEngine;

/// <summary>
/// ユニットのSEを管理する
/// </summary>
public class UnitSe 
{
	/// <summary>
	/// SE
	/// </summary>
	public enum SE_TYPE
	{
		HIT,
		CRITICAL,
		
		MAX
	}
	
	private string[] m_SE = new string[ 2 ];
	
	public UnitSe( GameObject obj )
	{
		// 子オブジェクトを全て取得
		SoundSeAttach[] Attach = obj.GetComponentsInChildren< SoundSeAttach >( true );
		
		for( int i = 0; i < m_SE.Length; ++i ) { m_SE[ i ] = null; }
		foreach( SoundSeAttach obj1 in Attach )
		{
			if( obj1.name.Equals( "Se_crit" ) ) m_SE[ (int)SE_TYPE.CRITICAL ] = obj1.GetSeName;
			else if( obj1.name.Equals( "Se_hit" ) ) m_SE[ (int)SE_TYPE.HIT ] = obj1.GetSeName;
		}
	}
	
	// 再生
	public void SePlay( SE_TYPE type )
	{
		if( null == m_SE[ (int)type ] ) return;
		
		SoundManager.Instance.PlaySE( m_SE[ (int)type ] );	
	}
}
