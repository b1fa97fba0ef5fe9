/*
 * Aggregates subsection status and binds quests to subsections: Matching imports into each
 * subsection every quest whose BindQuestCode equals the subsection's bind code.
 */
using System;

public static class QuestSubSectionExtensions
{
	public static bool HasNewQuest( this QuestSubSection[] subSections )
	{
		return Array.Exists( subSections, sub => sub.Fresh );
	}

	public static bool IsCompleted( this QuestSubSection[] subSections )
	{
		// An empty array counts as completed.
		return Array.TrueForAll( subSections, sub => sub.IsCompleted );
	}

	public static void Matching( this QuestSubSection[] subSections, Quest[] allQuests )
	{
		foreach ( var subSection in subSections )
		{
			var quests = allQuests.FindBindings( subSection.BindQuestCode );
			subSection.Import( quests );
		}
	}
}
