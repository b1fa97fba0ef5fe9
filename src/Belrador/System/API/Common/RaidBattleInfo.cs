using System;

namespace Belrador.System.API.Common
{
	/// <summary>
	/// 共同戦闘情報（自分用）
	/// </summary>
	public class RaidBattleInfo : RaidBattleBaseInfo
	{
		/// <summary>
		/// 参加者列挙
		/// </summary>
		public enum RescueListTypeEnum {
			/// <summary>
			/// 参加者
			/// </summary>
			Joined		= 0,
			/// <summary>
			/// フレンドからの救援要請
			/// </summary>
			FromFriend	= 1,
			/// <summary>
			/// それ以外からの救援要請
			/// </summary>
			FromAll		= 2
		}

		private FriendInfo   found_user;
		private int          members_count;
		private int          remain_members_count;
		private RaidMvpInfo  mvp_user;
		private int          rescue_list_type;

		/// <summary>
		/// Empty
		/// </summary>
		public static RaidBattleInfo NULL =
			new RaidBattleInfo(
			null, 0, 0, null, 0,
				0, null, null, null,
				0, 0, DateTime.MinValue.ToISO8601(), DateTime.MinValue.ToISO8601(),
				null, null,
				0, 0, 0, 
				0, null, false, null
			);

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="found_user">相手側情報</param>
		/// <param name="members_count">人数</param>
		/// <param name="remain_members_count">残り人数</param>
		/// <param name="mvp_user">ボスへの貢献度の高いプレイヤー情報</param>
		/// <param name="rescue_list_type">救援要請を出した人</param>
		/// <param name="user_id">ユーザID</param>
		/// <param name="mst_event_code">MstEventCode</param>
		/// <param name="mst_quest_code">MstQuestCode</param>
		/// <param name="mst_enemy_code">MstEnemyCode</param>
		/// <param name="battle_status">共同戦闘状態</param>
		/// <param name="rescue_status">救援要請状態</param>
		/// <param name="start_time">開始日時（ISO8601）</param>
		/// <param name="limit_time">制限時間（ISO8601）</param>
		/// <param name="friend_rescue_requested_time">フレンド救援要請した時間フォーマット(ISO8601)</param>
		/// <param name="all_rescue_requested_time">全員への救援要請した時間フォーマット(ISO8601)</param>
		/// <param name="boss_lv">ボスLv</param>
		/// <param name="boss_hp">ボスHp</param>
		/// <param name="remain_hp">残りボスHp</param>
		/// <param name="member_limit">参加人数上限</param>
		/// <param name="raid_battle_id">共同戦闘ID</param>
		/// <param name="confirmed">確認済みフラグ</param>
		/// <param name="boss_placement_code">ボス出現位置</param>
		public RaidBattleInfo (
			FriendInfo  found_user, int members_count, int remain_members_count, 
			RaidMvpInfo mvp_user,   int rescue_list_type,
			int    user_id,          string mst_event_code, string mst_quest_code, string mst_enemy_code, 
			int    battle_status,    int    rescue_status,  string start_time, string limit_time, 
			string friend_rescue_requested_time, string all_rescue_requested_time,
			int    boss_lv, int boss_hp, int remain_hp, 
			int    member_limit,     int?   raid_battle_id, bool confirmed, string boss_placement_code
		) : 
			base ( 
				user_id, mst_event_code, mst_quest_code, mst_enemy_code, 
				battle_status, rescue_status, start_time, limit_time, 
				friend_rescue_requested_time, all_rescue_requested_time,
				boss_lv, boss_hp, remain_hp,
				member_limit, raid_battle_id, confirmed, boss_placement_code )
		{
			this.found_user             = found_user;
			this.members_count          = members_count;
			this.remain_members_count   = remain_members_count;
			this.mvp_user               = mvp_user;
			this.rescue_list_type       = rescue_list_type;
		}

		/// <summary>
		/// 相手情報
		/// </summary>
		public FriendInfo  FoundUser 			 { get { return found_user;             } }
		/// <summary>
		/// 参加者数
		/// </summary>
		public int          MembersCount 		 { get { return members_count;          } }
		/// <summary>
		/// 残りの参加者数
		/// </summary>
		public int          RemainMembersCount 	 { get { return remain_members_count;   } }
		/// <summary>
		/// ボスに一番(RemainHpの減少)ダメージを与えたユーザ
		/// </summary>
		public RaidMvpInfo  MvpUser 			 { get { return mvp_user;               } }
		/// <summary>
		/// 参加者リストタイプ
		/// </summary>
		public int          RescueListType  	 { get { return rescue_list_type;       } }

		/// <summary>
		/// 戦闘用情報に変換
		/// </summary>
		/// <returns></returns>
		public Quest ToQuest () {
			// Always builds a raid quest from the quest code alone; the other flags are fixed.
			return new Quest ( this.mst_quest_code, 0, true, false, true );
		}
		
		/// <summary>
		/// Returns a <see cref="System.String"/> that represents the current <see cref="Belrador.System.API.Common.RaidBattleInfo"/>.
		/// </summary>
		/// <returns>A <see cref="System.String"/> that represents the current <see cref="Belrador.System.API.Common.RaidBattleInfo"/>.</returns>
		public override string ToString ()
		{
			// Base fields are appended through the base ToString.
			return string.Format ("[RaidBattleInfo: found_user={0}, members_count={1}, remain_members_count={2}, mvp_user={3}, base={4}]", found_user, members_count, remain_members_count, mvp_user, base.ToString ());
		}

	}
}
