using System;
using System.IO;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The present box as a player past the tutorial uses it: from Home the footer's message box button opens the
	// list of presents (present_boxes/list), one is received (present_boxes/receive), then the rest at once
	// (bulk_receive_from_latest); the rows, the status panel's present count and the server's state follow.
	public class PresentJobTests : IDisposable
	{
		readonly StandInServer m_server;

		public PresentJobTests()
		{
			string data = File.Exists(Path.Combine(AppContext.BaseDirectory, "seed.json"))
				? AppContext.BaseDirectory
				: Path.Combine(AppContext.BaseDirectory, "GameServerData");
			StandInServer.LogWriter = null;
			m_server = new StandInServer(PlayerState.Load(Path.Combine(data, "seed.json")), Masters.Load(Path.Combine(data, "masters")));
			int port = m_server.Start(0);
			ServerInfo.APIHost = "http://127.0.0.1:" + port;
			ServerInfo.CDNHost = ServerInfo.APIHost + "/";
			PlayerPrefs.DeleteAll();
			CommonUIMain.Destroy();
		}

		public void Dispose()
		{
			m_server.Stop();
			ServerInfo.SwitchEnv(null);
		}

		static void Command(string line, string waitFor)
		{
			Assert.True(Player.RunUntil(() => GameObject.Find(waitFor) != null, 30f), "no " + waitFor + " before: " + line);
			string output = Player.Execute(line);
			Assert.True(output.Length == 0, line + ": " + output);
		}

		static string Label(string path)
		{
			GameObject go = GameObject.Find(path);
			Assert.NotNull(go);
			return go.GetComponent<UILabel>().text;
		}

		const string Row = "MessageBoxList/m_grid/m_itemPrefab(Clone)/";

		[Fact]
		public void HomeMessageBoxReceivesOnePresentThenTheRest()
		{
			// a registered player whose tutorial is finished, on Home
			Player.Boot("Title");
			Command("click OkDialog(Clone)/m_okButton", "OkDialog(Clone)/m_okButton");
			Command("send Title OnStartButtonClicked", "Title");
			Command("type UserEntry/m_userName Tester", "UserEntry/m_userName");
			Command("send UserEntry OnSubmit", "UserEntry");
			Command("send SelectPrincess OnSelect PRI_001", "SelectPrincess");
			Command("click OpeningMovie/m_skipButton", "OpeningMovie/m_skipButton");
			Command("click PRI_001_introduction/m_skipButton", "PRI_001_introduction/m_skipButton");
			Command("click Ruru_introduction/m_skipButton", "Ruru_introduction/m_skipButton");
			Assert.True(Player.RunUntil(() => UnityEngine.Object.FindObjectOfType<HomeMain>() != null, 120f), "Home was not reached");
			TutorialProgress.Finish();
			CommonUIMain.Destroy();
			Player.Boot("Home");
			Assert.True(Player.RunUntil(() => GameObject.Find("CommonUI/m_presentCount") != null && Label("CommonUI/m_presentCount").Length > 0, 60f), "no present count on Home");
			Assert.Equal("2", Label("CommonUI/m_presentCount"));

			// the list, then the first present received
			Command("click CommonUI/m_messageBox", "CommonUI/m_messageBox");
			Command("click " + Row + "m_submitButton", Row + "m_submitButton");
			string body = Label(Row + "m_descriptionLabel");
			int crystal = int.Parse(Label("CommonUI/m_crystal"));
			int gold = int.Parse(Label("CommonUI/m_gold"));
			Command("click YesNoDialog(Clone)/m_yesButton", "YesNoDialog(Clone)/m_yesButton");
			Assert.True(Player.RunUntil(() => Label("CommonUI/m_presentCount") == "1" && Label(Row + "m_submitButtonLabel") == "開く", 30f), "the list did not follow the receive");
			lock (m_server.State)
			{
				var first = m_server.State.presents.Single(p => p.body == body);
				Assert.NotNull(first.received_at);
				Assert.Equal(crystal + first.reward_num, m_server.State.user.crystal);
				Assert.Equal(m_server.State.user.crystal.ToString(), Label("CommonUI/m_crystal"));
			}

			// the rest at once
			Command("click MessageBoxList/m_bulkhReceiveButton", "MessageBoxList/m_bulkhReceiveButton");
			Command("click YesNoDialog(Clone)/m_yesButton", "YesNoDialog(Clone)/m_yesButton");
			Assert.True(Player.RunUntil(() => GameObject.Find("OkDialog(Clone)/m_descriptionLable") != null, 30f), "no result of the bulk receive");
			Assert.Equal("メッセージを1件受け取りました。", Label("OkDialog(Clone)/m_descriptionLable"));
			Command("click OkDialog(Clone)/m_okButton", "OkDialog(Clone)/m_okButton");
			Assert.True(Player.RunUntil(() => GameObject.Find("CommonUI/m_presentCount") == null, 30f), "the present count stayed");
			lock (m_server.State)
			{
				var rest = m_server.State.presents.Single(p => p.body != body);
				Assert.NotNull(rest.received_at);
				Assert.Equal(gold + rest.reward_num, m_server.State.user.gold);
				Assert.Equal(m_server.State.user.gold.ToString(), Label("CommonUI/m_gold"));
			}
		}
	}
}
