/// <summary>
/// Imports into each section the quests from allQuests that share its chapter and section numbers.
/// </summary>
public static class QuestSectionExtensions
{
	public static void Matching( this QuestSection[] questSections, Quest[] allQuests )
	{
		foreach ( var section in questSections )
		{
			var quests = allQuests.FindChapterSection( section.Chapter, section.Section );
			section.Import( quests );
		}
	}
}
