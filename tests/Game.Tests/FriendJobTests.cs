using System;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The friends jobs as a player past the tutorial takes them from Home's footer: the friend menu shows the counts of
	// friends/fresh_user_count, and its buttons open the friend list (remove, protect), the offers (approve), the helper
	// history (protect, send an offer) and the ID search (an unknown ID refused, a known one offered); each action
	// changes the server's lists, and the menu opened again shows the new counts (a count of 0 hides its badge).
	public class FriendJobTests : IDisposable
	{
		public FriendJobTests()
		{
			Walk.Start();
			Walk.NewPlayerToHome("Tester");
			Walk.FinishTutorialAndReturnHome();
		}

		public void Dispose()
		{
			Walk.Stop();
		}

		const string Row = "/m_grid/m_rowPrefab(Clone)";

		static OtherPlayer Other(int userId)
		{
			lock (Walk.Server.State)
			{
				return Walk.Server.State.players.Single(p => p.user_id == userId);
			}
		}

		// The menu from Home's footer, then one of its screens with the first row chosen.
		static void OpenAndChooseFirst(string button, string scene)
		{
			Walk.Command("click CommonUI/m_footerMenu/m_friendButton", "CommonUI/m_footerMenu/m_friendButton");
			Walk.Command("click FriendMenu/" + button, "FriendMenu/" + button);
			Walk.Command("click " + scene + Row, scene + Row + "/m_name", 5);
			Assert.Equal(Walk.Label(scene + Row + "/m_name"), Walk.Label(scene + "/m_selectedName"));
		}

		// The chosen row protected with the screen's button.
		static void ProtectChosen(string scene, int userId)
		{
			Walk.Command("click " + scene + "/ProtectButton");
			Walk.Command("click OkDialog(Clone)/m_okButton", "OkDialog(Clone)/m_okButton");
			Assert.True(Other(userId).protect);
		}

		// A friend offer from the screen's button, confirmed in the friend dialog.
		static void SendOffer(string button, int userId)
		{
			Walk.Command("click " + button);
			Walk.Command("click FriendDialog(Clone)/m_yesButton", "FriendDialog(Clone)/m_yesButton");
			Walk.Command("click OkDialog(Clone)/m_okButton", "OkDialog(Clone)/m_okButton");
			Assert.True(Other(userId).offer_sent);
		}

		[Fact]
		public void MenuShowsTheCounts_AnApprovedOfferBecomesAFriendAndItsBadgeHides()
		{
			// Home's footer shows the pending offer; the menu shows the three counts and clears the footer's
			Assert.True(Player.RunUntil(() => Walk.Label("CommonUI/m_footerMenu/m_friendOfferCountLabel") == "1", 60f), "no offer count on Home");
			Walk.Command("click CommonUI/m_footerMenu/m_friendButton", "CommonUI/m_footerMenu/m_friendButton");
			Assert.True(Player.RunUntil(() => Walk.Label("FriendMenu/m_FriendConsentLabel") == "1+", 60f), "no offer count in the menu");
			Assert.Equal("1+", Walk.Label("FriendMenu/m_FriendListLabel"));
			Assert.Equal("1+", Walk.Label("FriendMenu/m_HelperHistoryLabel"));
			Assert.Equal("", Walk.Label("CommonUI/m_footerMenu/m_friendOfferCountLabel"));

			// the offer of ユーリ approved
			Walk.Command("click FriendMenu/FriendConsentButton");
			Walk.Command("click Friendconsent" + Row, "Friendconsent" + Row + "/m_name", 5);
			Assert.Equal("ユーリ", Walk.Label("Friendconsent/m_selectedName"));
			Walk.Command("click Friendconsent/ApproveButton");
			Walk.Command("click OkDialog(Clone)/m_okButton", "OkDialog(Clone)/m_okButton");
			Assert.True(Other(4).friend);
			Assert.True(Player.RunUntil(() => GameObject.Find("Friendconsent" + Row) == null, 30f), "the offer stayed listed");

			// back in the menu: two friends, the offers' badge hidden
			Walk.Command("click CommonUI/m_backButton");
			Assert.True(Player.RunUntil(() => Walk.Label("FriendMenu/m_FriendListLabel") == "2+", 60f), "friend count not changed");
			Assert.Null(GameObject.Find("FriendMenu/m_FriendConsent"));
		}

		[Fact]
		public void FriendListProtectsThenRemovesAFriend()
		{
			OpenAndChooseFirst("FriendListButton", "Friendlist");
			Assert.Equal("ロベルト", Walk.Label("Friendlist/m_selectedName"));

			ProtectChosen("Friendlist", 2);

			// removing asks first; the list then empties
			Walk.Command("click Friendlist/RemoveButton");
			Walk.Command("click YesNoDialog(Clone)/m_yesButton", "YesNoDialog(Clone)/m_yesButton");
			Walk.Command("click OkDialog(Clone)/m_okButton", "OkDialog(Clone)/m_okButton");
			Assert.False(Other(2).friend);
			Assert.True(Player.RunUntil(() => GameObject.Find("Friendlist" + Row) == null, 30f), "the friend stayed listed");
		}

		[Fact]
		public void HelperHistoryProtectsAHelperAndSendsAnOffer()
		{
			OpenAndChooseFirst("HelperHistoryButton", "Helperhistory");
			Assert.Equal("シオン", Walk.Label("Helperhistory/m_selectedName"));

			ProtectChosen("Helperhistory", 3);
			SendOffer("Helperhistory/FriendOfferButton", 3);

			// once she is a friend, her row's offer sends nothing
			lock (Walk.Server.State)
			{
				Other(3).friend = true;
				Other(3).offer_sent = false;
			}
			OpenAndChooseFirst("HelperHistoryButton", "Helperhistory");
			Walk.Command("click Helperhistory/FriendOfferButton");
			Player.RunFrames(30);
			Assert.Null(GameObject.Find("FriendDialog(Clone)"));
			Assert.False(Other(3).offer_sent);
		}

		[Fact]
		public void IdSearchRefusesAnUnknownIdThenOffersTheFoundPlayer()
		{
			Walk.Command("click CommonUI/m_footerMenu/m_friendButton", "CommonUI/m_footerMenu/m_friendButton");
			Walk.Command("click FriendMenu/IDSearchButton", "FriendMenu/IDSearchButton");

			Walk.Command("type IDSearch/m_knightsId K9999999", "IDSearch/m_knightsId");
			Assert.True(Player.RunUntil(() => GameObject.Find("ErrorDialog(Clone)/m_descriptionLable") != null, 30f), "no error for an unknown ID");
			Assert.Equal("プレイヤーが見つかりません。", Walk.Label("ErrorDialog(Clone)/m_descriptionLable"));
			Assert.Null(GameObject.Find("IDSearch/m_result"));
			Walk.Command("click ErrorDialog(Clone)/m_okButton");

			Walk.Command("type IDSearch/m_knightsId K1000003");
			Assert.True(Player.RunUntil(() => Walk.Label("IDSearch/m_result/m_name") == "シオン", 30f), "K1000003 not found");
			SendOffer("IDSearch/FriendOfferButton", 3);
		}
	}
}
