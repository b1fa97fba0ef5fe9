using System;
using System.IO;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The start as README shows it, in-process: the server stand-in on a free port, the Title scene loaded
	// through the engine stand-in, and the player's commands typed as a user would. A new player registers
	// (an empty name is refused first), the master data downloads, and Home shows the registered player's
	// status; a second start with the same data skips registration.
	public class StartTests : IDisposable
	{
		readonly StandInServer m_server;

		public StartTests()
		{
			string data = File.Exists(Path.Combine(AppContext.BaseDirectory, "seed.json"))
				? AppContext.BaseDirectory
				: Path.Combine(AppContext.BaseDirectory, "GameServerData");
			StandInServer.LogWriter = null;
			m_server = new StandInServer(PlayerState.Load(Path.Combine(data, "seed.json")), Masters.Load(Path.Combine(data, "masters")));
			int port = m_server.Start(0);
			ServerInfo.APIHost = "http://127.0.0.1:" + port;
			ServerInfo.CDNHost = ServerInfo.APIHost + "/";
			// an empty data folder: nothing registered, downloaded or checked yet; a new process: no common UI yet
			PlayerPrefs.DeleteAll();
			CommonUIMain.Destroy();
		}

		public void Dispose()
		{
			m_server.Stop();
			ServerInfo.SwitchEnv(null);
		}

		// Runs frames until the object is there (an HTTP answer or a scene load may take some), then runs the command.
		static void Command(string line, string waitFor = null)
		{
			if (waitFor != null)
			{
				Assert.True(Player.RunUntil(() => GameObject.Find(waitFor) != null, 30f), "no " + waitFor + " before: " + line);
			}
			string output = Player.Execute(line);
			Assert.True(output.Length == 0, line + ": " + output);
		}

		static string Label(string path)
		{
			GameObject go = GameObject.Find(path);
			Assert.NotNull(go);
			return go.GetComponent<UILabel>().text;
		}

		// Runs frames until Home's controller exists; true if the registration scene showed on the way.
		static bool RunUntilHome()
		{
			bool sawEntry = false;
			Assert.True(Player.RunUntil(() =>
			{
				sawEntry |= UnityEngine.Object.FindObjectOfType<UserEntryMain>() != null;
				return UnityEngine.Object.FindObjectOfType<HomeMain>() != null;
			}, 120f), "Home was not reached");
			Player.RunFrames(30);
			return sawEntry;
		}

		// The princess choice, then the movies of a first start, each skipped.
		static void ChoosePrincessAndSkipMovies()
		{
			Command("send SelectPrincess OnSelect PRI_001", "SelectPrincess");
			Command("click OpeningMovie/m_skipButton", "OpeningMovie/m_skipButton");
			Command("click PRI_001_introduction/m_skipButton", "PRI_001_introduction/m_skipButton");
			Command("click Ruru_introduction/m_skipButton", "Ruru_introduction/m_skipButton");
		}

		[Fact]
		public void NewPlayerRegistersAndReachesHome_SecondStartSkipsRegistration()
		{
			Player.Boot("Title");
			// first start: the storage notice, then a tap on the title
			Command("click OkDialog(Clone)/m_okButton", "OkDialog(Clone)/m_okButton");
			Command("send Title OnStartButtonClicked");

			// registration refuses an empty name and stays where it is
			Command("type UserEntry/m_userName \"\"", "UserEntry/m_userName");
			Command("send UserEntry OnSubmit");
			Assert.Equal("騎士団長名を入力してください", Label("ErrorDialog(Clone)/m_descriptionLable"));
			Assert.Null(GameObject.Find("SelectPrincess"));
			Command("click ErrorDialog(Clone)/m_okButton");
			lock (m_server.State)
			{
				Assert.False(m_server.State.registered);
			}

			// a name, then the princess choice
			Command("type UserEntry/m_userName Tester");
			Command("send UserEntry OnSubmit");
			ChoosePrincessAndSkipMovies();
			RunUntilHome();

			lock (m_server.State)
			{
				Assert.True(m_server.State.registered);
				Assert.Equal("Tester", m_server.State.user.name);
				Assert.Equal("PRI_001", m_server.State.princess.mst_princess_code);
				Assert.Equal("Tester", Label("CommonUI/m_userName"));
				Assert.Equal(m_server.State.user.lv.ToString(), Label("CommonUI/m_level"));
				Assert.Equal(m_server.State.user.gold.ToString(), Label("CommonUI/m_gold"));
				Assert.Equal(m_server.State.user.crystal.ToString(), Label("CommonUI/m_crystal"));
				Assert.Equal(m_server.State.user.max_stamina.ToString(), Label("CommonUI/m_maxStamina"));
			}
			// the master data is in the local SQLite file
			Assert.True(ClientInfo.IsMasterDownloaded.Value);
			Assert.NotNull(MstPrincess.FindByCode("PRI_001"));
			// a new player's first tutorial phase starts on Home
			Assert.NotNull(GameObject.Find("Tutorial01_Home(Clone)"));

			// second start with the same data: no registration
			CommonUIMain.Destroy();
			Player.Boot("Title");
			Command("send Title OnStartButtonClicked", "Title/m_touchScreen");
			Assert.False(RunUntilHome());
			Assert.Equal("Tester", Label("CommonUI/m_userName"));
		}

		[Fact]
		public void FinishedTutorialPlayerStartsThroughLoginBonusAndDailyWordToHome()
		{
			Player.Boot("Title");
			Command("click OkDialog(Clone)/m_okButton", "OkDialog(Clone)/m_okButton");
			Command("send Title OnStartButtonClicked");
			Command("type UserEntry/m_userName Tester", "UserEntry/m_userName");
			Command("send UserEntry OnSubmit");
			ChoosePrincessAndSkipMovies();
			RunUntilHome();
			int gold;
			lock (m_server.State)
			{
				gold = m_server.State.user.gold;
				Assert.Equal(0, m_server.State.user.login_days);
			}

			// the next start of a player past the tutorial: today's login bonus, the princess's word, the announcements, Home
			TutorialProgress.Finish();
			CommonUIMain.Destroy();
			Player.Boot("Title");
			Command("send Title OnStartButtonClicked", "Title/m_touchScreen");
			Assert.True(Player.RunUntil(() => GameObject.Find("LoginBonus/m_dailyBonusDialog") != null, 60f), "no login bonus");
			Assert.Equal("1", Label("LoginBonus/m_dailyBonusDialog/m_dayNum"));
			int bonus = int.Parse(Label("LoginBonus/m_dailyBonusDialog/m_rewardNum"));
			Command("send LoginBonus/m_dailyBonusDialog OkButton_OnClick");
			Assert.True(Player.RunUntil(() => GameObject.Find("DailyWord/m_serifFrame/m_serifLabel") != null
				&& Label("DailyWord/m_serifFrame/m_serifLabel").Length > 0, 30f), "no word of the day");
			Command("click DailyWord/m_serifFrame");
			Command("send Announcements OnClose", "Announcements");
			Assert.False(RunUntilHome());

			lock (m_server.State)
			{
				Assert.Equal(1, m_server.State.user.login_days);
				Assert.Equal(gold + bonus, m_server.State.user.gold);
				Assert.Equal((gold + bonus).ToString(), Label("CommonUI/m_gold"));
			}
		}
	}
}
