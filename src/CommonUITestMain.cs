/*
 * Test screen that moves through three serialized panels in order, from panel 1 to 2 and from 2 to
 * 3, through CommonUIMain.GotoNextPanel.
 */
using UnityEngine;
using System.Collections;

public class CommonUITestMain : BelradorUIMain
{
	[SerializeField] private UIPanel m_panel1;
	[SerializeField] private UIPanel m_panel2;
	[SerializeField] private UIPanel m_panel3;
	
	//**********************************
	// Unity callbacks
	//**********************************
	protected override void Awake()
	{
		base.Awake();
	}
	
	protected override System.Collections.IEnumerator Start()
	{
		// Yielding on the base Start run as a coroutine makes this Start end only when the base
		// one has finished.
		yield return StartCoroutine(base.Start());
	}
	
	
	public void GotoPanel2()
	{
		CommonUIMain.GotoNextPanel(
			m_panel1.gameObject, 
			m_panel2.gameObject
			);
	}
	
	public void GotoPanel3()
	{
		CommonUIMain.GotoNextPanel(
			m_panel2.gameObject, 
			m_panel3.gameObject							  
			);
	}
}
