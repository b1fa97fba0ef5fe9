using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The raid event as a player past the tutorial takes part: the footer's Raid button opens the raid top with the boss
	// the player has found (raid/info), its detail, a helper, the party and the battle; the boss outlasts the battle's
	// time, its HP falls on the server, and the result's dialog asks everyone for rescue (raid/request_rescue).
	public class RaidJobTests : IDisposable
	{
		const string Top = "Quest/m_raidTop/";
		const string ResultDialog = "Result/m_raidResultDialog/";

		public RaidJobTests()
		{
			Walk.Start();
		}

		public void Dispose()
		{
			Walk.Stop();
		}

		static void Command(string line, string waitFor)
		{
			Walk.Command(line, waitFor, 60);
		}

		[Fact]
		public void RaidTopShowsTheBossAndAFightLowersItsHpAndAsksForRescue()
		{
			Walk.NewPlayerToHome("Tester");
			Walk.FinishTutorialAndReturnHome();

			// the raid top: the boss found at level 1, its HP whole, an hour to go
			Command("click CommonUI/m_footerMenu/m_raidButton", "CommonUI/m_footerMenu/m_raidButton");
			Walk.UntilLabel(Top + "m_raidHpLabel", "20000/20000");
			Assert.Equal("ワイバーン", Walk.Label(Top + "m_raidBossName"));
			Assert.Equal("Lv.1", Walk.Label(Top + "m_raidBossLv"));
			Assert.True(Player.RunUntil(() => Walk.Label(Top + "m_remainTime").StartsWith("残り 59分"), 5f), "no countdown: " + Walk.Label(Top + "m_remainTime"));
			int raidId;
			lock (Walk.Server.State)
			{
				raidId = Walk.Server.State.raid_battles.Single(b => b.user_id == Walk.Server.State.user.user_id).raid_battle_id;
			}

			// the own raid's detail, then helper, party and the battle for its AP
			Command("click " + Top + "m_raidQuestButton", Top + "m_raidQuestButton");
			Walk.UntilLabel("Quest/RaidDetail/m_ap", "5");
			Command("click Quest/RaidDetail/m_joinBattleButton", "Quest/RaidDetail/m_joinBattleButton");
			Command("click Quest/HelperSelect/m_grid/m_listItemPrefab(Clone)", "Quest/HelperSelect/m_grid/m_listItemPrefab(Clone)/m_name");
			Command("click Quest/PartySelect/m_GotoQuestButton", "Quest/PartySelect/m_GotoQuestButton");
			Walk.UntilScene<BattleMain>();
			lock (Walk.Server.State)
			{
				Assert.Equal(raidId, Walk.Server.State.battle.raid_battle_id);
			}

			// time runs out with the boss alive: its HP falls, and the founder asks everyone for rescue
			Walk.UntilScene<Result>(300f);
			Command("click " + ResultDialog + "m_requestsGrid/m_requestToAll", ResultDialog + "m_requestsGrid/m_requestToAll");
			Walk.UntilLabel("OkDialog(Clone)/m_descriptionLable", "全騎士団長に救援要請を出しました");
			lock (Walk.Server.State)
			{
				var raid = Walk.Server.State.raid_battles.Single(b => b.raid_battle_id == raidId);
				Assert.InRange(raid.remain_hp, 1, 19999);
				Assert.Equal(20000 - raid.remain_hp, raid.members.Single().damage_point);
				Assert.Equal(2, raid.rescue_status);
			}
		}

		[Fact]
		public void RankingTappedBeforeTheRaidShowsLeavesTheRaidTopOpen()
		{
			Walk.NewPlayerToHome("Tester");
			Walk.FinishTutorialAndReturnHome();

			// the top rankers tapped as soon as the raid top is there, before its boss is loaded; then the own raid's detail
			Command("click CommonUI/m_footerMenu/m_raidButton", "CommonUI/m_footerMenu/m_raidButton");
			Walk.Command("click " + Top + "m_currentRankingButton", Top + "m_currentRankingButton");
			Walk.UntilLabel(Top + "m_raidHpLabel", "20000/20000");
			Command("click " + Top + "m_raidQuestButton", Top + "m_raidQuestButton");
			Walk.UntilLabel("Quest/RaidDetail/m_ap", "5");
		}
	}
}
