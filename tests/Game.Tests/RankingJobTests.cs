using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The ranking event as a player past the tutorial sees it: the Quest footer's event tab leads to the ranking quests
	// (the event's page first, once), a quest's detail, a helper, the party and the battle, won for ranking points and a
	// point reward in the present box; the ranking points screens: the top rankers and the reward tiers from the
	// ranking list, the Jiiya ranking from Home's Jii.
	public class RankingJobTests : IDisposable
	{
		const string RankingPanel = "Quest/m_questType/m_rankingQuestPanel";
		const string Detail = "Quest/m_questType/m_rankingDetailPanel/";

		public RankingJobTests()
		{
			Walk.Start();
		}

		public void Dispose()
		{
			Walk.Stop();
		}

		static void Command(string line, string waitFor = null)
		{
			Walk.Command(line, waitFor, 60);
		}

		static string Label(string path)
		{
			Assert.True(Player.RunUntil(() => Walk.Label(path)?.Length > 0, 30f), "no " + path);
			return Walk.Label(path);
		}

		// Quest footer, event tab, the ranking row; the event's page shows on the first visit of the process and is closed.
		static void OpenRankingList()
		{
			Command("click CommonUI/m_footerMenu/m_questButton", "CommonUI/m_footerMenu/m_questButton");
			Command("click Quest/m_questType/m_EventObjOff", "Quest/m_questType/m_EventObjOff");
			Assert.Equal("竜討伐ランキング", Label("Quest/m_questType/m_EventPanel/m_grid/m_listItemPrefab(Clone)#1/m_labelName"));
			Command("click Quest/m_questType/m_EventPanel/m_grid/m_listItemPrefab(Clone)#1/m_Back");
			Assert.True(Player.RunUntil(() => GameObject.Find("RankingWebView") != null || GameObject.Find(RankingPanel) != null, 30f), "no ranking list");
			if (GameObject.Find("RankingWebView") != null)
			{
				Command("send RankingWebView OnClose", "RankingWebView");
			}
			Assert.Equal("竜討伐ランキング 〜ノーマルクラス〜", Label(RankingPanel + "/m_grid/m_listItemPrefab(Clone)/m_labelName"));
		}

		[Fact]
		public void RankingQuestDetailStartsTheBattleAndTheWinAddsRankingPoints()
		{
			Walk.NewPlayerToHome("Tester");
			Walk.FinishTutorialAndReturnHome();
			int ap, presents;
			lock (Walk.Server.State)
			{
				ap = Walk.Server.State.Stamina();
				presents = Walk.Server.State.presents.Count;
			}
			OpenRankingList();

			// the detail, its start button, a helper, the party
			Command("click " + RankingPanel + "/m_grid/m_listItemPrefab(Clone)/m_Back", RankingPanel + "/m_grid/m_listItemPrefab(Clone)");
			Assert.Equal("竜討伐ランキング 〜ノーマルクラス〜", Label(Detail + "m_questTitle"));
			Assert.Equal("敵全滅で300PPをゲット！", Label(Detail + "m_clearCondition"));
			Assert.Equal("10", Label(Detail + "m_requireAP"));
			Command("click " + Detail + "m_startButton", Detail + "m_startButton");
			Command("click Quest/HelperSelect/m_grid/m_listItemPrefab(Clone)", "Quest/HelperSelect/m_grid/m_listItemPrefab(Clone)/m_name");
			Assert.Equal("竜討伐ランキング", Label("Quest/PartySelect/m_NameLabel"));
			Command("click Quest/PartySelect/m_GotoQuestButton", "Quest/PartySelect/m_GotoQuestButton");
			Walk.UntilScene<BattleMain>();
			lock (Walk.Server.State)
			{
				Assert.Equal(ap - 10, Walk.Server.State.Stamina());
				Assert.Equal("Q_R_1", Walk.Server.State.battle.mst_quest_code);
			}

			// won by the party: 300 points, third behind two rankers, the 300-point reward in the box
			Walk.UntilScene<Result>(300f);
			Assert.True(Player.RunUntil(() => { lock (Walk.Server.State) { return Walk.Server.State.battle == null; } }, 30f), "the battle was not closed");
			lock (Walk.Server.State)
			{
				Assert.Equal(300, Walk.Server.State.user.ranking.event_point);
				Assert.Equal(3, Walk.Server.State.user.ranking.rank);
				Assert.Equal("300到達の報酬です。", Walk.Server.State.presents.Skip(presents).Single().body);
			}
		}

		[Fact]
		public void RankingPointsShowTheJiiyaRankingTheTopRankersAndTheRewardTiers()
		{
			Walk.NewPlayerToHome("Tester");
			Walk.FinishTutorialAndReturnHome();
			const string Rank = "RankingPoint/m_rankingRankPanel/";
			const string Reward = "RankingPoint/m_pointRewardPanel/";

			// Home's Jii: the knights' levels, the player last
			Command("click Home/m_jiiNotification/MainData/Touch", "Home/m_jiiNotification/MainData/Touch");
			Assert.Equal("騎士団長レベルランキング", Label(Rank + "m_rankingTitle"));
			Assert.Equal("Tester", Label(Rank + "m_grid/m_listItemPrefab(Clone)#4/m_name"));
			Assert.Equal("4位", Walk.Label(Rank + "m_grid/m_listItemPrefab(Clone)#4/m_rankText"));
			Assert.Null(GameObject.Find("RankingPoint/m_pointRewardPanel"));
			Command("send RankingPoint BackButtonOnClick");
			Walk.UntilScene<HomeMain>();

			// the ranking list's top rankers, then its reward tiers
			OpenRankingList();
			Command("send " + RankingPanel + " TransitionToRankingTopRanker");
			Assert.Equal("ロベルト", Label(Rank + "m_grid/m_listItemPrefab(Clone)#1/m_name"));
			Assert.Equal("2400 pt", Walk.Label(Rank + "m_grid/m_listItemPrefab(Clone)#1/m_princessPoint"));
			Assert.Equal("150 pt", Label(Rank + "m_grid/m_listItemPrefab(Clone)#3/m_princessPoint"));
			Command("send RankingPoint BackButtonOnClick");
			Command("send " + RankingPanel + " TransitionToRankingPointReward", RankingPanel);
			Walk.UntilLabel(Reward + "m_rankingTitle", "竜の谷の異変 / pt報酬");
			Assert.Equal("300 pt", Label(Reward + "m_grid/m_listItemPrefab(Clone)#1/m_targetPoint"));
			Assert.Equal("3000 pt", Label(Reward + "m_grid/m_listItemPrefab(Clone)#3/m_targetPoint"));
			Assert.Null(GameObject.Find(Reward + "m_grid/m_listItemPrefab(Clone)#1/m_getIcon"));
		}
	}
}
