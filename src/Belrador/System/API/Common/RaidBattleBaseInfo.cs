using System;

namespace Belrador.System.API.Common
{
	/// <summary>
	/// 共同戦闘情報
	/// 他プレイヤーの情報は含まない。
	/// </summary>
	public class RaidBattleBaseInfo : AbstractRaidInfo
	{
		/// <summary>
		/// 共同戦闘状態
		/// </summary>
		public enum BattleStatusEnum {
			/// <summary>
			/// 全員待機中
			/// </summary>
			Wait				= 0,
			/// <summary>
			/// 戦闘中
			/// </summary>
			Fighting			= 1,
			/// <summary>
			/// ミッションをクリア
			/// </summary>
			Defeated			= 2,
			/// <summary>
			/// ミッションをクリアできなかった
			/// </summary>
			Timeout				= 3
		}

		/// <summary>
		/// 救援要請状態
		/// </summary>
		public enum RescueStatusEnum {
			/// <summary>
			/// 救援依頼未実施
			/// </summary>
			None				= 0,
			/// <summary>
			/// フレンドのみに対して救援依頼を送っている状態
			/// </summary>
			Friend				= 1,
			/// <summary>
			/// フレンド以外にも救援依頼を送っている状態
			/// </summary>
			All					= 2
		}

		protected int    user_id;
		/// <summary>
		/// Stored as raw int; compare with the enum through a cast, as IsStarted does.
		/// </summary>
		protected int    battle_status;
		protected int    rescue_status;
		protected string start_time;
		protected string limit_time;
		protected string friend_rescue_requested_time;
		protected string all_rescue_requested_time;
		protected int    boss_lv;
		protected int    boss_hp;
		protected int    remain_hp;
		protected int    member_limit;
		protected int    mvp_user_id;
		/// <summary>
		/// Nullable because a battle may not have an id yet.
		/// </summary>
		protected int?   raid_battle_id;
		protected bool   confirmed;

		protected string boss_placement_code;
		
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public RaidBattleBaseInfo (
			int    user_id, 
			string mst_event_code, 
			string mst_quest_code, 
			string mst_enemy_code, 
			int    battle_status, 
			int    rescue_status, 
			string start_time, 
			string limit_time, 
			string friend_rescue_requested_time, 
			string all_rescue_requested_time, 
			int    boss_lv, 
			int    boss_hp, 
			int    remain_hp, 
			int    member_limit, 
			int?   raid_battle_id, 
			bool   confirmed,
			string boss_placement_code
		) : base( mst_event_code, mst_quest_code, mst_enemy_code ) {
			this.user_id                     = user_id;
			this.battle_status               = battle_status;
			this.rescue_status               = rescue_status;
			this.start_time                  = start_time;
			this.limit_time                  = limit_time;
			this.friend_rescue_requested_time = friend_rescue_requested_time;
			this.all_rescue_requested_time   = all_rescue_requested_time;
			this.boss_lv                     = boss_lv;
			this.boss_hp                     = boss_hp;
			this.remain_hp                   = remain_hp;
			this.member_limit                = member_limit;
			this.raid_battle_id              = raid_battle_id;
			this.confirmed                   = confirmed;
			this.boss_placement_code         = boss_placement_code;
		}

		/// <summary>
		/// ユーザID
		/// </summary>
		/// <value>ユーザID</value>
		public int  UserId 					{ get { return user_id;						} }
		/// <summary>
		/// BattleStatus
		/// </summary>
		/// <value>BattleStatus</value>
		public int  BattleStatus 			{ get { return battle_status;				} }
		/// <summary>
		/// RescueStatus
		/// </summary>
		/// <value>RescueStatus</value>
		public int  RescueStatus 			{ get { return rescue_status;				} }

		/// <summary>
		/// 開始フォーマット(ISO8601) 
		/// </summary>
		/// <value>開始時間</value>
		public string StartTime 			{ get { return start_time;					} }

		/// <summary>
        /// 期限フォーマット(ISO8601)
		/// </summary>
		/// <value>タイムオーバー時間</value>
		public string LimitTime 			{ get { return limit_time;					} }

		/// <summary>
        /// フレンドのみへの救援要請した時間フォーマット(ISO8601)
		/// </summary>
		/// <value>フレンド救援要請した時間</value>
		public string FriendRescueRequestedTime 			{ get { return friend_rescue_requested_time; } }

		/// <summary>
        /// 全員への救援要請した時間フォーマット(ISO8601)
		/// </summary>
		/// <value>全員へ救援要請した時間</value>
		public string AllRescueRequestedTime 			{ get { return all_rescue_requested_time; } }

		/// <summary>
		/// BossLv
		/// </summary>
		/// <value>BossLv</value>
		public int  BossLv 			        { get { return boss_lv;						} }

		/// <summary>
		/// BossHp
		/// </summary>
		/// <value>BossHp</value>
		public int  BossHp 			        { get { return boss_hp;						} }

		/// <summary>
		/// RemainHp
		/// </summary>
		/// <value>RemainHp</value>
		public int  RemainHp 			    { get { return remain_hp;					} }

		/// <summary>
		/// MemberLimit
		/// </summary>
		/// <value>MemberLimit</value>
		public int  MemberLimit 			{ get { return member_limit;				} }

		/// <summary>
		/// RaidBattleId
		/// </summary>
		/// <value>RaidBattleId</value>
		public int? RaidBattleId 			{ get { return raid_battle_id;				} }

		/// <summary>
		/// 確認ステータス
		/// </summary>
		/// <value>確認ステータス</value>
		public bool Confirmed 				{ get { return confirmed;					} }

		/// <summary>
		/// ミッションが始まっているか
		/// </summary>
		/// <value><c>true</c> if this instance is started; otherwise, <c>false</c>.</value>
		public bool IsStarted { get { return battle_status == ( (int)( BattleStatusEnum.Fighting ) ) ; } }

		/// <summary>
		/// ボス出現位置
		/// </summary>
		public string BossPlacementCode {
			get { return boss_placement_code; }
		}

		/// <summary>
		/// limitDateTime
		/// </summary>
		private DateTime m_limitDateTime = DateTime.MinValue;

		/// <summary>
		/// 期限
		/// </summary>
		/// <value>期限.</value>
		public DateTime LimitDateTime {
			get {
				// MinValue marks "not parsed yet"; a limit time that really is MinValue is parsed
				// again on each read.
				if ( m_limitDateTime == DateTime.MinValue ) {
					m_limitDateTime = limit_time.ToDateTime();
				}
				return m_limitDateTime;
			}
		}

		/// <summary>
		/// 自分が用意したイベントかどうか
		/// </summary>
		private bool m_isOwned;

		/// <summary>
		/// 自分が用意したイベントかどうか
		/// </summary>
		/// <value><c>true</c> if this instance is owned; otherwise, <c>false</c>.</value>
		public bool IsOwned {
			get { return m_isOwned; }
			set { m_isOwned = value; }
		}

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents the current <see cref="Belrador.System.API.Common.RaidBattleBaseInfo"/>.
		/// </summary>
		/// <returns>A <see cref="System.String"/> that represents the current <see cref="Belrador.System.API.Common.RaidBattleBaseInfo"/>.</returns>
		public override string ToString ()
		{
			// Field order in the string follows the constructor arguments.
			return string.Format ("[RaidBattleBaseInfo: user_id={0}, battle_status={1}, rescue_status={2}, start_time={3}, limit_time={4}, friend_rescue_requested_time={5}, all_rescue_requested_time={6}, boss_lv={7}, boss_hp={8}, remain_hp={9}, member_limit={10}, raid_battle_id={11}, confirmed={12}, boss_placement_code={13}]", user_id, battle_status, rescue_status, start_time, limit_time, friend_rescue_requested_time, all_rescue_requested_time, boss_lv, boss_hp, remain_hp, member_limit, raid_battle_id, confirmed, boss_placement_code);
		}

	}
}
