using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The shops as a player past the tutorial uses them from Home: the system menu opens the shop
	// (expansions, AP recovery and, in the item shop, items bought with crystals: shops/purchase), the crystal shop (crystals
	// for money: the billing stand-in answers unpaid, so no crystals come in) and the item box (items used: items/use_item).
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

		// A registered player whose tutorial is finished, started again to Home, with AP at 5 (or as given).
		void StartAtHome(int stamina = 5)
		{
			Walk.NewPlayerToHome("Tester");
			lock (Walk.Server.State)
			{
				Walk.Server.State.SetStamina(stamina);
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
			Walk.Command("click Shop/m_unitExpansionButton");
			Walk.Command("click Shop/m_unitExpansionDialog/m_yesButton");
			RunUntilLabel("Shop/m_unitCountMax", (maxUnits + 5).ToString());
			RunUntilLabel("CommonUI/m_statusPanel/m_crystal", (crystal - 1).ToString());

			// AP 5 filled up for 10 crystals
			Assert.Equal("5", Walk.Label("CommonUI/m_statusPanel/m_currentStamina"));
			Walk.Command("click Shop/m_staminaRecoverButton");
			Walk.Command("click Shop/m_staminaRecoverDialog/m_yesButton");
			RunUntilLabel("CommonUI/m_statusPanel/m_currentStamina", maxStamina.ToString());
			RunUntilLabel("CommonUI/m_statusPanel/m_crystal", (crystal - 11).ToString());

			// the item shop lists the items of the list (the AP potion first) and sells one for 1 crystal
			Walk.Command("click Shop/m_itemsButton");
			RunUntilLabel("Itemshop/m_grid/m_itemPrefab(Clone)/m_nameLabel", "APポーション");
			Walk.Command("click Itemshop/m_grid/m_itemPrefab(Clone)/m_submitButton");
			Walk.Command("click Itemshop/m_purchaseDialog/m_yesButton");
			RunUntilLabel("CommonUI/m_statusPanel/m_crystal", (crystal - 12).ToString());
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
			// the shop starts on load with the age check; no battle pause is there
			Walk.Command("send AgeVerification(Clone) OnOver19", "AgeVerification(Clone)");
			Assert.Null(UnityEngine.Object.FindObjectOfType<BattleUIPause>());
			Assert.True(Player.RunUntil(() => GameObject.Find("CrystalShop/m_shop/m_Grid/m_CrystalFrame(Clone)") != null, 30f), "no crystals listed");
			Assert.Equal("クリスタル1個", Walk.Label("CrystalShop/m_shop/m_Grid/m_CrystalFrame(Clone)#1/m_NameLabel"));
			int crystal;
			lock (Walk.Server.State)
			{
				crystal = Walk.Server.State.user.crystal;
			}

			Walk.Command("click CrystalShop/m_shop/m_Grid/m_CrystalFrame(Clone)#1");
			Assert.True(Player.RunUntil(() => GameObject.Find("OkDialog(Clone)/m_descriptionLable") != null, 30f), "no answer to the purchase");
			Assert.Equal("クリスタルの購入はキャンセルされました。", Walk.Label("OkDialog(Clone)/m_descriptionLable"));
			lock (Walk.Server.State)
			{
				Assert.Equal(crystal, Walk.Server.State.user.crystal);
				Assert.Equal(0, Walk.Server.State.user.payment_total);
			}
			Assert.Equal(crystal.ToString(), Walk.Label("CommonUI/m_statusPanel/m_crystal"));

			// back returns to the system menu
			Walk.Command("click OkDialog(Clone)/m_okButton");
			Walk.Command("click CommonUI/m_backButton");
			Walk.UntilScene<SystemMenuMain>();
		}

		[Fact]
		public void ItemShopMarksABoughtPartSoldOutAndOffersAPurchaseShortOfCrystalsAgainAfterTheCrystalShop()
		{
			const string Rows = "Itemshop/m_grid/m_itemPrefab(Clone)";
			StartAtHome();
			lock (Walk.Server.State)
			{
				Walk.Server.State.user.crystal = 3;
			}
			Walk.Command("click CommonUI/m_systemMenuButton");
			Walk.Command("send SystemMenu OnShopButton", "SystemMenu");
			Walk.Command("click Shop/m_itemsButton", "Shop/m_itemsButton", 30);
			RunUntilLabel(Rows + "#2/m_nameLabel", "ポニーテール");

			// a princess's part is owned once: bought, its row is sold out
			Walk.Command("click " + Rows + "#2/m_submitButton");
			Walk.Command("click Itemshop/m_purchaseDialog/m_yesButton");
			RunUntilLabel("CommonUI/m_statusPanel/m_crystal", "0");
			Assert.NotNull(GameObject.Find(Rows + "#2/m_soldOut"));
			Assert.Null(GameObject.Find(Rows + "#3/m_soldOut"));

			// with no crystals left the next one leads to the crystal shop, and back there the purchase is asked again
			Walk.Command("click " + Rows + "#3/m_submitButton");
			Assert.Equal("クリスタル不足", Walk.Label("YesNoDialog(Clone)/m_titleLable"));
			Walk.Command("click YesNoDialog(Clone)/m_yesButton");
			Walk.Command("send AgeVerification(Clone) OnOver19", "AgeVerification(Clone)");
			Walk.Command("click CommonUI/m_backButton", "CrystalShop/m_shop/m_Grid/m_CrystalFrame(Clone)");
			Walk.UntilScene<ItemShopMain>();
			Assert.True(Player.RunUntil(() => Walk.Label("YesNoDialog(Clone)/m_titleLable") == "クリスタル不足", 30f), "the purchase is not asked again");
			lock (Walk.Server.State)
			{
				Assert.Equal(1, Walk.Server.State.items.Count(i => i.mst_item_code == "PARTS_HAIR_1"));
				Assert.Equal(0, Walk.Server.State.items.Count(i => i.mst_item_code == "PARTS_DRESS_1"));
			}
		}

		[Fact]
		public void ItemBoxUsesAnApPotionAndRefusesOneAtFullAp()
		{
			const string Potion = "Itemlist/m_grid/m_itemFramePrefab(Clone)#1";
			StartAtHome(0);
			int potions, maxStamina;
			lock (Walk.Server.State)
			{
				potions = Walk.Server.State.items.Count(i => i.mst_item_code == "ITEM_AP_SMALL");
				maxStamina = Walk.Server.State.user.max_stamina;
			}
			Walk.Command("click CommonUI/m_systemMenuButton");
			Walk.Command("send SystemMenu OnItemBoxButton", "SystemMenu");
			RunUntilLabel(Potion + "/m_nameLabel", "APポーション");
			Assert.Equal("×" + potions, Walk.Label(Potion + "/m_countLabel"));

			// AP 0 rises by the potion's 20 to the maximum, and one potion is gone
			Walk.Command("click " + Potion + "/m_submitButton");
			Walk.Command("click YesNoDialog(Clone)/m_yesButton", "YesNoDialog(Clone)/m_yesButton");
			RunUntilLabel("CommonUI/m_statusPanel/m_currentStamina", maxStamina.ToString());
			RunUntilLabel(Potion + "/m_countLabel", "×" + (potions - 1));

			// at full AP the next one is refused and nothing is sent
			Walk.Command("click " + Potion + "/m_submitButton");
			Assert.Equal("APは減っていないため\n回復する必要がありません。", Walk.Label("OkDialog(Clone)/m_descriptionLable"));
			Walk.Command("click OkDialog(Clone)/m_okButton");
			lock (Walk.Server.State)
			{
				Assert.Equal(maxStamina, Walk.Server.State.Stamina());
				Assert.Equal(potions - 1, Walk.Server.State.items.Count(i => i.mst_item_code == "ITEM_AP_SMALL"));
			}

			// the title button turns to the evolve materials
			Walk.Command("click Itemlist/m_titleButton");
			RunUntilLabel("Itemlist/m_title", "進化素材一覧");
			RunUntilLabel(Potion + "/m_nameLabel", "炎の結晶");
			Assert.Equal("×3", Walk.Label(Potion + "/m_countLabel"));
		}
	}
}
