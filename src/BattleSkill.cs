/*
 * Holds a battle's gauge charge rates and the list of timed changes to them, in serializable form.
 * BattleSkillDataList changes the rates through the setters and passes its working list to
 * SetDataList, so DataList is a copy of that list as of the last call.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class BattleSkill
{
	[System.Serializable]
	public class Data
	{
		private int m_No;
		private float m_Value;
		private float m_Time;

		public Data(int no, float value, float time)
		{
			m_No = no;
			m_Value = value;
			m_Time = time;
		}

		public int No
		{
			get{ return m_No;}
			set{ m_No = value;}
		}

		public float Value
		{
			get{return m_Value;}
			set{m_Value = value;}
		}

		public float Time
		{
			get{return m_Time;}
			set{m_Time = value;}
		}

		
	};

	private Data[] m_DataList;

	private float m_BlessGaugeCharge;
	private float m_BlessGaugeAutoCharge;
	private float m_SpGaugeAutoCharge;
	private float m_GardSkillGaugeCharge;
	private float m_GardSkillGaugeAutoCharge;

	public BattleSkill()
	{
		m_BlessGaugeCharge = 1.0f;
		m_BlessGaugeAutoCharge = 0.02f;
		m_SpGaugeAutoCharge = 0.03f;
		// DataList stays null until SetDataList runs; BattleSkillDataList.SetData checks for that
		// case.
		m_DataList = null;
		m_GardSkillGaugeCharge = 1.0f;
		m_GardSkillGaugeAutoCharge = 0.04f;
	}

	public float BlessGaugeCharge
	{
		get{ return m_BlessGaugeCharge;}
		set{ m_BlessGaugeCharge = value;}
	}

	public float BlessGaugeAutoCharge
	{
		get{ return m_BlessGaugeAutoCharge;}
		set{ m_BlessGaugeAutoCharge = value;}
	}

	public float  SpGaugeAutoCharge
	{
		get{ return  m_SpGaugeAutoCharge;}
		set{  m_SpGaugeAutoCharge = value;}
	}

	public float GardSkillGaugeCharge
	{
		get{ return m_GardSkillGaugeCharge;}
		set{ m_GardSkillGaugeCharge = value;}
	}

	public float GardSkillGaugeAutoCharge
	{
		get{ return m_GardSkillGaugeAutoCharge;}
		set{ m_GardSkillGaugeAutoCharge = value;}
	}

	public Data[] DataList
	{
		get{return m_DataList;}
	}

	public void SetDataList(List <Data>data)
	{
		// Builds new Data objects instead of keeping the given ones, so later changes to the
		// list's entries, such as a lowered Time, are not seen here until the next call.
		m_DataList = new Data[data.Count];
		
		for(int i = 0; i < data.Count;i++)
		{
			m_DataList[i] = new Data(data[i].No, data[i].Value, data[i].Time);
		}
	}
};
