/*
 * Stores the quest given to SetQuest, exposes it read-only, and shows its sub-section name.
 */
using UnityEngine;
using Belrador.System.API;


public class QuestBase : MonoBehaviour {
    [SerializeField] private UILabel m_subSectionName;
    
    private Quest m_quest;
    public Quest quest
    {
        get
        {
            return m_quest;
        }
    }
    public virtual void SetQuest( Quest quest ) {
        m_quest = quest;
        m_subSectionName.text = m_quest.mstQuest.SubSectionName;
    }
}
