using System;
using System.Linq;
using Belrador.System;
using Belrador.System.API;
using Belrador.System.API.Common;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The client's own Server against the server stand-in, started once in this process on a free port.
	// Each test begins from the seed player and registers through the calls TitleMain and UserEntryMain make.
	public class GameServerTests : IDisposable
	{
		/// <summary>
		/// Shared by every test in the process: only the first constructor creates and starts it,
		/// and later tests reuse its port and state.
		/// </summary>
		static StandInServer s_server;

		readonly string m_host;

		public GameServerTests()
		{
			if (s_server == null)
			{
				StandInServer.LogWriter = null;
				s_server = new StandInServer();
				s_server.Start(0);
			}
			m_host = "http://127.0.0.1:" + s_server.Port;
			ServerInfo.APIHost = m_host;
			ServerInfo.CDNHost = m_host + "/";
			// Clears what earlier tests left in PlayerPrefs, so the registration below begins with
			// no remembered player on the client side.
			PlayerPrefs.DeleteAll();
			Player.Boot("GameServerTestsEmpty");
			// Without this, Units() could return a cached list from an earlier test instead of
			// this test's server state.
			DataManager.Instance.ClearUnitListCache();
			// State is locked wherever the tests touch it directly, here as elsewhere in the
			// class.
			lock (s_server.State)
			{
				s_server.State.Reset();
			}
			// Every test runs as the freshly registered "Alice"; the first test checks that name
			// through users/info.
			Register("Alice");
		}

		public void Dispose()
		{
			ServerInfo.SwitchEnv(null);
		}

		/// <summary>
		/// Runs the player for up to 10 seconds until get returns non-null, fails the test
		/// otherwise, and returns the value. The class constraint lets null mean "the response has
		/// not arrived yet".
		/// </summary>
		static T Wait<T>(Func<T> get) where T : class
		{
			Assert.True(Player.RunUntil(() => get() != null, 10f));
			return get();
		}

		// users/init (new_play) -> users/new_play (token kept in ClientInfo) -> users/regist
		static void Register(string name)
		{
			UserInitResponse init = null;
			Server.Instance.UsersInit().Then(res => { init = res; });
			// new_play must be true, which holds only because the constructor reset both the
			// server state and PlayerPrefs.
			Assert.True(Wait(() => init).data.new_play);
			UserNewPlayResponse newPlay = null;
			Server.Instance.UserNewPlay().Then(res => { newPlay = res; });
			Wait(() => newPlay);
			// The decrypted token from users/new_play must already be in ClientInfo, because that
			// token is what identifies the player in the calls that follow.
			Assert.Equal(newPlay.data.DecryptedUserToken, ClientInfo.UserToken.Value);
			UserRegistResponse regist = null;
			Server.Instance.UserRegist(name, "PRI_001", null, null).Then(res => { regist = res; });
			Wait(() => regist);
		}

		static User UserInfo()
		{
			UserInfoResponse info = null;
			// Unlike UsersInit, this call takes a callback rather than returning a promise.
			Server.Instance.UserInfo(res => { info = res; });
			return Wait(() => info).Data;
		}

		static UnitInfo[] Units()
		{
			UnitListResponse list = null;
			Server.Instance.UnitList().Then(res => { list = res; });
			return Wait(() => list).Data.UnitList;
		}

		[Fact]
		public void RegisteredNameIsInUserInfoAndInitKnowsThePlayerAfterwards()
		{
			Assert.Equal("Alice", UserInfo().Name);
			string token = ClientInfo.UserToken.Value;
			// With the token cleared, users/init must still report a known player (new_play false)
			// and put the same token back in ClientInfo.
			ClientInfo.UserToken.Value = null;
			UserInitResponse init = null;
			Server.Instance.UsersInit().Then(res => { init = res; });
			Assert.False(Wait(() => init).data.new_play);
			Assert.Equal(token, ClientInfo.UserToken.Value);
		}

		[Fact]
		public void RegistWithAnEmptyNameIsRejectedWithTheServersCode()
		{
			// a new device: new_play starts the player again, unregistered
			UserNewPlayResponse newPlay = null;
			// After registration, new_play makes the player unregistered again, so users/regist is
			// reachable with the empty name.
			Server.Instance.UserNewPlay().Then(res => { newPlay = res; });
			Wait(() => newPlay);
			Exception error = null;
			Server.Instance.UserRegist("", "PRI_001", null, null).Catch(e => { error = e; });
			// The rejection reaches Catch as a Server.ServerError that carries the server's own
			// error code.
			Server.ServerError serverError = Assert.IsType<Server.ServerError>(Wait(() => error));
			Assert.Equal(Api.ERR_BAD_REQUEST, serverError.errorCode);
		}

		[Fact]
		public void EnhanceRaisesTheLevelAndTheMaterialsAreGoneFromTheList()
		{
			UnitEnhanceResponse enhance = null;
			// Base 101 and materials 105 and 106 are seed units; the list is fetched afterwards so
			// the level is checked against both the response and the server.
			Server.Instance.UnitEnhanceWithUnits(101, new[] { 105, 106 }, res => { enhance = res; });
			Wait(() => enhance);
			UnitInfo[] units = Units();
			UnitInfo target = units.Single(u => u.Id == 101);
			Assert.True(target.Lv > 1);
			Assert.Equal(enhance.Data.Unit.Lv, target.Lv);
			Assert.DoesNotContain(units, u => u.Id == 105 || u.Id == 106);
		}

		[Fact]
		public void RetiredUnitLeavesAndItsGoldIsPaid()
		{
			int gold = UserInfo().Gold;
			UnitRetireResponse retire = null;
			Server.Instance.UnitRetire(new[] { 105 }, 0, res => { retire = res; });
			Wait(() => retire);
			Assert.True(retire.Data.Total_gold > 0);
			// The gold comes from a fresh users/info, so it proves the server stored the payout
			// and not only that the response reported it.
			Assert.Equal(gold + retire.Data.Total_gold, UserInfo().Gold);
			Assert.DoesNotContain(Units(), u => u.Id == 105);
		}

		[Fact]
		public void QuestStartSpendsApAndQuestEndPaysAndOpensTheNextQuest()
		{
			User before = UserInfo();
			QuestStartResponse start = null;
			Server.Instance.QuestsStart("Q_1_1_1", 1, 0).Then(res => { start = res; });
			Wait(() => start);
			// Q_1_1_1 costs 3 stamina. The ApShort test below relies on that cost.
			Assert.Equal(before.Stamina - 3, UserInfo().Stamina);
			QuestEndResponse end = null;
			Server.Instance.QuestsEnd(start.Data.BattleHistoryId, false, false, false, false, 60, new string[0], 100, res => { end = res; }, null);
			Wait(() => end);
			// before.Gold was read before the quest started, so starting the quest must not change
			// gold.
			Assert.Equal(before.Gold + end.data.rewards.total_gold, UserInfo().Gold);
			QuestListResponse list = null;
			Server.Instance.CurrentQuestList(1, res => { list = res; });
			Assert.Contains(Wait(() => list).Data.Quests, q => q.MstQuestCode == "Q_1_1_2");
		}

		[Fact]
		public void DailyQuestsAreListedOnTheirWeekdayOnly()
		{
			// the seed holds all seven; the day turns at ClientInfo.DATE_CHANGE_OFFSET on the server's clock
			QuestListResponse list = null;
			Server.Instance.CurrentQuestList(QuestListType.Half, res => { list = res; });
			// For example, if the current time minus DATE_CHANGE_OFFSET falls on a Wednesday,
			// DayOfWeek is 3 and the list must be exactly { "Q_D_3" }.
			Assert.Equal(new[] { "Q_D_" + (int)(DateTime.Now - ClientInfo.DATE_CHANGE_OFFSET).DayOfWeek }, Wait(() => list).Data.Quests.Select(q => q.MstQuestCode));
		}

		[Fact]
		public void AQuestsOopartsDropsOnlyOnce()
		{
			Func<Belrador.System.API.Common.Rewards.Drop[]> play = () => {
				QuestStartResponse start = null;
				Server.Instance.QuestsStart("Q_E_1", 1, 0).Then(res => { start = res; });
				Wait(() => start);
				QuestEndResponse end = null;
				// The same end request is sent on both plays, so the missing second drop comes
				// from the server remembering the first.
				Server.Instance.QuestsEnd(start.Data.BattleHistoryId, false, false, false, false, 60, new[] { "P1", "P2" }, 0, res => { end = res; }, null);
				return Wait(() => end).data.rewards.drops;
			};
			Assert.Contains(play(), d => d.reward_type == (int)Reward.Types.Ooparts && d.code == "OOP_0004");
			Assert.DoesNotContain(play(), d => d.reward_type == (int)Reward.Types.Ooparts);
		}

		[Fact]
		public void ApShortOnQuestStartRejectsWithItsCodeAndSpendsNothing()
		{
			lock (s_server.State)
			{
				// 2 is one below the 3 that Q_1_1_1 costs.
				s_server.State.SetStamina(2);
			}
			Exception error = null;
			Server.Instance.QuestsStart("Q_1_1_1", 1, 0).Catch(e => { error = e; });
			Server.ServerError serverError = Assert.IsType<Server.ServerError>(Wait(() => error));
			Assert.Equal(Server.ERR_AP_NOT_SUFFICIENT, serverError.errorCode);
			// The stamina is read back after the rejection to show nothing was spent.
			Assert.Equal(2, UserInfo().Stamina);
		}

		[Fact]
		public void GachaSpendsCrystalsAndTheDrawnUnitJoins()
		{
			int crystal = UserInfo().Crystal;
			int count = Units().Length;
			GachaResponse gacha = null;
			// The 5 matches the crystal drop checked below, and the response must hold exactly one
			// prize.
			Server.Instance.Gacha(Server.GACHA_TYPE_UNIT, "GC_PROSCOUT", 1, 5, false, res => { gacha = res; }, null);
			Wait(() => gacha);
			string drawn = gacha.Data.Gacha_prizes.Single().PrizeCode;
			Assert.Equal(crystal - 5, UserInfo().Crystal);
			UnitInfo[] units = Units();
			Assert.Equal(count + 1, units.Length);
			Assert.Contains(units, u => u.mst_unit_code == drawn);
		}

		[Fact]
		public void GachaWithoutEnoughCrystalsCallsTheNoCrystalHandler()
		{
			lock (s_server.State)
			{
				// 4 is one short of the 5 asked for, so the no-crystal handler must run instead of
				// the success callback.
				s_server.State.user.crystal = 4;
			}
			bool noCrystal = false;
			bool drawn = false;
			Server.Instance.Gacha(Server.GACHA_TYPE_UNIT, "GC_PROSCOUT", 1, 5, false, res => { drawn = true; }, () => { noCrystal = true; });
			Assert.True(Player.RunUntil(() => noCrystal, 10f));
			Assert.False(drawn);
			Assert.Equal(4, UserInfo().Crystal);
		}

		static RaidInfoResponse.ResponseData RaidInfo(bool reload)
		{
			RaidInfoResponse info = null;
			// The boolean is passed straight through as the reload flag; true is used below to get
			// the next boss after a confirmed win.
			Server.Instance.RaidInfo(reload, res => { info = res; });
			return Wait(() => info).Data;
		}

		[Fact]
		public void RaidFinalHitWinsPaysItsRewardsAndTheNextBossComesOnceConfirmed()
		{
			RaidBattleInfo raid = RaidInfo(false).Raid;
			Assert.Equal(RaidBattleStatus.BATTLE, raid.BattleStatus);
			int presents;
			lock (s_server.State)
			{
				presents = s_server.State.presents.Count;
			}
			QuestStartResponse start = null;
			Server.Instance.QuestsStart("Q_RAID_1", 1, 0, raid.RaidBattleId).Then(res => { start = res; });
			Assert.Equal(raid.BossPlacementCode, Wait(() => start).Data.Raid.BossPlacementCode);
			QuestEndResponse end = null;
			Server.Instance.QuestsEnd(start.Data.BattleHistoryId, false, false, false, false, 60, new string[0], 0, res => { end = res; }, null);
			Assert.True(Wait(() => end).data.raid.FinalAttacked);
			Assert.Equal(100, end.data.ranking.total_point);
			lock (s_server.State)
			{
				// the join and final rewards, and the raid event's 100-point reward
				Assert.Equal(presents + 3, s_server.State.presents.Count);
			}

			// a won raid can't be fought again; the top shows it until its rewards are confirmed, then a stronger boss
			Exception error = null;
			Server.Instance.QuestsStart("Q_RAID_1", 1, 0, raid.RaidBattleId).Catch(e => { error = e; });
			Assert.Equal(Server.ERR_RAID_ALREADY_DEFEATED, Assert.IsType<Server.ServerError>(Wait(() => error)).errorCode);
			RaidInfoResponse.ResponseData won = RaidInfo(false);
			Assert.Equal(RaidBattleStatus.WIN, won.Raid.BattleStatus);
			Assert.False(won.Raid.Confirmed);
			Assert.Equal(2, won.Rewards.Length);
			RaidBattleInfo next = RaidInfo(true).Raid;
			Assert.NotEqual(raid.RaidBattleId, next.RaidBattleId);
			// The next boss is level 2 and starts at full HP (RemainHp equals BossHp).
			Assert.Equal(2, next.BossLv);
			Assert.Equal(next.BossHp, next.RemainHp);
		}

		[Fact]
		public void ARankingQuestAndARaidFightKeepEachEventsOwnPointsRankAndTiers()
		{
			Func<string, int?, Ranking> play = (code, raidId) => {
				QuestStartResponse start = null;
				Server.Instance.QuestsStart(code, 1, 0, raidId).Then(res => { start = res; });
				Wait(() => start);
				QuestEndResponse end = null;
				Server.Instance.QuestsEnd(start.Data.BattleHistoryId, false, false, false, false, 60, new string[0], 10000, res => { end = res; }, null);
				return Wait(() => end).data.ranking;
			};
			// The ranking quest alone gives 300 points and rank 3.
			Assert.Equal(300, play("Q_R_1", null).total_point);
			Assert.Equal(3, UserInfo().Ranking.Rank);

			// the raid's 100 RP alone: its total, users/info (the raid named last), its top rankers and its 100 RP tier, sent
			Ranking raid = play("Q_RAID_1", RaidInfo(false).Raid.RaidBattleId);
			Assert.Equal(100, raid.total_point);
			Assert.Equal(100, raid.rewards.Single().achieve_point);
			User user = UserInfo();
			// users/info now reports the raid event, the one played last: 100 points at rank 2.
			Assert.Equal(new[] { 100, 2 }, new[] { user.Ranking.EventPoint, user.Ranking.Rank });
			RankingQuestHighRankersResponse rankers = null;
			Server.Instance.RankingQuestHighRankers("EV_0002", res => { rankers = res; });
			Assert.Equal(100, Wait(() => rankers).Data.RankerEntries.Single(e => e.User.Name == "Alice").Point);
			RankingQuestAchieveRewardsResponse tiers = null;
			Server.Instance.RankingQuestAchieveRewards("EV_0002", res => { tiers = res; });
			// Only the first tier is received: the 100 RP tier reached by the raid points.
			Assert.Equal(new[] { true, false }, Wait(() => tiers).Data.PointRewardEntries.Select(t => t.Received));
		}

		[Fact]
		public void RaidRescueIsAskedOfFriendsThenEveryoneOnceAndOnlyByItsMembers()
		{
			// Value assumes the seed player already has a raid running.
			int own = RaidInfo(false).Raid.RaidBattleId.Value;
			bool friends = false, everyone = false;
			Server.Instance.RaidRequestRescue(own, Constant.MAILBOX_RESCUE_REQUEST_TYPE.FRIEND, res => { friends = true; });
			Assert.True(Player.RunUntil(() => friends, 10f));
			Server.Instance.RaidRequestRescue(own, Constant.MAILBOX_RESCUE_REQUEST_TYPE.WORLD, res => { everyone = true; });
			Assert.True(Player.RunUntil(() => everyone, 10f));
			// A RescueStatus of 2 follows a request to friends and then to everyone.
			Assert.Equal(2, RaidInfo(false).Raid.RescueStatus);

			// again to everyone, and for a raid the player has not joined: refused with their codes
			foreach (var request in new[] { new[] { own, Server.ERR_RAID_ALREADY_REQUESTED_TO_ALL }, new[] { 900, Server.ERR_RAID_BATTLE_NOT_JOINED } })
			{
				Server.Instance.RaidRequestRescue(request[0], Constant.MAILBOX_RESCUE_REQUEST_TYPE.WORLD, res => { });
				// These refusals do not reach the callback; they open a RetryOrAbortDialog whose
				// text ends with the server's code.
				Assert.True(Player.RunUntil(() => GameObject.Find("RetryOrAbortDialog(Clone)/m_noButton") != null, 10f));
				Assert.EndsWith("(コード: " + request[1] + ")", Walk.Label("RetryOrAbortDialog(Clone)/m_descriptionLable"));
				// Choosing "no" closes the dialog, and the command's output must be empty, before
				// the next request is sent.
				Assert.Equal("", Player.Execute("click RetryOrAbortDialog(Clone)/m_noButton"));
				Assert.True(Player.RunUntil(() => GameObject.Find("RetryOrAbortDialog(Clone)") == null, 10f));
			}
		}

		[Fact]
		public void ReviewRewardIsSentToTheBoxOnce()
		{
			int presents;
			lock (s_server.State)
			{
				presents = s_server.State.presents.Count;
			}
			foreach (bool sent in new[] { true, false })
			{
				OptionsReviewRewardResponse reward = null;
				Server.Instance.OptionsReviewReward(res => { reward = res; });
				// The first call must report Send true and the second Send false.
				Assert.Equal(sent, Wait(() => reward).Data.Send);
			}
			lock (s_server.State)
			{
				// Exactly one present was added across both calls, and it is a crystal reward.
				Assert.Equal((int)Reward.Types.Crystal, s_server.State.presents.Skip(presents).Single().reward_type);
			}
		}
	}
}
