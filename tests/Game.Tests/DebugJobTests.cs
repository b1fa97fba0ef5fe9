using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The debug scenes, each booted by name as a developer starts it, after a new player's first start: the API viewer
	// shows the users/info and units/list answers that the client saved on the way; the open-quests scene's "All"
	// opens every quest, and the Quest screen shows them; the battle start test starts its quest and loads the battle
	// with the player's party and the helper.
	public class DebugJobTests : IDisposable
	{
		public DebugJobTests()
		{
			Walk.Start();
		}

		public void Dispose()
		{
			Walk.Stop();
		}

		// The value label that DebugAPI.TableView lays beside the label of the property's name ("" for the table of one
		// record, "n_" for record n's table); null when the table has no such property.
		static string TableValue(string table, string record, string property)
		{
			for (int i = 0; GameObject.Find(table + "/PropertyLabel_" + record + i) != null; i++)
			{
				if (Walk.Label(table + "/PropertyLabel_" + record + i) == property + ":")
				{
					return Walk.Label(table + "/ListLabel_" + record + i);
				}
			}
			return null;
		}

		[Fact]
		public void ApiViewerShowsTheSavedUserInfoAndUnitList()
		{
			Walk.NewPlayerToHome("Tester");

			Player.Boot("DebugAPIMenu");
			Walk.Command("send DebugAPIMenu GoToUserInfo");
			Walk.UntilScene<DebugAPIUserInfo>();
			Player.RunFrames(2);
			Assert.Equal("Tester", TableValue("Table", "", "Name"));
			lock (Walk.Server.State)
			{
				Assert.Equal(Walk.Server.State.user.gold.ToString(), TableValue("Table", "", "Gold"));
			}

			Player.Boot("DebugAPIMenu");
			Walk.Command("send DebugAPIMenu GoToUnitList");
			Walk.UntilScene<DebugAPIUnitList>();
			Player.RunFrames(2);
			lock (Walk.Server.State)
			{
				Assert.Equal(Walk.Server.State.units[0].mst_unit_code, TableValue("UnitTable_0", "0_", "MstUnitCode"));
			}
			Assert.Null(GameObject.Find("UnitTable_1"));
		}

		[Fact]
		public void OpenAllQuestsOpensEveryTypeAndTheQuestScreenShowsThem()
		{
			Walk.NewPlayerToHome("Tester");

			Player.Boot("DebugOpenQuests");
			Walk.Command("send DebugOpenQuests OnUnlockAll", "DebugOpenQuests");
			Assert.True(Player.RunUntil(() => Walk.Label("ErrorDialog(Clone)/m_descriptionLable") == "全クエストを開放しました", 30f), "no dialog");
			lock (Walk.Server.State)
			{
				Assert.Contains(Walk.Server.State.quests, q => q.mst_quest_code == "Q_1_2_2");
				Assert.Contains(Walk.Server.State.quests, q => q.mst_quest_code == "Q_E_2");
			}

			// the rumor chapters: the castle's section, opened, above the first one
			Walk.FinishTutorialAndBootHome();
			Walk.UntilScene<HomeMain>();
			Walk.Command("click CommonUI/m_footerMenu/m_questButton", "CommonUI/m_footerMenu/m_questButton", 30);
			const string chapters = "Quest/m_questType/m_RumorChapterPanel/m_Grid/";
			Assert.True(Player.RunUntil(() => Walk.Label(chapters + "m_ChapterObj(Clone)#2/m_ChapterName") != null, 60f), "one chapter");
			Assert.Equal("第一章 旅立ち 霧の古城", Walk.Label(chapters + "m_ChapterObj(Clone)#1/m_ChapterName"));
			Assert.Equal("第一章 旅立ち はじまりの草原", Walk.Label(chapters + "m_ChapterObj(Clone)#2/m_ChapterName"));
		}

		[Fact]
		public void BattleStartTestStartsItsQuestAndLoadsTheBattleWithTheParty()
		{
			Walk.NewPlayerToHome("Tester");

			Player.Boot("BattleStartTest");
			Walk.Command("send BattleStartTest ReinforcementList_OnClick", "BattleStartTest");
			Walk.Command("wait 2");
			Walk.Command("send BattleStartTest BattleStart_OnClick");
			Assert.True(Player.RunUntil(() => BattleData.GetBattleInfo() != null && BattleData.GetBattleInfo().QuestCode == "QUE_RUM_NORMAL_1_1_1", 30f), "no battle loaded");
			lock (Walk.Server.State)
			{
				Assert.Equal("QUE_RUM_NORMAL_1_1_1", Walk.Server.State.battle.mst_quest_code);
			}
			Assert.True(BattleData.GetCharacterUnitData()[0].Leader);
			Assert.True(BattleData.GetHelperUnitData().Helper);
		}
	}
}
