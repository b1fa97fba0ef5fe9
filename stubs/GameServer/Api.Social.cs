// The game server's stand-in: friends/*, missions/*, the master downloads and debugs/*.
using System;
using System.Collections.Generic;
using System.Linq;
using Belrador.System.API;
using Belrador.System.API.Common;
using Belrador.System.API.Internal;

namespace GameServer
{
	public partial class Api
	{
		/// <summary>
		/// ミッション一覧の1ページの件数
		/// </summary>
		private const int MISSIONS_PER_PAGE = 10;

		/// <summary>
		/// 招待コードを入力した報酬（クリスタル、プレゼントボックスへ）
		/// </summary>
		private const int INVITE_REWARD_CRYSTAL = 10;

		private void AddSocialRoutes()
		{
			On<FriendsFriendsResponse>("friends/friends", () => State.players.Where(p => p.friend).Select(FriendInfo).ToArray());
			On<FriendsOfferedsResponse>("friends/offereds", () => State.players.Where(p => p.offered && !p.friend).Select(FriendInfo).ToArray());
			On<FriendsActionRequest, FriendsSendFriendOfferResponse>("friends/send_friend_offer", r => {
				var player = Other(r.user_id);
				Require(!player.friend, ERR_BAD_REQUEST, "もうフレンドです。");
				player.offer_sent = true;
				return null;
			});
			On<FriendsActionRequest, FriendsApproveOfferResponse>("friends/approve_offer", r => {
				var player = Other(r.user_id);
				Require(player.offered, ERR_BAD_REQUEST, "申請がありません。");
				Require(State.players.Count(p => p.friend) < State.user.max_friends, ERR_LIMIT_OVER, "フレンドの数が上限です。");
				player.offered = false;
				player.friend = true;
				return null;
			});
			On<FriendsActionRequest, FriendsRejectOfferResponse>("friends/reject_offer", r => {
				Other(r.user_id).offered = false;
				return null;
			});
			On<FriendsActionRequest, FriendsRejectFriendResponse>("friends/reject_friend", r => {
				Other(r.user_id).friend = false;
				return null;
			});
			On<FriendsSearchRequest, FriendsSearchResponse>("friends/search", r => {
				var player = State.players.FirstOrDefault(p => p.knights_id == r.knights_id && p.unit != null);
				Require(player != null, ERR_NOT_FOUND, "プレイヤーが見つかりません。");
				return FriendInfo(player);
			});
			On<FriendsProtectRequest, FriendsProtectResponse>("friends/protect", r => {
				Other(r.user_id).protect = r.protect;
				return null;
			});
			// 招待コード: ほかのプレイヤーの騎士団IDなら、そのプレイヤーが招待者になりフレンドになる。
			On<FriendsInviteCodeRequest, EmptyResponse>("friends/invite_code", r => {
				Require(!State.user.inviter_user_id.HasValue, ERR_INVITE_CODE, "招待コードはもう入力されています。");
				var inviter = State.players.FirstOrDefault(p => p.knights_id == r.invite_code);
				Require(inviter != null, ERR_INVITE_CODE, "招待コードが正しくありません。");
				State.user.inviter_user_id = inviter.user_id;
				inviter.friend = true;
				AddPresent(new RewardBaseInfo { reward_type = (int)Reward.Types.Crystal, reward_num = INVITE_REWARD_CRYSTAL }, "招待報酬", "招待コードを入力したお礼のクリスタルです。");
				return null;
			});
			// 引数なしでも target つきでも同じ数を返す
			On<FriendsFreshFriendCountRequest, FriendsFreshUserCountResponse>("friends/fresh_user_count", r => new {
				friends = State.players.Count(p => p.friend),
				friend_offereds = State.players.Count(p => p.offered && !p.friend),
				reinforcement_histories = Histories().Count(),
			});

			On<MissionsCheckResponse>("missions/check", () => new { new_mission = State.missions.Any(m => m.confirm_status == (int)MissionInfo.ConfirmStatusEnum.Unconfirmed) });
			// 挑戦中の一覧には報酬を受け取っていないクリア済みも入る（一括受け取りは挑戦中のタブにある）。
			On<MissionsListRequest, MissionsListResponse>("missions/progress", r => MissionPage(r.page, m => m.status <= (int)MissionInfo.StatusEnum.Cleared));
			On<MissionsListRequest, MissionsListResponse>("missions/cleared", r => MissionPage(r.page, m => m.status > (int)MissionInfo.StatusEnum.Cleared));
			// 報酬を受け取る: クリアしたミッションの報酬がプレゼントボックスに入り、受け取り済みになる。
			On<MissionsReceiveRequest, MissionsReceiveResponse>("missions/receive", r => ReceiveMission(State.missions.FirstOrDefault(m => m.mst_mission_code == r.mst_mission_code)));
			On<MissionsReceiveAllResponse>("missions/receive_all", () =>
				State.missions.Where(m => m.status == (int)MissionInfo.StatusEnum.Cleared).ToList().Select(ReceiveMission).ToArray());
			// 確認: クリアしたものは達成の演出を済ませた印、ほかは確認済み。
			On<MissionsReceiveRequest, EmptyResponse>("missions/confirm", r => {
				var mission = State.missions.FirstOrDefault(m => m.mst_mission_code == r.mst_mission_code);
				Require(mission != null, ERR_BAD_REQUEST, "ミッションがありません: " + r.mst_mission_code);
				mission.confirm_status = (int)(mission.status == (int)MissionInfo.StatusEnum.Progress ? MissionInfo.ConfirmStatusEnum.Confirmed : MissionInfo.ConfirmStatusEnum.AcheveConfirmed);
				return null;
			});
		}

		/// <summary>
		/// 助っ人履歴: 協力者として連れて行ったプレイヤー（新しい順）
		/// </summary>
		private IEnumerable<OtherPlayer> Histories()
		{
			return State.players.Where(p => p.helped_at != null).OrderByDescending(p => p.helped_at);
		}

		private OtherPlayer Other(int userId)
		{
			var player = State.Player(userId);
			Require(player != null, ERR_NOT_FOUND, "プレイヤーがいません: " + userId);
			return player;
		}

		private object MissionPage(int page, Func<MissionRecord, bool> filter)
		{
			var missions = State.missions.Where(filter).ToArray();
			var maxPage = Math.Max(1, (missions.Length + MISSIONS_PER_PAGE - 1) / MISSIONS_PER_PAGE);
			page = Math.Max(1, Math.Min(page, maxPage));
			return new {
				missions = missions.Skip((page - 1) * MISSIONS_PER_PAGE).Take(MISSIONS_PER_PAGE).ToArray(),
				page = page, max_page = maxPage, count = missions.Length, per_page = MISSIONS_PER_PAGE,
			};
		}

		private object ReceiveMission(MissionRecord mission)
		{
			Require(mission != null && mission.status == (int)MissionInfo.StatusEnum.Cleared, ERR_BAD_REQUEST, "受け取れるミッションではありません。");
			foreach (var reward in mission.rewards)
			{
				AddPresent(reward, "ミッション報酬", mission.title);
			}
			mission.status = (int)MissionInfo.StatusEnum.Received;
			return new { mst_mission_code = mission.mst_mission_code, rewards = mission.rewards };
		}

		private void AddOtherRoutes()
		{
			On<MasterResponse>("masters", () => new { zipped_masters = Masters.ZipMasters() });
			On<PeriodMasterResponse>("period_masters", () => new { zipped_masters = Masters.ZipPeriodMasters() });

			On<DebugAddUnitsRequest, DebugAddUnitsResponse>("debugs/add_units", r => {
				NewUnit(r.mst_unit_code);
				return null;
			});
			On<DebugAddItemsRequest, DebugAddItemsResponse>("debugs/add_items", r => {
				Grant(Masters.Int(MstItem(r.mst_item_code), "item_type") == (int)global::MstItem.Type.Weapon ? (int)Reward.Types.Weapon : (int)Reward.Types.NormalItem, r.mst_item_code, 1);
				return null;
			});
			On<DebugUpdateUserBody, DebugUpdateUserResponse>("debugs/update_user", r => {
				var user = State.user;
				user.gold = r.gold ?? user.gold;
				user.lv = r.lv ?? user.lv;
				user.crystal = r.purchased_crystal.HasValue || r.non_purchased_crystal.HasValue ? (r.purchased_crystal ?? 0) + (r.non_purchased_crystal ?? 0) : user.crystal;
				user.event_point = r.event_point ?? user.event_point;
				user.friend_point = r.friend_point ?? user.friend_point;
				user.login_days = r.login_days ?? user.login_days;
				if (r.stamina.HasValue)
				{
					State.SetStamina(r.stamina.Value);
				}
				return null;
			});
			On<DebugAddElementPiecesRequest, EmptyResponse>("debugs/add_element_pieces", r => {
				var pieces = r.element_pieces ?? new ElementPieces();
				AddPieces("fire", pieces.fire);
				AddPieces("water", pieces.water);
				AddPieces("thunder", pieces.thunder);
				AddPieces("light", pieces.light);
				AddPieces("dark", pieces.dark);
				return null;
			});
			On<DebugOpenAllQuestsRequest, DebugOpenAllQuestsResponse>("debugs/open_all_quests", r => {
				// quest_type 0 (QuestType.NONE) は種別指定なし: すべてのクエスト
				foreach (var quest in Masters.Rows("mst_quest").Where(q => r.quest_type == (int)CommonTypes.QuestType.NONE || Masters.Int(q, "quest_type") == r.quest_type))
				{
					OpenQuest(Masters.Str(quest, "code"));
				}
				return null;
			});
			On<DebugSetUnitsLvRequest, DebugSetUnitsLvResponse>("debugs/set_units_lv", r => {
				var unit = State.Unit(r.unit_id);
				Require(unit != null, ERR_BAD_REQUEST, "団員がいません: " + r.unit_id);
				unit.exp = RequireExp(Masters.Str(MstUnit(unit.mst_unit_code), "mst_growth_code"), r.lv);
				ApplyUnitLevel(unit, r.lv);
				return null;
			});
			On<DebugSetWeaponsLvRequest, DebugSetWeaponsLvResponse>("debugs/set_weapons_lv", r => {
				var weapon = State.Weapon(r.unit_id);
				Require(weapon != null, ERR_BAD_REQUEST, "武器がありません: " + r.unit_id);
				weapon.exp = RequireExp(Masters.Str(MstItem(weapon.mst_item_code), "mst_growth_code"), r.lv);
				ApplyWeaponLevel(weapon, r.lv);
				return null;
			});
			On<DebugAddEvolveRecipeMaterialsRequest, EmptyResponse>("debugs/add_evolve_recipe_materials", r => {
				var recipe = Masters.Find("mst_evolve_recipes", r.mst_evolve_recipe_code);
				Require(recipe != null, ERR_BAD_REQUEST, "レシピがありません: " + r.mst_evolve_recipe_code);
				for (var i = 1; i <= 5; i++)
				{
					var code = Masters.Str(recipe, "material_code" + i);
					if (!string.IsNullOrEmpty(code))
					{
						var type = Masters.Int(recipe, "material_type" + i);
						Grant(type == (int)Reward.Types.Unit || type == (int)Reward.Types.NormalItem ? type : (int)Reward.Types.EvolveMaterial, code, Masters.Int(recipe, "material_num" + i));
					}
				}
				return null;
			});
			On<DebugAddEvolveMaterialsRequest, EmptyResponse>("debugs/add_evolve_materials", r => {
				Require(r.evolve_materials != null, ERR_BAD_REQUEST, "進化素材がありません。");
				AddEvolveMaterial(r.evolve_materials.Mst_evolve_material_code, r.evolve_materials.Num);
				return null;
			});
			On<DebugChangeTutorialStateRequest, EmptyResponse>("debugs/change_tutorial_state", r => {
				State.user.tutorial_phase = r.phase;
				return null;
			});
			// 指定の団員（所持には入れない）でクエストを始める。AP は使わず、終わっても団員に経験値は入らない。
			On<DebugQuestStartRequest, QuestStartResponse>("debugs/quest_start", r => {
				Require(Masters.Find("mst_quest", r.mst_quest_code) != null, ERR_BAD_REQUEST, "クエストがありません: " + r.mst_quest_code);
				OpenQuest(r.mst_quest_code);
				State.battle = new BattleRecord { battle_history_id = State.NextId(), mst_quest_code = r.mst_quest_code, party_index = -1 };
				var data = BattleData(State.battle, State.Quest(r.mst_quest_code));
				var units = (r.mst_unit_codes ?? new string[0]).Select((code, i) => {
					var unit = NewUnit(code);
					State.units.Remove(unit);
					return new { party_order = i + 1, unit = unit };
				}).ToArray();
				data["party_members"] = units;
				return data;
			});
		}

		/// <summary>
		/// そのレベルになる累計経験値
		/// </summary>
		private int RequireExp(string growthCode, int lv)
		{
			var row = Masters.Rows("mst_growth_details").FirstOrDefault(d => Masters.Str(d, "mst_growth_code") == growthCode && Masters.Int(d, "lv") == lv);
			return Masters.Int(row, "require_exp");
		}
	}

	/// <summary>
	/// /debugs/update_user には DebugUpdateUserRequest と DebugUpdateUserLoginBonusRequest の
	/// どちらも来るので、両方のキーを読み、来たものだけを変える。
	/// </summary>
	public class DebugUpdateUserBody : APIRequestWithSign
	{
		public int? gold;
		public int? lv;
		public int? stamina;
		public int? purchased_crystal;
		public int? non_purchased_crystal;
		public int? event_point;
		public int? friend_point;
		public int? login_days;

		public override void SetParam(params object[] requestParams)
		{
		}
	}
}
