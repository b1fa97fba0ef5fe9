/*
 * Applies timed skill effects to a BattleSkill's three gauge rates and undoes each effect when its
 * time runs out. SetData must run first to bind the BattleSkill. SetSkill turns a Skill's
 * parameters into clamped deltas, AddList applies and records each delta, and DataUpdate counts
 * the entries down and subtracts the expired ones.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleSkillDataList : MonoBehaviour
{
	private BattleSkill m_BattleSkill;

	private List <BattleSkill.Data> m_DataList = new List<BattleSkill.Data>();

	public float BlessGaugeCharge
	{
		set{ m_BattleSkill.BlessGaugeCharge = value;}
	}

	public float BlessGaugeAutoCharge
	{
		set{ m_BattleSkill.BlessGaugeAutoCharge = value;}
	}

	public void SetData(BattleSkill sk)
	{
		m_BattleSkill = sk;
		// Each stored entry goes through AddList, which appends it here and adds its value onto
		// the matching gauge field once more.
		if(m_BattleSkill.DataList != null)
		{
			foreach(BattleSkill.Data data in m_BattleSkill.DataList)
			{
				AddList(data.No, data.Value, data.Time);
			}
		}
	}

	public void SetSkill(Skill sk)
	{
		float addvalue;
		float max;
		float min;
		// For cases 51, 50 and 14, the base is 0.02, 1.0 or 0.03. Pattern 2 stores the parameter
		// minus the base, pattern 1 takes the parameter as a percentage of the base, pattern 0
		// uses it as is, and any other pattern gives 0. The BattleData limits are scaled by the
		// base, and the delta is cut so the rate stays within them. Example: case 51, pattern 1,
		// parameter 50 gives 0.01; with max 2 (scaled to 0.04) and a rate of 0.035, the total
		// 0.045 is too high, so the delta becomes 0.005.
		for(int i = 0; i < Skill.PARAM_MAX; i++)
		{
			float value = 0;
			max = BattleData.GetStatusChangeMax(sk.GetParamCase(i));
			min = BattleData.GetStatusChangeMin(sk.GetParamCase(i));
			switch(sk.GetParamCase(i))
			{
			case 51:
				if(sk.GetParamPatten(i) == 2)
				{
					value = sk.GetParam(i)-0.02f;
				}
				else if(sk.GetParamPatten(i) == 1)
				{
					value = 0.02f*(sk.GetParam(i)*0.01f);
				}
				else if(sk.GetParamPatten(i) == 0)
				{
					value = sk.GetParam(i) ;
				}
				max *= 0.02f;
				min *= 0.02f;
				addvalue = m_BattleSkill.BlessGaugeAutoCharge + value;
				if(max < addvalue)
				{
					value = max - m_BattleSkill.BlessGaugeAutoCharge ;
				}
				else if(min > addvalue)
				{
					value = min - m_BattleSkill.BlessGaugeAutoCharge ;
				}
				break;
			case 50:
				if(sk.GetParamPatten(i) == 2)
				{
					value = sk.GetParam(i)-1.0f;
				}
				else if(sk.GetParamPatten(i) == 1)
				{
					value = 1.0f*(sk.GetParam(i)*0.01f);
				}
				else if(sk.GetParamPatten(i) == 0)
				{
						value = sk.GetParam(i) ;
				}
				max *= 1.0f;
				min *= 1.0f;
				addvalue = m_BattleSkill.BlessGaugeCharge + value;
				if(max < addvalue)
				{
					value = max - m_BattleSkill.BlessGaugeCharge ;
				}
				else if(min > addvalue)
				{
					value = min - m_BattleSkill.BlessGaugeCharge ;
				}
				break;
			case 14:
				if(sk.GetParamPatten(i) == 2)
				{
					value = sk.GetParam(i)-0.03f;
				}
				else if(sk.GetParamPatten(i) == 1)
				{
					value = 0.03f*(sk.GetParam(i)*0.01f);
				}
				else if(sk.GetParamPatten(i) == 0)
				{
					value = sk.GetParam(i) ;
				}
				max *= 0.03f;
				min *= 0.03f;
				addvalue = m_BattleSkill.SpGaugeAutoCharge + value;
				if(max < addvalue)
				{
					value = max - m_BattleSkill.SpGaugeAutoCharge ;
				}
				else if(min > addvalue)
				{
					value = min - m_BattleSkill.SpGaugeAutoCharge ;
				}
				break;
			default:
				// Other parameter cases add nothing.
				continue;
			}
			AddList(sk.GetParamCase(i), value, sk.Time);
		}
	}

	private void AddList(int no, float value, float time)
	{
		m_DataList.Add(new BattleSkill.Data(no, value, time));
		switch(no)
		{
		case 50:
			m_BattleSkill.BlessGaugeCharge += value;
			break;
		case 51:
			m_BattleSkill.BlessGaugeAutoCharge += value;
			break;
		case 14:
			m_BattleSkill.SpGaugeAutoCharge += value;
			break;
		}
		// The whole list is copied into the BattleSkill on every addition.
		m_BattleSkill.SetDataList(m_DataList);
	}

	public void DataUpdate(float time)
	{
		for(int i = 0; i < m_DataList.Count;i++)
		{
			BattleSkill.Data data = m_DataList[i];
			data.Time -= time;
			if(0.0f > data.Time)
			{
				switch(data.No)
				{
				case 50:
					m_BattleSkill.BlessGaugeCharge -= data.Value;
					break;
				case 51:
					m_BattleSkill.BlessGaugeAutoCharge -= data.Value;
					break;
				case 14:
					m_BattleSkill.SpGaugeAutoCharge -= data.Value;
					break;
				}
				// The i-- makes up for the shift caused by Remove, so the next entry is not
				// skipped.
				m_DataList.Remove(data);
				i--;
			}
		}
	}
}
