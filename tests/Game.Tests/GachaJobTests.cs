using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The gacha as a player past the tutorial uses it: the footer's Gacha button opens the gacha menu, a banner
	// opens the pro scout, the confirm dialog sends gachas/unit, the drawn unit shows in the result window, and
	// after the list closes the status panel and the server show what the draw took and gave.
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
			Command("click CommonUI/m_gatchaButton", "CommonUI/m_gatchaButton");
			Command("click GC_PROSCOUT", "GC_PROSCOUT");
			Assert.True(Player.RunUntil(() => GameObject.Find("Gacha/m_ProScoutTotalTicketLabel") != null && Walk.Label("Gacha/m_ProScoutTotalTicketLabel") != "", 60f), "no pro scout");
			int crystal, units;
			lock (Walk.Server.State)
			{
				crystal = Walk.Server.State.user.crystal;
				units = Walk.Server.State.units.Count;
				Assert.Equal(Walk.Server.State.items.Count(i => i.mst_item_code == "ITEM_PROSCOUT_TICKET").ToString(), Walk.Label("Gacha/m_ProScoutTotalTicketLabel"));
			}
			Assert.Equal("1", Walk.Label("Gacha/m_ProScoutTotalTicketLabel"));

			// the owned ticket pays the first draw, crystals the second
			string first = Draw();
			Assert.Equal("0", Walk.Label("Gacha/m_ProScoutTotalTicketLabel"));
			Assert.Equal(crystal.ToString(), Walk.Label("CommonUI/m_crystal"));
			string second = Draw();
			int price = int.Parse(Walk.Label("Gacha/m_ProScoutCrystalLabel"));
			lock (Walk.Server.State)
			{
				Assert.Equal(crystal - price, Walk.Server.State.user.crystal);
				Assert.Equal((crystal - price).ToString(), Walk.Label("CommonUI/m_crystal"));
				Assert.Equal(0, Walk.Server.State.items.Count(i => i.mst_item_code == "ITEM_PROSCOUT_TICKET"));
				Assert.Equal(units + 2, Walk.Server.State.units.Count);
				Assert.Equal(new[] { first, second }, Walk.Server.State.units.Skip(units).Select(u => u.mst_unit_code).ToArray());
			}
		}
	}
}
