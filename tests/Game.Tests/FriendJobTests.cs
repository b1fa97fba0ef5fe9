using System;
using System.IO;
using System.Linq;
using Belrador.System.API;
using GameServer;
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
		readonly StandInServer m_server;

		public FriendJobTests()
		{
			string data = File.Exists(Path.Combine(AppContext.BaseDirectory, "seed.json"))
				? AppContext.BaseDirectory
				: Path.Combine(AppContext.BaseDirectory, "GameServerData");
			StandInServer.LogWriter = null;
			m_server = new StandInServer(PlayerState.Load(Path.Combine(data, "seed.json")), Masters.Load(Path.Combine(data, "masters")));
			ServerInfo.APIHost = "http://127.0.0.1:" + m_server.Start(0);
			ServerInfo.CDNHost = ServerInfo.APIHost + "/";
			PlayerPrefs.DeleteAll();
			CommonUIMain.Destroy();
		}

		public void Dispose()
		{
			m_server.Stop();
			ServerInfo.SwitchEnv(null);
		}

		static void Command(string line, string waitFor)
		{
			Assert.True(Player.RunUntil(() => GameObject.Find(waitFor) != null, 60f), "no " + waitFor + " before: " + line);
			Assert.Equal("", Player.Execute(line));
		}

		static string Label(string path)
		{
			GameObject go = GameObject.Find(path);
			return go == null ? null : go.GetComponent<UILabel>().text;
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
			Player.Boot("Title");
			Command("click OkDialog(Clone)/m_okButton", "OkDialog(Clone)/m_okButton");
			Command("send Title OnStartButtonClicked", "Title");
			Command("type UserEntry/m_userName Tester", "UserEntry/m_userName");
			Command("send UserEntry OnSubmit", "UserEntry");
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
			Assert.True(Player.RunUntil(() => Label("DailyWord/m_serifFrame/m_serifLabel")?.Length > 0, 30f), "no word of the day");
			Command("click DailyWord/m_serifFrame", "DailyWord/m_serifFrame");
			Command("send Announcements OnClose", "Announcements");

			// Home's footer shows the pending offer; the menu shows both counts and clears the footer's
			Assert.True(Player.RunUntil(() => Label("CommonUI/m_friendOfferCountLabel") == "1", 60f), "no offer count on Home");
			Command("click CommonUI/m_friendButton", "CommonUI/m_friendButton");
			Assert.True(Player.RunUntil(() => Label("FriendMenu/m_FriendConsentLabel") == "1+", 60f), "no offer count in the menu");
			Assert.Equal("1+", Label("FriendMenu/m_FriendListLabel"));
			Assert.Equal("", Label("CommonUI/m_friendOfferCountLabel"));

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
			lock (m_server.State)
			{
				Assert.True(m_server.State.players.Single(p => p.user_id == 3).offer_sent);
				Assert.True(m_server.State.players.Single(p => p.user_id == 4).friend);
			}

			// the menu opened again from Home shows the new counts
			Command("click CommonUI/m_homeButton", "CommonUI/m_homeButton");
			Assert.True(Player.RunUntil(() => UnityEngine.Object.FindObjectOfType<HomeMain>() != null, 60f), "Home was not reached again");
			Player.RunFrames(30);
			Command("click CommonUI/m_friendButton", "CommonUI/m_friendButton");
			Assert.True(Player.RunUntil(() => Label("FriendMenu/m_FriendListLabel") == "2+", 60f), "friend count not changed");
			Assert.Equal("", Label("FriendMenu/m_FriendConsentLabel"));
		}
	}
}
