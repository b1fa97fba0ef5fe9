using System;
using System.Linq;
using Belrador.System.API;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The friends job, in-process: a registered player past the tutorial opens the friend menu from Home's
	// footer and sees the counts of friends/fresh_user_count; then the calls of the friend screens (search by
	// knights ID, the offer, the approval of a pending offer) change the server's lists, and the menu opened
	// again shows the new counts. src holds no scenes for the list, the search and the offers (FriendMenuMain
	// leads to empty ones), so those calls go to the client's Server as such a screen would make them.
	public class FriendJobTests : IDisposable
	{
		public FriendJobTests()
		{
			Walk.Start();
		}

		public void Dispose()
		{
			Walk.Stop();
		}

		// Runs frames until the client's callback has set the answer.
		static T Answer<T>(Action<Action<T>> call) where T : class
		{
			T answer = null;
			call(res => answer = res);
			Assert.True(Player.RunUntil(() => answer != null, 30f), "no answer " + typeof(T).Name);
			return answer;
		}

		[Fact]
		public void FriendMenuShowsCounts_SearchOfferApproveChangeListsAndCounts()
		{
			Walk.NewPlayerToHome("Tester");
			Walk.FinishTutorialAndReturnHome();

			// Home's footer shows the pending offer; the menu shows both counts and clears the footer's
			Assert.True(Player.RunUntil(() => Walk.Label("CommonUI/m_footerMenu/m_friendOfferCountLabel") == "1", 60f), "no offer count on Home");
			Walk.Command("click CommonUI/m_footerMenu/m_friendButton", "CommonUI/m_footerMenu/m_friendButton");
			Assert.True(Player.RunUntil(() => Walk.Label("FriendMenu/m_FriendConsentLabel") == "1+", 60f), "no offer count in the menu");
			Assert.Equal("1+", Walk.Label("FriendMenu/m_FriendListLabel"));
			Assert.Equal("", Walk.Label("CommonUI/m_footerMenu/m_friendOfferCountLabel"));

			// an unknown knights ID is refused (406); a known one finds its player, who gets the offer
			bool notFound = false;
			Server.Instance.FriendsSearch("K9999999", res => Assert.Fail("found K9999999"), () => notFound = true);
			Assert.True(Player.RunUntil(() => notFound, 30f));
			FriendsSearchResponse found = Answer<FriendsSearchResponse>(cb => Server.Instance.FriendsSearch("K1000003", cb, () => Assert.Fail("K1000003 not found")));
			Assert.Equal(3, found.Data.UserId);
			Answer<FriendsSendFriendOfferResponse>(cb => Server.Instance.FriendsSendFriendOffer(found.Data.UserId, cb));

			// the pending offer is approved: the offers list empties, the friend list gains its player
			FriendsOfferedsResponse offereds = Answer<FriendsOfferedsResponse>(cb => Server.Instance.FriendsOffereds(cb));
			Assert.Equal(new[] { 4 }, offereds.data.Select(f => f.UserId));
			Answer<FriendsApproveOfferResponse>(cb => Server.Instance.FriendsApproveOffer(offereds.data[0].UserId, cb));
			Assert.Empty(Answer<FriendsOfferedsResponse>(cb => Server.Instance.FriendsOffereds(cb)).data);
			Assert.Equal(new[] { 2, 4 }, Answer<FriendsFriendsResponse>(cb => Server.Instance.FriendsFriends(cb)).data.Select(f => f.UserId).OrderBy(i => i));
			lock (Walk.Server.State)
			{
				Assert.True(Walk.Server.State.players.Single(p => p.user_id == 3).offer_sent);
				Assert.True(Walk.Server.State.players.Single(p => p.user_id == 4).friend);
			}

			// the menu opened again from Home shows the new counts
			Walk.Command("click CommonUI/m_footerMenu/m_homeButton", "CommonUI/m_footerMenu/m_homeButton");
			Walk.UntilScene<HomeMain>(60f);
			Player.RunFrames(30);
			Walk.Command("click CommonUI/m_footerMenu/m_friendButton", "CommonUI/m_footerMenu/m_friendButton");
			Assert.True(Player.RunUntil(() => Walk.Label("FriendMenu/m_FriendListLabel") == "2+", 60f), "friend count not changed");
			Assert.Equal("", Walk.Label("FriendMenu/m_FriendConsentLabel"));
		}
	}
}
