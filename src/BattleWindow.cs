/*
 * Queues battle speech lines and shows them one at a time in a framed window with a face icon, a
 * text label and an optional voice. SetFaceIcon builds the icons and empties the queue.
 * SetWindowData and SetPrincessWindowData add lines, filtering and ordering them by priority.
 * DispUpdate takes elapsed seconds, expires the line on screen and promotes the next one. The
 * shown line sits at index 0, and its Priority is forced to 0 so that ascending sorts keep it
 * first.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// バトル時に表示するユニットの窓
/// </summary>
public class BattleWindow : MonoBehaviour
{
	private const int STOCK_MAX = 5;
	private const float DISP_TIME = 2f;
	private const float DISP_SHORT_TIME = 0.5f;
	
	/// <summary>
	/// IconNo value that selects the princess icon instead of an entry of m_CharacterUnitIcon. The
	/// literal 4 checks below match it.
	/// </summary>
	private const int PRINCESS_NO = 4;

	[SerializeField]
	private GameObject m_Face;
	[SerializeField]
	private UILabel m_WordLabel;

	[SerializeField]
	private GameObject m_PRI000Icon;
	[SerializeField]
	private GameObject m_PRI001Icon;
	[SerializeField]
	private GameObject m_PRI002Icon;

	[SerializeField]
	private GameObject m_Frame;
	
	private GameObject[] m_CharacterUnitIcon;
	private GameObject m_PrincessIcon;

	private float m_DispTime;

	private class DispList
	{
		public int Priority;		// ユニットの優先度（1:レベルアップなどシステム的
									// 			2:指揮官　3:クリア　
									//			4:氷の矢など他キャラアタック 5:戦闘不能 6:指定なしの話
		public int IconNo;
		public string Word;
		public string Voice;

		public DispList( int p, int n, string w, string v )
		{
			Priority = p;
			IconNo = n;
			Word = w;
			Voice = v;
		}

		public override string ToString()
		{
			return string.Format("[DispList: Priority={0}, IconNo={1}, Word={2}, Voice={3}]", Priority, IconNo, Word, Voice);
		}
	}
	
	private List< DispList >	m_DispList = new List< DispList >();
	/// <summary>
	/// Priority indexed by (int)data.Type. Lower values sort earlier, and a queued 1 blocks every
	/// line above 1. A 6 marks a line that is dropped once the queue already holds more than five
	/// entries.
	/// </summary>
	private static int[] priority = new int[]{ 0, 6, 5, 4, 6, 6, 6, 6, 6, 6, 6, 1, 6, 6, 6, 6, 6, 3, 6, 6, 6, 2, 6, 6, 2 };
	
	private void Start()
	{
		m_DispTime = 0;	
	}
	
	public void SetFaceIcon( UnitMain[] unit, int no )
	{
		if( null == m_CharacterUnitIcon )
		{
			// The first call fixes the array length. Later calls destroy the old icons and refill
			// the same slots.
			m_CharacterUnitIcon = new  GameObject[ unit.Length ];
		}
		else
		{
			for( int i = 0; i < m_CharacterUnitIcon.Length; ++i )
			{
				if( null == m_CharacterUnitIcon[ i ] ) continue;
				
				Destroy( m_CharacterUnitIcon[ i ] );
			}
		}
		
		for( int i = 0; i < unit.Length; ++i )
		{
			if( null == unit[ i ] ) continue;
			
			m_CharacterUnitIcon[ i ] = new GameObject();
			m_CharacterUnitIcon[ i ].AddComponent( "UITexture" );
			m_CharacterUnitIcon[ i ].GetComponent< UITexture >().mainTexture = unit[ i ].Unit.MstUnit.FaceIcon;
			m_CharacterUnitIcon[ i ].transform.parent = m_Face.transform;
			m_CharacterUnitIcon[ i ].transform.localPosition = new Vector3( 0, 0, 0 ) ;
			m_CharacterUnitIcon[ i ].transform.transform.localEulerAngles = new Vector3( 0, 0, 0 );
			m_CharacterUnitIcon[ i ].transform.transform.localScale = new Vector3( 1, 1 ,1 );
			m_CharacterUnitIcon[ i ].SetActive( false );
		}

		// Values of no other than 0, 1 or 2 keep whichever princess icon was chosen before.
		if( 0 == no )
		{
			m_PrincessIcon = m_PRI000Icon;
		}
		else if( 1 == no )
		{
			m_PrincessIcon = m_PRI001Icon;
		}
		else if( 2 == no )
		{
			m_PrincessIcon = m_PRI002Icon;
		}

		m_PrincessIcon.SetActive( false );
		m_Frame.SetActive( false );
		
		// データのクリア
		m_DispList.Clear();
		
		m_DispTime = 0;	
		
		m_WordLabel.text = null;
	}
	
	public void SetWindowData( int no, BattleSpeech.WordData data )
	{
		if( null == data ) return;
		if( null == data.Word ) return;

		// 優先度が低い時は、5以下の時返却 (村人の会話など）
		if( 6 == priority[ (int)data.Type ] && 5 < m_DispList.Count ) return;
		
		// 同じ内容の場所は、返却
		for( int i = 0; i < m_DispList.Count; ++i )
		{
			// A line is dropped if the same icon already has the same text queued, or if a
			// priority-1 entry is queued and the new line's priority is above 1.
			if( no == m_DispList[ i ].IconNo && 
				m_DispList[ i ].Word.Equals( data.Word ) )
			{
				return;
			}
			else if( 1 == m_DispList[ i ].Priority && 1 < priority[ (int)data.Type ] ) return;
		}
		
		DispList disp = new DispList( priority[ (int)data.Type ], no, data.Word, data.Voice );
		
		// リストに貯める
		m_DispList.Add( disp );
		
		// 一件アイテムがあるだけの時、アイコンを切り替えて時間を設定する
		if( 1 == m_DispList.Count )
		{
			// The new line is the only entry, so nothing is showing and it goes on screen at once
			// for DISP_TIME seconds.
			if( 4 == m_DispList[ 0 ].IconNo )
			{
				m_PrincessIcon.SetActive( true );
			}
			else
			{
				m_CharacterUnitIcon[ m_DispList[ 0 ].IconNo ].SetActive( true );
			}
			
			m_WordLabel.text = m_DispList[ 0 ].Word;
			m_DispTime = DISP_TIME;
			
			// ボイスがある場合は、再生する
			if( string.Empty != m_DispList[ 0 ].Voice  )
			{
				SoundManager.Instance.PlayVoice( m_DispList[ 0 ].Voice );
			}
			
			m_Frame.SetActive( true );
			m_DispList[ 0 ].Priority = 0;
		}
		// ２件以上の場合は加工処理
		else
		{

			// Example: the head is shown with 1.4 s left and a priority-3 line arrives. After the
			// sort, index 1 has priority 3, which is below 6, so the timer drops to 0.5 s.
			m_DispList.Sort( ( a, b )=>a.Priority - b.Priority );

			// 喋り中に、優先度の高い発言が来た場合、すぐに切り替える
			if( 2 <= m_DispList.Count && 
			   m_DispList[ 1 ].Priority < 6 &&
			   DISP_SHORT_TIME < m_DispTime )
			{
				m_DispTime = DISP_SHORT_TIME;
			}
		}
	}

	public void SetPrincessWindowData( BattleSpeech.WordData data )
	{
		SetWindowData( PRINCESS_NO, data );
	}

	/// <summary>
	/// 更新
	/// </summary>
	/// <param name="time">Time.</param>
	public void DispUpdate( float time )
	{
		// time is the elapsed seconds. When m_DispTime drops to 0 or below, the shown line is removed
		// and the next one is shown.
		if( 0 < m_DispTime )
		{
			m_DispTime -= time;
			if( 0 >= m_DispTime )
			{
				// 今のアイコンを無しに設定
				if( 4 == m_DispList[ 0 ].IconNo )
				{
					m_PrincessIcon.SetActive( false );
				}
				else
				{
					m_CharacterUnitIcon[ m_DispList[ 0 ].IconNo ].SetActive( false );
				}
				m_WordLabel.text = null;
				m_Frame.SetActive( false );
				
				// 先頭を消す
				m_DispList.Remove( m_DispList[ 0 ] );
				
				// 次も喋りが存在する場合 //
				if( 0 < m_DispList.Count  )
				{
					// If any priority-1 line is queued, every line above priority 1 is discarded.
					// The break right after RemoveAll stops the foreach from advancing over the
					// changed list.
					foreach( DispList obj in m_DispList )
					{
						if( 1 == obj.Priority )
						{
							m_DispList.RemoveAll( s => s.Priority > 1 );
							break;
						}
					}

					// 喋りに残りが２個以上の場合、短い会話時間の物を使用
					if( 3 < m_DispList.Count  )
					{
						// Four or more queued lines get the 0.5 s slot to drain the backlog, while
						// one to three get the full 2 s.
						m_DispTime = DISP_SHORT_TIME;
					}
					else
					{
						m_DispTime = DISP_TIME;
					}
					
					// 設定
					if( 4 == m_DispList[ 0 ].IconNo )
					{
						m_PrincessIcon.SetActive( true );
					}
					else
					{
						m_CharacterUnitIcon[ m_DispList[ 0 ].IconNo ].SetActive( true );
					}

					m_WordLabel.text = m_DispList[ 0 ].Word;
					
					// ボイスがある場合は、再生する
					if( string.Empty != m_DispList[ 0 ].Voice  )
					{
						SoundManager.Instance.PlayVoice( m_DispList[ 0 ].Voice );
					}

					m_DispList[ 0 ].Priority = 0;

					m_Frame.SetActive( true );
				}
				else
				{
					// With the queue empty the timer stays at 0, so the next SetWindowData shows
					// its line immediately.
					m_DispTime = 0;
				}
			}
		}
	}
}
