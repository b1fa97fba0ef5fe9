using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The present box as a player past the tutorial uses it: from Home the footer's message box button opens the
	// list of presents (present_boxes/list), one is received (present_boxes/receive), then the rest at once
	// (bulk_receive_from_latest); the rows, the status panel's present count and the server's state follow.
	public class PresentJobTests : IDisposable
	{
		public PresentJobTests()
		{
			Walk.Start();
		}

		public void Dispose()
		{
			Walk.Stop();
		}

		const string Row = "MessageBoxList/m_grid/m_itemPrefab(Clone)/";

		[Fact]
		public void HomeMessageBoxReceivesOnePresentThenTheRest()
		{
			// a registered player whose tutorial is finished, on Home
			Walk.NewPlayerToHome("Tester");
			Walk.FinishTutorialAndBootHome();
			Assert.True(Player.RunUntil(() => GameObject.Find("CommonUI/m_messageBox/m_presentCount") != null && Walk.Label("CommonUI/m_messageBox/m_presentCount").Length > 0, 60f), "no present count on Home");
			Assert.Equal("2", Walk.Label("CommonUI/m_messageBox/m_presentCount"));

			// the list (which hides the status panel), then the first present received
			int crystal = int.Parse(Walk.Label("CommonUI/m_statusPanel/m_crystal"));
			int gold = int.Parse(Walk.Label("CommonUI/m_statusPanel/m_gold"));
			Walk.Command("click CommonUI/m_messageBox", "CommonUI/m_messageBox");
			Walk.Command("click " + Row + "m_submitButton", Row + "m_submitButton");
			string body = Walk.Label(Row + "m_descriptionLabel");
			Walk.Command("click YesNoDialog(Clone)/m_yesButton", "YesNoDialog(Clone)/m_yesButton");
			Assert.True(Player.RunUntil(() => Walk.Label(Row + "m_submitButtonLabel") == "開く", 30f), "the list did not follow the receive");
			lock (Walk.Server.State)
			{
				var first = Walk.Server.State.presents.Single(p => p.body == body);
				Assert.NotNull(first.received_at);
				Assert.Equal(crystal + first.reward_num, Walk.Server.State.user.crystal);
			}

			// the rest at once
			Walk.Command("click MessageBoxList/m_bulkhReceiveButton", "MessageBoxList/m_bulkhReceiveButton");
			Walk.Command("click YesNoDialog(Clone)/m_yesButton", "YesNoDialog(Clone)/m_yesButton");
			Assert.True(Player.RunUntil(() => GameObject.Find("OkDialog(Clone)/m_descriptionLable") != null, 30f), "no result of the bulk receive");
			Assert.Equal("メッセージを1件受け取りました。", Walk.Label("OkDialog(Clone)/m_descriptionLable"));
			Walk.Command("click OkDialog(Clone)/m_okButton", "OkDialog(Clone)/m_okButton");
			lock (Walk.Server.State)
			{
				var rest = Walk.Server.State.presents.Single(p => p.body != body);
				Assert.NotNull(rest.received_at);
				Assert.Equal(gold + rest.reward_num, Walk.Server.State.user.gold);
			}

			// back on Home the status panel shows what came, and the message box no count
			Walk.Command("click CommonUI/m_backButton");
			Assert.True(Player.RunUntil(() => Walk.Label("CommonUI/m_statusPanel/m_gold") == Walk.Server.State.user.gold.ToString(), 30f), "the gold shown stayed");
			Assert.Equal(Walk.Server.State.user.crystal.ToString(), Walk.Label("CommonUI/m_statusPanel/m_crystal"));
			Assert.True(Player.RunUntil(() => GameObject.Find("CommonUI/m_messageBox") != null, 30f), "no message box on Home");
			Assert.Null(GameObject.Find("CommonUI/m_messageBox/m_presentCount"));
		}

		[Fact]
		public void ReceiveAllStopsAtAUnitThatFullSlotsRefuse()
		{
			// full unit slots; the newest present is a unit, so receiving all receives nothing
			Walk.NewPlayerToHome("Tester");
			Walk.FinishTutorialAndBootHome();
			int units;
			lock (Walk.Server.State)
			{
				units = Walk.Server.State.units.Count;
				Walk.Server.State.user.max_units = units;
				Walk.Server.State.presents.Add(new GameServer.PresentRecord { id = 40, user_id = 1, reward_type = (int)Reward.Types.Unit, reward_code = "U_0005_1_1", reward_num = 1, title = "団員", body = "新しい団員です。" });
			}
			Walk.Command("click CommonUI/m_messageBox", "CommonUI/m_messageBox");
			Walk.Command("click MessageBoxList/m_bulkhReceiveButton", Row + "m_submitButton");
			Walk.Command("click YesNoDialog(Clone)/m_yesButton", "YesNoDialog(Clone)/m_yesButton");
			Assert.True(Player.RunUntil(() => GameObject.Find("OkDialog(Clone)/m_descriptionLable") != null, 30f), "no result of the bulk receive");
			Assert.Equal("団員枠または武器枠がいっぱいのため受け取れませんでした。", Walk.Label("OkDialog(Clone)/m_descriptionLable"));
			lock (Walk.Server.State)
			{
				Assert.Equal(units, Walk.Server.State.units.Count);
				Assert.All(Walk.Server.State.presents, p => Assert.Null(p.received_at));
			}
		}
	}
}
