/*
 * Drives the party menu through Walk commands against a test server and checks both what the
 * screens show and what the server state holds afterward. Each test starts a fresh walk in the
 * constructor and stops it in Dispose, since xUnit makes a new instance per test. Open brings a
 * new player past the tutorial to the chosen PartyMenu button. Click, Dialog, UnitId and Gold wrap
 * the common steps, and the expected numbers follow the seed described in the class comment.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The party menu's jobs as a player past the tutorial does them from Home: the footer's Party button opens
	// PartyMenu, each of its buttons its scene. The seed's units, in the lists' first order (rarity, then job,
	// descending): 108 (U_0008_1_1, rarity 4, cost 12), 107 (U_0007_1_1, rarity 4, cost 12, at its max level), 104
	// (U_0004_1_1, Lv3), 106, 103, 102, 105 (U_0001_1_1, free), 101 (U_0001_1_1, leader of party A and the helper); party A is
	// 101, 102, 103.
	public class PartyJobTests : IDisposable
	{
		public PartyJobTests()
		{
			Walk.Start();
		}

		public void Dispose()
		{
			Walk.Stop();
		}

		// A registered player past the tutorial, started again to Home, then Party and the menu's button.
		static void Open(string button)
		{
			Walk.NewPlayerToHome("Tester");
			Walk.FinishTutorialAndReturnHome();
			Walk.Command("click CommonUI/m_footerMenu/m_partyButton");
			Walk.Command("click PartyMenu/" + button, "PartyMenu/m_MemberStrange");
		}

		static void Click(string path, string waitFor = null)
		{
			// Without a waitFor argument, the clicked path itself is passed as the object to wait
			// for.
			Walk.Command("click " + path, waitFor ?? path);
		}

		// The OK dialog's text, once it is there; then its button closes it.
		static string Dialog()
		{
			// The label is read only after the OK button exists, and the text is returned after
			// the click closes the dialog.
			Assert.True(Player.RunUntil(() => GameObject.Find("OkDialog(Clone)/m_okButton") != null, 30f), "no dialog");
			string text = Walk.Label("OkDialog(Clone)/m_descriptionLable");
			Click("OkDialog(Clone)/m_okButton");
			return text;
		}

		static int UnitId(string icon)
		{
			// Reads the unit behind a shown icon, so a test can check which unit a position holds.
			return GameObject.Find(icon).GetComponent<UnitIcon>().UnitData.ID;
		}

		static int Gold()
		{
			// Read under the lock on the server state, as every server read in these tests is.
			lock (Walk.Server.State)
			{
				return Walk.Server.State.user.gold;
			}
		}

		[Fact]
		public void OrganizingPlacesRemovesAndRefusesOverCost_LeavingSavesPartySubPartyAndHelper()
		{
			const string Scene = "PartyOrganization/";
			const string Units = Scene + "m_OrganizationUnitList/m_Grid/UnitIcon(Clone)";
			Open("m_MemberOrganize");
			// Party A (101, 102, 103) starts at a cost of 20 out of 30.
			Assert.True(Player.RunUntil(() => Walk.Label(Scene + "m_OrganizationMain/m_CostMax") == "20/30", 30f), "no party A");

			// 108 (cost 12) for 102 (6); then 107 (12) for 103 is over 30 and refused
			Click(Scene + "m_OrganizationMain/m_Member2/m_SelectionFrame", Units + "#8");
			Click(Units + "#1");
			Assert.Equal("26/30", Walk.Label(Scene + "m_OrganizationMain/m_CostMax"));
			Click(Scene + "m_OrganizationMain/m_Member3/m_SelectionFrame");
			// 107 in place of 103 would give 26 - 6 + 12 = 32, over 30, so it is refused and the
			// cost stays 26.
			Click(Units + "#2");
			Assert.Equal("コストオーバー", Walk.Label("ErrorDialog(Clone)/m_titleLable"));
			Click("ErrorDialog(Clone)/m_okButton");
			Assert.Equal("26/30", Walk.Label(Scene + "m_OrganizationMain/m_CostMax"));
			// Removing the selected third member, 103, takes off its cost of 6, giving 20.
			Click(Scene + "m_RemovePanel");
			Assert.Equal("20/30", Walk.Label(Scene + "m_OrganizationMain/m_CostMax"));

			// the helper (the party is saved on the way), then the sub-party's leader
			Click(Scene + "m_HelpPanel");
			Assert.True(Player.RunUntil(() => Walk.Label(Scene + "m_MainLabel") == "助っ人選択", 30f), "no helper choice");
			// The 3rd icon is 104, which the server later holds as the helper.
			Click(Units + "#3", Units + "#8");
			Click(Scene + "m_PartyPanel");
			Assert.True(Player.RunUntil(() => Walk.Label(Scene + "m_MainLabel") == "団員編成", 30f), "no party view");
			Click(Scene + "m_SubPartyPanel");
			Assert.True(Player.RunUntil(() => Walk.Label(Scene + "m_MainLabel") == "アシスト団員編成", 30f), "no sub-party view");
			Click(Scene + "m_OrganizationSub/EmptyButton1");
			// The 4th icon is 106, at cost 6, and it becomes the sub-party's leader.
			Click(Units + "#4", Units + "#8");
			Assert.Equal("6/30", Walk.Label(Scene + "m_OrganizationSub/m_CostMax"));
			// its empty 2nd slot takes 105
			Click(Scene + "m_OrganizationSub/EmptyButton2");
			// The 7th icon is 105, another 6, bringing the total to 12.
			Click(Units + "#7");
			Assert.Equal("12/30", Walk.Label(Scene + "m_OrganizationSub/m_CostMax"));

			// leaving saves the sub-party; Home shows party A's new member
			Click("CommonUI/m_footerMenu/m_homeButton");
			Walk.UntilScene<HomeMain>();
			Assert.True(Player.RunUntil(() => GameObject.Find("Home/m_unit2/mag008(Clone)") != null, 30f), "party A not on Home");
			lock (Walk.Server.State)
			{
				var parties = Walk.Server.State.parties;
				// Party A is now 101, 108 and an empty slot; the sub-party at index 6 is 106 and
				// 105.
				Assert.Equal(new[] { 101, 108, 0 }, parties.Where(p => p.party_index == 1).Select(p => new[] { p.order1, p.order2, p.order3 }).Single());
				Assert.Equal(new[] { 106, 105, 0 }, parties.Where(p => p.party_index == 6).Select(p => new[] { p.order1, p.order2, p.order3 }).Single());
				Assert.Equal(104, Walk.Server.State.user.reinforcement_unit_id);
			}
		}

		[Fact]
		public void MovingASubPartyMemberIntoTheEmptyLeaderSlotCountsItsCostOnce()
		{
			const string Scene = "PartyOrganization/";
			const string Units = Scene + "m_OrganizationUnitList/m_Grid/UnitIcon(Clone)";
			Open("m_MemberOrganize");
			Assert.True(Player.RunUntil(() => Walk.Label(Scene + "m_OrganizationMain/m_CostMax") == "20/30", 30f), "no party A");
			Click(Scene + "m_SubPartyPanel");
			Assert.True(Player.RunUntil(() => Walk.Label(Scene + "m_MainLabel") == "アシスト団員編成", 30f), "no sub-party view");

			// 108 (12) and 107 (12) in the 2nd and 3rd slots, then 108 into the empty leader slot: 24, not 36
			Click(Scene + "m_OrganizationSub/EmptyButton2", Units + "#8");
			Click(Units + "#1");
			Click(Scene + "m_OrganizationSub/EmptyButton3");
			Click(Units + "#2");
			Assert.Equal("24/30", Walk.Label(Scene + "m_OrganizationSub/m_CostMax"));
			Click(Scene + "m_OrganizationSub/EmptyButton1");
			// Choosing 108 again for the leader slot moves it rather than adding it, so the cost
			// stays 24 and no error dialog appears.
			Click(Units + "#1");
			Assert.Null(GameObject.Find("ErrorDialog(Clone)"));
			Assert.Equal("24/30", Walk.Label(Scene + "m_OrganizationSub/m_CostMax"));
		}

		[Fact]
		public void AHeldPressShowsTheDetail_LockIsSavedAndTheLockedUnitIsRefusedAsMaterialAndLeftOutOfRetire()
		{
			const string List = "Memberlist/m_Grid/UnitIcon(Clone)";
			const string Materials = "MemberStrange/m_MemberSelect/m_Grid/UnitIcon(Clone)";
			Open("m_MemberObj/MemberList");
			// 8 units are held, out of a limit of 50.
			Assert.True(Player.RunUntil(() => Walk.Label("Memberlist/m_UnitListMax") == "8/50", 30f), "no unit list");

			// 104's detail: locked, then its enhance button opens MemberStrange with it as the base
			Walk.Command("press " + List + "#3", List + "#8");
			Assert.True(Player.RunUntil(() => Walk.Label("CharacterDetail(Clone)/m_unitName") == "カイ = ノルド", 30f), "no detail");
			Click("CharacterDetail(Clone)/m_unlocked");
			Assert.Equal("カイ = ノルド\nを保護設定にしました。\n強化素材や売却が出来なくなります。", Dialog());
			Assert.NotNull(GameObject.Find("CharacterDetail(Clone)/m_locked"));
			Click("CharacterDetail(Clone)/StrangeButton");
			Assert.True(Player.RunUntil(() => GameObject.Find(Materials + "#4") != null, 30f), "no material choice");
			// 104 opened MemberStrange from its detail, so it is the base.
			Assert.Equal(104, UnityEngine.Object.FindObjectOfType<MemberStrange>().BaseUnit.ID);

			// a material locked from its detail is refused when tapped
			int material = UnitId(Materials + "#1");
			// The material's detail is opened by a held press and locked the same way as 104.
			Walk.Command("press " + Materials + "#1");
			Click("CharacterDetail(Clone)/m_unlocked");
			Dialog();
			Click("CharacterDetail(Clone)/BackButton");
			Click(Materials + "#1");
			Assert.Equal("保護されている団員は選択出来ません。", Dialog());

			// retiring lists neither locked unit (nor the party's three)
			Click("CommonUI/m_footerMenu/m_partyButton");
			Click("PartyMenu/m_MemberObj/MemberLeave");
			// 8 units, less the party's 3 and the 2 locked units, leaves 3.
			Assert.True(Player.RunUntil(() => Walk.Label("MemberLeave/m_UnitListMax") == "3", 30f), "no retire list");
			lock (Walk.Server.State)
			{
				Assert.True(Walk.Server.State.Unit(104).protect);
				Assert.True(Walk.Server.State.Unit(material).protect);
			}
		}

		[Fact]
		public void ASortChoiceReordersTheListShowsItAndPersists()
		{
			const string List = "Memberlist/m_Grid/UnitIcon(Clone)";
			Open("m_MemberObj/MemberList");
			Assert.True(Player.RunUntil(() => GameObject.Find(List + "#8") != null, 30f), "no unit list");
			// The list starts sorted by rarity, descending.
			Assert.Equal("レア度 / 降順", Walk.Label("Memberlist/m_SortLabel"));

			Click("Memberlist/SortButton");
			Click("UnitSorter(Clone)/SortDirections/ASC");
			Click("UnitSorter(Clone)/Fields/Level");
			Assert.True(Player.RunUntil(() => Walk.Label("Memberlist/m_SortLabel") == "レベル / 昇順" && GameObject.Find(List + "#8") != null, 30f), "not sorted");
			Assert.Null(GameObject.Find("UnitSorter(Clone)"));
			// Ascending by level puts the highest, Lv.60, last, with Lv.3 just before it.
			Assert.Equal("Lv.60", Walk.Label(List + "#8/m_level"));
			Assert.Equal("Lv.3", Walk.Label(List + "#7/m_level"));

			// the choice is kept: the next list opens sorted so
			Click("CommonUI/m_footerMenu/m_partyButton");
			Click("PartyMenu/m_MemberObj/MemberLeave");
			Assert.True(Player.RunUntil(() => Walk.Label("MemberLeave/m_SortLabel") == "レベル / 昇順", 30f), "sort not kept");
			// Both choices are stored in SortSetting, and MemberLeave reads them again.
			Assert.Equal(4, SortSetting.UnitListSortField.Value);
			Assert.Equal(1, SortSetting.UnitListSortDir.Value);
		}

		[Fact]
		public void PieceEnhanceRefusesAMaxLevelBase_SpendsTheTypedPiecesAndGold()
		{
			const string Bases = "MemberPieceStrange/m_BaseSelect/m_Grid/UnitIcon(Clone)";
			const string Panel = "MemberPieceStrange/m_PieceSelect/";
			Open("m_MemberPieceStrange");
			Click(Bases + "#2", Bases + "#8");
			// The 2nd icon is 107, which is at its max level, so it is refused.
			Assert.Equal("レベルが上限のキャラクターには\nかけら強化は出来ません。", Dialog());

			// 108: 2 fire and 9 thunder typed, the thunder held to the 3 owned
			Click(Bases + "#1");
			Assert.True(Player.RunUntil(() => Walk.Label(Panel + "m_PieceThunder") == "3", 30f), "no pieces");
			// The fix button is absent until some pieces are typed.
			Assert.Null(GameObject.Find(Panel + "m_FixButton"));
			Walk.Command("type " + Panel + "m_PieceFireBar/m_PieceInput 2");
			Walk.Command("type " + Panel + "m_PieceThunderBar/m_PieceInput 9");
			// The typed 9 thunder is held to the 3 owned.
			Assert.Equal("3", Walk.Label(Panel + "m_PieceThunderBar/m_PieceInput"));
			// The exp and gold shown before confirming are later compared with the server's
			// values.
			int exp = int.Parse(Walk.Label(Panel + "m_ExpLabel"));
			int gold = int.Parse(Walk.Label(Panel + "m_GoldLabel"));
			int goldBefore = Gold();
			Click(Panel + "m_FixButton");
			Click("YesNoDialog(Clone)/m_yesButton");
			// the result counts the exp up to the new level, then a tap closes it
			int level;
			lock (Walk.Server.State)
			{
				level = Walk.Server.State.Unit(108).lv;
			}
			Assert.True(Player.RunUntil(() => Walk.Label("StrangePowerUp(Clone)/m_BaseUnitLv") == level + "/60", 30f), "no result");
			// Lets the result's count-up run for some frames before the tap that closes it.
			Player.RunFrames(30);
			Walk.Command("click");
			Assert.True(Player.RunUntil(() => GameObject.Find("StrangePowerUp(Clone)") == null && Walk.Label(Panel + "m_ExpLabel") == "0", 30f), "the result stays");

			// 5 fire less the 2 typed leaves 3; water is untouched at 5; thunder is spent down to
			// 0.
			Assert.Equal(new[] { "3", "5", "0" }, new[] { "m_PieceFire", "m_PieceWater", "m_PieceThunder" }.Select(l => Walk.Label(Panel + l)));
			Assert.Equal(level + "/60", Walk.Label(Panel + "m_BaseUnitLv"));
			lock (Walk.Server.State)
			{
				Assert.Equal(new[] { 3, 5, 0 }, new[] { Walk.Server.State.element_pieces.fire, Walk.Server.State.element_pieces.water, Walk.Server.State.element_pieces.thunder });
				Assert.Equal(exp, Walk.Server.State.Unit(108).exp);
				Assert.Equal(goldBefore - gold, Walk.Server.State.user.gold);
			}
		}

		[Fact]
		public void EvolveRefusesAPartyMember_TakesTheFiveMaterialsAndGold()
		{
			const string Bases = "MemberEvolution/m_BaseSelect/m_Grid/UnitIcon(Clone)";
			const string Panel = "MemberEvolution/m_EvolutionSelect/";
			Open("m_MemberObj/MemberEvolution");
			// The 8th icon is 101, a member of party A, so it is refused.
			Click(Bases + "#8", Bases + "#8");
			Assert.Equal(101, UnitId(Bases + "#8"));
			Assert.Equal("パーティに編成している団員は\n進化させる事ができません", Dialog());

			Assert.Equal(105, UnitId(Bases + "#7"));
			Click(Bases + "#7");
			Assert.True(Player.RunUntil(() => Walk.Label(Panel + "m_Material5Number") == "1", 30f), "no materials owned");
			// The need for each of the five materials, read once the fifth material's owned count
			// has loaded.
			Assert.Equal(new[] { "3", "1", "2", "2", "1" }, Enumerable.Range(1, 5).Select(i => Walk.Label(Panel + "m_Material" + i + "Need")));
			int gold = Gold();
			Click(Panel + "FixButton");
			Click("YesNoDialog(Clone)/m_yesButton");
			Assert.True(Player.RunUntil(() => Walk.Label("CharacterDetail(Clone)/m_unitProfile") == "熟練の剣士のアルト。", 30f), "no evolved unit shown");
			lock (Walk.Server.State)
			{
				Assert.Equal("U_0101_1_1", Walk.Server.State.Unit(105).mst_unit_code);
				Assert.All(Walk.Server.State.evolve_materials, m => Assert.Equal(0, m.num));
				// Evolving takes 1000 gold and brings every material count to 0.
				Assert.Equal(gold - 1000, Walk.Server.State.user.gold);
			}
		}

		[Fact]
		public void RetiringSeveralUnitsAddsTheShownSum()
		{
			const string List = "MemberLeave/m_Grid/UnitIcon(Clone)";
			Open("m_MemberObj/MemberLeave");
			// 5 is the 8 units less the party's 3.
			Assert.True(Player.RunUntil(() => Walk.Label("MemberLeave/m_UnitListMax") == "5" && GameObject.Find(List + "#5") != null, 30f), "no retire list");
			int first = UnitId(List + "#1"), third = UnitId(List + "#3");
			Click(List + "#1");
			Click(List + "#3");
			// Two units chosen, out of a maximum of 30.
			Assert.Equal("2/30", Walk.Label("MemberLeave/m_SelectNumber"));
			int sum = int.Parse(Walk.Label("MemberLeave/m_SaleNumber"));
			int gold = Gold();

			Click("MemberLeave/FixButton");
			Click("YesNoDialog(Clone)/m_yesButton");
			// The dialog names the same sum the panel showed before confirming.
			Assert.Contains(sum + "ゴールドを", Dialog());
			Assert.True(Player.RunUntil(() => Walk.Label("MemberLeave/m_UnitListMax") == "3", 30f), "the list keeps them");
			Assert.Equal((gold + sum).ToString(), Walk.Label("CommonUI/m_statusPanel/m_gold"));
			lock (Walk.Server.State)
			{
				Assert.Null(Walk.Server.State.Unit(first));
				Assert.Null(Walk.Server.State.Unit(third));
				Assert.Equal(gold + sum, Walk.Server.State.user.gold);
			}
		}

		[Fact]
		public void EquipTakesTheWeaponFromItsHolder_RemoveTakesItOff()
		{
			const string Weapons = "Equipchange/m_EquipWeaponSelect/m_Grid/ItemIcon(Clone)";
			Open("m_Equip");
			// 105 is the 7th member; waiting for the 8th makes sure the list is complete.
			Click("Equipchange/m_EquipMemberSelect/m_Grid/UnitIcon(Clone)#7", "Equipchange/m_EquipMemberSelect/m_Grid/UnitIcon(Clone)#8");
			Assert.Equal(105, UnityEngine.Object.FindObjectOfType<EquipMain>().UnitData.ID);

			// a sword that 101 holds (the list has only the fighter's swords)
			Assert.True(Player.RunUntil(() => GameObject.Find(Weapons + "#2") != null, 30f), "no swords");
			// Among the first three swords, the one marked with m_EquipOtherObj is held by another
			// unit.
			string held = Enumerable.Range(1, 3).Select(i => Weapons + "#" + i).First(w => GameObject.Find(w + "/m_EquipOtherObj(Clone)") != null);
			Weapon weapon = GameObject.Find(held).GetComponent<ItemIcon>().WeaponData;
			// The holder's ID is kept to check later that it lost the weapon.
			int holder = weapon.UnitId;
			Click(held);
			Click("Equipchange/EquipButton");
			Assert.Equal("アルト=ベルンから装備を外し\nアルト=ベルンに\n\n鉄の剣を\n装備しました", Dialog());
			lock (Walk.Server.State)
			{
				Assert.Equal(105, Walk.Server.State.Weapon(weapon.ID).unit_id);
				// The old holder is left with no weapon at all.
				Assert.DoesNotContain(Walk.Server.State.weapons, w => w.unit_id == holder);
			}

			Click("Equipchange/RemoveButton");
			Assert.Equal("アルト = ベルンの\n装備を外しました", Dialog());
			lock (Walk.Server.State)
			{
				// Removal leaves the weapon's unit_id at 0.
				Assert.Equal(0, Walk.Server.State.Weapon(weapon.ID).unit_id);
			}
		}
	}
}
