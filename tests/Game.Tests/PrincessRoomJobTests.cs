using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The princess room as a player past the tutorial uses it, entered from Home by a tap on the princess: a tap on a
	// part of her Live2D model (a screen point in one of the model's hit areas) gives the line of her mood and buffers
	// its change, which is sent before leaving; the missions (a detail, receive, receive all into the present box),
	// the dress-up (a change, leaving unsaved asks, save) and the ooparts (detail, equip, the bless in party select).
	public class PrincessRoomJobTests : IDisposable
	{
		public PrincessRoomJobTests()
		{
			Walk.Start();
			Walk.NewPlayerToHome("Tester");
			Walk.FinishTutorialAndReturnHome();
			Walk.Command("click Home/m_princess/m_emotionBalloon", "Home/m_princess/m_emotionBalloon", 30);
			Walk.Command("click Tutorial32_01_PrincessRoom(Clone)/m_nextButton", "Tutorial32_01_PrincessRoom(Clone)/m_nextButton");
			Assert.True(Player.RunUntil(() => Walk.Label("PrincessRoom/m_serifFrame/m_serifLabel")?.Length > 0, 60f), "no line in the room");
		}

		public void Dispose()
		{
			Walk.Stop();
		}

		// Screen points of the hit areas of the placeholder model (cdn.json) seen through the room's Live2D camera.
		const string Head = "568 570", Mouth = "568 465", Breast = "568 385";

		const string Serif = "PrincessRoom/m_serifFrame/m_serifLabel";

		[Fact]
		public void TouchesAnswerWithTheMoodsLine_AButtonOverHerIsNoTouch_TheMoodIsSentOnLeaving()
		{
			int temper;
			lock (Walk.Server.State)
			{
				temper = Walk.Server.State.princess.temper;
			}
			// the first touch shows the room's buttons; then each part answers by the mood (51: range 50-99)
			Walk.Command("click " + Head);
			Walk.Command("click " + Mouth);
			Player.RunFrames(30);
			Assert.Equal("ちょっと、くちびるはだめよ。", Walk.Label(Serif));
			Walk.Command("click " + Breast);
			Player.RunFrames(30);
			Assert.Equal("きゃっ、なにするの！", Walk.Label(Serif));
			// the breast's -3 is buffered: 48 gives the lines of the bad mood
			Walk.Command("click " + Mouth);
			Player.RunFrames(30);
			Assert.Equal("……触らないで。", Walk.Label(Serif));

			// a button held by IgnoreTouch over her breast opens the dress-up only; leaving sends the buffered -1
			Walk.Command("click PrincessRoom/m_dressupButton " + Breast);
			Walk.Command("click CommonUI/m_backButton", "PrincessRoom/m_dressupPanel/m_itemGrid/m_itemPrefab(Clone)", 10);
			Walk.Command("click CommonUI/m_footerMenu/m_homeButton", "CommonUI/m_footerMenu/m_homeButton", 30);
			Walk.UntilScene<HomeMain>();
			lock (Walk.Server.State)
			{
				Assert.Equal(temper - 1, Walk.Server.State.princess.temper);
			}
		}

		[Fact]
		public void MissionIsReceivedFromItsDetail_TheRestAtOnce_RewardsGoToThePresentBox()
		{
			lock (Walk.Server.State)
			{
				Walk.Server.State.missions.Single(m => m.mst_mission_code == "MS_GACHA_1").status = (int)MissionInfo.StatusEnum.Cleared;
			}
			const string List = "PrincessRoom/m_missionListPanel/m_grid/m_missionRowPrefab(Clone)";
			Walk.Command("click PrincessRoom/m_missionButton");
			Assert.True(Player.RunUntil(() => Walk.Label(List + "#4/m_title") == "今日もよろしく", 60f), "no missions listed");
			Assert.Equal("1/1", Walk.Label(List + "#4/m_progress"));

			// the login mission's detail, received
			Walk.Command("click " + List + "#4", List + "#4", 30);
			Assert.True(Player.RunUntil(() => Walk.Label("PrincessRoom/MissionDetail/m_clearCondition") == "ログインボーナスを受け取ろう", 30f), "no detail");
			Walk.Command("click PrincessRoom/MissionDetail/m_receiveButton");
			Walk.Command("click YesNoDialog(Clone)/m_yesButton", "YesNoDialog(Clone)/m_yesButton");
			Assert.True(Player.RunUntil(() => GameObject.Find(List + "#4") == null && GameObject.Find(List + "#3") != null, 60f), "the list kept the received mission");

			// the rest at once, then both in the cleared tab
			Walk.Command("click PrincessRoom/m_missionListPanel/ReceiveAllButton");
			Walk.Command("click YesNoDialog(Clone)/m_yesButton", "YesNoDialog(Clone)/m_yesButton");
			Assert.True(Player.RunUntil(() => GameObject.Find(List + "#3") == null, 60f), "the list kept the received missions");
			Walk.Command("click PrincessRoom/m_missionListPanel/m_clearTab");
			Assert.True(Player.RunUntil(() => GameObject.Find(List + "#2/m_title") != null, 60f), "no cleared missions");
			lock (Walk.Server.State)
			{
				Assert.Equal(new[] { 1000, 100 }, Walk.Server.State.presents.Where(p => p.title == "ミッション報酬").Select(p => p.reward_num).OrderByDescending(n => n));
				Assert.All(Walk.Server.State.missions.Where(m => m.trigger == "login" || m.trigger == "gacha"), m => Assert.Equal((int)MissionInfo.StatusEnum.Received, m.status));
			}
		}

		[Fact]
		public void DressUpChangesAnAccessory_LeavingUnsavedAsks_SaveEquipsIt()
		{
			const string Panel = "PrincessRoom/m_dressupPanel", Items = Panel + "/m_itemGrid/m_itemPrefab(Clone)";
			Walk.Command("click PrincessRoom/m_dressupButton");
			Assert.True(Player.RunUntil(() => Walk.Label(Items + "/m_name") == "いつもの髪型", 60f), "no hair styles listed");
			Assert.Null(GameObject.Find(Panel + "/m_confirmDefault"));
			Assert.Null(GameObject.Find(Panel + "/m_confirmDiscardChanges"));

			// the accessories' earrings, the owned one put on
			Walk.Command("click " + Panel + "/m_accessoryButton");
			Player.RunFrames(30);
			Walk.Command("click " + Items + "#1/m_itemIcon", Items + "#6", 30);
			Assert.True(Player.RunUntil(() => Walk.Label(Items + "#2/m_name") == "星のイヤリング", 60f), "no earrings listed");
			Walk.Command("click " + Items + "#2/m_itemIcon");
			Player.RunFrames(30);

			// back to the categories, then leaving asks; staying and saving sends the outfit
			Walk.Command("click CommonUI/m_backButton");
			Player.RunFrames(30);
			Walk.Command("click CommonUI/m_backButton");
			Player.RunFrames(30);
			Walk.Command("click " + Panel + "/m_confirmDiscardChanges/m_noButton", Panel + "/m_confirmDiscardChanges/m_noButton", 30);
			Walk.Command("click " + Panel + "/SaveButton");
			Assert.True(Player.RunUntil(() => Walk.Label(Serif)?.Length > 0, 60f), "no line on the saved outfit");
			lock (Walk.Server.State)
			{
				Assert.Equal("ACC_EARRING_1", Walk.Server.State.princess.earing.mst_item_code);
			}
		}

		[Fact]
		public void OopartsDetailEquipsAnotherOne_PartySelectShowsItsBless()
		{
			const string Frames = "PrincessRoom/m_oopartsPanel/m_oopartsGrid/m_oopartsPrefab(Clone)", Detail = "PrincessRoom/m_oopartsDetailPanel";
			Walk.Command("click PrincessRoom/m_oopartsSettingButton");
			Assert.True(Player.RunUntil(() => Walk.Label(Frames + "#3/m_name") == "????", 60f), "no locked ooparts");
			Assert.NotNull(GameObject.Find(Frames + "#1/m_equipped"));

			Walk.Command("click " + Frames + "#2");
			Player.RunFrames(30);
			Assert.Equal("パーティのHPを少し回復する。", Walk.Label(Detail + "/m_effect"));
			Assert.Equal("なし", Walk.Label(Detail + "/m_Sipporteffect"));
			Walk.Command("click " + Detail + "/EquipButton");
			Assert.True(Player.RunUntil(() => GameObject.Find(Frames + "#2/m_equipped") != null, 60f), "the equipped mark did not move");
			lock (Walk.Server.State)
			{
				Assert.Equal("OOP_0002", Walk.Server.State.princess.oparts.mst_item_code);
			}

			// a quest's party screen shows the new bless
			Walk.Command("click CommonUI/m_backButton");
			Player.RunFrames(30);
			Walk.Command("click CommonUI/m_footerMenu/m_questButton", "CommonUI/m_footerMenu/m_questButton");
			Walk.Command("click Quest/m_questType/m_RumorChapterPanel/m_Grid/m_ChapterObj(Clone)", "Quest/m_questType/m_RumorChapterPanel/m_Grid/m_ChapterObj(Clone)", 30);
			Walk.Command("click Quest/m_questType/m_RumorPanel/m_Grid/m_listItemPrefab(Clone)/m_Back", "Quest/m_questType/m_RumorPanel/m_Grid/m_listItemPrefab(Clone)/m_labelName");
			Walk.Command("click Quest/m_questType/m_questDetailPanel/m_Level1", "Quest/m_questType/m_questDetailPanel/m_Level1");
			Walk.Command("click Quest/HelperSelect/m_grid/m_listItemPrefab(Clone)", "Quest/HelperSelect/m_grid/m_listItemPrefab(Clone)/m_name");
			Assert.True(Player.RunUntil(() => Walk.Label("Quest/PartySelect/m_blessName") == "星の加護", 60f), "the bless did not change");
		}
	}
}
