/*
 * Builds small master tables in memory, zips them with MasterData.Zip, unzips them through
 * MasterResponse.ResponseData and loads them into the MasterManager or PeriodMasterManager
 * singleton, then checks what the Mst finders and BattleData return. The managers, ServerDate and
 * ClientInfo are shared state, so each load replaces what an earlier test left behind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belrador.System;
using Belrador.System.API;
using Belrador.System.Exception;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class MasterTests
	{
		// As Server.Master / PeriodMaster do with the downloaded response: unzip, then load.
		static List<float> LoadMasters(Dictionary<string, object[]> tables)
		{
			// Collects every progress value the load reports, so the caller can check that the
			// last one is 1.
			var progress = new List<float>();
			var unzipped = new MasterResponse.ResponseData { zipped_masters = MasterData.Zip(tables) }.Unzip();
			MasterManager.Instance.Load(unzipped, (title, p) => progress.Add(p));
			return progress;
		}

		static void LoadPeriodMasters(Dictionary<string, object[]> tables)
		{
			var unzipped = new MasterResponse.ResponseData { zipped_masters = MasterData.Zip(tables) }.Unzip();
			PeriodMasterManager.Instance.Load(unzipped, (title, p) => { });
		}

		/// <summary>
		/// Times are relative to ServerDate.Now, so the sale windows follow any adjusted server
		/// clock.
		/// </summary>
		static string At(double hours)
		{
			return ServerDate.Now.AddHours(hours).ToISO8601();
		}

		[Fact]
		public void LoadedUnitIsFoundByCodeAndAReloadReplacesTheTable()
		{
			// The row has a column that the asserts never read, and the unit still loads with the
			// fields that are read.
			var progress = LoadMasters(new Dictionary<string, object[]> {
				{ "mst_unit", new object[] { new { code = "UNIT_001", first_name = "Aria", rarity = 3, attack_skill_code_default = "SK_01", no_such_column = 1 } } },
			});
			var unit = MstUnit.FindByCode("UNIT_001");
			Assert.Equal("Aria", unit.FirstName);
			Assert.Equal(3, unit.Rarity);
			Assert.Equal("SK_01", unit.AttackSkillCodes.Default);
			Assert.Equal(1f, progress.Last());

			// Loads a table holding only UNIT_002; the asserts show a reload replaces the whole
			// table instead of merging, so UNIT_001 is no longer found.
			LoadMasters(new Dictionary<string, object[]> {
				{ "mst_unit", new object[] { new { code = "UNIT_002", first_name = "Bell" } } },
			});
			Assert.Equal(new[] { "UNIT_002" }, MstUnit.FindAll().Select(u => u.Code));
			Assert.Throws<MasterRecordNotFoundError>(() => MstUnit.FindByCode("UNIT_001"));
		}

		[Fact]
		public void SkillParameterWithNoMarkIsAPlainNumber()
		{
			LoadMasters(new Dictionary<string, object[]> {
				{ "mst_skills", new object[] { new { code = "SK_01", param_value1 = "50%", param_value2 = "20" } } },
				{ "mst_skill_specials", new object[] { new { code = "SP_01", param_value1 = "3" } } },
			});
			var skill = BattleData.GetSkillData("SK_01");
			Assert.Equal(new[] { 50f, 20f }, new[] { skill.GetParam(0), skill.GetParam(1) });
			// "50%" gives 50 with pattern 1, and "20" with no mark gives 20 with pattern 0.
			Assert.Equal(new[] { 1, 0 }, new[] { skill.GetParamPatten(0), skill.GetParamPatten(1) });
			Assert.Equal(3f, BattleData.GetSpecialData("SP_01").GetParam(0));
		}

		[Fact]
		public void AvailableSectionsAreTheDistinctSectionsOfTheGivenQuests()
		{
			LoadMasters(new Dictionary<string, object[]> {
				{ "mst_quest", new object[] {
					new { code = "Q_2_1_a", chapter = 2, chapter_name = "C2", section = 1, section_name = "S2-1" },
					new { code = "Q_1_2_a", chapter = 1, chapter_name = "C1", section = 2, section_name = "S1-2" },
					new { code = "Q_1_2_b", chapter = 1, chapter_name = "C1", section = 2, section_name = "S1-2" },
					new { code = "Q_1_1_a", chapter = 1, chapter_name = "C1", section = 1, section_name = "S1-1" },
				} },
			});
			// Q_1_1_a is not passed, so S1-1 is left out; the two Q_1_2 codes give one S1-2; the
			// unknown code adds nothing. Chapter 1 comes before chapter 2 in the result.
			var sections = MstQuest.FindAvailableSections(new[] { "Q_2_1_a", "Q_1_2_b", "Q_1_2_a", "Q_'" });
			Assert.Equal(new[] { "S1-2", "S2-1" }, sections.Select(s => s.SectionName));
			Assert.Equal(new[] { 1, 2 }, sections.Select(s => s.Chapter));
		}

		[Fact]
		public void GachasOnSaleAreTheOnesWithinTheirSaleDates()
		{
			LoadPeriodMasters(new Dictionary<string, object[]> {
				{ "mst_gachas", new object[] {
					new { code = "G_ON", gacha_type = 2, sale_start_at = At(-1), sale_end_at = At(1) },
					new { code = "G_ENDED", gacha_type = 5, sale_start_at = At(-2), sale_end_at = At(-1) },
					new { code = "G_COMING", gacha_type = 5, sale_start_at = At(1), sale_end_at = At(2) },
					new { code = "G_ALWAYS", gacha_type = 1, sale_start_at = "", sale_end_at = (string)null },
				} },
			});
			// G_ENDED and G_COMING fall outside their windows; G_ALWAYS has an empty start and a
			// null end and is still on sale.
			Assert.Equal(new[] { "G_ON", "G_ALWAYS" }, MstGacha.FindAvailables().Select(g => g.Code));
			Assert.True(MstGacha.IsDuringEvent);
			Assert.False(MstGacha.IsDuringSpecial);
		}

		[Fact]
		public void LoginWordIsPickedBySinceLastPlayAndTimeOfDayAndNotRepeated()
		{
			// The clock is set to 11:00 today so the time slot is fixed; the finally block resets
			// it even if an assert fails.
			ServerDate.Instance.Adjust(DateTime.Today.AddHours(11));	// Daytime
			try
			{
				ClientInfo.LastPlayAt.Value = ServerDate.Now.AddHours(-3);	// Less6Hours
				ClientInfo.LastPrincessWord.Value = "W_LAST";
				object Word(string code, int type, int since, int slot) => new { code, word_type = type, after_last_login = since, time_slot = slot };
				object Detail(string word, string princess) => new { code = word + princess, mst_princess_word_code = word, mst_princess_code = princess, text = word + " to " + princess };
				// W_LAST is the stored last word, so it is skipped as a repeat. W_SOON, W_NIGHT
				// and W_MOOD each differ in since-last-play, slot or type, which leaves only
				// W_HIT. Of its two details, the PRI_001 one is picked.
				LoadMasters(new Dictionary<string, object[]> {
					{ "mst_princess", new object[] { new { code = "PRI_001", name = "Princess" } } },
					{ "mst_princess_words", new object[] {
						Word("W_LAST", 1, 2, 2), Word("W_HIT", 1, 2, 2),
						Word("W_SOON", 1, 1, 2), Word("W_NIGHT", 1, 2, 3), Word("W_MOOD", 3, 2, 2),
					} },
					{ "mst_princess_word_details", new object[] {
						Detail("W_LAST", "PRI_001"), Detail("W_HIT", "PRI_002"), Detail("W_HIT", "PRI_001"),
					} },
				});
				var princess = new Princess(1, "PRI_001", 1, 100, null, null, null, null, null, null, null, null, null, null);

				Assert.Equal("W_HIT to PRI_001", princess.GetLoginWord().Text);
				// The picked word becomes the stored last word, so the next call will skip it.
				Assert.Equal("W_HIT", ClientInfo.LastPrincessWord.Value);
			}
			finally
			{
				ServerDate.Instance.Adjust(DateTime.Now);
			}
		}
	}
}
