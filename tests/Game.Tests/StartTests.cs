using System;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The start as README shows it, in-process: the server stand-in on a free port, the Title scene loaded
	// through the engine stand-in, and the player's commands typed as a user would. A new player registers
	// (an empty name is refused first; spaces and glyphs the font lacks are taken out of the name), the
	// master data downloads while the movies play, and Home shows the registered player's status; a second
	// start with the same data skips registration. A second device is a new play until it takes the account
	// over with a transfer code.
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
			Walk.Command("click Title/m_touchScreen", "Title/m_touchScreen");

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

			// a name with spaces, a heart and an emoji, which the font has no glyphs for; then the princess choice
			Walk.Command("type UserEntry/m_userName Te ster　♥😀");
			Assert.Equal("Tester", Walk.Label("UserEntry/m_userName"));
			Walk.Command("send UserEntry OnSubmit");
			Walk.Command("send SelectPrincess OnSelect PRI_001", "SelectPrincess");

			// the opening movie, left alone, shows its lines one after another and ends by itself; the other movies are skipped
			const string line = "OpeningMovie/Movie/m_serifFrame/m_serifLabel";
			Assert.True(Player.RunUntil(() => Walk.Label(line)?.Length > 0, 60f), "no opening line");
			string firstLine = Walk.Label(line);
			Assert.True(Player.RunUntil(() => Walk.Label(line) != firstLine, 30f));
			Assert.NotNull(Walk.Label(line));
			Assert.True(Player.RunUntil(() => GameObject.Find("PRI_001_introduction") != null, 60f), "the opening did not end");
			Assert.Null(GameObject.Find("OpeningMovie"));
			Walk.Command("click PRI_001_introduction/m_skipButton", "PRI_001_introduction/m_skipButton");
			Walk.Command("click Ruru_introduction/m_skipButton", "Ruru_introduction/m_skipButton");
			RunUntilHome();

			lock (Walk.Server.State)
			{
				Assert.True(Walk.Server.State.registered);
				Assert.Equal("Tester", Walk.Server.State.user.name);
				Assert.Equal("PRI_001", Walk.Server.State.princess.mst_princess_code);
				Assert.Equal("Tester", Walk.Label("CommonUI/m_statusPanel/m_userName"));
				Assert.Equal(Walk.Server.State.user.lv.ToString(), Walk.Label("CommonUI/m_statusPanel/m_level"));
				Assert.Equal(Walk.Server.State.user.gold.ToString(), Walk.Label("CommonUI/m_statusPanel/m_gold"));
				Assert.Equal(Walk.Server.State.user.crystal.ToString(), Walk.Label("CommonUI/m_statusPanel/m_crystal"));
				Assert.Equal(Walk.Server.State.user.max_stamina.ToString(), Walk.Label("CommonUI/m_statusPanel/m_maxStamina"));
			}
			// the master data is in the local SQLite file
			Assert.True(ClientInfo.IsMasterDownloaded.Value);
			Assert.NotNull(MstPrincess.FindByCode("PRI_001"));
			// a new player's first tutorial phase starts on Home
			Assert.NotNull(GameObject.Find("Tutorial01_Home(Clone)"));

			// second start with the same data: no registration
			CommonUIMain.Destroy();
			Player.Boot("Title");
			Walk.Command("click Title/m_touchScreen", "Title/m_touchScreen");
			Assert.False(RunUntilHome());
			Assert.Equal("Tester", Walk.Label("CommonUI/m_statusPanel/m_userName"));
		}

		[Fact]
		public void FinishedTutorialPlayerStartsThroughLoginBonusAndDailyWordToHome_NextDayHelperUseGivesPoints()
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
			Assert.Equal("ゴールド", Walk.Label("LoginBonus/m_dailyBonusDialog/m_rewardName"));
			Walk.Command("send LoginBonus/m_dailyBonusDialog OkButton_OnClick");
			// no play before: the line for the longest absence
			Assert.Contains("ずっと待っていたのよ", Walk.DailyWordAndAnnouncements());
			Assert.False(RunUntilHome());

			int friendPoint;
			lock (Walk.Server.State)
			{
				Assert.Equal(1, Walk.Server.State.user.login_days);
				Assert.Equal(gold + bonus, Walk.Server.State.user.gold);
				Assert.Equal((gold + bonus).ToString(), Walk.Label("CommonUI/m_statusPanel/m_gold"));
				// the next day: the others have taken the player's helper along since, and that gives friend points
				Walk.Server.State.user.login_bonus_date = (DateTime.Now - ClientInfo.DATE_CHANGE_OFFSET).AddDays(-1).ToString("yyyy-MM-dd");
				friendPoint = Walk.Server.State.user.friend_point;
			}
			ClientInfo.LoginBonusReceivedAt.Value = ClientInfo.LoginBonusReceivedAt.Value.AddDays(-1);
			Walk.FinishTutorialAndStartAgain();
			Assert.True(Player.RunUntil(() => GameObject.Find("LoginBonus/m_dailyBonusDialog") != null, 60f), "no login bonus");
			Assert.Equal("2", Walk.Label("LoginBonus/m_dailyBonusDialog/m_dayNum"));
			Walk.Command("send LoginBonus/m_dailyBonusDialog OkButton_OnClick");
			Assert.True(Player.RunUntil(() => Walk.Label("OkDialog(Clone)/m_titleLable") == "ポイント獲得", 10f), "no point dialog");
			lock (Walk.Server.State)
			{
				Assert.True(Walk.Server.State.user.friend_point > friendPoint);
				Assert.Contains("フレンドポイントを" + (Walk.Server.State.user.friend_point - friendPoint) + "ポイント獲得しました。", Walk.Label("OkDialog(Clone)/m_descriptionLable"));
			}
			Walk.Command("click OkDialog(Clone)/m_okButton");
			// the start before was moments ago: the line for an absence of up to 2 hours
			Assert.Contains("また来てくれたのね", Walk.DailyWordAndAnnouncements());
		}

		[Fact]
		public void NameEmptiedBeforeThePrincessChoiceIsAskedForOnce_TheNamePanelComesBack()
		{
			Player.Boot("Title");
			Walk.Command("click OkDialog(Clone)/m_okButton", "OkDialog(Clone)/m_okButton");
			Walk.Command("click Title/m_touchScreen", "Title/m_touchScreen");
			Walk.Command("type UserEntry/m_userName Tester", "UserEntry/m_userName");
			Walk.Command("send UserEntry OnSubmit");
			// the name emptied while the princess choice shows
			Walk.Command("type UserEntry/m_userName \"\"", "SelectPrincess");
			Walk.Command("send SelectPrincess OnSelect PRI_001");
			Assert.True(Player.RunUntil(() => GameObject.Find("OkDialog(Clone)/m_okButton") != null, 10f), "no dialog");
			Assert.Equal("騎士団長名を入力してください。", Walk.Label("OkDialog(Clone)/m_descriptionLable"));
			Walk.Command("click OkDialog(Clone)/m_okButton");
			Player.RunFrames(30);
			Assert.Null(GameObject.Find("OkDialog(Clone)"));
			Assert.NotNull(GameObject.Find("UserEntry/m_userEntryPanel"));
			lock (Walk.Server.State)
			{
				Assert.False(Walk.Server.State.registered);
			}
		}

		[Fact]
		public void FailedContentsListDownloadOffersRetry_RetryGoesOnToTheLoginBonus()
		{
			Walk.NewPlayerToHome("Tester");
			TutorialProgress.Finish();
			CommonUIMain.Destroy();
			// the CDN does not answer on this start (a missing status.json is taken for a running server)
			string cdn = ServerInfo.CDNHost;
			ServerInfo.CDNHost = cdn + "gone/";
			Player.Boot("Title");
			Walk.Command("click Title/m_touchScreen", "Title/m_touchScreen");
			Assert.True(Player.RunUntil(() => GameObject.Find("RetryOrAbortDialog(Clone)/m_yesButton") != null, 60f), "no retry dialog");
			Assert.Equal("ダウンロードエラー", Walk.Label("RetryOrAbortDialog(Clone)/m_titleLable"));

			// the CDN answers again: the retry takes the contents list and the start goes on
			ServerInfo.CDNHost = cdn;
			Walk.Command("click RetryOrAbortDialog(Clone)/m_yesButton");
			Assert.True(Player.RunUntil(() => GameObject.Find("LoginBonus/m_dailyBonusDialog") != null, 60f), "no login bonus");
		}

		[Fact]
		public void SecondDeviceIsANewPlayUntilItTakesTheAccountOverWithTheTransferCode()
		{
			// device A: a registered player past the tutorial issues a transfer code with a password typed twice
			Walk.NewPlayerToHome("Owner");
			TutorialProgress.Finish();
			CommonUIMain.Destroy();
			Player.Boot("Title");
			Walk.Command("click Title/m_modelChangeButton", "Title/m_touchScreen");
			Walk.Command("click ModelChange/m_openIssuePanelButton", "ModelChange/m_transferCode", 30);
			Walk.Command("type ModelChange/m_newPassword 24680", "ModelChange/m_issuePanel", 30);
			Walk.Command("type ModelChange/m_newPasswordConfirm 24680");
			Walk.Command("click ModelChange/m_issueTransferCodeButton");
			Walk.Command("click OkDialog(Clone)/m_okButton", "OkDialog(Clone)/m_okButton");
			string code, deviceA = ClientInfo.ClientId.Value;
			lock (Walk.Server.State)
			{
				code = Walk.Server.State.transfer_code;
			}
			Assert.True(Player.RunUntil(() => Walk.Label("ModelChange/m_transferCode") == code, 10f));

			// device B (nothing stored): the server does not take it for the player's device, so it is a new play
			PlayerPrefs.DeleteAll();
			CommonUIMain.Destroy();
			Player.Boot("Title");
			Walk.Command("click OkDialog(Clone)/m_okButton", "OkDialog(Clone)/m_okButton");
			Assert.False(ClientInfo.IsRegisteredUser.Value);
			Walk.Command("click Title/m_modelChangeButton");
			Walk.Command("type ModelChange/m_transferCodeInput " + code, "ModelChange/m_transferCodeInput", 30);
			Walk.Command("type ModelChange/m_passwordInput 24680");
			Walk.Command("click ModelChange/m_submitTransferButton");
			Walk.Command("click OkDialog(Clone)/m_okButton", "OkDialog(Clone)/m_okButton");
			lock (Walk.Server.State)
			{
				Assert.Equal(ClientInfo.ClientId.Value, Walk.Server.State.device_id);
				Assert.Equal(Walk.Server.State.user_token, ClientInfo.UserToken.Value);
			}
			// B starts as the player; the old device A, registered on its side, is told at the title that it is a new play
			Walk.FinishTutorialAndReturnHome();
			Assert.Equal("Owner", Walk.Label("CommonUI/m_statusPanel/m_userName"));
			PlayerPrefs.DeleteAll();
			ClientInfo.ClientId.Value = deviceA;
			ClientInfo.IsRegisteredUser.Value = true;
			CommonUIMain.Destroy();
			Player.Boot("Title");
			Assert.True(Player.RunUntil(() => GameObject.Find("OkDialog(Clone)/m_okButton") != null, 30f));
			Assert.False(ClientInfo.IsRegisteredUser.Value);
		}
	}
}
