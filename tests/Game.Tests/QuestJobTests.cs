using System;
using System.IO;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// A quest as a player plays it, in-process: from Home the footer's Quest button, a chapter, a quest and its first
	// level, a helper, the party, the start (AP spent on the server), the battle scene, a retire from the pause menu,
	// and the Result scene with the server's battle closed.
	public class QuestJobTests : IDisposable
	{
		readonly StandInServer m_server;

		public QuestJobTests()
		{
			string data = File.Exists(Path.Combine(AppContext.BaseDirectory, "seed.json"))
				? AppContext.BaseDirectory
				: Path.Combine(AppContext.BaseDirectory, "GameServerData");
			StandInServer.LogWriter = null;
			m_server = new StandInServer(PlayerState.Load(Path.Combine(data, "seed.json")), Masters.Load(Path.Combine(data, "masters")));
			ServerInfo.APIHost = "http://127.0.0.1:" + m_server.Start(0);
			ServerInfo.CDNHost = ServerInfo.APIHost + "/";
			PlayerPrefs.DeleteAll();
			CommonUIMain.Destroy();
		}

		public void Dispose()
		{
			m_server.Stop();
			ServerInfo.SwitchEnv(null);
		}

		// Runs frames until the object is there and a moment more (as a player looks before tapping), then runs the command.
		static void Command(string line, string waitFor, float seconds = 30f)
		{
			Assert.True(Player.RunUntil(() => GameObject.Find(waitFor) != null, seconds), "no " + waitFor + " before: " + line);
			Player.RunFrames(60);
			string output = Player.Execute(line);
			Assert.True(output.Length == 0, line + ": " + output);
		}

		static void RunUntil<T>() where T : UnityEngine.Object
		{
			Assert.True(Player.RunUntil(() => UnityEngine.Object.FindObjectOfType<T>() != null, 120f), "no " + typeof(T).Name);
		}

		// A registered player past the tutorial, on Home after the start of a new day.
		static void ReachHome()
		{
			Player.Boot("Title");
			Command("click OkDialog(Clone)/m_okButton", "OkDialog(Clone)/m_okButton");
			Command("send Title OnStartButtonClicked", "Title");
			Command("type UserEntry/m_userName Tester", "UserEntry/m_userName");
			Command("send UserEntry OnSubmit", "UserEntry");
			Command("send SelectPrincess OnSelect PRI_001", "SelectPrincess");
			Command("click OpeningMovie/m_skipButton", "OpeningMovie/m_skipButton");
			Command("click PRI_001_introduction/m_skipButton", "PRI_001_introduction/m_skipButton");
			Command("click Ruru_introduction/m_skipButton", "Ruru_introduction/m_skipButton");
			RunUntil<HomeMain>();
			TutorialProgress.Finish();
			CommonUIMain.Destroy();
			Player.Boot("Title");
			Command("send Title OnStartButtonClicked", "Title/m_touchScreen");
			Command("send LoginBonus/m_dailyBonusDialog OkButton_OnClick", "LoginBonus/m_dailyBonusDialog", 60f);
			Assert.True(Player.RunUntil(() => GameObject.Find("DailyWord/m_serifFrame/m_serifLabel") != null
				&& GameObject.Find("DailyWord/m_serifFrame/m_serifLabel").GetComponent<UILabel>().text.Length > 0, 30f), "no word of the day");
			Command("click DailyWord/m_serifFrame", "DailyWord/m_serifFrame");
			Command("send Announcements OnClose", "Announcements");
			RunUntil<HomeMain>();
			Player.RunFrames(30);
		}

		// The text of the label once it is there and filled.
		static string Label(string path)
		{
			Assert.True(Player.RunUntil(() => GameObject.Find(path) != null && GameObject.Find(path).GetComponent<UILabel>().text.Length > 0, 30f), "no " + path);
			return GameObject.Find(path).GetComponent<UILabel>().text;
		}

		[Fact]
		public void QuestFromHomeStartsTheBattleSpendsApAndRetiresToResult()
		{
			ReachHome();
			int ap, gold;
			lock (m_server.State)
			{
				ap = m_server.State.Stamina();
				gold = m_server.State.user.gold;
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
			RunUntil<BattleMain>();
			lock (m_server.State)
			{
				Assert.Equal(ap - 3, m_server.State.Stamina());
				Assert.Equal("Q_1_1_1", m_server.State.battle.mst_quest_code);
			}

			// the battle runs its clock; a retire from the pause menu ends it
			Assert.True(Player.RunUntil(() => GameObject.Find("BattleTotalUI/m_BattleUI/m_TimeLabel") != null, 60f), "the battle did not start");
			Player.RunFrames(300);
			Command("send BattleMain BattlePause", "BattleMain");
			Command("send BattleTotalUI/m_BattleUIPause OnEndQuest", "BattleTotalUI/m_BattleUIPause");
			Player.RunFrames(90);
			Command("send BattleTotalUI/m_BattleUIPause OnEndQuestYes", "BattleTotalUI/m_BattleUIPause");
			Command("send BattleTotalUI/m_BattleUIPause/m_SerifFrame OnSkip", "BattleTotalUI/m_BattleUIPause/m_SerifFrame");
			RunUntil<Result>();
			Assert.Equal("草原の入口 ノーマル", Label("Result/m_Title"));
			Assert.True(Player.RunUntil(() => { lock (m_server.State) { return m_server.State.battle == null; } }, 30f), "the battle was not closed");
			lock (m_server.State)
			{
				Assert.Equal(gold, m_server.State.user.gold);
			}
		}
	}
}
