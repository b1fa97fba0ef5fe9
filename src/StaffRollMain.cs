/*
 * Staff-roll screen. On Awake it refreshes the scroll view's scrollbars and resets its drag
 * position to zero.
 */
using UnityEngine;
using Belrador.System.API;
using Belrador.System.API.Common;

/// <summary>
/// スタッフロールメイン
/// </summary>
public class StaffRollMain : BelradorUIMain
{
	[SerializeField]
	private UIScrollView m_View;
	// Awake
	protected override void Awake()
	{
		base.Awake();


		m_View.UpdateScrollbars();
		m_View.SetDragAmount(0.0f, 0.0f, false);
	}
	
}
