namespace Belrador.System.API
{
	/// <summary>
	/// /quests/list の種類（DefineList.QUEST_TYPE_LIST と同じ値）
	/// </summary>
	public static class QuestListType
	{
		public const int Rumor = (int)DefineList.QUEST_TYPE_LIST.RUMOR;
		/// <summary>
		/// 掲示（デイリー）
		/// </summary>
		public const int Half = (int)DefineList.QUEST_TYPE_LIST.DAILY;
		public const int Event = (int)DefineList.QUEST_TYPE_LIST.EVENT;
		public const int Ranking = (int)DefineList.QUEST_TYPE_LIST.RANKING;
	}

	/// <summary>
	/// ログインボーナスの種類（MstLoginBonus.BonusTypeEnum と同じ値）
	/// </summary>
	public static class LoginBonusTypes
	{
		/// <summary>
		/// スタンプ台紙に並ぶ毎日のボーナス
		/// </summary>
		public const int NORMAL = (int)MstLoginBonus.BonusTypeEnum.Daily;
	}

	/// <summary>
	/// サーバから届く共同戦闘の情報の定数
	/// </summary>
	public class ServerRaidInfo
	{
		/// <summary>
		/// 共同戦闘の状態（RaidBattleBaseInfo.BattleStatus の値）
		/// </summary>
		public static class RaidBattleStatus
		{
			public const int BEFORE = global::RaidBattleStatus.BEFORE;
			public const int BATTLE = global::RaidBattleStatus.BATTLE;
			public const int WIN = global::RaidBattleStatus.WIN;
			public const int TIMEOUT = global::RaidBattleStatus.TIMEOUT;
		}
	}
}
