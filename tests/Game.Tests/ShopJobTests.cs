using System;
using System.IO;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The shops as a player past the tutorial uses them from Home: the system menu opens the shop
	// (expansions, AP recovery and, in the item shop, items bought with crystals: shops/purchase) and the crystal shop (crystals
	// for money: the billing stand-in answers unpaid, so no crystals come in).
	public class ShopJobTests : IDisposable
	{
		readonly StandInServer m_server;

		public ShopJobTests()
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

		static void RunUntilLabel(string path, string text)
		{
			Assert.True(Player.RunUntil(() => GameObject.Find(path) != null && Label(path) == text, 30f), path + " is not " + text);
		}

		// A registered player whose tutorial is finished, started again to Home, with AP at 5.
		void StartAtHome()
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
			lock (m_server.State)
			{
				m_server.State.SetStamina(5);
			}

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
		}

		[Fact]
		public void ShopSellsAnExpansionAnApRecoveryAndAnItemForCrystals()
		{
			StartAtHome();
			Command("click CommonUI/m_systemMenuButton");
			Command("send SystemMenu OnShopButton", "SystemMenu");
			int crystal, maxUnits, maxStamina, potions;
			lock (m_server.State)
			{
				potions = m_server.State.items.Count(i => i.mst_item_code == "ITEM_AP_SMALL");
				crystal = m_server.State.user.crystal;
				maxUnits = m_server.State.user.max_units;
				maxStamina = m_server.State.user.max_stamina;
			}
			// the counts are on screen once the list and the units are loaded
			Assert.True(Player.RunUntil(() => GameObject.Find("Shop/m_weaponCount") != null && Label("Shop/m_weaponCount").Length > 0, 30f), "shop not loaded");
			Assert.Equal(maxUnits.ToString(), Label("Shop/m_unitCountMax"));

			// member limit +5 for 1 crystal
			Command("send Shop OnExpandMemberLimit");
			Command("click Shop/m_unitExpansionDialog/m_yesButton");
			RunUntilLabel("Shop/m_unitCountMax", (maxUnits + 5).ToString());
			RunUntilLabel("CommonUI/m_crystal", (crystal - 1).ToString());

			// AP 5 filled up for 1 crystal
			Assert.Equal("5", Label("CommonUI/m_currentStamina"));
			Command("send Shop OnRecoverStamina");
			Command("click Shop/m_staminaRecoverDialog/m_yesButton");
			RunUntilLabel("CommonUI/m_currentStamina", maxStamina.ToString());
			RunUntilLabel("CommonUI/m_crystal", (crystal - 2).ToString());

			// the item shop lists the items of the list (the AP potion first) and sells one for 1 crystal
			Command("send Shop OnPurchaseItem");
			RunUntilLabel("Itemshop/m_grid/m_itemPrefab(Clone)/m_nameLabel", "APポーション");
			Command("click Itemshop/m_grid/m_itemPrefab(Clone)/m_submitButton");
			Command("click Itemshop/m_purchaseDialog/m_yesButton");
			RunUntilLabel("CommonUI/m_crystal", (crystal - 3).ToString());
			lock (m_server.State)
			{
				Assert.Equal(maxUnits + 5, m_server.State.user.max_units);
				Assert.Equal(maxStamina, m_server.State.Stamina());
				Assert.Equal(crystal - 3, m_server.State.user.crystal);
				Assert.Equal(potions + 1, m_server.State.items.Count(i => i.mst_item_code == "ITEM_AP_SMALL"));
			}
		}

		[Fact]
		public void CrystalShopListsCrystalsAndAnUnpaidPurchaseAddsNone()
		{
			StartAtHome();
			Command("click CommonUI/m_systemMenuButton");
			Command("send SystemMenu OnPurchaseCrystalButton", "SystemMenu");
			Command("send Crystalshop SetStart", "Crystalshop");
			Command("send AgeVerification(Clone) OnOver19", "AgeVerification(Clone)");
			Assert.True(Player.RunUntil(() => GameObject.Find("Crystalshop/m_Grid/m_CrystalFrame(Clone)") != null, 30f), "no crystals listed");
			Assert.Equal("クリスタル1個", Label("Crystalshop/m_Grid/m_CrystalFrame(Clone)/m_NameLabel"));
			int crystal;
			lock (m_server.State)
			{
				crystal = m_server.State.user.crystal;
			}

			Command("send Crystalshop/m_Grid/m_CrystalFrame(Clone) OnPurchase");
			Assert.True(Player.RunUntil(() => GameObject.Find("OkDialog(Clone)/m_descriptionLable") != null, 30f), "no answer to the purchase");
			Assert.Equal("クリスタルの購入はキャンセルされました。", Label("OkDialog(Clone)/m_descriptionLable"));
			lock (m_server.State)
			{
				Assert.Equal(crystal, m_server.State.user.crystal);
				Assert.Equal(0, m_server.State.user.payment_total);
			}
			Assert.Equal(crystal.ToString(), Label("CommonUI/m_crystal"));
		}
	}
}
