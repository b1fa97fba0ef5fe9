using System;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The options as a player past the tutorial sets them from the system menu: a volume down, sound effects and push
	// off, cleared stories skipped; leaving with push turned off tells the server (options/push), and the values are
	// read back from the stored settings on the next visit after they are read from the file again.
	public class OptionJobTests : IDisposable
	{
		public OptionJobTests()
		{
			Walk.Start();
		}

		public void Dispose()
		{
			Walk.Stop();
		}

		static void OpenOptions()
		{
			Walk.Command("click CommonUI/m_systemMenuButton", "CommonUI/m_systemMenuButton", 60);
			Walk.Command("send SystemMenu OnOptionButton", "SystemMenu", 60);
			Assert.True(Player.RunUntil(() => Walk.Label("Option/m_bgmValue")?.Length > 0, 30f), "no options");
		}

		[Fact]
		public void OptionsTakeTheirButtonsPersistAndPushOffIsSentOnLeaving()
		{
			Walk.NewPlayerToHome("Tester");
			Walk.FinishTutorialAndReturnHome();
			OpenOptions();
			Assert.Equal("10", Walk.Label("Option/m_bgmValue"));

			// at the top the volume stays; two steps down
			Walk.Command("click Option/BGM/UpButton");
			Walk.Command("click Option/BGM/DownButton");
			Walk.Command("click Option/BGM/DownButton");
			Walk.Command("click Option/m_seOffButtonN");
			Walk.Command("click Option/m_notificationOffButtonN");
			Walk.Command("click Option/m_SS_SkipOnButtonN");
			Assert.Equal("8", Walk.Label("Option/m_bgmValue"));
			Assert.NotNull(GameObject.Find("Option/m_seOnButtonN"));
			Assert.Null(GameObject.Find("Option/m_seOffButtonN"));

			// leaving turns push off on the server
			Walk.Command("click CommonUI/m_backButton");
			Assert.True(Player.RunUntil(() => { lock (Walk.Server.State) { return !Walk.Server.State.user.push_require; } }, 30f), "push was not turned off");

			// the stored values, read again from the file, on the next visit
			PlayerPrefs.ForgetCache();
			Walk.UntilScene<SystemMenuMain>();
			Walk.Command("send SystemMenu OnOptionButton", "SystemMenu", 60);
			Walk.UntilLabel("Option/m_bgmValue", "8");
			Assert.NotNull(GameObject.Find("Option/m_seOnButtonN"));
			Assert.NotNull(GameObject.Find("Option/m_notificationOnButtonN"));
			Assert.NotNull(GameObject.Find("Option/m_SS_SkipOnButtonP"));
		}
	}
}
