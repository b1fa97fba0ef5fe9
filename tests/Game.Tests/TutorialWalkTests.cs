using System;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The main tutorial as a new player walks it, in-process: from registration each phase's prompt and the target it points
	// at are tapped (the footer, the quest's rows, the party screens' buttons, the battle's units, panels and bless), until
	// the tutorial is finished on the server and the phase number is 999.
	public class TutorialWalkTests : IDisposable
	{
		public TutorialWalkTests()
		{
			Walk.Start();
		}

		public void Dispose()
		{
			Walk.Stop();
		}

		// Runs frames until the object is there and a moment more, then taps it.
		static void Tap(string path, float seconds = 60f)
		{
			Assert.True(Player.RunUntil(() => GameObject.Find(path) != null, seconds), "no " + path + " in phase " + Phase);
			Player.RunFrames(30);
			Walk.Command("click " + path);
		}

		// The prompt of a step read and closed.
		static void Next(string tutorial, float seconds = 60f)
		{
			Tap(tutorial + "(Clone)/m_nextButton", seconds);
		}

		static int Phase
		{
			get { return TutorialProgress.CurrentPhaseNo.Value; }
		}

		static void UntilPhase(Tutorial.Phase phase)
		{
			Assert.True(Player.RunUntil(() => Phase == (int)phase, 60f), "phase " + Phase + ", not " + phase);
		}

		// The quest's chapter, row, first level, helper and the start, each tapped as the phase points at it.
		static void StartQuest()
		{
			Tap("Quest/m_questType/m_RumorChapterPanel/m_Grid/m_ChapterObj(Clone)");
			Tap("Quest/m_questType/m_RumorPanel/m_Grid/m_listItemPrefab(Clone)#1/m_Back");
			Tap("Quest/m_questType/m_questDetailPanel/m_Level1");
			Tap("Quest/HelperSelect/m_grid/m_listItemPrefab(Clone)#1");
			Tap("Quest/PartySelect/m_GotoQuestButton");
			Walk.UntilScene<BattleMain>();
		}

		// The enhance result: a tap ends its count, the next closes it.
		static void ClosePowerUp()
		{
			Assert.True(Player.RunUntil(() => GameObject.Find("StrangePowerUp(Clone)") != null, 30f), "no enhance result");
			for (int i = 0; GameObject.Find("StrangePowerUp(Clone)") != null; i++)
			{
				Assert.True(i < 5, "the enhance result stays");
				Walk.Command("click");
			}
		}

		// Result's dialogs and a tap, ItemResult's OK, PrincessJudge's boxes (its help read first), then Home.
		static void ResultToHome()
		{
			for (int i = 0; !Player.RunUntil(() => GameObject.Find("ItemResult/m_OkButton") != null, 3f); i++)
			{
				Assert.True(i < 20, "stuck at Result");
				if (GameObject.Find("OkDialog(Clone)/m_okButton") != null)
				{
					Walk.Command("click OkDialog(Clone)/m_okButton");
				}
				else if (GameObject.Find("Result/m_UserLevelUpObj/m_okButton") != null)
				{
					Walk.Command("click Result/m_UserLevelUpObj/m_okButton");
				}
				else
				{
					Walk.Command("click");
				}
			}
			Tap("ItemResult/m_OkButton");
			Walk.UntilScene<PrincessJudge>();
			for (int i = 0; !Player.RunUntil(() => UnityEngine.Object.FindObjectOfType<HomeMain>() != null, 3f); i++)
			{
				Assert.True(i < 20, "stuck at PrincessJudge");
				foreach (string button in new[] { "Tutorial31_01_Result(Clone)/m_nextButton", "PrincessJudge/m_NextButton", "OkDialog(Clone)/m_okButton" })
				{
					if (GameObject.Find(button) != null)
					{
						Walk.Command("click " + button);
					}
				}
			}
		}

		[Fact]
		public void NewPlayerWalksEveryPhaseToTheEnd()
		{
			Walk.NewPlayerToHome("Tester");
			UntilPhase(Tutorial.Phase.No01_Home);

			// 1-2: Home's Quest button, then the quest tapped step by step
			Tap("CommonUI/m_footerMenu/m_questButton");
			UntilPhase(Tutorial.Phase.No02_Quest);
			StartQuest();
			UntilPhase(Tutorial.Phase.No03_Battle);

			// 3: the battle's lessons: a unit tapped and sent to the cursor, a unit flicked, the special move's panel
			Next("Tutorial03_01_Battle");
			Next("Tutorial03_02_Battle");
			Tap("kni002(Clone)/MainData/Touch");
			Tap("BattleTutorial/m_Cursor");
			Next("Tutorial03_03_Battle");
			Walk.Command("flick kni002(Clone)/MainData/Touch 100 0");
			Next("Tutorial03_04_Battle");
			Next("Tutorial03_05_Battle", 120f);
			Next("Tutorial03_06_Battle", 120f);
			Tap("BattleTotalUI/m_BattleUI/m_OperationPanel/m_UnitIconPanel2", 120f);
			// the last lesson shows once the field is clear, unless the special move's damage has ended the battle first
			Assert.True(Player.RunUntil(() => GameObject.Find("Tutorial03_08_Battle(Clone)/m_nextButton") != null || UnityEngine.Object.FindObjectOfType<Result>() != null, 300f), "no end of the battle");
			if (GameObject.Find("Tutorial03_08_Battle(Clone)/m_nextButton") != null)
			{
				Next("Tutorial03_08_Battle");
			}
			Walk.UntilScene<Result>(120f);
			UntilPhase(Tutorial.Phase.No04_Home);
			ResultToHome();

			// 4-6: Party, Organize, a member's frame and a unit of the list, then Quest
			Tap("CommonUI/m_footerMenu/m_partyButton");
			UntilPhase(Tutorial.Phase.No05_PartyMenu);
			Tap("PartyMenu/m_MemberOrganize");
			UntilPhase(Tutorial.Phase.No06_Organization);
			Tap("PartyOrganization/m_OrganizationMain/m_Member3/m_SelectionFrame");
			Tap("PartyOrganization/m_OrganizationUnitList/m_Grid/UnitIcon(Clone)#4");
			Tap("CommonUI/m_footerMenu/m_questButton");
			UntilPhase(Tutorial.Phase.No07_Quest);

			// 7-8: the quest again; its battle's one lesson, then the party wins by itself
			StartQuest();
			UntilPhase(Tutorial.Phase.No08_Battle);
			Next("Tutorial08_01_Battle");
			Walk.UntilScene<Result>(300f);
			UntilPhase(Tutorial.Phase.No09_Home);
			ResultToHome();

			// 9-12: Party, piece enhance: a unit, the fire bar dragged up, the fix and its yes, the result closed, then Party
			Tap("CommonUI/m_footerMenu/m_partyButton");
			UntilPhase(Tutorial.Phase.No10_PartyMenu);
			Tap("PartyMenu/m_MemberPieceStrange");
			UntilPhase(Tutorial.Phase.No11_MemberPiceStrange);
			Tap("MemberPieceStrange/m_BaseSelect/m_Grid/UnitIcon(Clone)#1");
			Assert.True(Player.RunUntil(() => Walk.Label("MemberPieceStrange/m_PieceSelect/m_PieceFire")?.Length > 0, 30f), "no pieces");
			Walk.Command("flick MemberPieceStrange/m_PieceSelect/m_PieceFireBar 0 80");
			Tap("MemberPieceStrange/m_PieceSelect/m_FixButton");
			Tap("YesNoDialog(Clone)/m_yesButton");
			UntilPhase(Tutorial.Phase.No12_MemberPiceStrange);
			ClosePowerUp();
			Tap("CommonUI/m_footerMenu/m_partyButton");
			UntilPhase(Tutorial.Phase.No13_PartyMenu);

			// 13-16: enhance: a base, a material, the fix and its yes, the result closed, then Quest
			Tap("PartyMenu/m_MemberStrange");
			UntilPhase(Tutorial.Phase.No14_MemberStrange);
			Tap("MemberStrange/m_BaseSelect/m_Grid/UnitIcon(Clone)#1");
			Tap("MemberStrange/m_MemberSelect/m_Grid/UnitIcon(Clone)#4");
			Tap("MemberStrange/m_MemberSelect/m_MemberButton");
			Tap("YesNoDialog(Clone)/m_yesButton");
			UntilPhase(Tutorial.Phase.No15_MemberStrange);
			ClosePowerUp();
			Tap("CommonUI/m_footerMenu/m_questButton");
			UntilPhase(Tutorial.Phase.No16_MemberQuest);

			// 16-17: the quest; when the bless gauge is full its prompt points at the princess's panel
			StartQuest();
			UntilPhase(Tutorial.Phase.No17_Battle);
			Assert.True(Player.RunUntil(() => GameObject.Find("BattleTotalUI/m_BattleUI/m_HandObject") != null, 300f), "no bless prompt");
			Tap("BattleTotalUI/m_BattleUI/m_PrincessPanel");
			Assert.True(Player.RunUntil(() => GameObject.Find("BattleTotalUI/m_BattleUI/m_HandObject") == null, 10f), "the prompt stays");
			// the enemies that the party leaves at 1 HP fall to the bless, given again each time its gauge is full
			while (Player.RunUntil(() => UnityEngine.Object.FindObjectOfType<Result>() != null || GameObject.Find("BattleTotalUI/m_BattleUI/m_OpartsEffect") != null, 120f)
				&& UnityEngine.Object.FindObjectOfType<Result>() == null)
			{
				Walk.Command("click BattleTotalUI/m_BattleUI/m_PrincessPanel");
			}
			Walk.UntilScene<Result>();
			UntilPhase(Tutorial.Phase.No18_Home);
			ResultToHome();

			// 18-20: Home's prompt, the login bonus's prompt and its dialog, then the message box
			Next("Tutorial18_Home");
			UntilPhase(Tutorial.Phase.No19_LoginBonus);
			Next("Tutorial19_LoginBonus");
			Walk.Command("send LoginBonus/m_dailyBonusDialog OkButton_OnClick", "LoginBonus/m_dailyBonusDialog");
			UntilPhase(Tutorial.Phase.No20_Home);
			Tap("CommonUI/m_messageBox");
			UntilPhase(Tutorial.Phase.No21_MessageBox);

			// 21-22: all presents received at once
			Tap("MessageBoxList/m_bulkhReceiveButton");
			Tap("YesNoDialog(Clone)/m_yesButton");
			UntilPhase(Tutorial.Phase.No22_MessageBox);
			Tap("OkDialog(Clone)/m_okButton");
			UntilPhase(Tutorial.Phase.No23_Gacha);

			// 23-25: the pro scout banner (a ticket is added), the draw with it, the result closed
			Tap("GC_PROSCOUT");
			UntilPhase(Tutorial.Phase.No24_ProScoutGacha);
			Walk.Command("send Gacha OnCheckDialog", "Gacha/m_ProScout", 30);
			Tap("Gacha/m_CheckDialog/m_yesButton");
			Walk.Command("send Gacha OnListButton", "Gacha/m_LotCheckWindow/UnitIcon(Clone)", 30);
			UntilPhase(Tutorial.Phase.No26_Home);

			// 26: Home's last prompt; the server is told the tutorial is complete
			Next("Tutorial26_Home");
			UntilPhase(Tutorial.Phase.No999_MAX);
			lock (Walk.Server.State)
			{
				Assert.True(Walk.Server.State.user.tutorial_completed);
			}
		}
	
		[Fact]
		public void ScreenHelpShowsOnceAfterTheTutorial()
		{
			const string Help = "Tutorial32_01_PrincessRoom(Clone)";
			Walk.NewPlayerToHome("Tester");
			Walk.FinishTutorialAndReturnHome();

			// the princess room's help (its scene's code) on the first visit, read and closed
			Tap("Home/m_princess/m_emotionBalloon");
			Walk.UntilScene<PrincessRoomMain>();
			Next("Tutorial32_01_PrincessRoom");
			Assert.True(Player.RunUntil(() => GameObject.Find(Help) == null, 5f), "the help stays");
			Assert.True(TutorialStatus.IsFinished("Tutorial32_01_PrincessRoom"));

			// not again on the next visit
			Tap("CommonUI/m_footerMenu/m_homeButton");
			Walk.UntilScene<HomeMain>();
			Tap("Home/m_princess/m_emotionBalloon");
			Walk.UntilScene<PrincessRoomMain>();
			Player.RunFrames(120);
			Assert.Null(GameObject.Find(Help));
		}
	
		[Fact]
		public void ChapterBattleHelpWaitsForTheArrowItPointsAt()
		{
			const string Time = "BattleTotalUI/m_BattleUI/m_TimeLabel";
			Walk.NewPlayerToHome("Tester");
			lock (Walk.Server.State)
			{
				Walk.Server.State.quests.Add(new GameServer.QuestRecord { mst_quest_code = "Q_1_1_2" });
			}
			Walk.FinishTutorialAndReturnHome();

			// the chapter's second quest: its battle shows the help once, then points at the run buttons and waits
			Tap("CommonUI/m_footerMenu/m_questButton");
			Tap("Quest/m_questType/m_RumorChapterPanel/m_Grid/m_ChapterObj(Clone)");
			Assert.True(Player.RunUntil(() => Walk.Label("Quest/m_questType/m_RumorPanel/m_Grid/m_listItemPrefab(Clone)#1/m_labelName") != null, 30f), "no quests");
			int row = Walk.Label("Quest/m_questType/m_RumorPanel/m_Grid/m_listItemPrefab(Clone)#1/m_labelName") == "草原の奥" ? 1 : 2;
			Tap("Quest/m_questType/m_RumorPanel/m_Grid/m_listItemPrefab(Clone)#" + row + "/m_Back");
			Tap("Quest/m_questType/m_questDetailPanel/m_Level1");
			Tap("Quest/HelperSelect/m_grid/m_listItemPrefab(Clone)#1");
			Tap("Quest/PartySelect/m_GotoQuestButton");
			Next("Tutorial27_01_Battle", 120f);
			Assert.True(Player.RunUntil(() => GameObject.Find("BattleTotalUI/m_BattleUI/m_Hand2Object") != null, 10f), "no hands on the run buttons");
			string waiting = Walk.Label(Time);
			Player.RunFrames(300);
			Assert.Equal(waiting, Walk.Label(Time));

			Tap("BattleTotalUI/m_BattleUI/m_OperationPanel/m_Right");
			Assert.Null(GameObject.Find("BattleTotalUI/m_BattleUI/m_Hand2Object"));
			Assert.True(Player.RunUntil(() => Walk.Label(Time) != waiting, 10f), "the battle still waits");
			Assert.True(TutorialStatus.IsFinished("Tutorial27_01_Battle"));
		}
	}
}
