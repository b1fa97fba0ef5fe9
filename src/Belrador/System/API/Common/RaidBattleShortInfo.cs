/*
 * Serializable summary of one joint battle as the server sends it: event, quest and enemy codes,
 * boss level, remaining HP, deadline, rescue status and boss placement. Unlike the other response
 * types here, every property also has a setter. The Mst properties look up the global master
 * tables from the stored codes each time they are read.
 */
using System;

namespace Belrador.System.API.Common
{
	/// <summary>
	/// 共同戦闘の概要（クエスト開始時にサーバから届き、戦闘中は BattleInfo と一緒に保存される）
	/// </summary>
	[Serializable]
	public class RaidBattleShortInfo
	{
		public string mst_event_code;
		public string mst_quest_code;
		public string mst_enemy_code;
		public int boss_lv;
		/// <summary>
		/// Boss HP left at the time of the response; the setter lets it be changed in place.
		/// </summary>
		public int remain_hp;
		/// <summary>
		/// 期限 (ISO8601)
		/// </summary>
		public string limit_time;
		public int rescue_status;
		public string boss_placement_code;

		/// <summary>
		/// These properties read and write the same fields the JSON fills, so setting one changes
		/// what is serialized.
		/// </summary>
		public string MstEventCode { get { return mst_event_code; } set { mst_event_code = value; } }
		public string MstQuestCode { get { return mst_quest_code; } set { mst_quest_code = value; } }
		public string MstEnemyCode { get { return mst_enemy_code; } set { mst_enemy_code = value; } }
		public int BossLv { get { return boss_lv; } set { boss_lv = value; } }
		public int RemainHp { get { return remain_hp; } set { remain_hp = value; } }
		/// <summary>
		/// Kept as the raw ISO8601 string; nothing here parses it.
		/// </summary>
		public string LimitTime { get { return limit_time; } set { limit_time = value; } }
		/// <summary>
		/// RaidBattleBaseInfo.RescueStatusEnum の値
		/// </summary>
		public int RescueStatus { get { return rescue_status; } set { rescue_status = value; } }
		public string BossPlacementCode { get { return boss_placement_code; } set { boss_placement_code = value; } }

		/// <summary>
		/// マスタ（グローバルの MstQuest）
		/// </summary>
		public MstQuest MstQuest { get { return global::MstQuest.FindByCode( mst_quest_code ); } }
		/// <summary>
		/// マスタ（グローバルの MstEnemy）
		/// </summary>
		public MstEnemy MstEnemy { get { return global::MstEnemy.FindByCode( mst_enemy_code ); } }
		/// <summary>
		/// マスタ（グローバルの MstEvent）
		/// </summary>
		public MstEvent MstEvent { get { return global::MstEvent.FindByCode( mst_event_code ); } }

		public override string ToString()
		{
			return string.Format( "[RaidBattleShortInfo: mst_event_code={0}, mst_quest_code={1}, mst_enemy_code={2}, boss_lv={3}, remain_hp={4}, limit_time={5}, rescue_status={6}, boss_placement_code={7}]",
				mst_event_code, mst_quest_code, mst_enemy_code, boss_lv, remain_hp, limit_time, rescue_status, boss_placement_code );
		}
	}
}
