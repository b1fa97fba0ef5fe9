/*
 * Runs a per-frame state machine for the daily login greeting: reload the user, refetch friend
 * offers without the cache, mark the screen initialized, wait for the fade-in, then show the
 * princess's login line and go on to the Announcements scene. Each step is a method stored in
 * m_currentState and called from Update. A step that starts a server request clears the state
 * first so the request is sent once, and the success callback installs the next step. A failed
 * request at either step sends the player to the Title scene.
 */
using UnityEngine;
using System.Collections;
using System;
using Belrador.System.API;
using Belrador.System;

using ColorVariation = MstPrincessEmotion.ColorVariation;
using EmotionVariation = MstPrincessEmotion.EmotionVariation;
using DynamicVariation = MstPrincessEmotion.DynamicVariation;

public class DailyWordMain : BelradorUIMain
{
	public static readonly string SceneName = "DailyWord";


	[SerializeField] private SerifFrame m_serifFrame;

	[SerializeField] private L2DPrincessController m_princess;


	/// <summary>
	/// Current step, called once per frame; null while waiting on a server callback and after the
	/// last step.
	/// </summary>
	private System.Action m_currentState;
	
	private bool m_initialized = false;

	protected override void Awake()
	{
		base.Awake();
	}

	protected override IEnumerator Start()
	{

		yield return StartCoroutine(base.Start());
		// The sequence begins only after base startup has finished.
		m_currentState = State_GetUserData;
	}

	void Update()
	{
		if (m_currentState != null)
		{
			m_currentState();
		}
	}

	private void State_GetUserData()
	{
		m_currentState = null;

		DataManager.Instance.ReloadUser((User user)=>{
			m_currentState = State_GetFriendOffers;
		}, ()=>{
			CommonUIMain.GotoNextScene("Title");
		}, false);
	}

	private void State_GetFriendOffers()
	{

		m_currentState = null;
		// キャッシュを使わないで取得。
		DataManager.Instance.ClearFriendOfferCache();
		DataManager.Instance.GetFriendOffers((offers) =>
		{
			CommonUIMain.Instance.FriendOfferCount = offers.GetFriendOffereds();


			m_currentState = State_ShowPrincess;
		}, ()=>{
			CommonUIMain.GotoNextScene("Title");
		});
	}

	
	private void State_ShowPrincess()
	{
		// Set only after both requests succeed, so IsInitialized stays false until the data is
		// loaded.
		m_initialized = true;
		m_currentState = State_WaitFadeIn;
	}
	
	protected override bool IsInitialized
	{
		get
		{
			return m_initialized;
		}
	}


	private void State_WaitFadeIn()
	{
		if (IsFadeInFinished)
		{
			m_currentState = State_TextAnimation;
		}
	}
	
	private void State_TextAnimation()
	{
		m_currentState = null;
		
		Princess princess = DataManager.Instance.User.Princess;
		MstPrincessWordDetail word = princess.GetLoginWord();
		// The last-play time is stored before the word check, so it is recorded even when no line
		// is shown.
		ClientInfo.LastPlayAt.Value = ServerDate.Now;

		// No login word for this princess and time: go on without one.
		if (word == null)
		{
			NextScene();
			return;
		}

		// Finishing the line and skipping it both lead to NextScene.
		m_serifFrame.PutSerif(princess.Name, word.Text, NextScene);
		m_princess.Live2DModel.PlayMotion(word.MotionType, false);
		m_princess.SetEmotion(word.EmotionType);
		m_serifFrame.SetSkipFunc(NextScene);

		if (!string.IsNullOrEmpty(word.Voice))
		{
			SoundManager.Instance.PlayVoice(word.Voice);
		}
	}

	void NextScene()
	{
		CommonUIMain.GotoNextScene("Announcements", true, "ApplicationStart");
	}

}
