using System;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// A quest as a player plays it, in-process: from Home the footer's Quest button, a chapter, a quest and its first
	// level, a helper, the party, the start (AP spent on the server), the battle scene, a retire from the pause menu,
	// and the Result scene with the server's battle closed; or the battle won by the party by itself (the engine's
	// trigger and contact messages), then Result with the server's gold paid and the next quest opened.
	public class QuestJobTests : IDisposable
	{
		public QuestJobTests()
		{
			Walk.Start();
		}

		public void Dispose()
		{
			Walk.Stop();
		}

		// Runs frames until the object is there and a moment more (as a player looks before tapping), then runs the command.
		static void Command(string line, string waitFor)
		{
			Walk.Command(line, waitFor, 60);
		}

		// The text of the label once it is there and filled.
		static string Label(string path)
		{
			Assert.True(Player.RunUntil(() => Walk.Label(path)?.Length > 0, 30f), "no " + path);
			return Walk.Label(path);
		}

		[Fact]
		public void QuestFromHomeStartsTheBattleSpendsApAndRetiresToResult()
		{
			Walk.NewPlayerToHome("Tester");
			Walk.FinishTutorialAndReturnHome();
			int ap, gold;
			lock (Walk.Server.State)
			{
				ap = Walk.Server.State.Stamina();
				gold = Walk.Server.State.user.gold;
			}

			// the chapter, its quest, the first level with its AP cost
			Command("click CommonUI/m_questButton", "CommonUI/m_questButton");
			Command("send Quest/m_questType/m_RumorChapterPanel/m_Grid/m_ChapterObj(Clone) OnChapterClick", "Quest/m_questType/m_RumorChapterPanel/m_Grid/m_ChapterObj(Clone)");
			Assert.Equal("第一章 旅立ちはじまりの草原", Label("Quest/m_questType/m_RumorPanel/m_chapterName"));
			Command("send Quest/m_questType/m_RumorPanel/m_Grid/m_listItemPrefab(Clone) OnSelect", "Quest/m_questType/m_RumorPanel/m_Grid/m_listItemPrefab(Clone)/m_labelName");
			Assert.Equal("3", Label("Quest/m_questType/m_questDetailPanel/m_Level1/AP/Number"));
			Command("send Quest/m_questType/m_questDetailPanel TransitionToHelperSelectLevel1", "Quest/m_questType/m_questDetailPanel/m_Level1");

			// a helper, then the party screen shows the quest; the start spends its AP on the server
			Command("send Quest/HelperSelect/m_grid/m_listItemPrefab(Clone) RowSelected", "Quest/HelperSelect/m_grid/m_listItemPrefab(Clone)/m_name");
			Assert.Equal("草原の入口", Label("Quest/PartySelect/m_NameLabel"));
			Command("send Quest/PartySelect GoBattle", "Quest/PartySelect/m_GotoQuestButton");
			Walk.UntilScene<BattleMain>();
			lock (Walk.Server.State)
			{
				Assert.Equal(ap - 3, Walk.Server.State.Stamina());
				Assert.Equal("Q_1_1_1", Walk.Server.State.battle.mst_quest_code);
			}

			// the battle runs its clock; a retire from the pause menu ends it
			Assert.True(Player.RunUntil(() => GameObject.Find("BattleTotalUI/m_BattleUI/m_TimeLabel") != null, 60f), "the battle did not start");
			Player.RunFrames(300);
			Command("send BattleMain BattlePause", "BattleMain");
			Command("send BattleTotalUI/m_BattleUIPause OnEndQuest", "BattleTotalUI/m_BattleUIPause");
			Player.RunFrames(90);
			Command("send BattleTotalUI/m_BattleUIPause OnEndQuestYes", "BattleTotalUI/m_BattleUIPause");
			Command("send BattleTotalUI/m_BattleUIPause/m_SerifFrame OnSkip", "BattleTotalUI/m_BattleUIPause/m_SerifFrame");
			Walk.UntilScene<Result>();
			Assert.Equal("草原の入口 ノーマル", Label("Result/m_Title"));
			Assert.True(Player.RunUntil(() => { lock (Walk.Server.State) { return Walk.Server.State.battle == null; } }, 30f), "the battle was not closed");
			lock (Walk.Server.State)
			{
				Assert.Equal(gold, Walk.Server.State.user.gold);
			}
		}

		[Fact]
		public void QuestFromHomeIsWonToResultWithTheRewardsPaid()
		{
			Walk.NewPlayerToHome("Tester");
			Walk.FinishTutorialAndReturnHome();
			int gold;
			lock (Walk.Server.State)
			{
				gold = Walk.Server.State.user.gold;
				Assert.Null(Walk.Server.State.Quest("Q_1_1_2"));
			}
			Command("click CommonUI/m_questButton", "CommonUI/m_questButton");
			Command("send Quest/m_questType/m_RumorChapterPanel/m_Grid/m_ChapterObj(Clone) OnChapterClick", "Quest/m_questType/m_RumorChapterPanel/m_Grid/m_ChapterObj(Clone)");
			Command("send Quest/m_questType/m_RumorPanel/m_Grid/m_listItemPrefab(Clone) OnSelect", "Quest/m_questType/m_RumorPanel/m_Grid/m_listItemPrefab(Clone)/m_labelName");
			Command("send Quest/m_questType/m_questDetailPanel TransitionToHelperSelectLevel1", "Quest/m_questType/m_questDetailPanel/m_Level1");
			Command("send Quest/HelperSelect/m_grid/m_listItemPrefab(Clone) RowSelected", "Quest/HelperSelect/m_grid/m_listItemPrefab(Clone)/m_name");
			Command("send Quest/PartySelect GoBattle", "Quest/PartySelect/m_GotoQuestButton");
			Walk.UntilScene<BattleMain>();

			// no input: the party fights until the enemies are beaten, and the win ends the quest on the server
			Walk.UntilScene<Result>(300f);
			Assert.Equal("草原の入口 ノーマル", Label("Result/m_Title"));
			int paid = int.Parse(Label("Result/m_Gold"));
			Assert.True(paid >= 150, "paid " + paid);
			Assert.True(Player.RunUntil(() => { lock (Walk.Server.State) { return Walk.Server.State.battle == null; } }, 30f), "the battle was not closed");
			lock (Walk.Server.State)
			{
				Assert.Equal(gold + paid, Walk.Server.State.user.gold);
				Assert.Equal(1, Walk.Server.State.Quest("Q_1_1_1").cleared_times);
				Assert.NotNull(Walk.Server.State.Quest("Q_1_1_2"));
			}
		}
	}
}
