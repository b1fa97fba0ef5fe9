using System;
using System.IO;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The steps the job tests share, as a player takes them: the server stand-in in-process on a free port,
	// a new player registered through Title to Home, the next start of a player past the tutorial, and the
	// commands and labels they go through.
	static class Walk
	{
		public static StandInServer Server { get; private set; }

		// The server on a free port with the seed player; an empty data folder (nothing registered, downloaded
		// or checked yet) and a new process (no common UI yet).
		public static void Start()
		{
			string data = File.Exists(Path.Combine(AppContext.BaseDirectory, "seed.json"))
				? AppContext.BaseDirectory
				: Path.Combine(AppContext.BaseDirectory, "GameServerData");
			StandInServer.LogWriter = null;
			Server = new StandInServer(PlayerState.Load(Path.Combine(data, "seed.json")), Masters.Load(Path.Combine(data, "masters")));
			ServerInfo.APIHost = "http://127.0.0.1:" + Server.Start(0);
			ServerInfo.CDNHost = ServerInfo.APIHost + "/";
			PlayerPrefs.DeleteAll();
			CommonUIMain.Destroy();
		}

		public static void Stop()
		{
			Server.Stop();
			ServerInfo.SwitchEnv(null);
		}

		// Runs frames until the object is there (an HTTP answer or a scene load may take some) and the given
		// frames more, then runs the command.
		public static void Command(string line, string waitFor = null, int frames = 0)
		{
			if (waitFor != null)
			{
				Assert.True(Player.RunUntil(() => GameObject.Find(waitFor) != null, 60f), "no " + waitFor + " before: " + line);
				Player.RunFrames(frames);
			}
			string output = Player.Execute(line);
			Assert.True(output.Length == 0, line + ": " + output);
		}

		// The label's text; null while the label is not there.
		public static string Label(string path)
		{
			GameObject go = GameObject.Find(path);
			return go == null ? null : go.GetComponent<UILabel>().text;
		}

		// Runs frames until the label shows the text.
		public static void UntilLabel(string path, string text)
		{
			Assert.True(Player.RunUntil(() => Label(path) == text, 30f), path + " is not " + text + ": " + Label(path));
		}

		// Runs frames until the scene's controller exists.
		public static void UntilScene<T>(float seconds = 120f) where T : UnityEngine.Object
		{
			Assert.True(Player.RunUntil(() => UnityEngine.Object.FindObjectOfType<T>() != null, seconds), "no " + typeof(T).Name);
		}

		// The princess choice, then the movies of a first start, each skipped.
		public static void ChoosePrincessAndSkipMovies()
		{
			Command("send SelectPrincess OnSelect PRI_001", "SelectPrincess");
			Command("click OpeningMovie/m_skipButton", "OpeningMovie/m_skipButton");
			Command("click PRI_001_introduction/m_skipButton", "PRI_001_introduction/m_skipButton");
			Command("click Ruru_introduction/m_skipButton", "Ruru_introduction/m_skipButton");
		}

		// A first start: the storage notice, a tap on the title, the name registered, the princess, Home.
		public static void NewPlayerToHome(string name)
		{
			Player.Boot("Title");
			Command("click OkDialog(Clone)/m_okButton", "OkDialog(Clone)/m_okButton");
			Command("click Title/m_touchScreen", "Title/m_touchScreen");
			Command("type UserEntry/m_userName " + name, "UserEntry/m_userName");
			Command("send UserEntry OnSubmit");
			ChoosePrincessAndSkipMovies();
			UntilScene<HomeMain>();
		}

		// The tutorial finished, the process started again and the title tapped.
		public static void FinishTutorialAndStartAgain()
		{
			TutorialProgress.Finish();
			CommonUIMain.Destroy();
			Player.Boot("Title");
			Command("click Title/m_touchScreen", "Title/m_touchScreen");
		}

		// After today's login bonus: the princess's word once it is shown, the announcements closed; returns the word.
		public static string DailyWordAndAnnouncements()
		{
			Assert.True(Player.RunUntil(() => Label("DailyWord/m_serifFrame/m_serifLabel")?.Length > 0, 30f), "no word of the day");
			string word = Label("DailyWord/m_serifFrame/m_serifLabel");
			Command("click DailyWord/m_serifFrame");
			Command("send Announcements OnClose", "Announcements");
			return word;
		}

		// The next start of a player past the tutorial: today's login bonus, the word, the announcements, Home.
		public static void FinishTutorialAndReturnHome()
		{
			FinishTutorialAndStartAgain();
			Command("send LoginBonus/m_dailyBonusDialog OkButton_OnClick", "LoginBonus/m_dailyBonusDialog");
			DailyWordAndAnnouncements();
			UntilScene<HomeMain>();
			Player.RunFrames(30);
		}

		// The tutorial finished and Home loaded straight.
		public static void FinishTutorialAndBootHome()
		{
			TutorialProgress.Finish();
			CommonUIMain.Destroy();
			Player.Boot("Home");
		}
	}
}
