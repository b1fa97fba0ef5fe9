/*
 * Checks the shared client services against their own state: scene moves through CommonUIMain with
 * a parameter and a back history, ClientInfo values and their reset flags read back from
 * PlayerPrefs, and date rules taken from the server clock that ServerDate.Instance.Adjust sets.
 * Each test clears PlayerPrefs or sets the clock first, so no test relies on another.
 */
using System;
using Belrador.System;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class SystemTests : IDisposable
	{
		// the tests below move the server clock; later tests start from the device's clock again
		public void Dispose()
		{
			ServerDate.Instance.Adjust(DateTime.Now);
		}

		[Fact]
		public void GotoNextSceneLandsWithItsParameterAndABackEntryThatReturns()
		{
			PlayerPrefs.DeleteAll();
			// The loaded flag is static, so it is cleared before the boot; otherwise the wait
			// below could pass on a flag left over from an earlier test.
			CommonUIMain.IsSceneLoaded = false;
			Player.Boot("License");
			Assert.True(Player.RunUntil(() => CommonUIMain.IsSceneLoaded && CommonUIMain.Instance.IsInitialized, 10f));
			CommonUIMain.GotoNextScene("Lot", true);
			Assert.True(Player.RunUntil(() => UnityEngine.Object.FindObjectOfType<LotMain>() != null, 10f));

			// The third argument travels with the move and is read back as CurrentParameter once
			// Logo is up.
			CommonUIMain.GotoNextScene("Logo", false, "from-lot");

			Assert.True(Player.RunUntil(() => UnityEngine.Object.FindObjectOfType<LogoMain>() != null, 10f));
			Assert.Equal("from-lot", CommonUIMain.CurrentParameter);
			// The back history's first entry is the scene that was left, Lot, and the back button
			// below returns there.
			Assert.Equal("Lot", CommonUIMain.Instance.BackHistories[0].tag);

			Player.RunFrames(10);
			CommonUIMain.Instance.OnBackButtonClicked();
			Assert.True(Player.RunUntil(() => UnityEngine.Object.FindObjectOfType<LotMain>() != null, 10f));
		}

		[Fact]
		public void ClientInfoValuesAreReadBackAfterARestart()
		{
			PlayerPrefs.DeleteAll();
			DateTime receivedAt = new DateTime(2015, 4, 1, 5, 30, 0);
			ClientInfo.UserToken.Value = "token-1";
			ClientInfo.IsRegisteredUser.Value = true;
			ClientInfo.CurrentPartyIndex.Value = 3;
			ClientInfo.LoginBonusReceivedAt.Value = receivedAt;

			// Dropping the in-memory cache makes the reads below come from the stored file, as
			// they would after a restart.
			PlayerPrefs.ForgetCache();

			Assert.Equal("token-1", ClientInfo.UserToken.Value);
			Assert.True(ClientInfo.HasPlayData);
			Assert.Equal(3, ClientInfo.CurrentPartyIndex.Value);
			Assert.Equal(receivedAt, ClientInfo.LoginBonusReceivedAt.Value);
		}

		[Theory]
		[InlineData(false, false)]
		[InlineData(true, false)]
		[InlineData(false, true)]
		public void ClientInfoResetClearsWhatItsFlagsSay(bool withUserStatus, bool withUrlCache)
		{
			PlayerPrefs.DeleteAll();
			ClientInfo.MasterVersion.Value = "m1";
			ClientInfo.UserToken.Value = "token-1";
			ClientInfo.IsRegisteredUser.Value = true;
			ServerInfo.URLs.FAQ.Value = "http://faq";

			// The master version is cleared in every case; the token and the registered flag go
			// only with withUserStatus, and the cached FAQ URL only with withUrlCache.
			ClientInfo.Reset(withUserStatus, withUrlCache);
			PlayerPrefs.ForgetCache();

			Assert.Equal(string.Empty, ClientInfo.MasterVersion.Value);
			Assert.Equal(withUserStatus ? string.Empty : "token-1", ClientInfo.UserToken.Value);
			Assert.Equal(!withUserStatus, ClientInfo.IsRegisteredUser.Value);
			Assert.Equal(withUrlCache ? string.Empty : "http://faq", ServerInfo.URLs.FAQ.Value);
		}

		[Fact]
		public void TodaysLoginBonusDayChangesAtFourInServerTime()
		{
			PlayerPrefs.DeleteAll();
			ClientInfo.LoginBonusReceivedAt.Value = new DateTime(2015, 4, 1, 5, 0, 0);

			// The bonus was taken at 5:00 on April 1; at 3:00 on April 2 that is still the same
			// bonus day, because the day only turns over at 4:00.
			ServerDate.Instance.Adjust(new DateTime(2015, 4, 2, 3, 0, 0));
			Assert.True(User.TodaysLoginBonusReceived);

			ServerDate.Instance.Adjust(new DateTime(2015, 4, 2, 4, 0, 0));
			Assert.False(User.TodaysLoginBonusReceived);
		}

		[Theory]
		[InlineData(-3 * 24 * 60 - 5, "3日前")]
		[InlineData(2 * 60 + 5, "2時間後")]
		[InlineData(0, "1分後")]
		public void RelativeDateTakesTheLargestUnit(int minutesFromNow, string expected)
		{
			ServerDate.Instance.Adjust(new DateTime(2015, 4, 2, 12, 0, 0));
			// The target sits 30 seconds after the server's 12:00, so a 0 offset is 30 seconds
			// ahead and reads "1分後", while -3 days -5 minutes reads "3日前".
			DateTime target = new DateTime(2015, 4, 2, 12, 0, 30).AddMinutes(minutesFromNow);
			Assert.Equal(expected, DateUtil.GetRelativeDateString(target, "前", "後"));
		}
	}
}
