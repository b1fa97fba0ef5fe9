/*
 * Builds a small master set with MasterData.Zip, loads it through MasterUnzippedData and
 * MasterManager, and checks the model calculations that read it. These are retire gold, user level
 * progress, unit sorting, enhance exp and gold, and stamina recovery. Each test that needs masters
 * loads them again. Users are unpacked from a MessagePack map, so their fields are set by key as
 * from a response.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belrador.System;
using MsgPack;
using Xunit;

namespace Game.Tests
{
	public class ModelTests
	{
		// Two units, one weapon and the user's growth rows, loaded as Server.Master loads a download.
		static void LoadMasters()
		{
			var tables = new Dictionary<string, object[]>
			{
				{ "mst_unit", new object[] {
					new { code = "UNIT_A", rarity = 3, retire_exp = 100, retire_gold = 500, element_type = 1, mst_job_code = "JOB_FIGHTER", mst_growth_code = "unit" },
					new { code = "UNIT_B", rarity = 2, retire_exp = 80, retire_gold = 300, element_type = 2, mst_job_code = "JOB_KNIGHT", mst_growth_code = "unit" } } },
				{ "mst_item", new object[] {
					new { code = "WEAPON_A", rarity = 2, retire_exp = 40, retire_gold = 300, element_type = 1, mst_growth_code = "weapon" } } },
				{ "mst_growth_details", new object[] {
					new { mst_growth_code = "user", lv = 1, require_exp = 0, next_exp = 100 },
					new { mst_growth_code = "user", lv = 2, require_exp = 100, next_exp = 150 },
					new { mst_growth_code = "user", lv = 3, require_exp = 250, next_exp = 0 } } },
			};
			// The masters come from a zip made in memory and are read the same way as a downloaded
			// one.
			MasterManager.Instance.Load(MasterUnzippedData.ExtractMastersFromZipData(MasterData.Zip(tables)), null);
		}

		// A user as Server.UserInfo makes it: unpacked from the response, then PrepareStaminaCalc.
		static User UnpackUser(Dictionary<string, object> fields)
		{
			var packer = new ObjectPacker(true);
			User user = packer.Unpack<User>(packer.Pack(fields));
			// PrepareStaminaCalc must run after unpacking and before Stamina is read.
			user.PrepareStaminaCalc();
			return user;
		}

		[Fact]
		public void RetireGoldAddsTheRarityRateForEachLevelAboveOne()
		{
			LoadMasters();
			// unit: rarity from the unit itself (3: 400 a level); weapon: rarity from its master (2: 200 a level)
			Assert.Equal(500 + 4 * 400, new Unit(1, "UNIT_A", 1, 3, 5).RetireGold);
			Assert.Equal(300 + 2 * 200, new Weapon(1, "w", "w", "WEAPON_A", 1, 0, 3, 10, null, 1, 0, 0, 10, 0).RetireGold);
		}

		[Fact]
		public void UserLevelCalcCrossesALevelBoundaryAndStopsAtTheLast()
		{
			LoadMasters();
			// 90 exp lies within level 1 (0 to 100), so the next total is 100.
			LevelCalc calc = UnpackUser(new Dictionary<string, object> { { "exp", 90 } }).GetLevelCalc();
			Assert.Equal(1, calc.CurrentLevel);
			Assert.Equal(100f, calc.NextTotalExp);

			// Reaching exactly 100 gives level 2, whose next total is 100 + 150 = 250.
			calc.AddExp(10);
			Assert.Equal(2, calc.CurrentLevel);
			Assert.Equal(250f, calc.NextTotalExp);
			calc.AddExp(15);
			// 15 exp into level 2's span of 150 gives a ratio of 0.1.
			Assert.Equal(15f / 150f, calc.ExpRatio, 4);

			// Level 3 is the last row, with next_exp 0, so a large gain stops there.
			calc.AddExp(1000);
			Assert.Equal(3, calc.CurrentLevel);
		}

		[Theory]
		[InlineData((int)Sorter.Direction.ASC, new[] { 3, 1, 2 }, "昇順")]
		[InlineData((int)Sorter.Direction.DESC, new[] { 2, 1, 3 }, "降順")]
		public void UnitListSortsByTheSavedFieldAndDirection(int dir, int[] expectedIds, string dirLabel)
		{
			LoadMasters();
			SortSetting.UnitListSortField.Value = (int)UnitSorter.Field.Level;
			SortSetting.UnitListSortDir.Value = dir;
			// The levels are 5, 12 and 3, so ascending order gives IDs 3, 1, 2 and descending
			// gives 2, 1, 3.
			Unit[] units = { new Unit(1, "UNIT_A", 1, 3, 5), new Unit(2, "UNIT_B", 2, 2, 12), new Unit(3, "UNIT_A", 1, 3, 3) };

			string field, dirString;
			int type;
			Unit[] sorted = CommonUIMain.SortUnitsByCurrentSetting(units, out field, out dirString, out type);

			Assert.Equal(expectedIds, sorted.Select(u => u.ID).ToArray());
			// The input array keeps its order, because the sorted result is a new array.
			Assert.Equal(new[] { 1, 2, 3 }, units.Select(u => u.ID).ToArray());
			Assert.Equal("レベル", field);
			Assert.Equal(dirLabel, dirString);
		}

		[Fact]
		public void EnhanceGivesMoreExpForTheSameElementAndGoldPerMaterial()
		{
			LoadMasters();
			Unit baseUnit = new Unit(1, "UNIT_A", 1, 3, 5);
			Unit[] materials = { new Unit(2, "UNIT_A", 1, 3, 1), new Unit(3, "UNIT_B", 2, 2, 1) };

			EnhanceCalc calc = new EnhanceCalc(baseUnit, materials);

			// The same-element material gives 1.5 times its retire_exp, 100 * 3 / 2 = 150, and the
			// other gives its 80, for 230 in all.
			Assert.Equal(100 * 3 / 2 + 80, calc.GivenExp);
			// 2 materials times 5 times 100 is 1000 gold, so the cost grows with each material
			// added.
			Assert.Equal(2 * 5 * 100, calc.SpendGold);
		}

		[Theory]
		[InlineData(10, 50, 12, 12)]  // below the maximum: one AP per 5 minutes since stamina_recovered_at
		[InlineData(10, 50, 600, 50)] // recovery stops at the maximum
		[InlineData(60, 50, 600, 60)] // above the maximum (after an item) it stays
		public void StaminaRecoversFromItsRecoveryTime(int stamina, int max, int minutesAgo, int expected)
		{
			User user = UnpackUser(new Dictionary<string, object> {
				{ "stamina", stamina }, { "max_stamina", max },
				{ "stamina_recovered_at", ServerDate.Now.AddMinutes(-minutesAgo).ToISO8601() } });
			// Stamina recovers one AP per 5 minutes in whole steps. 12 minutes adds 2, taking 10
			// to 12. 600 minutes would add 120, but recovery stops at 50.
			Assert.Equal(expected, user.Stamina);
		}
	}
}
