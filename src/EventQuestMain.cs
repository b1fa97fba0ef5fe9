/*
 * Builds a scrollable grid of event quest rows and wires each row's tap handler. Each frame,
 * Update checks m_initState: while it is START, StateRequestQuestList is queued and run, which
 * clears the grid and requests the list from DataManager. The callback sorts the subsections, adds
 * one row per subsection and sets DATA_END, which the next Update promotes to COMPLETE. Rows whose
 * first quest has type 4 open the ranking web view or the ranking quest; all other rows open the
 * quest detail through m_QuestType.
 */
using System;

using UnityEngine;

using Belrador.System.API;

[DefaultInactive]
public class EventQuestMain : MonoBehaviour
{
	#region Private Value
	private enum INIT_STATE
	{
		START = 0,
		INITIALIZING,
		DATA_END,
		COMPLETE,
	};

	/// <summary>
	/// Moves START → INITIALIZING → DATA_END → COMPLETE; INITIALIZING lasts until the list callback
	/// runs.
	/// </summary>
	private INIT_STATE m_initState;

	#endregion

	#region Constants
	#endregion

	#region Single Constatnts
	#endregion

	#region SerializeFileds
	[SerializeField]
	private QuestMain m_questMain;
	
	[SerializeField]
	private QuestType m_QuestType;
	
	[SerializeField]
	private UIGrid m_grid;

	[SerializeField]
	private GameObject m_listItemPrefab;

	[SerializeField]
	private GameObject m_questDetailPanel;

	[SerializeField]
	private GameObject m_rankingQuestPanel;
	
	[SerializeField]
	private UIScrollView m_View;

	#endregion

	#region public Methods

	#endregion

	#region Private Methods
	
	System.Action m_state;
	
	void Awake ()
	{
	}
	
	// Use this for initialization
	void Start ()
	{
		m_initState = INIT_STATE.START;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// m_state is reassigned every frame while START, but StateRequestQuestList leaves START
		// straight away, so the request is sent only once per reset.
		if ( m_initState == INIT_STATE.START )
		{
			m_state = StateRequestQuestList;
		}
		else if ( m_initState == INIT_STATE.DATA_END )
		{
			// DATA_END is set from the async callback; once it becomes COMPLETE here,
			// InitStateReset no longer has any effect.
			m_initState = INIT_STATE.COMPLETE;
		}
		
		if ( m_state != null )
		{
			m_state ();
		}
	}

	public void InitStateReset()
	{
		// After COMPLETE the list is never requested again by this component.
		if ( m_initState != INIT_STATE.COMPLETE )
		{
			m_initState = INIT_STATE.START;
		}
	}
	#endregion
	
	#region State
	private void StateRequestQuestList()
	{
		m_initState = INIT_STATE.INITIALIZING;
		// Clearing the delegate stops Update from calling this again while the request is pending.
		m_state = null;

		ClearQuestList();

		DataManager.Instance.GetEventQuestList( ( QuestSubSection[] subSections ) => 
		{
			//初クエストなのに表示はSubSectionとなっている・・・
			
			//SubSectionをソートしておく個数はそれほど多くないので、リストの連養食に合わせてソートしても問題ないと思われる
			Array.Sort( subSections );
			
			SetQuestList( subSections );
			m_initState = INIT_STATE.DATA_END;
		});
	}

	private void AddQuest ( QuestSubSection quest )
	{
		GameObject add_obj = (GameObject)GameObject.Instantiate(m_listItemPrefab);
		m_grid.AddChild(add_obj.transform);
		add_obj.transform.localScale = Vector3.one;

		QuestRow row = add_obj.GetComponent<QuestRow> ();
		//RootObjectの設定
		row.RootObject = gameObject.GetComponent<UIRoot> ();
		row.TargetSubSection = quest;
		
		// Only the first quest is read, so every subsection must hold at least one quest.
		if(quest.Quests[0].mstQuest.QuestType == 4)
		{
			RankingQuest rank_quest = m_rankingQuestPanel.GetComponent<RankingQuest> ();
			rank_quest.InitStateReset ();
			row.OnSubSectionFunc = (QuestSubSection targetSubSection) =>
			{
				//SubSectionは値の入れ替え記事見なった
				if(  DataManager.Instance.User.Ranking.EventPoint == 0 &&  !RankingWebView.IsWatched )
				{
					// The page is shown only while the user's event point is 0 and it has not been
					// watched; the URL joins the ranking base, the start date string of the first
					// quest's event, and a fixed suffix.
					RankingWebView.WebUrl = (string)ServerInfo.URLs.Ranking + MstEvent.GetStartDateString( MstQuestEventTerm.GetMstEventCode( targetSubSection.Quests[0].MstQuestCode ) ) +  "_R_event.html";
					CommonUIMain.GotoNextScene("RankingWebView");
				}
				else
				{
					m_QuestType.TransitionToRankingQuest(gameObject);
				}
			};
		}
		else
		{
			row.OnSubSectionFunc = (QuestSubSection targetSubSection) =>
			{
				//ここに来るまでにQuestSubSectionが取得できていないとだめなので事前にやっておく
				
				Quest[] quests = targetSubSection.Quests;
				// Sorts the subsection's own quest array in place before it is handed to the
				// detail transition.
				Array.Sort( quests );
				
				//必ずQuestSubSectionはセットの記事見
				m_QuestType.TransitionToQuestDetail( targetSubSection, quests, gameObject);
			};
		}
		
		// The grid is repositioned after every single row, not once per list.
		m_grid.Reposition();
	}
	
	//既存のサブセクション情報にクエスト情報を追加
	private void SetQuestList( QuestSubSection[] subSections )
	{
		foreach ( QuestSubSection subSection in subSections )
		{
			AddQuest( subSection );
		}
		
		// Runs once after all rows are added, then scrolls to drag amount 0,0.
		m_View.UpdateScrollbars();
		m_View.SetDragAmount(0f, 0f, false);
	}
	
	private void ClearQuestList()
	{
		//子供を削除
		foreach ( Transform value in m_grid.GetChildList() ) 
		{
			// Unity's Destroy takes effect only at the end of the frame, so the child is detached
			// first and the rows added in the same frame are not laid out alongside it.
			value.parent = null;	//親子関係を外す
			GameObject.Destroy( value.gameObject );
		}
	}
	#endregion
}
