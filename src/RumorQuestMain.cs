/*
 * Shows the sub-sections of the current rumor section as quest rows and sends a chosen
 * sub-section's quests to QuestType. currentSectionData must be assigned before
 * StateRequestQuestList runs. That call sorts the sub-sections, clears the grid, and adds one row
 * per sub-section.
 */
using System;
using UnityEngine;
using System.Linq;

[DefaultInactive]
public class RumorQuestMain : MonoBehaviour
{
	[SerializeField]
    private QuestType m_QuestType;
    [SerializeField]
    private UIGrid m_Grid;
    [SerializeField]
	private UILabel m_chapterName;
	[SerializeField]
	private GameObject m_listItemPrefab;
    private Quest[] m_QuestList;
    private QuestSection m_currentSectionData;
    private QuestSubSection[] m_QuestSubSections;

    public QuestSection currentSectionData
    {
        set { m_currentSectionData = value; }
    }

	public void StateRequestQuestList()
	{
        // The sub-sections are copied into an array so Array.Sort can order them by their own
        // comparison.
        m_QuestSubSections = m_currentSectionData.SubSectionEnumerator().ToArray();
        Array.Sort(m_QuestSubSections);
		this.SetQuestList(m_currentSectionData.Chapter, m_currentSectionData.Section, m_QuestSubSections);
	}

    private void AddSubSection(QuestSubSection subSection)
	{
		GameObject obj = UnityEngine.Object.Instantiate(m_listItemPrefab) as GameObject;
		m_Grid.AddChild(obj.transform);
		obj.transform.localScale = Vector3.one;
		QuestRow component = obj.GetComponent<QuestRow>();
		component.RootObject = this.gameObject.GetComponent<UIRoot>();
		component.TargetSubSection = subSection;
		// Quests are sorted when a row is chosen, not when it is built, by sorting the array that
		// Quests returns.
		component.OnSubSectionFunc = delegate(QuestSubSection targetSubSection)
		{
		    Quest[] subSectionQuests = targetSubSection.Quests;
            Array.Sort(subSectionQuests);
		    m_QuestType.TransitionToQuestDetail(targetSubSection, subSectionQuests, this.gameObject);
		};
		m_Grid.Reposition();
	}

    private void SetQuestList(int chapter, int section, QuestSubSection[] quests) {
        // Expects at least one sub-section, whose chapter and section names title the list.
        m_chapterName.text = string.Format("{0}{1}", quests[0].ChapterName, quests[0].SectionName);
        ClearQuestList();
        foreach (var subQuest in quests)
        {
            AddSubSection(subQuest);
        }
    }

    public void ClearQuestList()
    {
        foreach (Transform child in m_Grid.GetChildList())
        {
            // Detaching first removes the child from the grid at once, since Unity's Destroy takes
            // effect only at the end of the frame.
            child.parent = null;
            Destroy(child.gameObject);
        }
    }
}
