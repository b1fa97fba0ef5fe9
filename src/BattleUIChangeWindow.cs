/*
 * Fills one icon and bonus label per non-null unit on the first SetData only, and forwards confirm
 * and return taps to the battle's AssistChange and DispChange.
 */
using UnityEngine;

public class BattleUIChangeWindow : MonoBehaviour 
{
	[SerializeField]
	private UnitIcon[] m_UnitIcon;

	[SerializeField]
	private UILabel[] m_BonusLabel;

	private BattleMain m_BattleMain;

	public void SetData(BattleMain battlemain, Unit[] unit)
	{
		if(null != m_BattleMain)
		{
			return;
		}
		
		m_BattleMain = battlemain;

		// Index i is shared by the icons, labels and bonus arrays, so the unit array must not
		// exceed any of them.
		for(int i = 0; i < unit.Length; i++)
		{
			if(unit[i] == null)
			{
				continue;
			}
			m_UnitIcon[i].gameObject.SetActive(true);
			m_UnitIcon[i].IconSource = unit[i];
			m_UnitIcon[i].DispType = IconBase.DISP_TYPE.LV;
			m_UnitIcon[i].DisableTouch = true;
			m_BonusLabel[i].text = "[725e3d]攻↑[ce4054]" + BattleData.GetBattleInfo().MainAtkBonus[i] + " \n" + "[725e3d]HP↑[ce4054]" + BattleData.GetBattleInfo().MainHpBonus[i];
		}
	}

	public void OnChangeFix()
	{
		m_BattleMain.AssistChange();
	}

	public void OnReturn()
	{
		m_BattleMain.DispChange();
	}
}
