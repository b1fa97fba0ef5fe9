/*
 * Immutable pair of a chapter number and chapter name, set once in the constructor and exposed
 * read-only, with ToString echoing both fields for logs.
 */
using UnityEngine;
using System;

[System.Obsolete("Use QuestSection")]
public class QuestChapter
{
	private int m_chapter;
	private string m_chapterName;

	public QuestChapter( int chapter, string chapterName )
	{
		m_chapter = chapter;
		m_chapterName = chapterName;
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

	public override string ToString()
	{
		return string.Format( "[QuestChapter: m_chapter={0}, m_chapterName={1}]",
							  m_chapter, m_chapterName );
	}
}
