using System;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The start as README shows it, in-process: the server stand-in on a free port, the Title scene loaded
	// through the engine stand-in, and the player's commands typed as a user would. A new player registers
	// (an empty name is refused first), the master data downloads, and Home shows the registered player's
	// status; a second start with the same data skips registration.
	public class StartTests : IDisposable
	{
		public StartTests()
		{
			Walk.Start();
		}

		public void Dispose()
		{
			Walk.Stop();
		}

		// Runs frames until Home's controller exists; true if the registration scene showed on the way.
		static bool RunUntilHome()
		{
			bool sawEntry = false;
			Assert.True(Player.RunUntil(() =>
			{
				sawEntry |= UnityEngine.Object.FindObjectOfType<UserEntryMain>() != null;
				return UnityEngine.Object.FindObjectOfType<HomeMain>() != null;
			}, 120f), "Home was not reached");
			Player.RunFrames(30);
			return sawEntry;
		}

		[Fact]
		public void NewPlayerRegistersAndReachesHome_SecondStartSkipsRegistration()
		{
			Player.Boot("Title");
			// first start: the storage notice, then a tap on the title
			Walk.Command("click OkDialog(Clone)/m_okButton", "OkDialog(Clone)/m_okButton");
			Walk.Command("send Title OnStartButtonClicked");

			// registration refuses an empty name and stays where it is
			Walk.Command("type UserEntry/m_userName \"\"", "UserEntry/m_userName");
			Walk.Command("send UserEntry OnSubmit");
			Assert.Equal("騎士団長名を入力してください", Walk.Label("ErrorDialog(Clone)/m_descriptionLable"));
			Assert.Null(GameObject.Find("SelectPrincess"));
			Walk.Command("click ErrorDialog(Clone)/m_okButton");
			lock (Walk.Server.State)
			{
				Assert.False(Walk.Server.State.registered);
			}

			// a name, then the princess choice
			Walk.Command("type UserEntry/m_userName Tester");
			Walk.Command("send UserEntry OnSubmit");
			Walk.ChoosePrincessAndSkipMovies();
			RunUntilHome();

			lock (Walk.Server.State)
			{
				Assert.True(Walk.Server.State.registered);
				Assert.Equal("Tester", Walk.Server.State.user.name);
				Assert.Equal("PRI_001", Walk.Server.State.princess.mst_princess_code);
				Assert.Equal("Tester", Walk.Label("CommonUI/m_userName"));
				Assert.Equal(Walk.Server.State.user.lv.ToString(), Walk.Label("CommonUI/m_level"));
				Assert.Equal(Walk.Server.State.user.gold.ToString(), Walk.Label("CommonUI/m_gold"));
				Assert.Equal(Walk.Server.State.user.crystal.ToString(), Walk.Label("CommonUI/m_crystal"));
				Assert.Equal(Walk.Server.State.user.max_stamina.ToString(), Walk.Label("CommonUI/m_maxStamina"));
			}
			// the master data is in the local SQLite file
			Assert.True(ClientInfo.IsMasterDownloaded.Value);
			Assert.NotNull(MstPrincess.FindByCode("PRI_001"));
			// a new player's first tutorial phase starts on Home
			Assert.NotNull(GameObject.Find("Tutorial01_Home(Clone)"));

			// second start with the same data: no registration
			CommonUIMain.Destroy();
			Player.Boot("Title");
			Walk.Command("send Title OnStartButtonClicked", "Title/m_touchScreen");
			Assert.False(RunUntilHome());
			Assert.Equal("Tester", Walk.Label("CommonUI/m_userName"));
		}

		[Fact]
		public void FinishedTutorialPlayerStartsThroughLoginBonusAndDailyWordToHome()
		{
			Walk.NewPlayerToHome("Tester");
			int gold;
			lock (Walk.Server.State)
			{
				gold = Walk.Server.State.user.gold;
				Assert.Equal(0, Walk.Server.State.user.login_days);
			}

			// the next start of a player past the tutorial: today's login bonus, the princess's word, the announcements, Home
			Walk.FinishTutorialAndStartAgain();
			Assert.True(Player.RunUntil(() => GameObject.Find("LoginBonus/m_dailyBonusDialog") != null, 60f), "no login bonus");
			Assert.Equal("1", Walk.Label("LoginBonus/m_dailyBonusDialog/m_dayNum"));
			int bonus = int.Parse(Walk.Label("LoginBonus/m_dailyBonusDialog/m_rewardNum"));
			Walk.Command("send LoginBonus/m_dailyBonusDialog OkButton_OnClick");
			Walk.DailyWordAndAnnouncements();
			Assert.False(RunUntilHome());

			lock (Walk.Server.State)
			{
				Assert.Equal(1, Walk.Server.State.user.login_days);
				Assert.Equal(gold + bonus, Walk.Server.State.user.gold);
				Assert.Equal((gold + bonus).ToString(), Walk.Label("CommonUI/m_gold"));
			}
		}
	}
}
