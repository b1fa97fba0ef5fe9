/*
 * Holds the quests of one subsection and derives its display and status values from them. One
 * constructor takes chapter, section and subsection numbers and names; the other takes a name and
 * a bind code, which is used for matching by BindQuestCode. Either way, Import must supply a
 * non-empty quest array before the first-quest properties, status flags or comparison are read.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class QuestSubSection : IComparable<QuestSubSection>
{
	private int m_chapter;
	private string m_chapterName;
	private int m_section;
	private string m_sectionName;
	private int m_subSection;
	private string m_subSectionName;
	private string m_name;
	private string m_bindQuestCode;
	private Quest[] m_quests;

	public QuestSubSection( int chapter, string chapterName,
							int section, string sectionName,
							int subSection, string subSectionName )
	{
		m_chapter = chapter;
		m_chapterName = chapterName;
		m_section = section;
		m_sectionName = sectionName;
		m_subSection = subSection;
		m_subSectionName = subSectionName;
	}

	/// <summary>
	/// Leaves the chapter, section and subsection fields at their defaults.
	/// </summary>
	public QuestSubSection( string name, string bindQuestCode )
	{
		m_name = name;
		m_bindQuestCode = bindQuestCode;
	}

	public void Import( Quest[] quests )
	{
		// The array reference is stored as given.
		m_quests = quests;
	}

	public int Chapter
	{
		get
		{
			return m_chapter;
		}
	}

	public string ChapterName
	{
		get
		{
			return m_chapterName;
		}
	}

	public int Section
	{
		get
		{
			return m_section;
		}
	}

	public string SectionName
	{
		get
		{
			return m_sectionName;
		}
	}

	public int SubSection
	{
		get
		{
			return m_subSection;
		}
	}

	public string SubSectionName
	{
		get
		{
			// Reads the first quest's master name, not the subsection name passed to the
			// constructor, which only ToString shows.
			return m_quests[ 0 ].mstQuest.Name;
		}
	}

	public string Name
	{
		get
		{
			return m_name;
		}
	}

	public string BindQuestCode
	{
		get
		{
			return m_bindQuestCode;
		}
	}

	public Quest[] Quests
	{
		get
		{
			// Each read copies the stored quests into a new array, so reordering the result leaves
			// m_quests unchanged.
			return QuestEnumrator().ToArray();
		}
	}

	public IEnumerable< Quest > QuestEnumrator()
	{
		foreach ( var quest in m_quests )
		{
			yield return quest;
		}
	}

	public override string ToString()
	{
		return string.Format( "[QuestSubSection: m_chapter={0}, m_chapterName={1}, m_section={2}, m_sectionName={3}, m_subSection={4}, m_subSectionName={5}, m_name={6}, m_bindQuestCode={7}, m_quests={8}]",
				m_chapter, m_chapterName, m_section, m_sectionName, m_subSection, m_subSectionName, m_name, m_bindQuestCode, string.Join( ",", Array.ConvertAll< Quest, string >( m_quests, q=>q.ToString() ) ) );
	}

	public bool Boss
	{
		get
		{
			// Boss, BaseStageCode and Oparts come from the first quest only, while the flags below
			// consider every quest.
			return m_quests[ 0 ].mstQuest.Boss;
		}
	}

	public string BaseStageCode
	{
		get
		{
			return m_quests[ 0 ].mstQuest.BaseStageCode;
		}
	}

	public bool Oparts
	{
		get
		{
			return m_quests[ 0 ].mstQuest.Oparts;
		}
	}

	public bool Fresh
	{
		get
		{
			return m_quests.HasNewQuest();
		}
	}

	public bool IsCompleted
	{
		get
		{
			return m_quests.IsCompleted();
		}
	}

	public bool IsCleared
	{
		get
		{
			return m_quests.HasClearedQuest();
		}
	}

	public bool IsOpened
	{
		get
		{
			return m_quests.HasOpened();
		}
	}

	public bool IsGetOparts
	{
		get
		{
			return m_quests.HasOparts();
		}
	}

	public MstQuestCampaign[] GetCampaigns()
	{
		// Looks up campaigns for all quest codes, whereas GetCampaign uses only the first quest's
		// code.
		var questCodes = m_quests.Select( q=>q.MstQuestCode ).ToArray();

		return MstQuestCampaign.FindByCodes( questCodes );
	}

	public MstQuestCampaign[] GetCampaign()
	{
		return MstQuestCampaign.FindByCode( m_quests[0].MstQuestCode );
	}

	#region IComparable[QuestSubSection] member
	public int CompareTo( QuestSubSection other )
	{
		return Quests[ 0 ].CompareTo( other.Quests[ 0 ] );
	}
	#endregion
}
