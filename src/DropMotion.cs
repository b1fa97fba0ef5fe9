/*
 * Plays a standalone Motion and destroys its object when IsPlaying() returns true. Pause and speed
 * follow BattleMain only after a StartItem method has found the object named BattleMain and
 * triggered the matching item effect; until then the motion runs unsynced.
 */
using UnityEngine;


/// <summary>
/// モーションを個別で行う場合のスクリプト
/// </summary>
public class DropMotion : Motion
{
	//バトルメイン
	private BattleMain m_BattleMain = null;

	protected override void Awake()
	{
		//モーション初期化
		MotionSetUp();
	}
	
	private void Start()
	{
		//バトルメインの初期化
		m_BattleMain = null;
	}

	private void Update()
	{
		if(null != m_BattleMain)
		{
			//ポーズの更新
			if(m_BattleMain.GetPause)
			{
				Pause();
			}
			else
			{
				SpeedChange(m_BattleMain.GetBattleSpeed);
			}
		}

		//モーションが終わったら削除
		if(IsPlaying())
		{
			Destroy(this.gameObject);
			return;
		}
	}

	private void StartItemHeal()
	{
		// GameObject.Find returns null when no active object has that name, and this line then
		// throws.
		m_BattleMain = GameObject.Find("BattleMain").GetComponent<BattleMain>();
		m_BattleMain.ItemHeal();
	}

	private void StartItemMedical()
	{
		m_BattleMain = GameObject.Find("BattleMain").GetComponent<BattleMain>();
		m_BattleMain.ItemMedical();
	}

	private void StartItemSpGauge()
	{
		m_BattleMain = GameObject.Find("BattleMain").GetComponent<BattleMain>();
		m_BattleMain.ItemSpGauge();
	}

	private void StartItemBlessGauge()
	{
		m_BattleMain = GameObject.Find("BattleMain").GetComponent<BattleMain>();
		m_BattleMain.ItemBlessGauge();
	}
}
