using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The gacha as a player past the tutorial uses it: the footer's Gacha button opens the gacha menu, a banner
	// opens a gacha (the pro scout, the weapon gacha, a box gacha), the confirm dialog sends gachas/<type>, the drawn
	// units or weapon show in the result window once the movie ends, and after the list closes the status panel and
	// the server show what the draw took and gave.
	public class GachaJobTests : IDisposable
	{
		public GachaJobTests()
		{
			Walk.Start();
		}

		public void Dispose()
		{
			Walk.Stop();
		}

		// Runs frames until the object is there and a few more, then runs the command.
		static void Command(string line, string waitFor)
		{
			Walk.Command(line, waitFor, 10);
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
			Walk.NewPlayerToHome("Tester");
			Walk.FinishTutorialAndBootHome();

			// the footer's Gacha button, then the pro scout's banner on the gacha menu
			Command("click CommonUI/m_footerMenu/m_gatchaButton", "CommonUI/m_footerMenu/m_gatchaButton");
			Command("click GC_PROSCOUT", "GC_PROSCOUT");
			Assert.True(Player.RunUntil(() => GameObject.Find("Gacha/m_ProScout/m_ProScoutTotalTicketLabel") != null && Walk.Label("Gacha/m_ProScout/m_ProScoutTotalTicketLabel") != "", 60f), "no pro scout");
			int crystal, units;
			lock (Walk.Server.State)
			{
				crystal = Walk.Server.State.user.crystal;
				units = Walk.Server.State.units.Count;
				Assert.Equal(Walk.Server.State.items.Count(i => i.mst_item_code == "ITEM_PROSCOUT_TICKET").ToString(), Walk.Label("Gacha/m_ProScout/m_ProScoutTotalTicketLabel"));
			}
			Assert.Equal("1", Walk.Label("Gacha/m_ProScout/m_ProScoutTotalTicketLabel"));

			// the owned ticket pays the first draw, crystals the second
			string first = Draw();
			Assert.Equal("0", Walk.Label("Gacha/m_ProScout/m_ProScoutTotalTicketLabel"));
			Assert.Equal(crystal.ToString(), Walk.Label("CommonUI/m_statusPanel/m_crystal"));
			string second = Draw();
			int price = int.Parse(Walk.Label("Gacha/m_ProScout/m_ProScoutCrystalLabel"));
			lock (Walk.Server.State)
			{
				Assert.Equal(crystal - price, Walk.Server.State.user.crystal);
				Assert.Equal((crystal - price).ToString(), Walk.Label("CommonUI/m_statusPanel/m_crystal"));
				Assert.Equal(0, Walk.Server.State.items.Count(i => i.mst_item_code == "ITEM_PROSCOUT_TICKET"));
				Assert.Equal(units + 2, Walk.Server.State.units.Count);
				Assert.Equal(new[] { first, second }, Walk.Server.State.units.Skip(units).Select(u => u.mst_unit_code).ToArray());
			}
		}

		// A registered player past the tutorial on Home, then the gacha of the banner tapped on the gacha menu.
		static void OpenGacha(string banner)
		{
			Walk.NewPlayerToHome("Tester");
			Walk.FinishTutorialAndBootHome();
			Command("click CommonUI/m_footerMenu/m_gatchaButton", "CommonUI/m_footerMenu/m_gatchaButton");
			Command("click " + banner, banner);
		}

		[Fact]
		public void WeaponDrawEndsItsMovieWithTheWeaponAndTakesCrystals()
		{
			OpenGacha("GC_WEAPON");
			Assert.True(Player.RunUntil(() => Walk.Label("Gacha/m_Weapon/m_WeaponCrystalLabel") == "5", 60f), "no weapon gacha");
			int crystal, weapons;
			lock (Walk.Server.State)
			{
				crystal = Walk.Server.State.user.crystal;
				weapons = Walk.Server.State.weapons.Count;
			}

			Command("send Gacha OnCheckDialog", "Gacha/m_Weapon");
			Command("click Gacha/m_CheckDialog/m_yesButton", "Gacha/m_CheckDialog/m_yesButton");
			Assert.True(Player.RunUntil(() => GameObject.Find("Gacha/m_LotCheckWindow/ItemIcon(Clone)") != null, 60f), "no drawn weapon shown");
			string code = GameObject.Find("Gacha/m_LotCheckWindow/ItemIcon(Clone)").GetComponent<ItemIcon>().WeaponData.Code;
			Command("send Gacha OnListButton", "Gacha/m_LotCheckWindow");
			Assert.True(Player.RunUntil(() => GameObject.Find("Gacha/m_Weapon") != null && Walk.Label("CommonUI/m_statusPanel/m_crystal") == (crystal - 5).ToString(), 60f), "the gacha did not show again");
			lock (Walk.Server.State)
			{
				Assert.Equal(crystal - 5, Walk.Server.State.user.crystal);
				Assert.Equal(weapons + 1, Walk.Server.State.weapons.Count);
				Assert.Equal(code, Walk.Server.State.weapons.Last().mst_item_code);
			}
		}

		// The prizes left in the box by the box list's rows "(left/all)".
		static int BoxPrizesLeft()
		{
			Command("send Gacha OnBoxDisp", "Gacha/m_SpecialBox");
			Assert.True(Player.RunUntil(() => GameObject.Find("Gacha/m_BoxContent/m_OkButton") != null, 60f), "no box list");
			int left = 0;
			for (int i = 1; GameObject.Find("Gacha/m_BoxContent/m_grid/m_listItemPrefab(Clone)#" + i) != null; i++)
			{
				string number = Walk.Label("Gacha/m_BoxContent/m_grid/m_listItemPrefab(Clone)#" + i + "/m_Number");
				left += int.Parse(number.Substring(1, number.IndexOf('/') - 1));
			}
			Command("click Gacha/m_BoxContent/m_OkButton", "Gacha/m_BoxContent/m_OkButton");
			return left;
		}

		[Fact]
		public void BoxGachaTenDrawTakesTenPrizesFromTheBoxAndTheResetPutsThemBack()
		{
			OpenGacha("GC_SPECIAL_BOX");
			Assert.True(Player.RunUntil(() => Walk.Label("Gacha/m_SpecialBox/m_SpecialBoxCrystalTenLabel") == "30", 60f), "no box gacha");
			Assert.Equal(12, BoxPrizesLeft());
			int units;
			lock (Walk.Server.State)
			{
				units = Walk.Server.State.units.Count;
			}

			Command("send Gacha OnCheckDialogTen", "Gacha/m_SpecialBox");
			Command("click Gacha/m_CheckDialog/m_yesButton", "Gacha/m_CheckDialog/m_yesButton");
			Assert.True(Player.RunUntil(() => GameObject.Find("Gacha/m_LotTenCheckWindow/UnitIcon(Clone)#10") != null, 60f), "no ten units shown");
			string[] drawn = Enumerable.Range(1, 10).Select(i => ((Unit)GameObject.Find("Gacha/m_LotTenCheckWindow/UnitIcon(Clone)#" + i).GetComponent<UnitIcon>().IconSource).Code).ToArray();
			Command("send Gacha OnListButton", "Gacha/m_LotTenCheckWindow");
			Assert.True(Player.RunUntil(() => GameObject.Find("Gacha/m_SpecialBox") != null && Walk.Label("CommonUI/m_statusPanel/m_crystal") == "0", 60f), "the gacha did not show again");
			lock (Walk.Server.State)
			{
				Assert.Equal(drawn, Walk.Server.State.units.Skip(units).Select(u => u.mst_unit_code).ToArray());
			}
			Assert.Equal(2, BoxPrizesLeft());

			Command("send Gacha OnBoxReset", "Gacha/m_SpecialBox");
			Command("click YesNoDialog(Clone)/m_yesButton", "YesNoDialog(Clone)/m_yesButton");
			Command("click OkDialog(Clone)/m_okButton", "OkDialog(Clone)/m_okButton");
			Assert.Equal(12, BoxPrizesLeft());
		}
	}
}
