/*
 * One entry in the joint-battle result list: boss, outcome, finish time, finder, member count and
 * the two reward lists, exposed through read-only properties. The quest and enemy masters are
 * looked up from the stored codes each time they are read.
 */
using System;

namespace Belrador.System.API.Common
{
	/// <summary>
	/// 討伐結果一覧の1件
	/// </summary>
	public class RaidResultDetailInfo
	{
		public string mst_quest_code;
		public string mst_enemy_code;
		public int boss_lv;
		/// <summary>
		/// 討伐できたか
		/// </summary>
		public bool defeated;
		/// <summary>
		/// 終了日時 (ISO8601)
		/// </summary>
		public string finished_at;
		/// <summary>
		/// 発見者
		/// </summary>
		public FriendInfo found_user;
		public int members_count;
		public RewardBaseInfo[] join_rewards;
		public RewardBaseInfo[] final_rewards;

		public int BossLv { get { return boss_lv; } }
		public bool Defeated { get { return defeated; } }
		/// <summary>
		/// Parses finished_at through the ToDateTime extension on every read; the raw string has no
		/// property of its own.
		/// </summary>
		public DateTime FinishedDateTime { get { return finished_at.ToDateTime(); } }
		public FriendInfo FoundUser { get { return found_user; } }
		public int MembersCount { get { return members_count; } }
		public RewardBaseInfo[] JoinRewards { get { return join_rewards; } }
		public RewardBaseInfo[] FinalRewards { get { return final_rewards; } }

		/// <summary>
		/// マスタ（グローバルの MstQuest）
		/// </summary>
		public MstQuest MstQuest { get { return global::MstQuest.FindByCode( mst_quest_code ); } }
		/// <summary>
		/// マスタ（グローバルの MstEnemy）
		/// </summary>
		public MstEnemy MstEnemy { get { return global::MstEnemy.FindByCode( mst_enemy_code ); } }

		public override string ToString()
		{
			// The reward arrays are left out of the text, and found_user is printed through its
			// own ToString.
			return string.Format( "[RaidResultDetailInfo: mst_quest_code={0}, mst_enemy_code={1}, boss_lv={2}, defeated={3}, finished_at={4}, found_user={5}, members_count={6}]",
				mst_quest_code, mst_enemy_code, boss_lv, defeated, finished_at, found_user, members_count );
		}
	}
}
