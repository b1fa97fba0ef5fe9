// The game server's stand-in: what several handlers share — new units and weapons from the
// masters, levels from the growth rows, rewards entering the state, mission progress, and the
// other players as FriendInfo / Reinforcement maps. Plain rules, not the game's.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Belrador.System.API.Common;

namespace GameServer
{
	public partial class Api
	{
		private static readonly Random s_random = new Random();

		private JsonObject MstUnit(string code)
		{
			var row = Masters.Find("mst_unit", code);
			Require(row != null, ERR_BAD_REQUEST, "団員のマスタがありません: " + code);
			return row;
		}

		private JsonObject MstItem(string code)
		{
			var row = Masters.Find("mst_item", code);
			Require(row != null, ERR_BAD_REQUEST, "アイテムのマスタがありません: " + code);
			return row;
		}

		/// <summary>
		/// 成長コードの最大レベル（行がなければ 1）
		/// </summary>
		private int MaxLevel(string growthCode)
		{
			var levels = Masters.Rows("mst_growth_details").Where(r => Masters.Str(r, "mst_growth_code") == growthCode).Select(r => Masters.Int(r, "lv")).ToArray();
			return levels.Length == 0 ? 1 : levels.Max();
		}

		/// <summary>
		/// 累計経験値のレベル（LevelCalc と同じ: require_exp がそれ以下の一番上の行）、maxLv まで。
		/// </summary>
		private int LevelOf(string growthCode, int exp, int maxLv)
		{
			var levels = Masters.Rows("mst_growth_details")
				.Where(r => Masters.Str(r, "mst_growth_code") == growthCode && Masters.Int(r, "require_exp") <= exp)
				.Select(r => Masters.Int(r, "lv")).ToArray();
			var lv = levels.Length == 0 ? 1 : levels.Max();
			return maxLv > 0 ? Math.Min(lv, maxLv) : lv;
		}

		/// <summary>
		/// 団員のレベル lv の能力（マスタの値から、レベルごとに1割ずつ上がる）
		/// </summary>
		private void ApplyUnitLevel(UnitInfo unit, int lv)
		{
			var mst = MstUnit(unit.mst_unit_code);
			unit.lv = lv;
			unit.hp = Masters.Int(mst, "hp") * (9 + lv) / 10;
			unit.attack = Masters.Int(mst, "attack") * (9 + lv) / 10;
			unit.defense = Masters.Int(mst, "defense") * (9 + lv) / 10;
			unit.speed = (float)Masters.Double(mst, "speed");
		}

		private void ApplyWeaponLevel(WeaponInfo weapon, int lv)
		{
			weapon.lv = lv;
			weapon.attack = Masters.Int(MstItem(weapon.mst_item_code), "power") * (9 + lv) / 10;
		}

		public UnitInfo NewUnit(string mstUnitCode)
		{
			var mst = MstUnit(mstUnitCode);
			var unit = new UnitInfo {
				id = State.NextId(),
				mst_unit_code = mstUnitCode,
				element_lv = 1,
				real_max_lv = MaxLevel(Masters.Str(mst, "mst_growth_code")),
				job_skill_code = Masters.Str(mst, "job_skill_code"),
				leader_skill_code = Masters.Str(mst, "leader_skill_code"),
				created_at = PlayerState.Now(),
			};
			ApplyUnitLevel(unit, 1);
			State.units.Add(unit);
			return unit;
		}

		public WeaponInfo NewWeapon(string mstItemCode)
		{
			var mst = MstItem(mstItemCode);
			var weapon = new WeaponInfo {
				id = State.NextId(),
				mst_item_code = mstItemCode,
				element_lv = 1,
				mst_skill_code = Masters.Str(mst, "mst_skill_code"),
				real_max_lv = MaxLevel(Masters.Str(mst, "mst_growth_code")),
				created_at = PlayerState.Now(),
			};
			ApplyWeaponLevel(weapon, 1);
			State.weapons.Add(weapon);
			return weapon;
		}

		/// <summary>
		/// 団員に経験値を足し、上がったレベルごとの能力を返す。
		/// </summary>
		private EnhanceLevelUps AddUnitExp(UnitInfo unit, int exp)
		{
			var growth = Masters.Str(MstUnit(unit.mst_unit_code), "mst_growth_code");
			var before = unit.lv;
			unit.exp += exp;
			var after = LevelOf(growth, unit.exp, unit.real_max_lv);
			var ups = new List<EnhanceLevelUps.LevelUpParam>();
			for (var lv = before + 1; lv <= after; lv++)
			{
				ApplyUnitLevel(unit, lv);
				ups.Add(new EnhanceLevelUps.LevelUpParam { lv = lv, hp = unit.hp, attack = unit.attack });
			}
			return new EnhanceLevelUps { level_up = ups.Count > 0, level_up_params = ups.ToArray() };
		}

		private EnhanceLevelUps AddWeaponExp(WeaponInfo weapon, int exp)
		{
			var growth = Masters.Str(MstItem(weapon.mst_item_code), "mst_growth_code");
			var before = weapon.lv;
			weapon.exp += exp;
			var after = LevelOf(growth, weapon.exp, weapon.real_max_lv);
			var ups = new List<EnhanceLevelUps.LevelUpParam>();
			for (var lv = before + 1; lv <= after; lv++)
			{
				ApplyWeaponLevel(weapon, lv);
				ups.Add(new EnhanceLevelUps.LevelUpParam { lv = lv, hp = 0, attack = weapon.attack });
			}
			return new EnhanceLevelUps { level_up = ups.Count > 0, level_up_params = ups.ToArray() };
		}

		/// <summary>
		/// ユーザーに経験値を足し、上がったレベルごとの値（LevelUps.LevelupUser.Level）を返す。
		/// レベルが上がると AP は最大まで回復する。
		/// </summary>
		private object AddUserExp(int exp)
		{
			var user = State.user;
			var before = user.lv;
			user.exp += exp;
			var after = LevelOf(global::User.UserGrowthCode, user.exp, user.lv_max);
			var ups = new List<object>();
			for (var lv = before + 1; lv <= after; lv++)
			{
				user.lv = lv;
				user.max_stamina += 1;
				ups.Add(new { lv = lv, stamina = user.max_stamina, deck_cost = user.deck_cost, friends = user.max_friends });
			}
			if (ups.Count > 0)
			{
				State.SetStamina(Math.Max(State.Stamina(), user.max_stamina));
			}
			return new { level = new { level_up = ups.Count > 0, level_up_params = ups } };
		}

		/// <summary>
		/// 報酬を状態に入れる。種類は Reward.Types（1 ゴールド、2 アイテム、3 属性のかけら、4 武器、
		/// 5 オーパーツ、6 アクセサリ、7 団員、8 クリスタル、9 進化素材、10 フレンドポイント、
		/// 11 イベントポイント、12 パーツ、13 有償クリスタル）。
		/// </summary>
		public void Grant(int rewardType, string code, int num)
		{
			var user = State.user;
			switch (rewardType)
			{
			case (int)Reward.Types.Gold: user.gold += num; break;
			case (int)Reward.Types.Element: AddPieces(code, num); break;
			case (int)Reward.Types.Weapon: for (var i = 0; i < num; i++) NewWeapon(code); break;
			case (int)Reward.Types.Unit: for (var i = 0; i < num; i++) NewUnit(code); break;
			case (int)Reward.Types.Crystal: case (int)Reward.Types.SaleCrystal: user.crystal += num; break;
			case (int)Reward.Types.EvolveMaterial: AddEvolveMaterial(code, num); break;
			case (int)Reward.Types.FriendPoint: user.friend_point += num; break;
			case (int)Reward.Types.EventPoint: user.event_point += num; if (user.ranking_event != null) OwnRanker(user.ranking_event).point += num; break;
			case (int)Reward.Types.NormalItem: case (int)Reward.Types.Ooparts: case (int)Reward.Types.Accessory: case (int)Reward.Types.Parts:
				for (var i = 0; i < num; i++)
				{
					var mst = MstItem(code);
					State.items.Add(new ItemRecord { id = State.NextId(), mst_item_code = code, mst_skill_code = Masters.Str(mst, "mst_skill_code"), mst_skill_code2 = Masters.Str(mst, "mst_skill_code2") });
				}
				break;
			default:
				throw new ApiError(ERR_BAD_REQUEST, "知らない報酬の種類です: " + rewardType);
			}
		}

		public void Grant(RewardBaseInfo reward)
		{
			Grant(reward.reward_type, reward.reward_code, reward.reward_num);
		}

		/// <summary>
		/// 属性のかけら（"fire", "water", "thunder", "light", "dark"）を足す。負なら減らす。
		/// </summary>
		private void AddPieces(string element, int num)
		{
			var pieces = State.element_pieces;
			switch (element)
			{
			case "fire": pieces.fire += num; break;
			case "water": pieces.water += num; break;
			case "thunder": pieces.thunder += num; break;
			case "light": pieces.light += num; break;
			case "dark": pieces.dark += num; break;
			default: throw new ApiError(ERR_BAD_REQUEST, "知らない属性です: " + element);
			}
		}

		private void AddEvolveMaterial(string code, int num)
		{
			var material = State.evolve_materials.FirstOrDefault(m => m.mst_evolve_material_code == code);
			if (material == null)
			{
				material = new EvolveMaterial(code, 0);
				State.evolve_materials.Add(material);
			}
			Require(material.num + num >= 0, ERR_SHORT, "進化素材が足りません: " + code);
			material.num += num;
		}

		/// <summary>
		/// 持っているアイテムを1つ使う（なくなる）。
		/// </summary>
		private ItemRecord UseItem(string mstItemCode)
		{
			var item = State.items.FirstOrDefault(i => i.mst_item_code == mstItemCode);
			Require(item != null, ERR_SHORT, "アイテムを持っていません: " + mstItemCode);
			State.items.Remove(item);
			return item;
		}

		private void SpendGold(int gold)
		{
			Require(State.user.gold >= gold, ERR_SHORT, "ゴールドが足りません。");
			State.user.gold -= gold;
		}

		private void SpendCrystal(int crystal)
		{
			Require(State.user.crystal >= crystal, ERR_NO_CRYSTAL, "クリスタルが足りません。");
			State.user.crystal -= crystal;
		}

		/// <summary>
		/// その出来事のミッションを進める。目標に届いたらクリアにする。
		/// </summary>
		private void Progress(string trigger)
		{
			foreach (var mission in State.missions.Where(m => m.trigger == trigger && m.status == (int)MissionInfo.StatusEnum.Progress))
			{
				mission.achievement_value++;
				if (mission.achievement_value >= mission.target_value)
				{
					mission.status = (int)MissionInfo.StatusEnum.Cleared;
					mission.achievement_time = PlayerState.Now();
					mission.confirm_status = (int)MissionInfo.ConfirmStatusEnum.Unconfirmed;
				}
			}
		}

		/// <summary>
		/// Reinforcement と同じキーの、そのプレイヤーの協力者
		/// </summary>
		private object Reinforcement(OtherPlayer player, int partyOrder = 0)
		{
			var unit = player.unit;
			return new {
				hp = unit.hp, unit_id = unit.id, attack = unit.attack, defense = unit.defense, speed = (double)unit.speed,
				unit_lv = unit.lv, ext_lv_count = unit.ext_lv_count, real_max_lv = unit.real_max_lv, element_lv = unit.element_lv,
				party_index = 0, party_order = partyOrder, mst_unit_code = unit.mst_unit_code,
				job_skill_code = unit.job_skill_code, leader_skill_code = unit.leader_skill_code,
				user_id = player.user_id, user_lv = player.user_lv, user_name = player.name, comment = player.comment,
				friend = player.friend, friendpoint = player.friend ? 10 : 5, last_action_at = player.last_action_at,
				weapon = unit.weapon,
			};
		}

		/// <summary>
		/// FriendInfo と同じキー
		/// </summary>
		private object FriendInfo(OtherPlayer player)
		{
			return new {
				user_id = player.user_id, name = player.name, user_lv = player.user_lv, comment = player.comment,
				last_action_at = player.last_action_at, reinforcement_unit = Reinforcement(player), knights_id = player.knights_id,
			};
		}

		private bool InParty(int unitId)
		{
			return State.parties.Any(p => p.order1 == unitId || p.order2 == unitId || p.order3 == unitId);
		}

		/// <summary>
		/// 団員の所属パーティ（party_index）を編成から入れ直す。
		/// </summary>
		private void UpdatePartyIndexes()
		{
			foreach (var unit in State.units)
			{
				var party = State.parties.FirstOrDefault(p => p.order1 == unit.id || p.order2 == unit.id || p.order3 == unit.id);
				unit.party_index = party == null ? 0 : party.party_index;
			}
		}

		/// <summary>
		/// 団員とその装備武器（UnitInfo.weapon）
		/// </summary>
		private UnitInfo WithWeapon(UnitInfo unit)
		{
			unit.weapon = State.weapons.FirstOrDefault(w => w.unit_id == unit.id);
			return unit;
		}
	}
}
