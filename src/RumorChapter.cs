/*
 * Lists rumor quest sections as selectable chapter rows once the parent QuestMain has finished
 * initializing. Update polls State_Init every frame until isQuestInit is true, then clears the
 * state and requests the section list. Rows call OnSelectFunc, which passes the chosen section to
 * QuestType.
 */
using System;
using UnityEngine;

[DefaultInactive]
public class RumorChapter : MonoBehaviour
{
	[SerializeField]
	private QuestType m_QuestType;
	[SerializeField]
	private GameObject m_ChapterObj;
	[SerializeField]
	private UIGrid m_Grid;
	[SerializeField]
	private UIScrollView m_View;

	private Action m_currentState;

	private void Awake()
	{
		this.m_currentState = new Action(State_Init);
	}


	private void Update()
	{
		if(m_currentState != null)
		{
			m_currentState();
		}
	}

    private void State_Init()
    {
        var main = GetComponentInParent<QuestMain>();
        if (!main.isQuestInit) {
            return;
        }
        // Cleared before the request so the list is requested only once, even if the callback
        // arrives on a later frame.
        m_currentState = null;
        DataManager.Instance.GetRumorQuestSectionList((QuestSection[] list) =>
        {
            // Sections are ordered by their own comparison; each row's collider is sized to a full
            // grid cell so the whole cell takes clicks.
            Array.Sort(list);
            foreach (var section in list)
            {
                GameObject obj = UnityEngine.Object.Instantiate(m_ChapterObj) as GameObject;
                m_Grid.AddChild(obj.transform);
                obj.transform.localScale = Vector3.one;
                obj.GetComponent<BoxCollider>().size = new Vector3(m_Grid.cellWidth, m_Grid.cellHeight, 0);
                RumorChapterSelect select = obj.GetComponent<RumorChapterSelect>();
                select.SetData(section);
            }
            m_View.UpdateScrollbars();
            m_View.SetDragAmount(0, 0, false);
        });
    }

	public void OnSelectFunc(QuestSection q)
	{
		m_QuestType.TransitionToRumorQuest(this.gameObject, q);
	}
}
