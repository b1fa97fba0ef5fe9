/*
 * Exposes inspector-assigned references to the battle UI, pause screen and change window through
 * read-only properties.
 */
using UnityEngine;

public class BattleTotalUI : MonoBehaviour
{
	[SerializeField]
	private BattleUI m_BattleUI;
	
	[SerializeField]
	private BattleUIPause m_BattleUIPause;
	
	[SerializeField]
	private BattleUIChangeWindow m_BattleUIChangeWindow;

	public BattleUI BattleUI
	{
		get
		{
			return m_BattleUI;
		}
	}

	public BattleUIPause BattleUIPause
	{
		get
		{
			return m_BattleUIPause;
		}
	}

	public BattleUIChangeWindow BattleUIChangeWindow
	{
		get
		{
			return m_BattleUIChangeWindow;
		}
	}
}
