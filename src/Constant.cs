/// <summary>
/// サーバーとやりとりする定数。
/// </summary>
public class Constant
{
	/// レイド救援要請の送り先 (/raid/request_rescue の target)
	public static class MAILBOX_RESCUE_REQUEST_TYPE
	{
		/// 全体
		public const int WORLD = 1;
		/// フレンド
		public const int FRIEND = 2;
	}

	/// クエスト種別 (mst_quest.quest_type、DefineList.QUEST_TYPE_LIST と同じ番号)
	public static class QUEST_TYPE
	{
		public const int RANKING = (int)DefineList.QUEST_TYPE_LIST.RANKING;
		public const int RAID = (int)DefineList.QUEST_TYPE_LIST.RAID;
	}
}
