using System;
using System.IO;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The gacha as a player past the tutorial uses it: the footer's Gacha button opens the gacha menu, a banner
	// opens the pro scout, the confirm dialog sends gachas/unit, the drawn unit shows in the result window, and
	// after the list closes the status panel and the server show what the draw took and gave.
	public class GachaJobTests : IDisposable
	{
		readonly StandInServer m_server;

		public GachaJobTests()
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

		static void Command(string line, string waitFor)
		{
			Assert.True(Player.RunUntil(() => GameObject.Find(waitFor) != null, 60f), "no " + waitFor + " before: " + line);
			Player.RunFrames(10);
			Assert.Equal("", Player.Execute(line));
		}

		static string Label(string path)
		{
			return GameObject.Find(path).GetComponent<UILabel>().text;
		}

		// One draw from the confirm dialog to the closed result list; the drawn unit's code.
		static string Draw()
		{
			Command("send Gacha OnCheckDialog", "Gacha/m_ProScout");
			Command("click Gacha/m_CheckDialog/m_yesButton", "Gacha/m_CheckDialog/m_yesButton");
			Assert.True(Player.RunUntil(() => GameObject.Find("Gacha/m_LotCheckWindow/UnitIcon(Clone)") != null, 60f), "no drawn unit shown");
			string code = ((Unit)GameObject.Find("Gacha/m_LotCheckWindow/UnitIcon(Clone)").GetComponent<UnitIcon>().IconSource).Code;
			Command("send Gacha OnListButton", "Gacha/m_LotCheckWindow");
			Assert.True(Player.RunUntil(() => GameObject.Find("Gacha/m_ProScout") != null, 60f), "the gacha did not show again");
			Player.RunFrames(30);
			return code;
		}

		[Fact]
		public void ProScoutDrawsWithTheTicketThenWithCrystals()
		{
			// a registered player past the tutorial, on Home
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

			// the footer's Gacha button, then the pro scout's banner on the gacha menu
			Command("click CommonUI/m_gatchaButton", "CommonUI/m_gatchaButton");
			Command("click GC_PROSCOUT", "GC_PROSCOUT");
			Assert.True(Player.RunUntil(() => GameObject.Find("Gacha/m_ProScoutTotalTicketLabel") != null && Label("Gacha/m_ProScoutTotalTicketLabel") != "", 60f), "no pro scout");
			int crystal, units;
			lock (m_server.State)
			{
				crystal = m_server.State.user.crystal;
				units = m_server.State.units.Count;
				Assert.Equal(m_server.State.items.Count(i => i.mst_item_code == "ITEM_PROSCOUT_TICKET").ToString(), Label("Gacha/m_ProScoutTotalTicketLabel"));
			}
			Assert.Equal("1", Label("Gacha/m_ProScoutTotalTicketLabel"));

			// the owned ticket pays the first draw, crystals the second
			string first = Draw();
			Assert.Equal("0", Label("Gacha/m_ProScoutTotalTicketLabel"));
			Assert.Equal(crystal.ToString(), Label("CommonUI/m_crystal"));
			string second = Draw();
			int price = int.Parse(Label("Gacha/m_ProScoutCrystalLabel"));
			lock (m_server.State)
			{
				Assert.Equal(crystal - price, m_server.State.user.crystal);
				Assert.Equal((crystal - price).ToString(), Label("CommonUI/m_crystal"));
				Assert.Equal(0, m_server.State.items.Count(i => i.mst_item_code == "ITEM_PROSCOUT_TICKET"));
				Assert.Equal(units + 2, m_server.State.units.Count);
				Assert.Equal(new[] { first, second }, m_server.State.units.Skip(units).Select(u => u.mst_unit_code).ToArray());
			}
		}
	}
}
