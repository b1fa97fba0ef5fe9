// The game server's stand-in: quests/*, reinforcements/* — a quest opens,
// is started for AP, ends paying its rewards and opening the quests that require it.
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
		/// クエストの敵の配置（マスタの隣の quest_enemies.json。クライアントには配らない）
		/// </summary>
		private const string QUEST_ENEMIES = "quest_enemies";

		private void AddQuestRoutes()
		{
			// 開催中（mst_quest_event_terms の期間・曜日・時間帯）のものだけ。ランキングのクエスト一覧はそのイベントを名指す。
			On<QuestCurrentListRequest, QuestListResponse>("quests/list", r => {
				var quests = State.quests.Where(q => Masters.Int(Masters.Find("mst_quest", q.mst_quest_code), "quest_type") == r.quest_type && IsAvailable(q.mst_quest_code)).ToArray();
				if (r.quest_type == global::Constant.QUEST_TYPE.RANKING && quests.Length > 0)
				{
					State.user.ranking_event = Masters.Str(Term(quests[0].mst_quest_code), "mst_event_code");
				}
				return new { quests = quests };
			});
			On<QuestStartRequest, QuestStartResponse>("quests/start", r => {
				var raid = r.raid_battle_id.HasValue ? JoinRaid(r.raid_battle_id.Value) : null;
				var quest = State.Quest(r.mst_quest_code);
				Require(quest != null, ERR_BAD_REQUEST, "開いていないクエストです: " + r.mst_quest_code);
				var cost = Masters.Int(Masters.Find("mst_quest", r.mst_quest_code), raid != null && raid.user_id != State.user.user_id ? "raid_rescue_cost" : "cost");
				var stamina = State.Stamina();
				Require(stamina >= cost, ERR_AP_NOT_SUFFICIENT, "APが足りません。");
				State.SetStamina(stamina - cost);
				State.battle = new BattleRecord { battle_history_id = State.NextId(), mst_quest_code = r.mst_quest_code, party_index = r.party_index, reinforcement_user_id = r.reinforcement_user_id, raid_battle_id = r.raid_battle_id };
				var data = BattleData(State.battle, quest);
				quest.fresh = false;
				return data;
			});
			On<QuestEndRequest, QuestEndResponse>("quests/end", r => {
				var battle = CurrentBattle(r.battle_history_id);
				var mst = Masters.Find("mst_quest", battle.mst_quest_code);
				var quest = State.Quest(battle.mst_quest_code);
				var enemies = Masters.Rows(QUEST_ENEMIES).Where(e => Masters.Str(e, "mst_quest_code") == battle.mst_quest_code).ToArray();
				var defeated = enemies.Where(e => (r.defeated_enemies ?? new string[0]).Contains(Masters.Str(e, "placement_code"))).ToArray();
				// クリアボーナス: 1つにつき 10%（Result が 10〜40% と示す）を、ゴールドと経験値に
				var bonus = 100 + 10 * new[] { r.bonus_speed, r.bonus_no_die, r.bonus_mass_defeat, r.bonus_skill_finish }.Count(b => b);
				var gold = (Masters.Int(mst, "gold") + defeated.Sum(e => Masters.Int(e, "drop_gold"))) * bonus / 100;
				var drops = new List<object>();
				foreach (var enemy in defeated.Where(e => Masters.Str(e, "drop_reward_code") != null))
				{
					// オーパーツ（報酬の種類 5）はクエストごとに一度だけ落ちる
					if (Masters.Int(enemy, "drop_reward_type") == (int)Reward.Types.Ooparts)
					{
						if (quest.oparts)
						{
							continue;
						}
						quest.oparts = true;
					}
					Grant(Masters.Int(enemy, "drop_reward_type"), Masters.Str(enemy, "drop_reward_code"), Masters.Int(enemy, "drop_reward_num"));
					drops.Add(new { drop_type = Masters.Int(enemy, "drop_type"), reward_type = Masters.Int(enemy, "drop_reward_type"), code = Masters.Str(enemy, "drop_reward_code"), num = Masters.Int(enemy, "drop_reward_num"), is_send_box = false });
				}
				var specials = new List<object>();
				if (quest.cleared_times == 0 && Masters.Int(mst, "first_clear_crystal") > 0)
				{
					State.user.crystal += Masters.Int(mst, "first_clear_crystal");
					specials.Add(new { special_reward_type = 1, description = "初回クリア報酬", crystal = Masters.Str(mst, "first_clear_crystal") });
				}
				var sole = new { exists = false, reward_type = 0, code = (string)null, num = 0, is_send_box = false };
				if (Masters.Str(mst, "sole_reward_code") != null && s_random.Next(100) < Masters.Int(mst, "sole_reward_rate"))
				{
					Grant(Masters.Int(mst, "sole_reward_type"), Masters.Str(mst, "sole_reward_code"), Masters.Int(mst, "sole_reward_num"));
					sole = new { exists = true, reward_type = Masters.Int(mst, "sole_reward_type"), code = Masters.Str(mst, "sole_reward_code"), num = Masters.Int(mst, "sole_reward_num"), is_send_box = false };
				}
				State.user.gold += gold;
				State.user.event_point += Masters.Int(mst, "event_point");
				// 協力者を連れて行ったぶんのフレンドポイント
				var helper = State.Player(battle.reinforcement_user_id);
				if (helper != null)
				{
					State.user.friend_point += HelperFriendPoint(helper);
					helper.helped_at = PlayerState.Now();
				}
				var unitExp = Masters.Int(mst, "unit_exp") * bonus / 100;
				var userExp = Masters.Int(mst, "user_exp") * bonus / 100;
				var unitLevelUps = PartyUnits(battle.party_index).Select(u => {
					var ups = AddUnitExp(u, unitExp);
					return new { unit_id = u.id, level_up = ups.level_up, level_up_params = ups.level_up_params };
				}).ToArray();
				var userLevelUps = AddUserExp(userExp);
				// クリア: 回数を数え、このクエストを条件にするクエストを開く
				quest.cleared_times++;
				foreach (var next in Masters.Rows("mst_quest").Where(q => Masters.Str(q, "require_quest_code") == battle.mst_quest_code))
				{
					OpenQuest(Masters.Str(next, "code"));
				}
				State.battle = null;
				Progress("quest_end");
				return new {
					mst_quest_code = battle.mst_quest_code,
					rewards = new { total_gold = gold, total_user_exp = userExp, total_unit_exp = unitExp, drops = drops, specials = specials, sole_reward = sole, quest_rewards = new object[0] },
					level_ups = new { user = userLevelUps, unit = unitLevelUps },
					raid = RaidEnd(battle, r.remain_hp), ranking = RankingEnd(battle.mst_quest_code, Masters.Int(mst, "event_point")),
				};
			});
			On<QuestStatusResponse>("quests/status", () => new { status = State.battle != null, battle_history_id = State.battle == null ? 0 : State.battle.battle_history_id });
			// 撤退・敗北: 戦闘が終わり、報酬はない。
			On<QuestsBattleHistoryRequest, QuestsRetireResponse>("quests/retire", r => EndWithoutRewards(r.battle_history_id, null));
			On<QuestsBattleHistoryRequest, QuestsLoseResponse>("quests/lose", r => EndWithoutRewards(r.battle_history_id, r.remain_hp));
			On<QuestsBattleHistoryRequest, QuestsContinueResponse>("quests/resume", r => {
				CurrentBattle(r.battle_history_id);
				return null;
			});
			On<EmptyResponse>("quests/abort", () => {
				State.battle = null;
				return null;
			});
			// やり直し: 同じクエストを同じ編成で始め直す（AP はもう一度払う）。
			On<QuestsBattleHistoryRequest, QuestsResetResponse>("quests/reset", r => {
				var battle = CurrentBattle(r.battle_history_id);
				var cost = Masters.Int(Masters.Find("mst_quest", battle.mst_quest_code), "cost");
				var stamina = State.Stamina();
				Require(stamina >= cost, ERR_AP_NOT_SUFFICIENT, "APが足りません。");
				State.SetStamina(stamina - cost);
				battle.battle_history_id = State.NextId();
				battle.continues = 0;
				var data = BattleData(battle, State.Quest(battle.mst_quest_code));
				data["party_index"] = battle.party_index;
				return data;
			});
			// コンティニュー: クリスタル1つ
			On<QuestsBattleHistoryRequest, QuestsContinueResponse>("quests/continue", r => {
				var battle = CurrentBattle(r.battle_history_id);
				SpendCrystal(1);
				battle.continues++;
				return null;
			});
			On<QuestsSectionCompleteResponse>("quests/section_complete", () => null);

			On<ReinforcementsListResponse>("reinforcements/list", () => new { reinforcements = State.players.Where(p => p.unit != null).Select(p => Reinforcement(p)).ToArray() });
			On<ReinforcementsHistoriesResponse>("reinforcements/histories", () => Histories().Select(FriendInfo).ToArray());
			On<ReinforcementsSetRequest, ReinforcementsSetResponse>("reinforcements/set", r => {
				Require(State.Unit(r.unit_id) != null, ERR_BAD_REQUEST, "団員がいません: " + r.unit_id);
				State.user.reinforcement_unit_id = r.unit_id;
				return null;
			});
			On<ReinforcementsProtectRequest, ReinforcementsProtectResponse>("reinforcements/protect", r => {
				var player = State.Player(r.user_id);
				Require(player != null, ERR_NOT_FOUND, "プレイヤーがいません。");
				player.protect = r.protect;
				return null;
			});
		}

		private JsonObject Term(string mstQuestCode)
		{
			return Masters.Rows("mst_quest_event_terms").FirstOrDefault(t => Masters.Str(t, "mst_quest_code") == mstQuestCode);
		}

		/// <summary>
		/// Quest.IsAvailable と同じ: 噂のクエストはいつでも、ほかは期間内、掲示は今日の曜日（日付は
		/// ClientInfo.DATE_CHANGE_OFFSET で変わる）、特別は時間帯内。サーバの時計で。
		/// </summary>
		private bool IsAvailable(string mstQuestCode)
		{
			var questType = Masters.Int(Masters.Find("mst_quest", mstQuestCode), "quest_type");
			if (questType == global::CommonTypes.QuestType.RUMOR)
			{
				return true;
			}
			var term = Term(mstQuestCode);
			var now = DateTime.Now;
			return term != null && InPeriod(term)
				&& (questType != global::CommonTypes.QuestType.DAILY || Masters.Int(term, "wday") == (int)(now - global::ClientInfo.DATE_CHANGE_OFFSET).DayOfWeek)
				&& (questType != global::CommonTypes.QuestType.EVENT || Masters.Int(term, "time_slot_start_hour") <= now.Hour && now.Hour < Masters.Int(term, "time_slot_end_hour"));
		}

		private void OpenQuest(string code)
		{
			if (State.Quest(code) == null)
			{
				State.quests.Add(new QuestRecord { mst_quest_code = code });
			}
		}

		private BattleRecord CurrentBattle(int battleHistoryId)
		{
			Require(State.battle != null && State.battle.battle_history_id == battleHistoryId, ERR_BAD_REQUEST, "戦闘中ではありません。");
			return State.battle;
		}

		private IEnumerable<UnitInfo> PartyUnits(int partyIndex)
		{
			var party = State.parties.FirstOrDefault(p => p.party_index == partyIndex);
			var ids = party == null ? new int[0] : new[] { party.order1, party.order2, party.order3 };
			return ids.Select(id => State.Unit(id)).Where(u => u != null).ToList();
		}

		/// <summary>
		/// QuestStartResponse.ResponseData と同じキー。assist_party_members は6番目の編成（助太刀）。
		/// </summary>
		private Dictionary<string, object> BattleData(BattleRecord battle, QuestRecord quest)
		{
			var mst = Masters.Find("mst_quest", battle.mst_quest_code);
			var helper = State.Player(battle.reinforcement_user_id) ?? State.players.FirstOrDefault(p => p.unit != null);
			Require(helper != null, ERR_BAD_REQUEST, "協力者がいません。");
			Func<int, object[]> members = index => {
				var party = State.parties.FirstOrDefault(p => p.party_index == index);
				var ids = party == null ? new int[0] : new[] { party.order1, party.order2, party.order3 };
				return ids.Select((id, i) => new { party_order = i + 1, unit = State.Unit(id) }).Where(m => m.unit != null)
					.Select(m => (object)new { party_order = m.party_order, unit = WithWeapon(m.unit) }).ToArray();
			};
			return new Dictionary<string, object> {
				{ "battle_history_id", battle.battle_history_id },
				{ "mst_quest_code", battle.mst_quest_code },
				{ "mst_stage_code", Masters.Str(mst, "base_stage_code") },
				{ "princess", State.princess },
				{ "reinforcement", Reinforcement(helper, 4) },
				{ "party_members", members(battle.party_index) },
				{ "assist_party_members", members(6) },
				{ "enemies", Masters.Rows(QUEST_ENEMIES).Where(e => Masters.Str(e, "mst_quest_code") == battle.mst_quest_code).Select(Enemy).ToArray() },
				{ "quest_flags", new { played = !quest.fresh, cleared = quest.cleared_times > 0 } },
				{ "raid", RaidShortInfo(battle) },
			};
		}

		private object Enemy(JsonObject e)
		{
			return new {
				placement_code = Masters.Str(e, "placement_code"), mst_enemy_code = Masters.Str(e, "mst_enemy_code"),
				x = (float)Masters.Double(e, "x"), y = (float)Masters.Double(e, "y"), z = (float)Masters.Double(e, "z"),
				appearance_pattern = Masters.Int(e, "appearance_pattern"), appearance_pattern_parameter = Masters.Str(e, "appearance_pattern_parameter"),
				drops = new { drop_type = Masters.Int(e, "drop_type"), drop_status_item = Masters.Int(e, "drop_status_item"), drop_gold = Masters.Int(e, "drop_gold") },
				enemy_parameters = new { attack = Masters.Int(e, "attack"), defense = Masters.Int(e, "defense"), hp = Masters.Int(e, "hp"), speed = (float)Masters.Double(e, "speed") },
			};
		}

		private object EndWithoutRewards(int battleHistoryId, int? remainHp)
		{
			var battle = CurrentBattle(battleHistoryId);
			State.battle = null;
			return new {
				mst_quest_code = battle.mst_quest_code,
				rewards = new { total_gold = 0, total_user_exp = 0, total_unit_exp = 0, drops = new object[0], specials = new object[0], sole_reward = new { exists = false }, quest_rewards = new object[0] },
				level_ups = new { user = new { level = new { level_up = false, level_up_params = new object[0] } }, unit = new object[0] },
				raid = RaidEnd(battle, remainHp), ranking = RankingEnd(battle.mst_quest_code, 0),
			};
		}
	}
}
