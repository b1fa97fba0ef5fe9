/*
 * Groups the quests of one chapter section into subsections. Import splits the given quests with
 * SubSectionEnumerator, builds one QuestSubSection per run from the first quest's master names,
 * and hands that run to it. The status properties and the ordering then read those subsections, so
 * Import must run before them.
 */
using System;
using System.Linq;

public class QuestSection : IComparable<QuestSection>
{
	private int m_chapter;
	private string m_chapterName;
	private int m_section;
	private string m_sectionName;
	private QuestSubSection[] m_subSections;

	public QuestSection( int chapter, string chapterName,
						 int section, string sectionName )
	{
		m_chapter = chapter;
		m_chapterName = chapterName;
		m_section = section;
		m_sectionName = sectionName;
	}

	public void Import( Quest[] quests )
	{
		var list = new System.Collections.Generic.List< QuestSubSection >();
		foreach ( var subSectionQuests in quests.SubSectionEnumerator() )
		{
			var mstQuest = subSectionQuests[ 0 ].mstQuest;
			var subSection = new QuestSubSection(
				mstQuest.Chapter, mstQuest.ChapterName,
				mstQuest.Section, mstQuest.SectionName,
				mstQuest.SubSection, mstQuest.SubSectionName );
			subSection.Import( subSectionQuests );
			list.Add( subSection );
		}
		m_subSections = list.ToArray();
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

	/// <summary>
	/// True when any subsection, opened or not, holds a fresh quest.
	/// </summary>
	public bool IsNew
	{
		get
		{
			return m_subSections.HasNewQuest();
		}
	}

	public bool IsCompleted
	{
		get
		{
			return m_subSections.IsCompleted();
		}
	}

	public QuestSubSection[] SubSections
	{
		get
		{
			// A new array of only the opened subsections is built on every read.
			return SubSectionEnumerator().ToArray();
		}
	}

	public System.Collections.Generic.IEnumerable< QuestSubSection > SubSectionEnumerator()
	{
		var opened = Array.FindAll( m_subSections, sub => sub.IsOpened );
		foreach ( var subSection in opened )
		{
			yield return subSection;
		}
	}

	public override string ToString()
	{
		return string.Format( "[QuestSection: m_chapter={0}, m_chapterName={1}, m_section={2}, m_sectionName={3}]",
							  m_chapter, m_chapterName, m_section, m_sectionName );
	}

	#region IComparable[QuestSection] member
	public int CompareTo( QuestSection other )
	{
		// Orders sections by the first quest of their first opened subsection, so both sides need
		// at least one opened subsection with quests.
		return SubSections[ 0 ].Quests [ 0 ].CompareTo( other.SubSections [ 0 ].Quests [ 0 ] );
	}
	#endregion
}
