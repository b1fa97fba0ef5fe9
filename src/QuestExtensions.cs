/*
 * Filtering, testing and grouping helpers over quest arrays. The Find methods select quests by
 * fields of each quest's mstQuest master data and return new arrays. The Has and IsCompleted
 * methods test flags or clear counts. The two enumerators sort a copy and cut it into runs of
 * equal chapter and section, or of equal chapter, section and subsection, relying on Quest's own
 * sort order to put each group's quests side by side.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

internal static class QuestExtensions
{
	public static Quest[] Originals( this Quest[] quests )
	{
		return Array.FindAll( quests, ( Quest q ) => {
			return q.mstQuest.Original;
		} );
	}

	public static Quest[] FindSubSection( this Quest[] quests, int subSectionIndex )
	{
		return Array.FindAll( quests, ( Quest q ) => {
			return q.mstQuest.SubSection == subSectionIndex;
		} );
	}

	public static Quest[] FindChapterSection( this Quest[] quests, int chapterIndex, int sectionIndex )
	{
		return Array.FindAll( quests, ( Quest q ) => {
			return q.mstQuest.Chapter == chapterIndex && q.mstQuest.Section == sectionIndex;
		} );
	}

	public static Quest[] FindBindings( this Quest[] quests, string bindCode )
	{
		return Array.FindAll( quests, ( Quest q ) => {
			return q.mstQuest.BindQuestCode == bindCode;
		} );
	}

	/// <summary>
	/// The Has methods return false for an empty array, since Array.Exists finds no match.
	/// </summary>
	public static bool HasNewQuest( this Quest[] quests )
	{
		return Array.Exists( quests, ( Quest q ) => {
			return q.Fresh;
		} );
	}

	public static bool HasClearedQuest( this Quest[] quests )
	{
		return Array.Exists( quests, ( Quest q ) => {
			return q.ClearedTimes > 0;
		} );
	}

	public static bool HasOpened( this Quest[] quests )
	{
		return Array.Exists( quests, ( Quest q ) => {
			return q.IsOpened;
		} );
	}

	public static bool HasOparts( this Quest[] quests )
	{
		return Array.Exists( quests, ( Quest q ) => {
			return q.Oparts;
		} );
	}

	/// <summary>
	/// True only when every quest has been cleared at least once; an empty array counts as
	/// completed.
	/// </summary>
	public static bool IsCompleted( this Quest[] quests )
	{
		return Array.TrueForAll( quests, ( Quest q ) => {
			return q.ClearedTimes > 0;
		} );
	}

	/// <summary>
	/// Runs lazily: the sort and the empty-array exception happen on the first MoveNext, not at the
	/// call. Sorting a copy keeps the caller's array order intact.
	/// </summary>
	public static IEnumerable< Quest[] > SectionEnumerator( this Quest[] quests )
	{
		Quest[] sortedList = new Quest[ quests.Length ];
		Array.Copy( quests, sortedList, quests.Length );
		var start = Time.realtimeSinceStartup;
		Array.Sort( sortedList );
		Debug.Log( "Sort time: {0}".FormatWith( Time.realtimeSinceStartup - start ) );

		if ( quests.Length <= 0 )
		{
			throw new InvalidOperationException( "Array(Quest[]) length must larger than 0 !!" );
		}

		int chapter = sortedList[0].mstQuest.Chapter;
		int section = sortedList[0].mstQuest.Section;
		var sectionQuests = new List< Quest >();
		// Example: sorted quests at (chapter, section) (1,1), (1,1), (1,2) yield [q1, q2] and then
		// [q3]; the last group comes from the final yield after the loop.
		foreach ( var q in sortedList )
		{
			// クエストが別のセクションに切り替わっていたら
			if ( chapter != q.mstQuest.Chapter || section != q.mstQuest.Section )
			{
				// その章の情報を返す
				yield return sectionQuests.ToArray();
				// Clearing is safe because ToArray above yielded a separate copy of the group.
				sectionQuests.Clear();

				chapter = q.mstQuest.Chapter;
				section = q.mstQuest.Section;
			}

			sectionQuests.Add( q );
		}

		yield return sectionQuests.ToArray();
	}

	public static IEnumerable< Quest[] > SubSectionEnumerator( this Quest[] quests )
	{
		var sortedList = new Quest[ quests.Length ];
		Array.Copy( quests, sortedList, quests.Length );
		Array.Sort( sortedList );

		if ( quests.Length <= 0 )
		{
			throw new InvalidOperationException( "Array(Quest[]) length must larger than 0 !!" );
		}

		int chapter = sortedList[0].mstQuest.Chapter;
		int section = sortedList[0].mstQuest.Section;
		int subSection = sortedList[0].mstQuest.SubSection;
		var subSectionQuests = new List< Quest >();
		foreach ( var q in sortedList )
		{
			if ( chapter != q.mstQuest.Chapter ||
				 section != q.mstQuest.Section ||
				 subSection != q.mstQuest.SubSection )
			{
				yield return subSectionQuests.ToArray();
				subSectionQuests.Clear();

				chapter = q.mstQuest.Chapter;
				section = q.mstQuest.Section;
				subSection = q.mstQuest.SubSection;
			}

			subSectionQuests.Add( q );
		}

		yield return subSectionQuests.ToArray();
	}
}
