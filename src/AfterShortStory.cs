/*
 * Plays the short story named by the battle's AfterShortStoryCode, then fades to black and loads
 * the Home scene. Start loads and activates the story asset before the base start runs and begins
 * playback after it. It then hands Update a one-shot state method through m_state.
 */
using System;
using System.Collections;
using UnityEngine;

public class AfterShortStory : BelradorUIMain {
	private Action m_state;
	private ShortStory m_ShortStory;

    protected override void Awake() {
        base.Awake();
    }

    protected override IEnumerator Start() {
		MstShortStory shortStory = MstShortStory.FindByCode(BattleData.GetBattleInfo().AfterShortStoryCode);
		m_ShortStory = PersistentAssetLoader.GetShortStory<ShortStory>(shortStory.BundleName);
		m_ShortStory.gameObject.SetActive(true);
		SceneStartFade = true;
		yield return StartCoroutine(base.Start());
		m_ShortStory.StartShortShory(BattleData.GetCharacterUnitData(), BattleData.GetHelperUnitData(), SoundManager.BGM_11_OPEN_MOIVE);
		m_state = ShortStory;
	}

	private void Update() {
		if(m_state != null) {
			m_state();
		}
	}

	private void ShortStory() {
		if(m_ShortStory.IsPlaying()) {
			Fade.StartAlphaFade(Color.black, 0, Fade.FADE_TIME, 0.0f, () => {
				m_ShortStory.EndShoortStory();
				CommonUIMain.GotoNextScene("Home", false);
			});
			// Clearing the state right after starting the fade keeps Update from starting a second
			// fade on later frames.
			m_state = null;
		}
	}
}
