using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The shops as a player past the tutorial uses them from Home: the system menu opens the shop
	// (expansions, AP recovery and, in the item shop, items bought with crystals: shops/purchase) and the crystal shop (crystals
	// for money: the billing stand-in answers unpaid, so no crystals come in).
	public class ShopJobTests : IDisposable
	{
		public ShopJobTests()
		{
			Walk.Start();
		}

		public void Dispose()
		{
			Walk.Stop();
		}

		static void RunUntilLabel(string path, string text)
		{
			Assert.True(Player.RunUntil(() => GameObject.Find(path) != null && Walk.Label(path) == text, 30f), path + " is not " + text);
		}

		// A registered player whose tutorial is finished, started again to Home, with AP at 5.
		void StartAtHome()
		{
			Walk.NewPlayerToHome("Tester");
			lock (Walk.Server.State)
			{
				Walk.Server.State.SetStamina(5);
			}

			Walk.FinishTutorialAndReturnHome();
		}

		[Fact]
		public void ShopSellsAnExpansionAnApRecoveryAndAnItemForCrystals()
		{
			StartAtHome();
			Walk.Command("click CommonUI/m_systemMenuButton");
			Walk.Command("send SystemMenu OnShopButton", "SystemMenu");
			int crystal, maxUnits, maxStamina, potions;
			lock (Walk.Server.State)
			{
				potions = Walk.Server.State.items.Count(i => i.mst_item_code == "ITEM_AP_SMALL");
				crystal = Walk.Server.State.user.crystal;
				maxUnits = Walk.Server.State.user.max_units;
				maxStamina = Walk.Server.State.user.max_stamina;
			}
			// the counts are on screen once the list and the units are loaded
			Assert.True(Player.RunUntil(() => GameObject.Find("Shop/m_weaponCount") != null && Walk.Label("Shop/m_weaponCount").Length > 0, 30f), "shop not loaded");
			Assert.Equal(maxUnits.ToString(), Walk.Label("Shop/m_unitCountMax"));

			// member limit +5 for 1 crystal
			Walk.Command("send Shop OnExpandMemberLimit");
			Walk.Command("click Shop/m_unitExpansionDialog/m_yesButton");
			RunUntilLabel("Shop/m_unitCountMax", (maxUnits + 5).ToString());
			RunUntilLabel("CommonUI/m_crystal", (crystal - 1).ToString());

			// AP 5 filled up for 10 crystals
			Assert.Equal("5", Walk.Label("CommonUI/m_currentStamina"));
			Walk.Command("send Shop OnRecoverStamina");
			Walk.Command("click Shop/m_staminaRecoverDialog/m_yesButton");
			RunUntilLabel("CommonUI/m_currentStamina", maxStamina.ToString());
			RunUntilLabel("CommonUI/m_crystal", (crystal - 11).ToString());

			// the item shop lists the items of the list (the AP potion first) and sells one for 1 crystal
			Walk.Command("send Shop OnPurchaseItem");
			RunUntilLabel("Itemshop/m_grid/m_itemPrefab(Clone)/m_nameLabel", "APポーション");
			Walk.Command("click Itemshop/m_grid/m_itemPrefab(Clone)/m_submitButton");
			Walk.Command("click Itemshop/m_purchaseDialog/m_yesButton");
			RunUntilLabel("CommonUI/m_crystal", (crystal - 12).ToString());
			lock (Walk.Server.State)
			{
				Assert.Equal(maxUnits + 5, Walk.Server.State.user.max_units);
				Assert.Equal(maxStamina, Walk.Server.State.Stamina());
				Assert.Equal(crystal - 12, Walk.Server.State.user.crystal);
				Assert.Equal(potions + 1, Walk.Server.State.items.Count(i => i.mst_item_code == "ITEM_AP_SMALL"));
			}
		}

		[Fact]
		public void CrystalShopListsCrystalsAndAnUnpaidPurchaseAddsNone()
		{
			StartAtHome();
			Walk.Command("click CommonUI/m_systemMenuButton");
			Walk.Command("send SystemMenu OnPurchaseCrystalButton", "SystemMenu");
			Walk.Command("send Crystalshop SetStart", "Crystalshop");
			Walk.Command("send AgeVerification(Clone) OnOver19", "AgeVerification(Clone)");
			Assert.True(Player.RunUntil(() => GameObject.Find("Crystalshop/m_Grid/m_CrystalFrame(Clone)") != null, 30f), "no crystals listed");
			Assert.Equal("クリスタル1個", Walk.Label("Crystalshop/m_Grid/m_CrystalFrame(Clone)/m_NameLabel"));
			int crystal;
			lock (Walk.Server.State)
			{
				crystal = Walk.Server.State.user.crystal;
			}

			Walk.Command("send Crystalshop/m_Grid/m_CrystalFrame(Clone) OnPurchase");
			Assert.True(Player.RunUntil(() => GameObject.Find("OkDialog(Clone)/m_descriptionLable") != null, 30f), "no answer to the purchase");
			Assert.Equal("クリスタルの購入はキャンセルされました。", Walk.Label("OkDialog(Clone)/m_descriptionLable"));
			lock (Walk.Server.State)
			{
				Assert.Equal(crystal, Walk.Server.State.user.crystal);
				Assert.Equal(0, Walk.Server.State.user.payment_total);
			}
			Assert.Equal(crystal.ToString(), Walk.Label("CommonUI/m_crystal"));
		}
	}
}
