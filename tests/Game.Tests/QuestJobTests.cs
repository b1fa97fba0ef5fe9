using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// A quest as a player plays it, in-process: from Home the footer's Quest button, a chapter, a quest and its first level, a
	// helper, the party, the start (AP spent on the server) and the battle. A retire from the pause menu to Result; a win
	// (the party fights by itself through the engine's trigger and contact messages) through Result, ItemResult and
	// PrincessJudge's boxes to Home; a wiped party's continue for a crystal, then the battle's crystal shop when too few are
	// left; an event quest with a helper who is not a friend: the friend offer, then the story after its ooparts.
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

			// the chapter, its quest, the first level and a helper: the party screen shows the quest; the start spends its AP
			ChooseQuest("m_listItemPrefab(Clone)#1");
			Assert.Equal("草原の入口", Label("Quest/PartySelect/m_NameLabel"));
			Assert.Equal("3", Label("Quest/PartySelect/m_APLabel"));
			Command("click Quest/PartySelect/m_GotoQuestButton", "Quest/PartySelect/m_GotoQuestButton");
			Walk.UntilScene<BattleMain>();
			lock (Walk.Server.State)
			{
				Assert.Equal(ap - 3, Walk.Server.State.Stamina());
				Assert.Equal("Q_1_1_1", Walk.Server.State.battle.mst_quest_code);
			}

			// the battle runs its clock; a retire from the pause menu ends it
			Assert.True(Player.RunUntil(() => GameObject.Find("BattleTotalUI/m_BattleUI/m_TimeLabel") != null, 60f), "the battle did not start");
			Player.RunFrames(300);
			Command("send BattleTotalUI/m_BattleUI/m_BattleSpeed Pause", "BattleTotalUI/m_BattleUI/m_BattleSpeed");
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

		// From Home's footer to the party screen: the chapter, the quest's row, its first level and the helper of the row given,
		// whose name it returns.
		static string ChooseQuest(string helperRow)
		{
			Command("click CommonUI/m_footerMenu/m_questButton", "CommonUI/m_footerMenu/m_questButton");
			Command("click Quest/m_questType/m_RumorChapterPanel/m_Grid/m_ChapterObj(Clone)", "Quest/m_questType/m_RumorChapterPanel/m_Grid/m_ChapterObj(Clone)");
			Command("click Quest/m_questType/m_RumorPanel/m_Grid/m_listItemPrefab(Clone)/m_Back", "Quest/m_questType/m_RumorPanel/m_Grid/m_listItemPrefab(Clone)/m_labelName");
			Command("click Quest/m_questType/m_questDetailPanel/m_Level1", "Quest/m_questType/m_questDetailPanel/m_Level1/AP/Number");
			string helper = Label("Quest/HelperSelect/m_grid/" + helperRow + "/m_name");
			Command("click Quest/HelperSelect/m_grid/" + helperRow, "Quest/HelperSelect/m_grid/" + helperRow + "/m_name");
			return helper;
		}

		// The reward dialogs, from the first clear's crystals on, closed, then a tap anywhere (the screen waits for it).
		static void CloseDialogsAndTap()
		{
			Assert.True(Player.RunUntil(() => Walk.Label("OkDialog(Clone)/m_titleLable") == "初回クリア報酬", 60f), "no first clear reward");
			while (Player.RunUntil(() => GameObject.Find("OkDialog(Clone)/m_okButton") != null, 3f))
			{
				Walk.Command("click OkDialog(Clone)/m_okButton");
			}
			Walk.Command("click");
		}

		// The boxes of PrincessJudge opened one by one: the princess's line, the box's effect, her comment, the item's dialog.
		static void OpenBoxes(int boxes)
		{
			if (Player.RunUntil(() => GameObject.Find("Tutorial31_01_Result(Clone)/m_nextButton") != null, 10f))
			{
				Walk.Command("click Tutorial31_01_Result(Clone)/m_nextButton");
			}
			for (int i = 0; i < boxes; i++)
			{
				Command("click PrincessJudge/m_NextButton", "PrincessJudge/m_NextButton");
				Assert.True(Player.RunUntil(() => GameObject.Find("PrincessJudge/m_NextButton") == null, 10f), "the box did not open");
				Command("click PrincessJudge/m_NextButton", "PrincessJudge/m_NextButton");
				Command("click OkDialog(Clone)/m_okButton", "OkDialog(Clone)/m_okButton");
			}
		}

		[Fact]
		public void QuestFromHomeIsWonThroughResultItemResultAndPrincessJudgeToHome()
		{
			Walk.NewPlayerToHome("Tester");
			Walk.FinishTutorialAndReturnHome();
			int gold, water;
			lock (Walk.Server.State)
			{
				gold = Walk.Server.State.user.gold;
				water = Walk.Server.State.evolve_materials.Where(m => m.mst_evolve_material_code == "EVO_WATER").Sum(m => m.num);
				Assert.Null(Walk.Server.State.Quest("Q_1_1_2"));
			}
			Assert.Equal("ロベルト", ChooseQuest("m_listItemPrefab(Clone)#1"));
			Command("click Quest/PartySelect/m_GotoQuestButton", "Quest/PartySelect/m_GotoQuestButton");
			Walk.UntilScene<BattleMain>();

			// no input: the party fights until the enemies are beaten, and the win ends the quest on the server
			Walk.UntilScene<Result>(300f);
			Assert.Equal("草原の入口 ノーマル", Label("Result/m_Title"));
			int paid = int.Parse(Label("Result/m_Gold"));
			// the clear bonus that Result shows (10 % a bonus) is paid on the quest's gold and the beaten enemies' drops
			int bonus = int.Parse(Label("Result/m_GoldBonusNumber").TrimEnd('%'));
			Assert.True(bonus > 0);
			lock (Walk.Server.State)
			{
				int drops = Walk.Server.Masters.Rows("quest_enemies").Where(e => (string)e["mst_quest_code"] == "Q_1_1_1").Sum(e => (int)e["drop_gold"]);
				Assert.Equal((150 + drops) * (100 + bonus) / 100, paid);
				Assert.Equal(gold + paid, Walk.Server.State.user.gold);
				Assert.Equal(1, Walk.Server.State.Quest("Q_1_1_1").cleared_times);
				Assert.NotNull(Walk.Server.State.Quest("Q_1_1_2"));
			}

			// the bonus badges' tween lets the gauges run, then the first clear's crystals and a tap: the boxes, then PrincessJudge
			CloseDialogsAndTap();
			Command("click ItemResult/m_OkButton", "ItemResult/m_OkButton");
			Walk.UntilScene<PrincessJudge>();
			OpenBoxes(1);
			Walk.UntilScene<HomeMain>();
			lock (Walk.Server.State)
			{
				Assert.Equal(water + 1, Walk.Server.State.evolve_materials.Where(m => m.mst_evolve_material_code == "EVO_WATER").Sum(m => m.num));
			}
		}

		[Fact]
		public void WipedPartyContinuesForACrystalThenTooFewCrystalsOpenTheBattleShop()
		{
			Walk.NewPlayerToHome("Tester");
			Walk.FinishTutorialAndReturnHome();
			lock (Walk.Server.State)
			{
				// the first quest's enemies beat the party at once; one crystal for one continue
				foreach (var enemy in Walk.Server.Masters.Rows("quest_enemies").Where(e => (string)e["mst_quest_code"] == "Q_1_1_1"))
				{
					enemy["attack"] = 5000;
					enemy["hp"] = 60000;
				}
				Walk.Server.State.user.crystal = 1;
			}
			ChooseQuest("m_listItemPrefab(Clone)#1");
			Command("click Quest/PartySelect/m_GotoQuestButton", "Quest/PartySelect/m_GotoQuestButton");
			Walk.UntilScene<BattleMain>();

			// the wiped party's continue window, a yes: the crystal is spent and the party fights on until it is wiped again
			const string pause = "BattleTotalUI/m_BattleUIPause";
			Assert.True(Player.RunUntil(() => Walk.Label(pause + "/m_CrystalLabel") == "（現在の所持数：1個）", 120f), "no wipe");
			Command("send " + pause + " OnContinueQuest", pause + "/m_ContinueWindow");
			Command("send " + pause + " OnContinueYes", pause + "/m_CheckWindow");
			Assert.True(Player.RunUntil(() => GameObject.Find(pause + "/m_ContinueWindow") != null && Walk.Label(pause + "/m_CrystalLabel") == "（現在の所持数：0個）", 120f), "no second wipe");
			lock (Walk.Server.State)
			{
				Assert.Equal(0, Walk.Server.State.user.crystal);
				Assert.Equal(1, Walk.Server.State.battle.continues);
			}

			// no crystal left: the server refuses, and a yes opens the battle's crystal shop in place of the pause
			Command("send " + pause + " OnContinueQuest", pause + "/m_ContinueWindow");
			Command("send " + pause + " OnContinueYes", pause + "/m_CheckWindow");
			Assert.True(Player.RunUntil(() => Walk.Label("YesNoDialog(Clone)/m_descriptionLable") == "クリスタルが足りません\nクリスタルショップに移動しますか？", 30f), "no shop offer");
			Walk.Command("click YesNoDialog(Clone)/m_yesButton");
			Command("send AgeVerification(Clone) OnOver19", "AgeVerification(Clone)");
			Assert.Equal("クリスタル1個", Label("BattleTotalUI/BattleShop/m_Grid/m_CrystalFrame(Clone)#1/m_NameLabel"));
			Assert.Null(GameObject.Find(pause));

			// the shop closed, the pause is back; giving up loses the quest
			Walk.Command("send BattleTotalUI/BattleShop OnEnd");
			Command("send " + pause + " OnContinueNo", pause + "/m_CheckWindow");
			Command("send " + pause + " OnContinueEndQuest", pause + "/m_ContinueWindow");
			Command("send " + pause + " OnEndQuestYes", pause + "/m_RerireWindow");
			Command("send " + pause + "/m_SerifFrame OnSkip", pause + "/m_SerifFrame");
			Walk.UntilScene<Result>();
			Assert.True(Player.RunUntil(() => { lock (Walk.Server.State) { return Walk.Server.State.battle == null; } }, 30f), "the battle was not closed");
		}

		[Fact]
		public void EventQuestWithAHelperWhoIsNotAFriendEndsInAFriendOfferAndTheOopartsStory()
		{
			Walk.NewPlayerToHome("Tester");
			Walk.FinishTutorialAndReturnHome();

			// the Event tab's second row, its first level, the second helper
			Command("click CommonUI/m_footerMenu/m_questButton", "CommonUI/m_footerMenu/m_questButton");
			Command("click Quest/m_questType/m_EventObjOff", "Quest/m_questType/m_EventObjOff");
			Assert.Equal("竜の谷の異変", Label("Quest/m_questType/m_EventPanel/m_grid/m_listItemPrefab(Clone)#2/m_labelName"));
			Walk.Command("click Quest/m_questType/m_EventPanel/m_grid/m_listItemPrefab(Clone)#2/m_Back");
			Command("click Quest/m_questType/m_questDetailPanel/m_Level1", "Quest/m_questType/m_questDetailPanel/m_Level1/AP/Number");
			Assert.Equal("シオン", Label("Quest/HelperSelect/m_grid/m_listItemPrefab(Clone)#2/m_name"));
			Assert.NotNull(GameObject.Find("Quest/HelperSelect/m_grid/m_listItemPrefab(Clone)#2/m_Guset"));
			Walk.Command("click Quest/HelperSelect/m_grid/m_listItemPrefab(Clone)#2");
			Command("click Quest/PartySelect/m_GotoQuestButton", "Quest/PartySelect/m_GotoQuestButton");
			Walk.UntilScene<Result>(300f);

			// a clear bonus of 30 % or more raises the knight to Lv 2; the ooparts and the crystal of water in their boxes, then the offer to the helper
			const string LevelUp = "Result/m_UserLevelUpObj/m_okButton";
			Player.RunUntil(() => GameObject.Find(LevelUp) != null || GameObject.Find("OkDialog(Clone)") != null, 60f);
			if (GameObject.Find(LevelUp) != null)
			{
				Walk.Command("click " + LevelUp);
			}
			CloseDialogsAndTap();
			Command("click ItemResult/m_OkButton", "ItemResult/m_OkButton");
			Walk.UntilScene<PrincessJudge>();
			OpenBoxes(2);
			Assert.Equal("シオン", Label("FriendDialog(Clone)/m_HelpUserName"));
			Walk.Command("click FriendDialog(Clone)/m_yesButton");
			Command("click OkDialog(Clone)/m_okButton", "OkDialog(Clone)/m_okButton");
			lock (Walk.Server.State)
			{
				Assert.True(Walk.Server.State.players.Single(p => p.name == "シオン").offer_sent);
				Assert.Contains(Walk.Server.State.items, i => i.mst_item_code == "OOP_0004");
			}

			// the quest's story after the ooparts, then Home
			Walk.UntilScene<AfterShortStory>();
			Walk.UntilScene<HomeMain>();
		}
	}
}
