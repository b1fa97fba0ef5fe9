/// <summary>
/// サーバーと共通の種別値。
/// </summary>
public class CommonTypes
{
	/// クエスト種別 (mst_quest.quest_type、DefineList.QUEST_TYPE_LIST と同じ番号)。NONE は種別指定なし。
	public static class QuestType
	{
		/// <summary>
		/// NONE comes from QUEST_TYPE_LIST.NOT, and every value is cast from that enum, so these
		/// numbers follow its numbering.
		/// </summary>
		public const int NONE = (int)DefineList.QUEST_TYPE_LIST.NOT;
		public const int RUMOR = (int)DefineList.QUEST_TYPE_LIST.RUMOR;
		public const int DAILY = (int)DefineList.QUEST_TYPE_LIST.DAILY;
		public const int EVENT = (int)DefineList.QUEST_TYPE_LIST.EVENT;
	}
}
