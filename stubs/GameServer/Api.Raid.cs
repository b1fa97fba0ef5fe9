// The game server's stand-in: raid/* — during a raid event (mst_events, event_type 3) the player finds a
// boss (masters/raid_bosses.json), fights it with quests/start and a raid id, its HP falls at the end of
// each battle, the player asks everyone or the friends for rescue, joins the other players' raids that ask
// for it, and sees the finished raids and their rewards.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Belrador.System.API;
using Belrador.System.API.Common;

namespace GameServer
{
	public partial class Api
	{
		/// <summary>
		/// 共同戦闘のボス（マスタの隣の raid_bosses.json。クライアントには配らない）
		/// </summary>
		private const string RAID_BOSSES = "raid_bosses";

		private const int RAID_RESULTS_PER_PAGE = 10;

		private void AddRaidRoutes()
		{
			// 自分の共同戦闘。なければ（終わったものを確認済みなら）新しいボスを見つける。reload は終わった戦闘の確認。
			On<RaidInfoRequest, RaidInfoResponse>("raid/info", r => {
				var raidEvent = Masters.Rows("mst_events").FirstOrDefault(e => Masters.Int(e, "event_type") == 3 && Masters.Str(e, "available") == "true" && InPeriod(e));
				Require(raidEvent != null, global::Server.ERR_RAID_INVALID, "共同戦闘は開催されていません。");
				var eventCode = State.user.ranking_event = Masters.Str(raidEvent, "code");
				var own = State.raid_battles.LastOrDefault(b => b.user_id == State.user.user_id && b.mst_event_code == eventCode);
				if (own != null && r.reload && Finished(own))
				{
					own.confirmed = true;
				}
				if (own == null || own.confirmed && Finished(own))
				{
					own = FindRaidBoss(eventCode, own == null ? 1 : own.boss_lv + 1);
				}
				return new { raid = RaidInfo(own), rewards = own.battle_status == RaidBattleStatus.WIN ? RaidRewards(own, State.user.user_id) : new RewardBaseInfo[0] };
			});
			// 救援を求めている（フレンドのみなら、フレンドの）共同戦闘と、参加した他人の共同戦闘
			On<RaidRescuesResponse>("raid/rescues", () => State.raid_battles.Where(b => b.user_id != State.user.user_id && !Finished(b) && RescueListType(b) >= 0).Select(RaidInfo).ToArray());
			On<RaidResultsRequest, RaidResultsResponse>("raid/results", r => {
				var finished = State.raid_battles.Where(b => Finished(b) && Member(b, State.user.user_id) != null).OrderByDescending(b => b.finished_at, StringComparer.Ordinal).ToArray();
				var page = Math.Max(1, r.page);
				return new {
					results = finished.Skip((page - 1) * RAID_RESULTS_PER_PAGE).Take(RAID_RESULTS_PER_PAGE).Select(b => new {
						mst_quest_code = b.mst_quest_code, mst_enemy_code = b.mst_enemy_code, boss_lv = b.boss_lv,
						defeated = b.battle_status == RaidBattleStatus.WIN, finished_at = b.finished_at,
						found_user = FriendInfo(Founder(b)), members_count = b.members.Count,
						join_rewards = b.battle_status == RaidBattleStatus.WIN ? Rewards(RaidBoss(b), "join") : new RewardBaseInfo[0],
						final_rewards = b.final_attacker_user_id == State.user.user_id ? Rewards(RaidBoss(b), "final") : new RewardBaseInfo[0],
					}).ToArray(),
					page = page, max_page = Math.Max(1, (finished.Length + RAID_RESULTS_PER_PAGE - 1) / RAID_RESULTS_PER_PAGE), count = finished.Length, per_page = RAID_RESULTS_PER_PAGE,
				};
			});
			// target: Constant.MAILBOX_RESCUE_REQUEST_TYPE（1 全体、2 フレンド）
			On<RaidRequestRescueRequest, EmptyResponse>("raid/request_rescue", r => {
				var raid = State.raid_battles.FirstOrDefault(b => b.raid_battle_id == r.raid_battle_id);
				Require(raid != null && Member(raid, State.user.user_id) != null, global::Server.ERR_RAID_BATTLE_NOT_JOINED, "レイドバトルに参加していません。");
				Require(!Finished(raid), global::Server.ERR_RAID_TIMEOVER, "レイドは終了しています。");
				Require(raid.rescue_status != (int)RaidBattleBaseInfo.RescueStatusEnum.All, global::Server.ERR_RAID_ALREADY_REQUESTED_TO_ALL, "全体に救援要請済みです。");
				if (r.target == global::Constant.MAILBOX_RESCUE_REQUEST_TYPE.WORLD)
				{
					raid.rescue_status = (int)RaidBattleBaseInfo.RescueStatusEnum.All;
					raid.all_rescue_requested_time = PlayerState.Now();
				}
				else
				{
					Require(raid.rescue_status != (int)RaidBattleBaseInfo.RescueStatusEnum.Friend, global::Server.ERR_RAID_ALREADY_REQUESTED_TO_FRIEND, "フレンドに救援要請済みです。");
					raid.rescue_status = (int)RaidBattleBaseInfo.RescueStatusEnum.Friend;
					raid.friend_rescue_requested_time = PlayerState.Now();
				}
				return null;
			});
		}

		private bool InPeriod(JsonObject row)
		{
			var now = PlayerState.Now();
			return string.CompareOrdinal(Masters.Str(row, "period_start_at"), now) <= 0 && string.CompareOrdinal(now, Masters.Str(row, "period_end_at")) < 0;
		}

		/// <summary>
		/// イベントの共同戦闘クエストのボスが現れる。HP は配置のもの、期限は limit_minutes 分後。
		/// </summary>
		private RaidBattleRecord FindRaidBoss(string mstEventCode, int bossLv)
		{
			var questCode = Masters.Rows("mst_quest_event_terms").Where(t => Masters.Str(t, "mst_event_code") == mstEventCode).Select(t => Masters.Str(t, "mst_quest_code"))
				.First(code => Masters.Int(Masters.Find("mst_quest", code), "quest_type") == global::Constant.QUEST_TYPE.RAID);
			var boss = Masters.Rows(RAID_BOSSES).First(b => Masters.Str(b, "mst_quest_code") == questCode);
			var placement = Masters.Rows(QUEST_ENEMIES).First(e => Masters.Str(e, "mst_quest_code") == questCode && Masters.Str(e, "placement_code") == Masters.Str(boss, "boss_placement_code"));
			var now = DateTime.Now;
			var raid = new RaidBattleRecord {
				raid_battle_id = State.NextId(), user_id = State.user.user_id, mst_event_code = mstEventCode, mst_quest_code = questCode,
				mst_enemy_code = Masters.Str(placement, "mst_enemy_code"), boss_placement_code = Masters.Str(boss, "boss_placement_code"),
				battle_status = RaidBattleStatus.BATTLE, start_time = now.ToString("yyyy-MM-dd'T'HH:mm:ss"),
				limit_time = now.AddMinutes(Masters.Int(boss, "limit_minutes")).ToString("yyyy-MM-dd'T'HH:mm:ss"),
				boss_lv = bossLv, boss_hp = Masters.Int(placement, "hp"), remain_hp = Masters.Int(placement, "hp"), member_limit = Masters.Int(boss, "member_limit"),
			};
			raid.members.Add(new RaidMemberRecord { user_id = State.user.user_id });
			State.raid_battles.Add(raid);
			return raid;
		}

		/// <summary>
		/// 討伐済みか時間切れか。期限を過ぎた戦闘はここで時間切れになる。
		/// </summary>
		private bool Finished(RaidBattleRecord raid)
		{
			if (raid.battle_status == RaidBattleStatus.BATTLE && string.CompareOrdinal(raid.limit_time, PlayerState.Now()) <= 0)
			{
				raid.battle_status = RaidBattleStatus.TIMEOUT;
				raid.finished_at = raid.limit_time;
			}
			return raid.battle_status == RaidBattleStatus.WIN || raid.battle_status == RaidBattleStatus.TIMEOUT;
		}

		private static RaidMemberRecord Member(RaidBattleRecord raid, int userId)
		{
			return raid.members.FirstOrDefault(m => m.user_id == userId);
		}

		private OtherPlayer Founder(RaidBattleRecord raid)
		{
			return raid.user_id == State.user.user_id ? Self() : State.Player(raid.user_id);
		}

		private JsonObject RaidBoss(RaidBattleRecord raid)
		{
			return Masters.Rows(RAID_BOSSES).First(b => Masters.Str(b, "mst_quest_code") == raid.mst_quest_code);
		}

		/// <summary>
		/// 参加報酬（kind "join"）か、とどめの報酬（"final"）
		/// </summary>
		private static RewardBaseInfo[] Rewards(JsonObject boss, string kind)
		{
			return new[] { new RewardBaseInfo { reward_type = Masters.Int(boss, kind + "_reward_type"), reward_code = Masters.Str(boss, kind + "_reward_code"), reward_num = Masters.Int(boss, kind + "_reward_num") } };
		}

		/// <summary>
		/// 討伐した共同戦闘でそのプレイヤーが受ける報酬: 参加報酬と、とどめを刺したならその報酬
		/// </summary>
		private RewardBaseInfo[] RaidRewards(RaidBattleRecord raid, int userId)
		{
			var boss = RaidBoss(raid);
			return raid.final_attacker_user_id == userId ? Rewards(boss, "join").Concat(Rewards(boss, "final")).ToArray() : Rewards(boss, "join");
		}

		/// <summary>
		/// 救援要請一覧での自分との関係（RaidBattleInfo.RescueListTypeEnum）。一覧に出ないなら -1。
		/// </summary>
		private int RescueListType(RaidBattleRecord raid)
		{
			if (Member(raid, State.user.user_id) != null)
			{
				return (int)RaidBattleInfo.RescueListTypeEnum.Joined;
			}
			if (raid.rescue_status == (int)RaidBattleBaseInfo.RescueStatusEnum.All)
			{
				return (int)RaidBattleInfo.RescueListTypeEnum.FromAll;
			}
			var founder = State.Player(raid.user_id);
			return raid.rescue_status == (int)RaidBattleBaseInfo.RescueStatusEnum.Friend && founder != null && founder.friend ? (int)RaidBattleInfo.RescueListTypeEnum.FromFriend : -1;
		}

		/// <summary>
		/// RaidBattleInfo と同じキー
		/// </summary>
		private object RaidInfo(RaidBattleRecord raid)
		{
			Finished(raid);
			var mvp = raid.members.Where(m => m.damage_point > 0).OrderByDescending(m => m.damage_point).FirstOrDefault();
			var mvpPlayer = mvp == null ? null : mvp.user_id == State.user.user_id ? Self() : State.Player(mvp.user_id);
			return new {
				found_user = FriendInfo(Founder(raid)), members_count = raid.members.Count, remain_members_count = raid.member_limit - raid.members.Count,
				mvp_user = mvpPlayer == null ? null : new { user_id = mvpPlayer.user_id, name = mvpPlayer.name, damage_point = mvp.damage_point, reinforcement_unit = Reinforcement(mvpPlayer) },
				rescue_list_type = Math.Max(0, RescueListType(raid)),
				user_id = raid.user_id, mst_event_code = raid.mst_event_code, mst_quest_code = raid.mst_quest_code, mst_enemy_code = raid.mst_enemy_code,
				battle_status = raid.battle_status, rescue_status = raid.rescue_status, start_time = raid.start_time, limit_time = raid.limit_time,
				friend_rescue_requested_time = raid.friend_rescue_requested_time, all_rescue_requested_time = raid.all_rescue_requested_time,
				boss_lv = raid.boss_lv, boss_hp = raid.boss_hp, remain_hp = raid.remain_hp, member_limit = raid.member_limit,
				raid_battle_id = raid.raid_battle_id, confirmed = raid.confirmed, boss_placement_code = raid.boss_placement_code,
			};
		}

		/// <summary>
		/// 共同戦闘に出る（quests/start）: 戦える状態で、参加者が上限未満（参加済みなら何度でも）。クエストを開く。
		/// </summary>
		private RaidBattleRecord JoinRaid(int raidBattleId)
		{
			var raid = State.raid_battles.FirstOrDefault(b => b.raid_battle_id == raidBattleId);
			Require(raid != null, global::Server.ERR_RAID_INVALID, "出撃できないレイドです。");
			Require(raid.battle_status != RaidBattleStatus.WIN, global::Server.ERR_RAID_ALREADY_DEFEATED, "レイドはすでに討伐されています。");
			Require(!Finished(raid), global::Server.ERR_RAID_TIMEOVER, "レイドの出撃期間を過ぎています。");
			if (Member(raid, State.user.user_id) == null)
			{
				Require(raid.members.Count < raid.member_limit, global::Server.ERR_RAID_MEMBER_FULL, "レイドの参加メンバーが上限です。");
				raid.members.Add(new RaidMemberRecord { user_id = State.user.user_id });
			}
			OpenQuest(raid.mst_quest_code);
			return raid;
		}

		/// <summary>
		/// 共同戦闘の戦闘の情報（RaidBattleShortInfo と同じキー）。共同戦闘でなければ null。
		/// </summary>
		private object RaidShortInfo(BattleRecord battle)
		{
			var raid = battle.raid_battle_id.HasValue ? State.raid_battles.First(b => b.raid_battle_id == battle.raid_battle_id.Value) : null;
			return raid == null ? null : new {
				mst_quest_code = raid.mst_quest_code, mst_enemy_code = raid.mst_enemy_code, mst_event_code = raid.mst_event_code, boss_lv = raid.boss_lv,
				remain_hp = raid.remain_hp, limit_time = raid.limit_time, rescue_status = raid.rescue_status, boss_placement_code = raid.boss_placement_code,
			};
		}

		/// <summary>
		/// 共同戦闘の戦闘が終わった（RaidResultInfo と同じキー）。remainHp はボスの残り HP（撤退なら null: ダメージなし）。
		/// HP が 0 になればとどめを刺したプレイヤーの勝ちで、報酬はプレゼントボックスへ。共同戦闘でなければ null。
		/// </summary>
		private object RaidEnd(BattleRecord battle, int? remainHp)
		{
			if (!battle.raid_battle_id.HasValue)
			{
				return null;
			}
			var raid = State.raid_battles.First(b => b.raid_battle_id == battle.raid_battle_id.Value);
			var finalAttacked = false;
			if (remainHp.HasValue && !Finished(raid))
			{
				var hp = Math.Max(0, Math.Min(raid.remain_hp, remainHp.Value));
				Member(raid, State.user.user_id).damage_point += raid.remain_hp - hp;
				raid.remain_hp = hp;
				if (hp == 0)
				{
					finalAttacked = true;
					raid.battle_status = RaidBattleStatus.WIN;
					raid.finished_at = PlayerState.Now();
					raid.final_attacker_user_id = State.user.user_id;
					foreach (var reward in RaidRewards(raid, State.user.user_id))
					{
						AddPresent(reward, Masters.Str(Masters.Find("mst_events", raid.mst_event_code), "name"), "共同戦闘の報酬です。");
					}
				}
			}
			var boss = RaidBoss(raid);
			return new {
				raid_battle_id = raid.raid_battle_id, founder = raid.user_id == State.user.user_id, final_attacked = finalAttacked,
				join_rewards = finalAttacked ? Rewards(boss, "join") : new RewardBaseInfo[0], final_rewards = finalAttacked ? Rewards(boss, "final") : new RewardBaseInfo[0],
			};
		}
	}
}
