/*
 * Runs the unit evolution screen. After base Start finishes, a one-shot state in Update reads
 * CommonUIMain.CurrentParameter: a Unit opens the evolution-select panel through SetBaseUnit, an
 * Action<BelradorUIMain> is called with this screen, and anything else shows the base-unit picker.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MemberEvolution : BelradorUIMain
{
	[SerializeField]
	private MemberEvolutionBaseSelect m_BaseSelect;

	[SerializeField]
	private GameObject m_EvolutionSelect;

	private Action m_state;
	private Unit m_BaseUnit;
	public Unit BaseUnit
	{
		get { return m_BaseUnit; }
		set { m_BaseUnit = value; }
	}
	protected override void Awake()
	{
		base.Awake();
	}

	private void Update()
	{
		if (m_state != null)
		{
			m_state();
		}
	}

	protected override IEnumerator Start()
	{
		yield return StartCoroutine(base.Start());
		// Runs on the next Update; StateInitialize clears m_state, so the parameter is handled
		// once.
		m_state = StateInitialize;
	}

	void StateInitialize()
	{
		var parameter = CommonUIMain.CurrentParameter;
		if (parameter is Unit)
		{
			SetBaseUnit(CommonUIMain.CurrentParameter as Unit);
		}
		else if (parameter is Action<BelradorUIMain>)
		{
			(parameter as Action<BelradorUIMain>)(this);
		}
		else
		{
			m_BaseSelect.StartActive(() =>
			{
				CommonUI.ShowCommonUI(true, true, true, false);
			});
			m_EvolutionSelect.SetActive(false);
		}
		m_state = null;
	}

	public void SetBaseUnit(Unit baseUnit)
	{
		m_BaseUnit = baseUnit;
		m_EvolutionSelect.SetActive(true);
		m_EvolutionSelect.GetComponent<MemberEvolutionSelect>().StateInitialize();
	}
}
