/*
 * Shows a random unit's image, name and profile during the move into battle, driven by a state
 * machine that Update advances once per frame. After the fade ends it either plays a short story
 * loaded by LoadData or goes straight to loading, then fades to black and loads BattleMain.
 */
using UnityEngine;
using System.Collections;
using System;

public class Loading : MonoBehaviour
{
	enum SEQUENCE
	{
		NONE,
		INIT,		// フェードが完了し、ローディング画面を表示し終わるまで
		SHORT_STORY,// ショートストーリー読み込みが完了したかどうか
		SHORT_STORY_END,	// ショートストーリーが
		FADE,		// フェードが完了したかどうか
		LOAD,		// バトルシーンに遷移したかどうか
		END,		// ローディング書く終了
	};
	
	[SerializeField] private GameObject m_Buck = null;
	[SerializeField] private UITexture m_CharaTex = null;
	[SerializeField] private UILabel m_CharaName = null;
	[SerializeField] private UILabel m_CharaProfile = null;

	private SEQUENCE m_Sequence;
	private bool m_LoadEnd;
	private ShortStory m_ShortStory;



	// 次のシーンに遷移するときのシーケンス
	void NEXT_SCENE()
	{	
		if (m_Sequence == SEQUENCE.END)
			return;
		// Moves to the next enum member, so the order in which SEQUENCE is declared is the order
		// of the states; at END it stays put.
		m_Sequence = m_Sequence + 1;
	}
	
	void RESET_SCENE()
	{
		m_Sequence = SEQUENCE.INIT;
	}



	void Start()
	{
		m_Sequence = SEQUENCE.INIT;

		DontDestroyOnLoad(this.gameObject);


		MstUnit[] list = MstUnit.FindAll();
		// With integer arguments the upper bound is exclusive, so index runs from 0 to Length
		// minus 1.
		int index = UnityEngine.Random.Range(0, list.Length);

		m_CharaTex.mainTexture = list[index].Image;
		m_CharaName.text = list[index].FullName;
		m_CharaProfile.text = list[index].Profile;
	}
	
	void Update()
	{
		switch(m_Sequence)
		{
		case SEQUENCE.INIT:
			if(Fade.FadeEnd())
			{
				if ( BattleData.GetBattleInfo().ShortStoryCode == null || // ショートストーリーコードがない
					BattleData.GetBattleInfo().IsSandTime || // タイムアタックフラグが立っている
					(Options.Battle.SkipShortStory && BattleData.GetBattleInfo().Played ) ) // スキップ設定がオンで二回目以降の場合
				{
					// Skipping the story jumps straight to LOAD, passing over SHORT_STORY,
					// SHORT_STORY_END and FADE.
					Fade.StartAlphaFade(Color.black, 1, Fade.FADE_TIME);
					m_Buck.SetActive(true);
					m_Sequence = SEQUENCE.LOAD;
				}
				else
				{
					StartCoroutine(LoadData());
					// This enters SHORT_STORY, which waits for LoadData to set m_LoadEnd before
					// m_ShortStory is used.
					NEXT_SCENE();
				}
			}
			break;
		case SEQUENCE.SHORT_STORY:
			if(m_LoadEnd)
			{
				m_ShortStory.StartShortShory(BattleData.GetCharacterUnitData(), BattleData.GetHelperUnitData(), SoundManager.BGM_02_MAIN);
				NEXT_SCENE();
			}
			break;
		case SEQUENCE.SHORT_STORY_END:
			if(m_ShortStory.IsPlaying())
			{
				Fade.StartAlphaFade(Color.black, 0, Fade.FADE_TIME);
				NEXT_SCENE();
			}
			break;
		case SEQUENCE.FADE:
			if(Fade.FadeEnd())
			{
				m_ShortStory.EndShoortStory();
				m_Buck.SetActive(true);
				// リザルトに遷移する時にフェードするのでフェード終了を遅延しておいて
				// 一瞬ローディング画面が表示されるのを防止する
				Fade.StartAlphaFade(Color.black, 1, Fade.FADE_TIME);
				NEXT_SCENE();
			}
			break;
		case SEQUENCE.LOAD:
			if(Fade.FadeEnd())
			{
				// From END onward Update does nothing, and DontDestroyOnLoad keeps this object
				// alive in BattleMain until DestoryGameObject runs.
				SysLoad.SceneLoad("BattleMain");
				NEXT_SCENE();
			}
			break;
		case SEQUENCE.END:
			break;
		}
	}

	IEnumerator LoadData()
	{
		MstShortStory shortStory = MstShortStory.FindByCode(BattleData.GetBattleInfo().ShortStoryCode);
		m_ShortStory = PersistentAssetLoader.GetShortStory<ShortStory>(shortStory.BundleName);
		m_ShortStory.gameObject.SetActive(true);
		// m_LoadEnd is set one frame after the story object is activated, so SHORT_STORY waits at
		// least that frame.
		yield return null;
		m_LoadEnd = true;
	}

	public void DestoryGameObject()
	{
		GameObject.Destroy(this.gameObject);
	}
}
