// The game server's stand-in: rankings/* — the ranking events' points (the player's and the other players'
// rankers, each event's own; users/info's ranking is the event named last), the point reward tiers
// (masters/ranking_rewards.json, sent to the present box when reached), the player's past results and the
// Jiiya ranking of the knights' levels.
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
		/// ポイント到達報酬（マスタの隣の ranking_rewards.json。クライアントには配らない）
		/// </summary>
		private const string RANKING_REWARDS = "ranking_rewards";

		private void AddRankingRoutes()
		{
			On<RankingQuestHighRankersRequest, RankingQuestHighRankersResponse>("rankings/quests/high_rankers", r => new {
				ranker_entries = Rankers(State.user.ranking_event = r.mst_event_code, p => p.point),
				updated_at = PlayerState.Now(),
			});
			// 到達した報酬はプレゼントボックスへ送ってあるので、そのイベントのポイントに届いた段が受け取り済み
			On<RankingQuestAchieveRewardsRequest, RankingQuestAchieveRewardsResponse>("rankings/quests/achieve_rewards", r => new {
				point_reward_entries = RankingRewards(State.user.ranking_event = r.mst_event_code).GroupBy(row => Masters.Int(row, "achieve_point")).Select(tier => new {
					achieve_point = tier.Key,
					received = OwnRanker(r.mst_event_code).point >= tier.Key,
					rewards = tier.Select((row, i) => new {
						id = i + 1, reward_index = i + 1, reward_type = Masters.Int(row, "reward_type"),
						reward_code = Masters.Str(row, "reward_code"), reward_num = Masters.Int(row, "reward_num"),
					}).ToArray(),
				}).ToArray(),
			});
			On<RankingQuestHistoriesRequest, RankingQuestHistoriesResponse>("rankings/quests/histories", r => new {
				ranking_histories = State.ranking_histories.Where(h => h.ranking_type == r.ranking_type).ToArray(),
			});
			// じいやのランキング: 騎士団長のレベル
			On<RankingJiiyaListResponse>("rankings/jiiyas/list", () => new {
				rankings = new[] {
					new { title = "騎士団長レベルランキング", unit = "Lv", updated_at = PlayerState.Now(), ranker_entries = Rankers(null, p => p.user_lv) },
				},
			});
		}

		/// <summary>
		/// ランキングの1行（RankerEntry と同じキー）。event が null ならイベントによらない値で並べる。
		/// </summary>
		private object[] Rankers(string mstEventCode, Func<RankerRow, int> score)
		{
			var self = Self();
			var rows = new List<RankerRow> { new RankerRow { player = self, mst_princess_code = State.princess.mst_princess_code, point = mstEventCode == null ? 0 : OwnRanker(mstEventCode).point, user_lv = State.user.lv } };
			rows.AddRange(State.players.Where(p => p.unit != null).Select(p => new RankerRow {
				player = p,
				user_lv = p.user_lv,
				mst_princess_code = State.rankers.Where(k => k.user_id == p.user_id).Select(k => k.mst_princess_code).FirstOrDefault(),
				point = State.rankers.Where(k => k.user_id == p.user_id && k.mst_event_code == mstEventCode).Sum(k => k.point),
			}));
			return rows.Where(p => score(p) > 0).OrderByDescending(score).Select((p, i) => (object)new {
				index = i, rank = i + 1, point = score(p), mst_princess_code = p.mst_princess_code,
				user = new { name = p.player.name, comment = p.player.comment, user_id = p.player.user_id, user_lv = p.user_lv, reinforcement_unit = Reinforcement(p.player) },
			}).ToArray();
		}

		private class RankerRow
		{
			public OtherPlayer player;
			public string mst_princess_code;
			public int point;
			public int user_lv;
		}

		/// <summary>
		/// 自分を、ほかのプレイヤーと同じ形で（協力者に出している団員つき）
		/// </summary>
		private OtherPlayer Self()
		{
			var user = State.user;
			var unit = State.Unit(user.reinforcement_unit_id);
			return new OtherPlayer { user_id = user.user_id, name = user.name, user_lv = user.lv, comment = user.comment, knights_id = user.knights_id, last_action_at = PlayerState.Now(), unit = unit == null ? null : WithWeapon(unit) };
		}

		private IEnumerable<JsonObject> RankingRewards(string mstEventCode)
		{
			return Masters.Rows(RANKING_REWARDS).Where(row => Masters.Str(row, "mst_event_code") == mstEventCode);
		}

		/// <summary>
		/// 自分のそのイベントでのポイント（State.rankers の自分の行。まだなければ 0 で加える）
		/// </summary>
		private RankerRecord OwnRanker(string mstEventCode)
		{
			var own = State.rankers.FirstOrDefault(k => k.mst_event_code == mstEventCode && k.user_id == State.user.user_id);
			if (own == null)
			{
				own = new RankerRecord { mst_event_code = mstEventCode, user_id = State.user.user_id, mst_princess_code = State.princess.mst_princess_code };
				State.rankers.Add(own);
			}
			return own;
		}

		/// <summary>
		/// /users/info の ranking: 最後に名指されたイベント（user.ranking_event）での自分のポイントと順位。
		/// 順位は自分より多いポイントのプレイヤーの数 + 1（ポイントがなければ順位なし）。
		/// </summary>
		private RankingRecord Ranking()
		{
			var code = State.user.ranking_event;
			var point = code == null ? 0 : OwnRanker(code).point;
			return new RankingRecord { event_point = point, rank = point > 0 ? 1 + State.rankers.Count(k => k.mst_event_code == code && k.user_id != State.user.user_id && k.point > point) : 0 };
		}

		/// <summary>
		/// ランキング・共同戦闘のクエストを終えたときのポイント（Ranking と同じキー）。ほかのクエストと、
		/// イベントの期間の外では null。到達した報酬はプレゼントボックスへ送る。
		/// </summary>
		private object RankingEnd(string mstQuestCode, int point)
		{
			var questType = Masters.Int(Masters.Find("mst_quest", mstQuestCode), "quest_type");
			var term = Term(mstQuestCode);
			if (questType != global::Constant.QUEST_TYPE.RANKING && questType != global::Constant.QUEST_TYPE.RAID || term == null || !InPeriod(term))
			{
				return null;
			}
			var eventCode = Masters.Str(term, "mst_event_code");
			var own = OwnRanker(State.user.ranking_event = eventCode);
			var before = own.point;
			own.point += point;
			var reached = RankingRewards(eventCode).Where(row => before < Masters.Int(row, "achieve_point") && Masters.Int(row, "achieve_point") <= own.point).ToArray();
			foreach (var row in reached)
			{
				AddPresent(new RewardBaseInfo { reward_type = Masters.Int(row, "reward_type"), reward_code = Masters.Str(row, "reward_code"), reward_num = Masters.Int(row, "reward_num") },
					Masters.Str(Masters.Find("mst_events", eventCode), "name"), Masters.Str(row, "achieve_point") + "到達の報酬です。");
			}
			State.user.ranking = Ranking();
			return new { point = point, total_point = own.point, rewards = reached.Select(row => new { achieve_point = Masters.Int(row, "achieve_point") }).ToArray() };
		}
	}
}
