/*
 * Holds the fixed, ordered list of first-play tutorial phases. Each entry pairs a Tutorial.Phase
 * with the scene it runs in, the scene to reopen on resume, the TutorialEvent type that overrides
 * buttons, and what finishes it. TutorialProgress stores only the phase number and asks NextNo for
 * the number that follows when a phase ends. TutorialPhaseController resolves the stored number
 * through Find. Entries must stay in ascending Tutorial.Phase order for NextNo to return the true
 * successor.
 */
namespace TutorialPhase
{
	/// <summary>
	/// 初回プレイのチュートリアルのフェーズ一覧（Tutorial.Phase の順）。
	/// シーン名は各画面クラスの SceneName と CommonUIMain.SCENE_* から。
	/// </summary>
	public static class PhaseTable
	{
		// バトルは BattleMain シーン（Loading）。中断したバトルはホームの BattleLoad.CheckReturn が再開するので、再開はホームから。
		private const string BATTLE = "BattleMain";
		// ガチャ画面（Gacha）は選んだ Gacha を CommonUIMain.CurrentParameter で受け取るので、再開はガチャメニュー（Banner）から。

		private static readonly Phase[] s_phases = new Phase[]
		{
			//        フェーズ                          シーン                 再開するシーン         イベント                   終わらせるもの
			new Phase(Tutorial.Phase.No01_Home,              "Home",               "Home",               typeof(Tutorial01_Event), FinishTrigger.Event),
			new Phase(Tutorial.Phase.No02_Quest,             "Quest",              "Quest",              typeof(Tutorial02_Event), FinishTrigger.Event),
			new Phase(Tutorial.Phase.No03_Battle,            BATTLE,               "Home",               null,                     FinishTrigger.QuestResult),
			new Phase(Tutorial.Phase.No04_Home,              "Home",               "Home",               typeof(Tutorial04_Event), FinishTrigger.Event),
			new Phase(Tutorial.Phase.No05_PartyMenu,         "PartyMenu",          "PartyMenu",          typeof(Tutorial05_Event), FinishTrigger.Event),
			new Phase(Tutorial.Phase.No06_Organization,      "PartyOrganization",  "PartyOrganization",  typeof(Tutorial06_Event), FinishTrigger.Event),
			new Phase(Tutorial.Phase.No07_Quest,             "Quest",              "Quest",              typeof(Tutorial07_Event), FinishTrigger.Event),
			new Phase(Tutorial.Phase.No08_Battle,            BATTLE,               "Home",               null,                     FinishTrigger.QuestResult),
			new Phase(Tutorial.Phase.No09_Home,              "Home",               "Home",               typeof(Tutorial09_Event), FinishTrigger.Event),
			new Phase(Tutorial.Phase.No10_PartyMenu,         "PartyMenu",          "PartyMenu",          typeof(Tutorial10_Event), FinishTrigger.Event),
			new Phase(Tutorial.Phase.No11_MemberPiceStrange, "MemberPieceStrange", "MemberPieceStrange", typeof(Tutorial11_Event), FinishTrigger.Screen),
			new Phase(Tutorial.Phase.No12_MemberPiceStrange, "MemberPieceStrange", "MemberPieceStrange", typeof(Tutorial12_Event), FinishTrigger.Event),
			new Phase(Tutorial.Phase.No13_PartyMenu,         "PartyMenu",          "PartyMenu",          typeof(Tutorial13_Event), FinishTrigger.Event),
			new Phase(Tutorial.Phase.No14_MemberStrange,     "MemberStrange",      "MemberStrange",      typeof(Tutorial14_Event), FinishTrigger.Screen),
			new Phase(Tutorial.Phase.No15_MemberStrange,     "MemberStrange",      "MemberStrange",      typeof(Tutorial15_Event), FinishTrigger.Event),
			new Phase(Tutorial.Phase.No16_MemberQuest,       "Quest",              "Quest",              typeof(Tutorial16_Event), FinishTrigger.Event),
			new Phase(Tutorial.Phase.No17_Battle,            BATTLE,               "Home",               null,                     FinishTrigger.QuestResult),
			new Phase(Tutorial.Phase.No18_Home,              "Home",               "Home",               typeof(Tutorial18_Event), FinishTrigger.Steps),
			new Phase(Tutorial.Phase.No19_LoginBonus,        "LoginBonus",         "LoginBonus",         typeof(Tutorial19_Event), FinishTrigger.LoginBonus),
			new Phase(Tutorial.Phase.No20_Home,              "Home",               "Home",               typeof(Tutorial20_Event), FinishTrigger.Event),
			new Phase(Tutorial.Phase.No21_MessageBox,        "MessageBoxList",     "MessageBoxList",     typeof(Tutorial21_Event), FinishTrigger.Screen),
			new Phase(Tutorial.Phase.No22_MessageBox,        "MessageBoxList",     "MessageBoxList",     null,                     FinishTrigger.Steps),
			new Phase(Tutorial.Phase.No23_Gacha,             "Gachamenu",          "Gachamenu",          null,                     FinishTrigger.Screen),
			new Phase(Tutorial.Phase.No24_ProScoutGacha,     "Gacha",              "Gachamenu",          null,                     FinishTrigger.Screen),
			new Phase(Tutorial.Phase.No25_ProScoutGacha,     "Gacha",              "Gachamenu",          null,                     FinishTrigger.Steps),
			new Phase(Tutorial.Phase.No26_Home,              "Home",               "Home",               null,                     FinishTrigger.Steps),
		};

		/// <summary>
		/// 新しいプレイヤーが最初に行うフェーズ
		/// </summary>
		public static Phase First { get { return s_phases[0]; } }

		/// <summary>
		/// 番号のフェーズ。一覧にない番号（終了後の No999_MAX など）は null
		/// </summary>
		public static Phase Find(int no)
		{
			// Linear search over all entries; the first with a matching number wins.
			foreach (Phase phase in s_phases)
			{
				if ((int)phase.No == no)
				{
					return phase;
				}
			}
			// This is why TutorialPhaseController.CurrentPhase is null once the stored number is
			// No999_MAX or any other value missing from the table.
			return null;
		}

		/// <summary>
		/// 番号の次のフェーズの番号。最後のフェーズの次は No999_MAX（チュートリアル終了）
		/// </summary>
		public static int NextNo(int no)
		{
			// Returns the first entry whose number is greater, so the input need not be in the
			// table: a number between two entries yields the later one.
			foreach (Phase phase in s_phases)
			{
				if ((int)phase.No > no)
				{
					// With the table in order, NextNo of No18_Home gives No19_LoginBonus, and
					// NextNo of No25_ProScoutGacha gives No26_Home.
					return (int)phase.No;
				}
			}
			// Reached when no entry has a greater number, as for the last entry No26_Home.
			return (int)Tutorial.Phase.No999_MAX;
		}
	}
}
