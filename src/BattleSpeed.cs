/*
 * Forwards battle-screen button presses to the BattleMain component found under the scene object
 * named "BattleMain", playing SE_01 with each one, and swaps which of two serialized speed buttons
 * is visible. Start must run before any handler, since each handler calls into m_BattleMain.
 */
using UnityEngine;

/// <summary>
/// 戦闘画面から戦闘速度を操作する
/// </summary>
public class BattleSpeed : MonoBehaviour
{
	/// <summary>
	/// 速度アップオブジェクト
	/// </summary>
	[SerializeField]
	private GameObject m_SpeedUp;
	[SerializeField]
	private GameObject m_SpeedUpRelese;

	/// <summary>
	/// バトルメインスクリプト
	/// </summary>
	private BattleMain m_BattleMain;
	
	// Use this for initialization
	private void Start () 
	{
		m_BattleMain = GameObject.Find( "BattleMain" ).GetComponentInChildren< BattleMain >();
	}
	
	/// <summary>
	/// バトル速度を上げる
	/// </summary>
	public void BattleSpeedUp()
	{
		m_BattleMain.BattleSpeedUp();
		SoundManager.Instance.PlaySE( SoundManager.SE_01 );
	}
	
	/// <summary>
	/// バトル速度を元に戻す
	/// </summary>
	public void BattleSpeedUpRetrun()
	{
		// Makes the same BattleMain call as BattleSpeedUp, so both buttons act through that one
		// method.
		m_BattleMain.BattleSpeedUp();
		SoundManager.Instance.PlaySE( SoundManager.SE_01 );
	}
	
	/// <summary>
	/// ポーズ
	/// </summary>
	public void Pause()
	{
		m_BattleMain.BattlePause();
		SoundManager.Instance.PlaySE( SoundManager.SE_01 );
	}
	
	public void DispBattleSpeed( bool sw )
	{
		// Exactly one of the two buttons ends up active.
		if( sw )
		{
			m_SpeedUp.SetActive( false );
			m_SpeedUpRelese.SetActive( true );
		}
		else
		{
			m_SpeedUp.SetActive( true );
			m_SpeedUpRelese.SetActive( false );
		}
	}
}
