/*
 * Covers the weapon screens from a player's side, and checks both the screen and the server state
 * after each step. The constructor and Dispose start and stop the in-process server through Walk.
 * Each test therefore registers a fresh player against the seed data. Tests take a snapshot of
 * gold, pieces or weapons from Walk.Server.State, read the costs the screen shows, confirm through
 * YesNoDialog, and then compare labels and server state against those numbers. Every read of
 * Walk.Server.State happens inside a lock on that object. CloseResultAtServerLevel is shared by
 * both enhancement flows, and WeaponId links a listed icon to its server weapon.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The weapon screens as a player past the tutorial uses them from Home: the footer's Party button opens PartyMenu,
	// whose weapon handlers (sent: the menu's buttons are not bound yet) open the list, enhance, piece enhance and sell scenes.
	// Each sends its weapons/* request, shows the result and leaves the server's weapons, pieces and gold changed. PartyMenu's
	// Equip button opens the equip scene, whose Remove button takes a unit's weapon off (units/equip).
	public class WeaponJobTests : IDisposable
	{
		public WeaponJobTests()
		{
			// xUnit creates a new instance for each test, so every test gets its own server start
			// here and its own stop in Dispose.
			Walk.Start();
		}

		public void Dispose()
		{
			Walk.Stop();
		}

		// A registered player past the tutorial, started again to Home, then Party, its weapon tab and the weapon scene's button.
		static void OpenFromPartyMenu(string button)
		{
			Walk.NewPlayerToHome("Tester");
			Walk.FinishTutorialAndReturnHome();
			Walk.Command("click CommonUI/m_footerMenu/m_partyButton");
			// Waits for the weapon tab to exist and then runs 10 more frames before clicking it,
			// so the tab's sub-buttons can be found next.
			Walk.Command("click PartyMenu/m_Weapon", "PartyMenu/m_Weapon", 10);
			Walk.Command("click PartyMenu/m_WeaponObj/" + button, "PartyMenu/m_WeaponObj/" + button);
		}

		static int WeaponId(string icon)
		{
			// Reads the server ID from the icon's ItemIcon data, which lets a listed icon be
			// matched with Walk.Server.State.Weapon.
			return GameObject.Find(icon).GetComponent<ItemIcon>().WeaponData.ID;
		}

		static void RunUntilLabel(string path, string text)
		{
			Assert.True(Player.RunUntil(() => Walk.Label(path) == text, 30f), path + " is not " + text + " but " + Walk.Label(path));
		}

		// The result popup counts the exp up to the level and exp the server gave the base weapon, then a tap closes it.
		static void CloseResultAtServerLevel(int baseId)
		{
			// Expected texts come from the server's base weapon. For example, lv 3, real_max_lv
			// 40, NextTotalExp 120 and CurrentExp 95 give "3/40" and "25".
			string level, next;
			lock (Walk.Server.State)
			{
				var weapon = Walk.Server.State.Weapon(baseId);
				var calc = weapon.ToWeapon().GetLevelCalc();
				level = weapon.lv + "/" + weapon.real_max_lv;
				next = ((int)calc.NextTotalExp - (int)calc.CurrentExp).ToString();
			}
			RunUntilLabel("WeaponStrangePowerUp(Clone)/m_BaseLv", level);
			RunUntilLabel("WeaponStrangePowerUp(Clone)/m_BaseNextLv", next);
			// The tap has no object path; the popup must then disappear within 30 seconds.
			Walk.Command("click");
			Assert.True(Player.RunUntil(() => GameObject.Find("WeaponStrangePowerUp(Clone)") == null, 30f), "the result popup stays");
		}

		[Fact]
		public void ListShowsEachWeaponAndAHeldIconItsDetailUntilBack()
		{
			// The #n suffix chooses among the grid's same-named icons, counting from 1.
			const string Icons = "Weaponlist/m_Grid/ItemIcon(Clone)";
			OpenFromPartyMenu("WeaponList");
			// The first icon's level label appearing means the list has loaded.
			RunUntilLabel(Icons + "#1/m_level", "Lv.1");
			lock (Walk.Server.State)
			{
				// The count label reads owned/max, for example "12/100". No icon exists at number
				// owned+1, so the grid ends at the last weapon.
				Assert.Equal(Walk.Server.State.weapons.Count + "/" + Walk.Server.State.user.max_weapons, Walk.Label("Weaponlist/m_WeaponListMax"));
				Assert.Null(GameObject.Find(Icons + "#" + (Walk.Server.State.weapons.Count + 1)));
			}

			// The icon is pressed rather than clicked, and that opens the detail.
			Walk.Command("press " + Icons + "#1 1");
			Assert.True(Player.RunUntil(() => GameObject.Find("WeaponDetail(Clone)/m_name") != null, 30f), "no detail");
			lock (Walk.Server.State)
			{
				var weapon = Walk.Server.State.Weapon(WeaponId(Icons + "#1"));
				Assert.Equal(weapon.MstItem.Name, Walk.Label("WeaponDetail(Clone)/m_name"));
				Assert.Equal(weapon.lv + "/" + weapon.real_max_lv, Walk.Label("WeaponDetail(Clone)/m_level"));
				Assert.Equal(weapon.attack.ToString(), Walk.Label("WeaponDetail(Clone)/m_attack"));
			}
			Walk.Command("click WeaponDetail(Clone)/BackButton");
			// Closing counts as done only when the detail has gone and the common back button is
			// there again.
			Assert.True(Player.RunUntil(() => GameObject.Find("WeaponDetail(Clone)") == null && GameObject.Find("CommonUI/m_backButton") != null, 30f), "the detail stays");
		}

		[Fact]
		public void EnhancingWithTwoWeaponsSpendsThemAndGoldAndRaisesTheLevel()
		{
			const string Materials = "WeaponStrange/m_WeaponSelect/m_Grid/ItemIcon(Clone)";
			OpenFromPartyMenu("WeaponStrange");
			Walk.Command("click WeaponStrange/m_BaseSelect/m_Grid/ItemIcon(Clone)#1", "WeaponStrange/m_BaseSelect/m_Grid/ItemIcon(Clone)#1/m_level");
			Assert.True(Player.RunUntil(() => GameObject.Find(Materials + "#2/m_level") != null, 30f), "no materials listed");
			// The base ID comes from the WeaponStrange controller rather than from an icon.
			int baseId = UnityEngine.Object.FindObjectOfType<WeaponStrange>().BaseWeapon.ID;
			int[] materials = { WeaponId(Materials + "#1"), WeaponId(Materials + "#2") };
			int gold;
			lock (Walk.Server.State)
			{
				gold = Walk.Server.State.user.gold;
			}

			Walk.Command("click " + Materials + "#1");
			Walk.Command("click " + Materials + "#2");
			// "2/10" means two materials are chosen, against the limit of 10 that is shown.
			Assert.Equal("2/10", Walk.Label("WeaponStrange/m_WeaponSelect/m_SelectNumber"));
			int givenExp = int.Parse(Walk.Label("WeaponStrange/m_WeaponSelect/m_ExpLabel"));
			// The exp and gold shown before confirming are what the server must match afterwards:
			// the base weapon's exp must equal givenExp, and gold must drop by spentGold.
			int spentGold = int.Parse(Walk.Label("WeaponStrange/m_WeaponSelect/m_GoldLabel"));
			Walk.Command("send WeaponStrange/m_WeaponSelect OnFixPress");
			Walk.Command("click YesNoDialog(Clone)/m_yesButton", "YesNoDialog(Clone)/m_yesButton");
			Assert.True(Player.RunUntil(() => GameObject.Find("WeaponStrangePowerUp(Clone)") != null, 30f), "no result popup");
			CloseResultAtServerLevel(baseId);

			RunUntilLabel("CommonUI/m_statusPanel/m_gold", (gold - spentGold).ToString());
			Assert.Equal("0/10", Walk.Label("WeaponStrange/m_WeaponSelect/m_SelectNumber"));
			lock (Walk.Server.State)
			{
				var weapon = Walk.Server.State.Weapon(baseId);
				Assert.Equal(givenExp, weapon.exp);
				Assert.True(weapon.lv > 1);
				Assert.Equal(weapon.lv + "/" + weapon.real_max_lv, Walk.Label("WeaponStrange/m_WeaponSelect/m_BaseLv"));
				Assert.Equal(weapon.attack.ToString(), Walk.Label("WeaponStrange/m_WeaponSelect/m_BaseAttack"));
				// Both material weapons have been removed from the server.
				Assert.All(materials, id => Assert.Null(Walk.Server.State.Weapon(id)));
				Assert.Equal(gold - spentGold, Walk.Server.State.user.gold);
			}
		}

		[Fact]
		public void EnhancingWithTypedPiecesSpendsThemUpToWhatIsOwned()
		{
			const string Select = "WeaponPieceStrange/m_PieceSelect";
			OpenFromPartyMenu("WeaponPieceStrange");
			Walk.Command("click WeaponPieceStrange/m_BaseSelect/m_Grid/ItemIcon(Clone)#1", "WeaponPieceStrange/m_BaseSelect/m_Grid/ItemIcon(Clone)#1/m_level");
			int baseId = UnityEngine.Object.FindObjectOfType<WeaponPiece>().BaseWeapon.ID;
			int gold, fire, water, thunder;
			lock (Walk.Server.State)
			{
				gold = Walk.Server.State.user.gold;
				fire = Walk.Server.State.element_pieces.fire;
				water = Walk.Server.State.element_pieces.water;
				thunder = Walk.Server.State.element_pieces.thunder;
			}
			// The fire count matching the server's figure means the pieces have reached the
			// screen.
			RunUntilLabel(Select + "/m_PieceFire", fire.ToString());

			// three fire pieces, and more water pieces than are owned: all of them
			Walk.Command("type " + Select + "/m_PieceFireBar/m_PieceInput 3");
			Walk.Command("type " + Select + "/m_PieceWaterBar/m_PieceInput " + (water + 4));
			Assert.Equal((fire - 3).ToString(), Walk.Label(Select + "/m_PieceFire"));
			Assert.Equal(water.ToString(), Walk.Label(Select + "/m_PieceWaterBar/m_PieceLabel"));
			// For example, with 7 water owned, typing 11 is cut to 7, so the bar shows 7 and the
			// remaining water shows 0. With 10 fire, typing 3 leaves 7.
			Assert.Equal("0", Walk.Label(Select + "/m_PieceWater"));
			int spentGold = int.Parse(Walk.Label(Select + "/m_GoldLabel"));
			Walk.Command("click " + Select + "/m_Button");
			Walk.Command("click YesNoDialog(Clone)/m_yesButton", "YesNoDialog(Clone)/m_yesButton");
			Assert.True(Player.RunUntil(() => GameObject.Find("WeaponStrangePowerUp(Clone)") != null, 30f), "no result popup");
			CloseResultAtServerLevel(baseId);

			RunUntilLabel("CommonUI/m_statusPanel/m_gold", (gold - spentGold).ToString());
			Assert.Equal((fire - 3).ToString(), Walk.Label(Select + "/m_PieceFire"));
			// After enhancing, the fire input is back to 0 and the remaining fire stays at fire-3.
			Assert.Equal("0", Walk.Label(Select + "/m_PieceFireBar/m_PieceLabel"));
			lock (Walk.Server.State)
			{
				Assert.Equal(fire - 3, Walk.Server.State.element_pieces.fire);
				Assert.Equal(0, Walk.Server.State.element_pieces.water);
				// Thunder had no input, so it is unchanged.
				Assert.Equal(thunder, Walk.Server.State.element_pieces.thunder);
				Assert.True(Walk.Server.State.Weapon(baseId).lv > 1);
				Assert.Equal(gold - spentGold, Walk.Server.State.user.gold);
			}
		}

		[Fact]
		public void RemovingTheEquippedWeaponLeavesTheUnitWithNothingMoreToRemove()
		{
			const string Icons = "Equipchange/m_EquipMemberSelect/m_Grid/UnitIcon(Clone)#";
			Walk.NewPlayerToHome("Tester");
			Walk.FinishTutorialAndReturnHome();
			Walk.Command("click CommonUI/m_footerMenu/m_partyButton");
			Walk.Command("click PartyMenu/m_Equip", "PartyMenu/m_Equip", 10);
			int unitId;
			lock (Walk.Server.State)
			{
				// The first weapon held by any unit (unit_id above 0) decides which unit is
				// opened.
				unitId = Walk.Server.State.weapons.First(w => w.unit_id > 0).unit_id;
			}
			Assert.True(Player.RunUntil(() => GameObject.Find(Icons + "1") != null, 30f), "no units listed");
			int n = 1;
			// Steps through #1, #2 and so on until an icon's unit matches that unit.
			while (GameObject.Find(Icons + n).GetComponent<UnitIcon>().UnitData.ID != unitId)
			{
				n++;
			}
			Walk.Command("click " + Icons + n);
			var equip = UnityEngine.Object.FindObjectOfType<EquipMain>();
			Assert.Equal(unitId, equip.UnitData.ID);
			Assert.NotNull(equip.UnitData.Weapon);

			Walk.Command("click Equipchange/RemoveButton");
			Walk.Command("click OkDialog(Clone)/m_okButton", "OkDialog(Clone)/m_okButton");
			Assert.True(Player.RunUntil(() => GameObject.Find("OkDialog(Clone)") == null, 30f), "the dialog stays");
			lock (Walk.Server.State)
			{
				// No server weapon carries this unit's ID any more.
				Assert.DoesNotContain(Walk.Server.State.weapons, w => w.unit_id == unitId);
			}
			// the unit holds nothing now: a second tap sends nothing and opens no dialog
			Walk.Command("click Equipchange/RemoveButton");
			Player.RunFrames(60);
			// Sixty frames pass before checking that no dialog appeared.
			Assert.Null(GameObject.Find("OkDialog(Clone)"));
			Assert.Null(equip.UnitData.Weapon);
		}

		[Fact]
		public void SellingTwoWeaponsShowsTheTotalAndAddsItToTheGold()
		{
			const string Icons = "WeaponSell/m_Grid/ItemIcon(Clone)";
			OpenFromPartyMenu("WeaponSell");
			Assert.True(Player.RunUntil(() => GameObject.Find(Icons + "#2/m_level") != null, 30f), "no weapons listed");
			int[] sold = { WeaponId(Icons + "#1"), WeaponId(Icons + "#2") };
			int gold, weapons;
			lock (Walk.Server.State)
			{
				gold = Walk.Server.State.user.gold;
				weapons = Walk.Server.State.weapons.Count;
				// only weapons no unit holds are for sale
				Assert.Equal(Walk.Server.State.weapons.Count(w => w.unit_id == 0).ToString(), Walk.Label("WeaponSell/m_WeaponListMax"));
			}

			Walk.Command("click " + Icons + "#1");
			Walk.Command("click " + Icons + "#2");
			// "2/30" means two weapons are chosen, against a limit of 30.
			Assert.Equal("2/30", Walk.Label("WeaponSell/m_SelectNumber"));
			// The total is read before confirming and must be positive, so the gold check shows a
			// real increase.
			int total = int.Parse(Walk.Label("WeaponSell/m_SaleNumber"));
			Assert.True(total > 0);
			Walk.Command("send WeaponSell OnFixPress");
			Walk.Command("click YesNoDialog(Clone)/m_yesButton", "YesNoDialog(Clone)/m_yesButton");
			Assert.True(Player.RunUntil(() => GameObject.Find("OkDialog(Clone)/m_descriptionLable") != null, 30f), "no sale dialog");
			Assert.Equal("売却完了", Walk.Label("OkDialog(Clone)/m_titleLable"));
			// The description contains the same total; for example, 300 gives
			// "選択した武器を\n300ゴールドで売却しました。".
			Assert.Equal("選択した武器を\n" + total + "ゴールドで売却しました。", Walk.Label("OkDialog(Clone)/m_descriptionLable"));
			Walk.Command("click OkDialog(Clone)/m_okButton");

			RunUntilLabel("CommonUI/m_statusPanel/m_gold", (gold + total).ToString());
			RunUntilLabel("WeaponSell/m_SelectNumber", "0/30");
			lock (Walk.Server.State)
			{
				Assert.All(sold, id => Assert.Null(Walk.Server.State.Weapon(id)));
				// The server's weapon count drops by exactly the two weapons sold.
				Assert.Equal(weapons - 2, Walk.Server.State.weapons.Count);
				Assert.Equal(gold + total, Walk.Server.State.user.gold);
			}
		}
	}
}
