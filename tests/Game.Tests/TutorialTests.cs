/*
 * Boots single screens with no server, with the tutorial phase number set beforehand in
 * PlayerPrefs, and checks which phase prompt shows, how a button or the prompt's own button moves
 * the phase on and loads the next scene, and where a resume leads. The phase number is read back
 * after the PlayerPrefs cache is dropped, which shows that it was written to storage.
 */
using System;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class TutorialTests
	{
		// Boots a screen as a fresh start of the player does (the common UI's loaded flag is static)
		// and runs frames until its Start has finished.
		static void BootScreen(string scene)
		{
			CommonUIMain.Destroy();
			Player.Boot(scene);
			Player.RunFrames(30);
		}

		[Fact]
		public void NewPlayersFirstPhaseShowsOnItsScreenAndAdvancesWhenItsEventFires()
		{
			PlayerPrefs.DeleteAll();
			// The scene named by the first entry of the phase table is booted, and the test
			// expects the Home prompt there.
			BootScreen(TutorialPhase.PhaseTable.First.SceneName);
			Assert.NotNull(GameObject.Find("Tutorial01_Home(Clone)"));

			// Tutorial01_Event put its handler on the common Quest button
			Player.Execute("click CommonUI/m_footerMenu/m_questButton");
			// The phase is already No02_Quest as soon as the click returns, before the Quest scene
			// has finished loading.
			Assert.Equal((int)Tutorial.Phase.No02_Quest, TutorialProgress.CurrentPhaseNo.Value);
			Assert.True(Player.RunUntil(() => Application.loadedLevelName == "Quest", 5f));

			PlayerPrefs.ForgetCache();
			Assert.Equal((int)Tutorial.Phase.No02_Quest, TutorialProgress.CurrentPhaseNo.Value);
		}

		[Fact]
		public void PhaseOfAnotherScreenIsNotShownAndLeavesItsButtonsAlone()
		{
			PlayerPrefs.DeleteAll();
			TutorialProgress.CurrentPhaseNo.Value = (int)Tutorial.Phase.No15_MemberStrange;
			BootScreen("Home");
			// Phase 15 belongs to another screen, so Home shows no prompt for it.
			Assert.Null(GameObject.Find("Tutorial15_MemberStrange(Clone)"));

			// Tutorial15_Event would finish the phase from the common Quest button
			Player.Execute("click CommonUI/m_footerMenu/m_questButton");
			Assert.Equal((int)Tutorial.Phase.No15_MemberStrange, TutorialProgress.CurrentPhaseNo.Value);
		}

		[Fact]
		public void PhaseFinishedByItsStepsGoesToTheNextPhasesScene()
		{
			PlayerPrefs.DeleteAll();
			TutorialProgress.CurrentPhaseNo.Value = (int)Tutorial.Phase.No18_Home;
			BootScreen("Home");

			Player.Execute("click Tutorial18_Home(Clone)/m_nextButton");
			Assert.Equal((int)Tutorial.Phase.No19_LoginBonus, TutorialProgress.CurrentPhaseNo.Value);
			Assert.True(Player.RunUntil(() => Application.loadedLevelName == "LoginBonus", 5f));
		}

		[Theory]
		[InlineData(true, Tutorial.Phase.No24_ProScoutGacha, "Gachamenu")]
		[InlineData(false, Tutorial.Phase.No01_Home, "Home")]
		public void ResumeGoesToTheResumeSceneOfThePhase(bool hasMoved, Tutorial.Phase phase, string scene)
		{
			PlayerPrefs.DeleteAll();
			// Every case starts at phase 24. With hasMoved true the phase stays and the resume
			// leads to Gachamenu. With it false the phase goes back to No01_Home and the resume
			// leads to Home.
			TutorialProgress.CurrentPhaseNo.Value = (int)Tutorial.Phase.No24_ProScoutGacha;
			BootScreen("Title");
			TutorialProgress.Resume(GameObject.Find("Title"), hasMoved, TutorialPhaseController.GotoResumeScene);
			Assert.Equal((int)phase, TutorialProgress.CurrentPhaseNo.Value);
			Assert.True(Player.RunUntil(() => Application.loadedLevelName == scene, 5f), Application.loadedLevelName);
		}
	}
}
