using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// Enhancing a unit as a player past the tutorial does it from Home: the footer's Party button opens
	// PartyMenu, its member-enhance button opens MemberStrange (base choice, then material choice), the
	// confirmation sends units/enhance, the result dialog shows the exp gained, and the materials are gone
	// from the server's units and the gold shown is spent.
	public class EnhanceJobTests : IDisposable
	{
		const string Materials = "MemberStrange/m_MemberSelect/m_Grid/UnitIcon(Clone)";
		const string Fix = "click MemberStrange/m_MemberSelect/m_MemberButton";

		public EnhanceJobTests()
		{
			Walk.Start();
		}

		public void Dispose()
		{
			Walk.Stop();
		}

		// A registered player past the tutorial, started again to Home, then Party -> member enhance,
		// the third unit of the list (104, Lv3) chosen as the base; returns the base unit's id.
		int OpenMaterialChoice()
		{
			Walk.NewPlayerToHome("Tester");
			Walk.FinishTutorialAndReturnHome();

			Walk.Command("click CommonUI/m_footerMenu/m_partyButton");
			Walk.Command("click PartyMenu/m_MemberStrange", "PartyMenu/m_MemberStrange");
			Walk.Command("click MemberStrange/m_BaseSelect/m_Grid/UnitIcon(Clone)#3", "MemberStrange/m_BaseSelect/m_Grid/UnitIcon(Clone)#8");
			Assert.True(Player.RunUntil(() => GameObject.Find(Materials + "#4/m_level") != null, 30f), "no materials listed");
			return UnityEngine.Object.FindObjectOfType<MemberStrange>().BaseUnit.ID;
		}

		[Fact]
		public void EnhancingSpendsTheMaterialsAndGoldAndShowsTheExp()
		{
			int baseId = OpenMaterialChoice();
			// the two Lv1 units of rarity 1 (the two of rarity 4 before them would raise the base's level)
			int[] materialIds = new[] { 3, 4 }.Select(i => GameObject.Find(Materials + "#" + i).GetComponent<UnitIcon>().UnitData.ID).ToArray();
			int gold, exp, units;
			lock (Walk.Server.State)
			{
				gold = Walk.Server.State.user.gold;
				exp = Walk.Server.State.Unit(baseId).exp;
				units = Walk.Server.State.units.Count;
			}
			int toNext = int.Parse(Walk.Label("MemberStrange/m_MemberSelect/m_BaseUnitNextLv"));

			Walk.Command("click " + Materials + "#3");
			Walk.Command("click " + Materials + "#4");
			Assert.Equal("2/10", Walk.Label("MemberStrange/m_MemberSelect/m_SelectNumber"));
			int givenExp = int.Parse(Walk.Label("MemberStrange/m_MemberSelect/m_ExpLabel"));
			int spentGold = int.Parse(Walk.Label("MemberStrange/m_MemberSelect/m_GoldLabel"));
			Assert.True(givenExp > 0 && spentGold > 0);
			Walk.Command(Fix);
			Walk.Command("click YesNoDialog(Clone)/m_yesButton", "YesNoDialog(Clone)/m_yesButton");

			// the result dialog counts the exp up, then a tap returns to the material choice
			Assert.True(Player.RunUntil(() => GameObject.Find("StrangePowerUp(Clone)/m_BaseUnitNextLv") != null
				&& Walk.Label("StrangePowerUp(Clone)/m_BaseUnitNextLv") == (toNext - givenExp).ToString(), 30f), "no exp shown");
			Walk.Command("click");
			Assert.True(Player.RunUntil(() => GameObject.Find("StrangePowerUp(Clone)") == null
				&& GameObject.Find("MemberStrange/m_MemberSelect/m_BaseUnitNextLv") != null, 30f), "the result dialog stays");
			Assert.Equal((toNext - givenExp).ToString(), Walk.Label("MemberStrange/m_MemberSelect/m_BaseUnitNextLv"));
			Assert.Equal("0/10", Walk.Label("MemberStrange/m_MemberSelect/m_SelectNumber"));
			Assert.Equal((gold - spentGold).ToString(), Walk.Label("CommonUI/m_statusPanel/m_gold"));
			lock (Walk.Server.State)
			{
				Assert.All(materialIds, id => Assert.Null(Walk.Server.State.Unit(id)));
				Assert.Equal(units - 2, Walk.Server.State.units.Count);
				Assert.Equal(exp + givenExp, Walk.Server.State.Unit(baseId).exp);
				Assert.Equal(gold - spentGold, Walk.Server.State.user.gold);
			}
		}

		[Fact]
		public void APickedMaterialTappedAgainIsDroppedAndNothingIsSent()
		{
			OpenMaterialChoice();
			int gold, units;
			lock (Walk.Server.State)
			{
				gold = Walk.Server.State.user.gold;
				units = Walk.Server.State.units.Count;
			}
			Walk.Command("click " + Materials + "#1");
			Assert.Equal("1/10", Walk.Label("MemberStrange/m_MemberSelect/m_SelectNumber"));
			Walk.Command("click " + Materials + "#1");
			Assert.Equal("0/10", Walk.Label("MemberStrange/m_MemberSelect/m_SelectNumber"));
			Assert.Equal("0", Walk.Label("MemberStrange/m_MemberSelect/m_GoldLabel"));

			// with nothing picked the confirmation does not open
			Walk.Command(Fix);
			Player.RunFrames(30);
			Assert.Null(GameObject.Find("YesNoDialog(Clone)"));
			lock (Walk.Server.State)
			{
				Assert.Equal(gold, Walk.Server.State.user.gold);
				Assert.Equal(units, Walk.Server.State.units.Count);
			}
		}
	}
}
