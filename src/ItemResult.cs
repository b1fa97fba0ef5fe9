/*
 * Result screen that lists a quest's drops as box icons, reveals an OK button after a three-second
 * timer, and then moves to the next scene. Start reads the drops and quest name, fills the grid,
 * and gives Update the timer state. OnOKButton goes to PrincessJudge when any drop had type 1.
 * Otherwise it goes to Home, first showing a friend dialog for a helper who is not yet a friend,
 * but only once the tutorial is finished.
 */
using System;
using System.Collections;
using UnityEngine;
using Belrador.System.API.Common.Rewards;
public class ItemResult : BelradorUIMain {
	[SerializeField] private UIGrid   m_Grid;
	[SerializeField] private GameObject m_OkButton;
	[SerializeField] private UILabel m_Title;

	private Drop[] m_Drop;
	private float m_Time;
	private bool  m_Next;
	private Action m_state;
	private bool   m_SeOk;

	protected override void Awake() {
		base.Awake();
	}

	protected override IEnumerator Start() {
		m_Drop = BattleData.GetResultData().Drop;
		m_Title.text = string.Format("{0}", BattleData.GetResultData().QuestName);
		yield return StartCoroutine(base.Start());
		SetTreasureBox();
		m_Time = 3;
		m_state = TweenMotion;
		m_SeOk = false;
	}

	private void Update() {
		if(m_state != null) {
			m_state();
		}
	}

	private void TweenMotion()
	{
		if(0 < m_Time)
		{
			m_Time -= Time.deltaTime;
			// The sound plays once, on the first frame the countdown falls below 2, about one
			// second after it starts at 3; m_SeOk keeps it from repeating.
			if(2 > m_Time && !m_SeOk)
			{
				SoundManager.Instance.PlaySE(SoundManager.SE_08, false);
				m_SeOk = true;
			}
			if(0 > m_Time)
			{
				m_OkButton.SetActive(true);
				m_state = null;
			}
		}
	}
	
	public void OnOKButton()
	{
		if(m_Next)
		{
			SoundManager.Instance.PlaySE(SoundManager.SE_02, false);
			CommonUIMain.GotoNextScene("PrincessJudge", false);
			m_state = null;
		}
		else
		{
			if(!TutorialProgress.IsFinished)
			{
				// While the tutorial is unfinished, the friend dialog is skipped and the next
				// Update moves straight to Home.
				m_state = FadeWait;
			}
			else if(!BattleData.GetHelperUnitData().Friend)
			{
				FriendDialog.Open(gameObject, BattleData.GetHelperUnitData(),
					BattleData.GetBattleInfo().HelperUserID, BattleData.GetBattleInfo().HelperUserName,
					BattleData.GetBattleInfo().HelperUserLV,
					delegate {
						OnFriendRequest();
					}, delegate {
						OnFriendRequest();
					});
				m_state = null;
			}
			else
			{
				m_state = FadeWait;
			}
		}
	}
	
	private void OnFriendRequest()
	{
		m_state = FadeWait;
	}
	
	private void FadeWait()
	{
		CommonUIMain.GotoNextScene("Home", false);
		m_state = null;
	}

	private void SetTreasureBox()
	{
		// m_Next ends true only if at least one drop has type 1. Type 1 boxes get no ResultIcon
		// data, and types other than 1 to 3 add nothing to the grid.
		m_Next = false;
		
		foreach(Drop drop in m_Drop)
		{
			GameObject instantiate = null;

			if(drop.drop_type == 0) {
				continue;
			} else if(drop.drop_type == 1) {
				UnityEngine.Object Goldbox = Resources.Load("UI/Result/Goldbox");
				instantiate = (GameObject)Instantiate(Goldbox);
				m_Next = true;
			}else if(drop.drop_type == 2) {
				UnityEngine.Object Silverbox = Resources.Load("UI/Result/Silverbox");
				instantiate = (GameObject)Instantiate(Silverbox);
				ResultIcon icon = instantiate.GetComponent<ResultIcon> ();
				icon.SetData (drop);
			}else if(drop.drop_type == 3) {
				UnityEngine.Object Copperbox = Resources.Load("UI/Result/Copperbox");
				instantiate = (GameObject)Instantiate(Copperbox);
				ResultIcon icon = instantiate.GetComponent<ResultIcon> ();
				icon.SetData (drop);
			}

			if(null == instantiate) {
				continue;
			}

			m_Grid.AddChild(instantiate.transform);
			instantiate.transform.localScale = Vector3.one;
			m_Grid.Reposition();
		}
	}
}
