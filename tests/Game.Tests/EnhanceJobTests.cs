using System;
using System.IO;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// Enhancing a unit as a player past the tutorial does it from Home: the footer's Party button opens
	// PartyMenu, its member-enhance button opens MemberStrange (base choice, then material choice), the
	// confirmation sends units/enhance, the result dialog shows the exp gained, and the material is gone
	// from the server's units and the gold shown is spent.
	public class EnhanceJobTests : IDisposable
	{
		const string Materials = "MemberStrange/m_MemberSelect/m_Grid/UnitIcon(Clone)";
		readonly StandInServer m_server;

		public EnhanceJobTests()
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

		static void Command(string line, string waitFor = null)
		{
			if (waitFor != null)
			{
				Assert.True(Player.RunUntil(() => GameObject.Find(waitFor) != null, 60f), "no " + waitFor + " before: " + line);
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

		// A registered player past the tutorial, started again to Home, then Party -> member enhance,
		// the first unit of the list chosen as the base; returns the base unit's id.
		int OpenMaterialChoice()
		{
			Player.Boot("Title");
			Command("click OkDialog(Clone)/m_okButton", "OkDialog(Clone)/m_okButton");
			Command("send Title OnStartButtonClicked");
			Command("type UserEntry/m_userName Tester", "UserEntry/m_userName");
			Command("send UserEntry OnSubmit");
			Command("send SelectPrincess OnSelect PRI_001", "SelectPrincess");
			Command("click OpeningMovie/m_skipButton", "OpeningMovie/m_skipButton");
			Command("click PRI_001_introduction/m_skipButton", "PRI_001_introduction/m_skipButton");
			Command("click Ruru_introduction/m_skipButton", "Ruru_introduction/m_skipButton");
			Assert.True(Player.RunUntil(() => UnityEngine.Object.FindObjectOfType<HomeMain>() != null, 120f), "Home was not reached");

			TutorialProgress.Finish();
			CommonUIMain.Destroy();
			Player.Boot("Title");
			Command("send Title OnStartButtonClicked", "Title/m_touchScreen");
			Command("send LoginBonus/m_dailyBonusDialog OkButton_OnClick", "LoginBonus/m_dailyBonusDialog");
			Assert.True(Player.RunUntil(() => GameObject.Find("DailyWord/m_serifFrame/m_serifLabel") != null
				&& Label("DailyWord/m_serifFrame/m_serifLabel").Length > 0, 30f), "no word of the day");
			Command("click DailyWord/m_serifFrame");
			Command("send Announcements OnClose", "Announcements");
			Assert.True(Player.RunUntil(() => UnityEngine.Object.FindObjectOfType<HomeMain>() != null, 60f), "Home was not reached again");
			Player.RunFrames(30);

			Command("click CommonUI/m_partyButton");
			Command("click PartyMenu/m_MemberStrange", "PartyMenu/m_MemberStrange");
			Command("click MemberStrange/m_BaseSelect/m_Grid/UnitIcon(Clone)", "MemberStrange/m_BaseSelect/m_Grid/UnitIcon(Clone)/m_level");
			Assert.True(Player.RunUntil(() => GameObject.Find(Materials + "/m_level") != null, 30f), "no materials listed");
			return UnityEngine.Object.FindObjectOfType<MemberStrange>().BaseUnit.ID;
		}

		[Fact]
		public void EnhancingSpendsTheMaterialAndGoldAndShowsTheExp()
		{
			int baseId = OpenMaterialChoice();
			int materialId = GameObject.Find(Materials).GetComponent<UnitIcon>().UnitData.ID;
			int gold, exp, units;
			lock (m_server.State)
			{
				gold = m_server.State.user.gold;
				exp = m_server.State.Unit(baseId).exp;
				units = m_server.State.units.Count;
			}
			int toNext = int.Parse(Label("MemberStrange/m_MemberSelect/m_BaseUnitNextLv"));

			Command("click " + Materials);
			Assert.Equal("1/10", Label("MemberStrange/m_MemberSelect/m_SelectNumber"));
			int givenExp = int.Parse(Label("MemberStrange/m_MemberSelect/m_ExpLabel"));
			int spentGold = int.Parse(Label("MemberStrange/m_MemberSelect/m_GoldLabel"));
			Assert.True(givenExp > 0 && spentGold > 0);
			Command("send MemberStrange/m_MemberSelect OnFixPress");
			Command("click YesNoDialog(Clone)/m_yesButton", "YesNoDialog(Clone)/m_yesButton");

			// the result dialog counts the exp up, then a tap returns to the material choice
			Assert.True(Player.RunUntil(() => GameObject.Find("StrangePowerUp(Clone)/m_BaseUnitNextLv") != null
				&& Label("StrangePowerUp(Clone)/m_BaseUnitNextLv") == (toNext - givenExp).ToString(), 30f), "no exp shown");
			Command("send GameTouch Tap");
			Assert.True(Player.RunUntil(() => GameObject.Find("StrangePowerUp(Clone)") == null
				&& GameObject.Find("MemberStrange/m_MemberSelect/m_BaseUnitNextLv") != null, 30f), "the result dialog stays");
			Assert.Equal((toNext - givenExp).ToString(), Label("MemberStrange/m_MemberSelect/m_BaseUnitNextLv"));
			Assert.Equal("0/10", Label("MemberStrange/m_MemberSelect/m_SelectNumber"));
			Assert.Equal((gold - spentGold).ToString(), Label("CommonUI/m_gold"));
			lock (m_server.State)
			{
				Assert.Null(m_server.State.Unit(materialId));
				Assert.Equal(units - 1, m_server.State.units.Count);
				Assert.Equal(exp + givenExp, m_server.State.Unit(baseId).exp);
				Assert.Equal(gold - spentGold, m_server.State.user.gold);
			}
		}

		[Fact]
		public void APickedMaterialTappedAgainIsDroppedAndNothingIsSent()
		{
			OpenMaterialChoice();
			int gold, units;
			lock (m_server.State)
			{
				gold = m_server.State.user.gold;
				units = m_server.State.units.Count;
			}
			Command("click " + Materials);
			Assert.Equal("1/10", Label("MemberStrange/m_MemberSelect/m_SelectNumber"));
			Command("click " + Materials);
			Assert.Equal("0/10", Label("MemberStrange/m_MemberSelect/m_SelectNumber"));
			Assert.Equal("0", Label("MemberStrange/m_MemberSelect/m_GoldLabel"));

			// with nothing picked the confirmation does not open
			Command("send MemberStrange/m_MemberSelect OnFixPress");
			Player.RunFrames(30);
			Assert.Null(GameObject.Find("YesNoDialog(Clone)"));
			lock (m_server.State)
			{
				Assert.Equal(gold, m_server.State.user.gold);
				Assert.Equal(units, m_server.State.units.Count);
			}
		}
	}
}
