/*
 * Scene root for piece enhancement that holds the base unit both panels share and chooses which
 * panel opens first. After the base Start finishes, the first Update runs StateInitialize once. If
 * CommonUIMain.CurrentParameter is set, it becomes the base unit and PieceSelect opens directly.
 * Otherwise the base-unit list is activated and PieceSelect is hidden. Either way, the common UI
 * is shown once that panel finishes initialising.
 */
using UnityEngine;
using System.Collections;

public class PieceStrange : BelradorUIMain
{
	[SerializeField]
	private PieceBaseSelect m_BaseSelect;
	
	[SerializeField]
	private GameObject m_PieceSelect;

	private System.Action m_state = null;

	public static readonly string SceneName = "MemberPieceStrange";

	private Unit	m_BaseUnit = null;
	
	public Unit BaseUnit {
		get { return this.m_BaseUnit; }
		set { this.m_BaseUnit = value; }
	}

	protected override void Awake()
	{
		base.Awake ();
	}
		
	/// <summary>
	/// 更新処理
	/// </summary>
	private void Update()
	{
		if (m_state != null)
		{
			m_state();
		}
	}

	
	protected override IEnumerator Start ()
	{
		yield return StartCoroutine (base.Start ());

		// 暫定処理　未チュートリアル状態で調整
		m_tutorialPhaseCtrl.OverrideEvent<PieceStrange> (this, null);

		// Party → CommonUIMain.CurrentParameter ! Party のデータが入ってくる
		m_state = StateInitialize;
	}
	
	private void StateInitialize()
	{
		// もし、かけら強化番号が入ってきているのであれば、次のシーンに移行してあげる
		if (CommonUIMain.CurrentParameter != null)
		{
			// The as cast leaves the base unit null when the parameter is not a Unit.
			this.m_BaseUnit = CommonUIMain.CurrentParameter as Unit;
			
			this.m_PieceSelect.SetActive(true);
			this.m_PieceSelect.GetComponent<PieceSelect>().StateInitialize(()=> {
				
				this.CommonUI.ShowCommonUI(true, true, true, false);
			});
		}
		else
		{
			// ベースユニット選択
			this.m_BaseSelect.StartActive(()=>{
				
				this.CommonUI.ShowCommonUI(true, true, true, false);
			});
			this.m_PieceSelect.SetActive(false);
		}
		
		m_state = null;
	}
}
