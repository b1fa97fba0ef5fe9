// The game server's stand-in: items/*, units/*, weapons/*, parties/* — what the player owns and
// what enhancing, evolving, equipping and selling do to it.
using System;
using System.Collections.Generic;
using System.Linq;
using Belrador.System.API;
using Belrador.System.API.Common;

namespace GameServer
{
	public partial class Api
	{
		private void AddItemRoutes()
		{
			On<ItemListResponse>("items/list", () =>
				State.items.Where(i => Masters.Int(Masters.Find("mst_item", i.mst_item_code), "item_type") == (int)global::MstItem.Type.Item)
					.Select(i => new { id = i.id, mst_item_code = i.mst_item_code }).ToArray());
			On<ItemElementPiecesResponse>("items/element_pieces", () => State.element_pieces);
			On<ItemEvolveMaterialsResponse>("items/evolve_materials", () => State.evolve_materials.Where(m => m.num > 0).ToArray());
			// AP 回復のアイテム: 固定値（power）か最大値の割合（power %）だけ回復する。
			On<ItemsUseItemRequest, ItemsUseItemResponse>("items/use_item", r => {
				var mst = MstItem(r.mst_item_code);
				UseItem(r.mst_item_code);
				var power = Masters.Int(mst, "power");
				var gain = Masters.Int(mst, "usable_item_type") == (int)global::MstItem.UsableItemTypeEnum.ApRecoveryRatio ? State.user.max_stamina * power / 100 : power;
				State.SetStamina(State.Stamina() + gain);
				return new { stamina = State.user.stamina, stamina_recovered_at = State.user.stamina_recovered_at };
			});
		}

		private void AddUnitRoutes()
		{
			On<UnitListResponse>("units/list", () => {
				UpdatePartyIndexes();
				return new { unit_list = State.units.Select(WithWeapon).ToArray() };
			});
			// 素材（enhance_type 1: 団員、2: 属性のかけら）で経験値を入れる。費用と経験値は EnhanceCalc / EnhanceWithElementCalc と同じ。
			On<UnitEnhanceRequest, UnitEnhanceResponse>("units/enhance", r => {
				var unit = State.Unit(r.unit_id);
				Require(unit != null, ERR_BAD_REQUEST, "団員がいません: " + r.unit_id);
				var element = Masters.Int(MstUnit(unit.mst_unit_code), "element_type");
				int exp, gold;
				if (r.enhance_type == 1)
				{
					var materials = (r.material_unit_ids ?? new int[0]).Select(id => State.Unit(id)).ToArray();
					Require(materials.Length > 0 && materials.All(m => m != null && m.id != unit.id && !m.protect && !InParty(m.id)), ERR_BAD_REQUEST, "素材にできない団員です。");
					exp = (int)Math.Floor(materials.Sum(m => Masters.Int(MstUnit(m.mst_unit_code), "retire_exp") * (Masters.Int(MstUnit(m.mst_unit_code), "element_type") == element ? EnhanceCalc.SAME_ELEMENT_RATE : 1f)));
					gold = materials.Length * unit.lv * EnhanceCalc.GOLD_PER_LEVEL;
					SpendGold(gold);
					foreach (var material in materials)
					{
						RemoveUnit(material);
					}
				}
				else
				{
					exp = SpendPieces(r.element_pieces, element, unit.lv, out gold);
				}
				var levelUps = AddUnitExp(unit, exp);
				Progress("enhance");
				// 奥義レベルも限界突破も上がらない: どちらも無し（null）で返す（クライアントは null で演出と反映を飛ばす）
				return new { unit = WithWeapon(unit), success = 1, total_exp = exp, level_ups = levelUps, skilllevelups = (string[])null, limit_breaks = (object)null };
			});
			// 売却: 団員がいなくなり、Unit.RetireGold と同じ額が入る。
			On<UnitRetireRequest, UnitRetireResponse>("units/retire", r => {
				var units = (r.unit_ids ?? new int[0]).Select(id => State.Unit(id)).ToArray();
				Require(units.Length > 0 && units.All(u => u != null && !u.protect && !InParty(u.id)), ERR_BAD_REQUEST, "売却できない団員です。");
				var gold = units.Sum(u => Masters.Int(MstUnit(u.mst_unit_code), "retire_gold") + (u.lv - 1) * RarityInfo.FindByValue(Masters.Int(MstUnit(u.mst_unit_code), "rarity")).RetireGoldRate);
				foreach (var unit in units)
				{
					RemoveUnit(unit);
				}
				State.user.gold += gold;
				return new { retire_units = units.Select(u => new { unit_id = u.id }).ToArray(), total_gold = gold };
			});
			// 進化: レシピの素材とゴールドを払い、団員が進化先になる（レベル1から）。
			On<UnitEvolveRequest, UnitEvolveResponse>("units/evolve", r => {
				var unit = State.Unit(r.unit_id);
				var recipe = Masters.Find("mst_evolve_recipes", r.mst_evolve_recipe_code);
				Require(unit != null && recipe != null && Masters.Str(recipe, "origin_master_code") == unit.mst_unit_code, ERR_BAD_REQUEST, "進化できません。");
				PayRecipe(recipe);
				unit.mst_unit_code = Masters.Str(recipe, "evolved_master_code");
				unit.exp = 0;
				unit.real_max_lv = MaxLevel(Masters.Str(MstUnit(unit.mst_unit_code), "mst_growth_code"));
				ApplyUnitLevel(unit, 1);
				return new { target = WithWeapon(unit) };
			});
			On<UnitProtectRequest, UnitProtectResponse>("units/protect", r => {
				var unit = State.Unit(r.unit_id);
				Require(unit != null, ERR_BAD_REQUEST, "団員がいません: " + r.unit_id);
				unit.protect = r.protect;
				return new[] { new { unit_id = unit.id, protect = unit.protect } };
			});
			// 装備: item_id の武器を着ける（null なら外す）。前の武器を eqip_was で返す。
			On<UnitEquipRequest, UnitEquipResponse>("units/equip", r => {
				var unit = State.Unit(r.unit_id);
				Require(unit != null, ERR_BAD_REQUEST, "団員がいません: " + r.unit_id);
				var was = State.weapons.FirstOrDefault(w => w.unit_id == unit.id);
				if (was != null)
				{
					was.unit_id = 0;
				}
				if (r.item_id.HasValue)
				{
					var weapon = State.Weapon(r.item_id.Value);
					Require(weapon != null, ERR_BAD_REQUEST, "武器がありません: " + r.item_id.Value);
					weapon.unit_id = unit.id;
				}
				return new { unit = WithWeapon(unit), eqip_was = was };
			});
			// 職業スキルの進化: 素材のアイテムを使い、スキルが進化先（evolved_master_code）になる。
			On<UnitJobSkillEvolveRequest, UnitJobSkillEvolveResponse>("units/job_skill_evolve", r => {
				var unit = State.Unit(r.unit_id);
				var skill = unit == null ? null : Masters.Find("mst_skills", unit.job_skill_code);
				var evolved = Masters.Str(skill, "evolved_master_code");
				Require(!string.IsNullOrEmpty(evolved), ERR_BAD_REQUEST, "このスキルは進化できません。");
				UseItem(r.material_code);
				unit.job_skill_code = evolved;
				return new { mst_skill_code = evolved };
			});
			// 限界突破: 素材のアイテムを使い、最大レベルが5上がる。
			On<UnitLimitBreakRequset, UnitLimitBreakResponse>("units/limit_break", r => {
				var unit = State.Unit(r.unit_id);
				Require(unit != null && unit.ext_lv_count < 10, ERR_BAD_REQUEST, "限界突破できません。");
				UseItem(r.material_code);
				var before = unit.ext_lv_count;
				unit.ext_lv_count++;
				unit.real_max_lv += 5;
				return new { limit_breaks = new { ext_lv_count = new[] { before, unit.ext_lv_count } }, real_max_lv = unit.real_max_lv };
			});

			// 装備していない武器（装備中のものは weapons/equipped_list）
			On<WeaponsListResponse>("weapons/list", () => new { weapons = State.weapons.Where(w => w.unit_id == 0).ToArray() });
			On<WeaponsEquippedListResponse>("weapons/equipped_list", () => new { weapons = State.weapons.Where(w => w.unit_id > 0).ToArray() });
			On<WeaponsEnhanceRequest, WeaponsEnhanceResponse>("weapons/enhance", r => {
				var weapon = State.Weapon(r.item_id);
				Require(weapon != null, ERR_BAD_REQUEST, "武器がありません: " + r.item_id);
				var element = Masters.Int(MstItem(weapon.mst_item_code), "element_type");
				int exp, gold;
				if (r.enhance_type == 1)
				{
					var materials = (r.material_item_ids ?? new int[0]).Select(id => State.Weapon(id)).ToArray();
					Require(materials.Length > 0 && materials.All(m => m != null && m.id != weapon.id && m.unit_id == 0), ERR_BAD_REQUEST, "素材にできない武器です。");
					exp = (int)Math.Floor(materials.Sum(m => Masters.Int(MstItem(m.mst_item_code), "retire_exp") * (Masters.Int(MstItem(m.mst_item_code), "element_type") == element ? EnhanceCalc.SAME_ELEMENT_RATE : 1f)));
					gold = materials.Length * weapon.lv * EnhanceCalc.GOLD_PER_LEVEL;
					SpendGold(gold);
					State.weapons.RemoveAll(materials.Contains);
				}
				else
				{
					exp = SpendPieces(r.element_pieces, element, weapon.lv, out gold);
				}
				var levelUps = AddWeaponExp(weapon, exp);
				Progress("enhance");
				return new { weapon = weapon, success = 1, total_exp = exp, level_ups = levelUps, limit_breaks = new { ext_lv_count = new int[0] } };
			});
			On<WeaponsSellRequest, WeaponsSellResponse>("weapons/sell", r => {
				var weapons = (r.item_ids ?? new int[0]).Select(id => State.Weapon(id)).ToArray();
				Require(weapons.Length > 0 && weapons.All(w => w != null && w.unit_id == 0), ERR_BAD_REQUEST, "売却できない武器です。");
				var gold = weapons.Sum(w => Masters.Int(MstItem(w.mst_item_code), "retire_gold") + (w.lv - 1) * RarityInfo.FindByValue(Math.Max(1, Masters.Int(MstItem(w.mst_item_code), "rarity"))).RetireGoldRate);
				State.weapons.RemoveAll(weapons.Contains);
				State.user.gold += gold;
				return new { total_gold = gold };
			});

			On<PartyListResponse>("parties/list", () => State.parties.OrderBy(p => p.party_index).ToArray());
			On<PartyOrganizeRequest, PartyOrganizeResponse>("parties/organize", r => {
				var ids = r.unit_ids ?? new int[0];
				Require(ids.All(id => id <= 0 || State.Unit(id) != null), ERR_BAD_REQUEST, "団員がいません。");
				var party = State.parties.FirstOrDefault(p => p.party_index == r.party_index);
				if (party == null)
				{
					party = new PartyListResponse.PartyInfo { party_index = r.party_index };
					State.parties.Add(party);
				}
				party.order1 = ids.Length > 0 ? ids[0] : 0;
				party.order2 = ids.Length > 1 ? ids[1] : 0;
				party.order3 = ids.Length > 2 ? ids[2] : 0;
				UpdatePartyIndexes();
				return null;
			});
		}

		private void RemoveUnit(UnitInfo unit)
		{
			State.units.Remove(unit);
			foreach (var weapon in State.weapons.Where(w => w.unit_id == unit.id))
			{
				weapon.unit_id = 0;
			}
		}

		/// <summary>
		/// 属性のかけらを払い、入る経験値を返す（EnhanceWithElementCalc と同じ）。
		/// </summary>
		private int SpendPieces(ElementPieces pieces, int elementType, int level, out int gold)
		{
			Require(pieces != null, ERR_BAD_REQUEST, "かけらがありません。");
			var counts = new[] { pieces.fire, pieces.water, pieces.thunder, pieces.light, pieces.dark };
			var names = new[] { "fire", "water", "thunder", "light", "dark" };
			Require(counts.All(c => c >= 0) && counts.Sum() > 0, ERR_BAD_REQUEST, "かけらがありません。");
			var owned = State.element_pieces;
			var have = new[] { owned.fire, owned.water, owned.thunder, owned.light, owned.dark };
			Require(counts.Zip(have, (c, h) => c <= h).All(ok => ok), ERR_SHORT, "かけらが足りません。");
			gold = counts.Sum() * level * EnhanceWithElementCalc.GOLD_PER_LEVEL;
			SpendGold(gold);
			var exp = 0f;
			for (var i = 0; i < counts.Length; i++)
			{
				AddPieces(names[i], -counts[i]);
				exp += counts[i] * EnhanceWithElementCalc.EXP_PER_PIECE * (elementType == i + 1 ? EnhanceWithElementCalc.SAME_ELEMENT_RATE : 1f);
			}
			return (int)Math.Floor(exp);
		}

		/// <summary>
		/// 進化レシピのゴールドと素材（material_type 9: 進化素材、7: 団員、2: アイテム）を払う。
		/// </summary>
		private void PayRecipe(System.Text.Json.Nodes.JsonObject recipe)
		{
			SpendGold(Masters.Int(recipe, "gold"));
			for (var i = 1; i <= 5; i++)
			{
				var code = Masters.Str(recipe, "material_code" + i);
				var num = Masters.Int(recipe, "material_num" + i);
				if (string.IsNullOrEmpty(code) || num <= 0)
				{
					continue;
				}
				switch (Masters.Int(recipe, "material_type" + i))
				{
				case 7:
					var units = State.units.Where(u => u.mst_unit_code == code && !u.protect && !InParty(u.id)).Take(num).ToList();
					Require(units.Count == num, ERR_SHORT, "素材の団員が足りません: " + code);
					units.ForEach(RemoveUnit);
					break;
				case 2:
					for (var n = 0; n < num; n++)
					{
						UseItem(code);
					}
					break;
				default:
					AddEvolveMaterial(code, -num);
					break;
				}
			}
		}
	}
}
