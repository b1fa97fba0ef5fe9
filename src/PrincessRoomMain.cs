/*
 * Runs the princess room: the Live2D model, her greeting and touch lines, and buttons that open
 * dressup, ooparts and mission panels. Start waits for the base start and any open tutorial,
 * creates the FluctuationBuffer, then queues a state chain that Update runs each frame. The chain
 * is InitLive2D, GetUserData (which waits on the storehouse request), DisplayLive2D, ShowSerif and
 * CheckNewMission. The public button handlers replace the state with a panel-opening sequence, and
 * each sequence clears the state before running. Touch lines add temper changes to the buffer,
 * which is sent to the server when it needs renewal and again on scene exit.
 */
using System;
using System.Collections;
using UnityEngine;
using Belrador.System;
using Belrador.System.API;

public class PrincessRoomMain : BelradorUIMain
{
	[SerializeField, AssertNotNull]
	private L2DPrincessController m_l2dPrincess;

	[SerializeField, AssertNotNull]
	private UIButton m_dressupButton;
	[SerializeField, AssertNotNull]
	private UIButton m_oopartsSettingButton;
	[SerializeField, AssertNotNull]
	private UIButton m_missionButton;
	[SerializeField, AssertNotNull]
	private UISprite m_newMission;

	[SerializeField, AssertNotNull]
	private SerifFrame m_serifFrame;

	[SerializeField, AssertNotNull]
	private UIPanel m_buttonPanel;
	[SerializeField, AssertNotNull]
	private UIPanel m_serifPanel;
	[SerializeField, AssertNotNull]
	private UIPanel m_dressupPanel;
	[SerializeField, AssertNotNull]
	private UIPanel m_oopartsPanel;
	[SerializeField, AssertNotNull]
	private UIPanel m_oopartsDetailPanel;
	[SerializeField, AssertNotNull]
	private UIPanel m_missionListPanel;

	[SerializeField, AssertNotNull]
	private UISprite m_cover;

	private Princess m_princess;

	private System.Action m_currentState;

	/// <summary>
	/// The first tap or skip only reveals the menu buttons; after that, taps make the princess
	/// speak.
	/// </summary>
	private bool m_isShowMenuButton = false;

	/// <summary>
	/// Stays null until Start has waited out the tutorial; GetPrincessTemper and BeforeExitScene
	/// check for this.
	/// </summary>
	private FluctuationBuffer m_fluctuationBuffer;

	/// <summary>
	/// Filled from the storehouse response and passed on to the dressup and ooparts panels.
	/// </summary>
	private Item[] m_princessItems;

	protected override void Awake()
	{
		base.Awake();

		//初期状態の設定
		m_serifPanel.gameObject.SetActive(true);

		// Only the serif panel starts active; the buttons appear on the first tap or skip.
		m_buttonPanel.gameObject.SetActive(false);
		m_dressupPanel.gameObject.SetActive(false);
		m_oopartsPanel.gameObject.SetActive(false);
		m_oopartsDetailPanel.gameObject.SetActive(false);

		m_newMission.gameObject.SetActive(false);

		// Skip reveals the buttons only the first time, but always resets the motion and emotion
		// and hides the serif frame.
		m_serifFrame.SetSkipFunc(() =>
		{
			if (!m_isShowMenuButton)
			{
				m_isShowMenuButton = true;
				TweenManager
					.PlayTween (m_buttonPanel.gameObject, TweenManager.TWEEN_PANEL_ZOOM_FADE_IN, true, false);
			}

			m_l2dPrincess.Live2DModel.PlayMotion (MstPrincessWordDetail.MOTION_TYPE_NORMAL, false);
			m_l2dPrincess.ResetEmotion ();
			m_serifFrame.ClearSerif ();
			m_serifFrame.ToggleTween(false);
		});
	}

	protected override IEnumerator Start ()
	{
		yield return StartCoroutine (base.Start ());

		// Polls once per frame until the tutorial closes; the state chain does not start before
		// then.
		while (TutorialOpened)
		{
			yield return null;
		}

		m_fluctuationBuffer = new FluctuationBuffer ();

		//以下、バックグラウンドロードが完了次第開始
		m_currentState = State_InitLive2D;
	}

	private void Update ()
	{
		if ( m_currentState != null )
		{
			m_currentState();
		}
	}

	private void OnDisable()
	{
	}

	/// <summary>
	/// 現在のご機嫌値を取得
	/// </summary>
	private string GetPrincessTemper()
	{
		if ( m_princess != null && m_fluctuationBuffer != null )
		{
			// The shown value is the server temper plus the unsent buffer change; for example, 50
			// and +3 show 53.
			return string.Format ("ご機嫌値:{0}", m_princess.Temper + m_fluctuationBuffer.UpdatedValue);
		}

		return string.Empty;
	}

	public override void BeforeExitScene( Action<bool> canClose, bool isBack )
	{
		// No buffer means Start never got past the tutorial wait, so there is nothing to send.
		if ( m_fluctuationBuffer == null )
		{
			DataManager.Instance.ClearMissionProgressCache();
			DataManager.Instance.ClearMissionClearedCache();
			canClose( true );
			return;
		}

		if ( m_fluctuationBuffer.UpdatedValue != 0 )
		{
			// The exit waits for the server: canClose runs only in this callback, after the buffer
			// has been reset and saved.
			Server.Instance.PrincessTemper(MstPrincess.FluctuationCause.Touch, m_fluctuationBuffer.UpdatedValue,
				( PrincessesTemperResponse res ) =>
				{
					DebugCommon.Trace(string.Format("ご機嫌: {0} => {1}", res.Data.Temper[0], res.Data.Temper[1]));
					m_fluctuationBuffer.ResetValue();
					m_fluctuationBuffer.Save();
					DataManager.Instance.ClearMissionProgressCache();
					DataManager.Instance.ClearMissionClearedCache();
					canClose(true);
				});
		}
		else
		{
			DataManager.Instance.ClearMissionProgressCache();
			DataManager.Instance.ClearMissionClearedCache();
			canClose(true);
		}
	}

	/// <summary>
	/// タップ時のコールバック
	/// </summary>
	private void OnTouchPrincess (MstPrincessWord.TouchPartEnum touchPart)
	{
		Debug.Log( "*** touch part : " + touchPart.ToString() );

		// The first tap is used to reveal the menu, so no line is spoken for it.
		if (!m_isShowMenuButton)
		{
			m_isShowMenuButton = true;
			TweenManager
				.PlayTween (m_buttonPanel.gameObject, TweenManager.TWEEN_PANEL_ZOOM_FADE_IN, true);

			m_l2dPrincess.Live2DModel.PlayMotion (MstPrincessWordDetail.MOTION_TYPE_NORMAL, false);
			m_l2dPrincess.ResetEmotion ();
			m_serifFrame.ClearSerif ();
			m_serifFrame.ToggleTween(false);

			return;
		}

		m_serifFrame.ToggleTween(true, () =>
		{
			// The line is chosen by tapped part and temper including unsent changes.
			var currentTemper = m_princess.Temper + m_fluctuationBuffer.UpdatedValue;
			Debug.Log("fluctuation: " + m_fluctuationBuffer.UpdatedValue);
			Debug.Log("temper: " + currentTemper);

			//タップしたパーツ、現在のご機嫌に応じたセリフを取得
			var wordDetail = m_princess.GetTouchingWord (touchPart, currentTemper);

			//キャラクターの表示
			m_serifFrame.PutSerif (m_princess.Name, wordDetail.Text);

			//キャラクター演技(指示型
			m_l2dPrincess.Live2DModel.PlayMotion (wordDetail.MotionType, false);
			m_l2dPrincess.SetEmotion (wordDetail.EmotionType);

			//音声の再生
			if (!string.IsNullOrEmpty(wordDetail.Voice))
			{
				SoundManager.Instance.PlayVoice (wordDetail.Voice);
			}

			//カウンタ操作
			if (m_fluctuationBuffer.IsNeedRenewal)
			{
				//現在値をAPIに送信
				Server.Instance.PrincessTemper(MstPrincess.FluctuationCause.Touch,
					m_fluctuationBuffer.UpdatedValue, (res) =>
					{
						// When the buffer needs renewal, the pending value is sent instead of
						// adding this word's change, and Renewal runs only once the response
						// arrives.
						DebugCommon.Trace(string.Format("ご機嫌: {0} => {1}", res.Data.Temper[0], res.Data.Temper[1]));
						m_fluctuationBuffer.Renewal();
					});
			}
			else
			{
				// Otherwise the word's change is added; an expired buffer throws, and that tap's
				// change is dropped with a warning.
				try
				{
					Debug.Log("fluctuation by word: " + wordDetail.Fluctuation);
					m_fluctuationBuffer.AddFluctuation(wordDetail.Fluctuation);
				}
				catch (Belrador.System.Exception.FluctuationBufferExpiredException)
				{
					Debug.LogWarning("カウンタの有効期限外のため変動値加算は行わない");
				}
			}
		});
	}

	public void OnDressup()
	{
		DebugCommon.Trace ("*** OnDressup");
		m_currentState = State_DressupOpenStart;
	}

	public void OnOopartsCollection()
	{
		DebugCommon.Trace ("*** OnOopartsCollection");
		m_currentState = State_OopartsOpenStart;
	}

	public void OnMission()
	{
		m_currentState = State_MissionOpenStart;
	}

	private void State_InitLive2D()
	{
		// Works like an if: the state returns each frame until the model is initialized.
		while (!m_l2dPrincess.IsInitialized)
		{
			return;
		}

		// Touch is hooked up only after initialization, so early taps are ignored.
		m_l2dPrincess.OnTouch = OnTouchPrincess;
		m_l2dPrincess.TouchEnabled = true;

		m_currentState = State_GetUserData;
	}

	private void State_GetUserData()
	{
		// Cleared first, so missing user data or a missing princess stops the chain for good.
		m_currentState = null;

		if (CommonUI.UserData == null)
		{
			return;
		}

		if (CommonUI.UserData.Princess == null)
		{
			return;
		}
		m_princess = CommonUI.UserData.Princess;

		// The chain moves on only from the success callback.
		Server.Instance.PrincessesStorehouse(res =>
		{
			m_princessItems = Array.ConvertAll( res.Data, i => i.ToItem() );
			m_currentState = State_DisplayLive2D;
		}, null );
	}

	private void State_DisplayLive2D()
	{
		if(!m_l2dPrincess.IsInitialized)
		{
			return;
		}

		m_currentState = State_ShowSerif;
	}

	private void State_ShowSerif()
	{
		m_currentState = null;

		//部屋で開いた時のセリフ取得
		var wordDetail = m_princess.GetRoomWordByDate();
		// The date word is used only if its code differs from the last one stored; otherwise the
		// feelings word is used. For example, revisiting with the same date word code falls back
		// to feelings.
		if ( wordDetail == null || ClientInfo.LastRoomWordByDate.Value == wordDetail.MstPrincessWordCode )
		{
			wordDetail = m_princess.GetRoomWordByFeelings();
		}
		else
		{
			ClientInfo.LastRoomWordByDate.Value = wordDetail.MstPrincessWordCode;
		}

		if ( wordDetail == null )
		{
			// Falls back to NULL so the lines below always have a detail to read.
			wordDetail = MstPrincessWordDetail.NULL;
		}

		//キャラクターの表示
		m_serifFrame.PutSerif (m_princess.Name, wordDetail.Text);

		//キャラクター演技(指示型
		m_l2dPrincess.Live2DModel.PlayMotion (wordDetail.MotionType, false);
		m_l2dPrincess.SetEmotion (wordDetail.EmotionType);

		//音声の再生
		if (!string.IsNullOrEmpty(wordDetail.Voice))
		{
			SoundManager.Instance.PlayVoice (wordDetail.Voice);
		}

		m_currentState = State_CheckNewMission;
	}

	private void State_CheckNewMission()
	{
		m_currentState = null;

		// On failure the error is only logged, and the new-mission badge keeps its current state.
		Server.Instance.MissionsCheck()
			.Then( res =>
			{
				m_newMission.gameObject.SetActive( res.Data.NewMission );
			})
			.Catch( ex =>
			{
				Debug.Log( "新規ミッションの有無チェック失敗 ex:" + ex );
			});
	}

	private void State_DressupOpenStart()
	{
		m_currentState = null;

		Debug.Log ("*** State_DressupOpenStart");

		m_l2dPrincess.Live2DModel.PlayMotion (MstPrincessWordDetail.MOTION_TYPE_NORMAL, false);
		m_l2dPrincess.ResetEmotion ();
		m_serifFrame.ClearSerif ();

		TweenManager.PlayTween(m_buttonPanel.gameObject, TweenManager.TWEEN_PANEL_ZOOM_FADE_OUT, true, true);
		TweenManager.PlayTween (m_cover.gameObject);

		// Touch is off during the dressup transition and is turned back on in the tween callback
		// before the panel is shown.
		m_l2dPrincess.TouchEnabled = false;

		TweenManager.PlayTween(m_l2dPrincess.gameObject, true, false, () =>
		{
			// The next state is set only when the model tween finishes.
			m_currentState = State_DressupOpenFinish;
		});

		m_serifFrame.ToggleTween(false);
	}

	private void State_DressupOpenFinish()
	{
		m_currentState = null;

		Debug.Log ("*** State_DressupOpenFinish");

		var dressup = m_dressupPanel.GetComponent<DressupPanelMain>();
		// Items must be assigned before the panel is opened.
		dressup.Items = m_princessItems;

		//現在のUI状態保持
		var originalUIState = CommonUIMain.Instance.HideCommonUI(true, true, false, true);
		
		//パネル移動
		CommonUIMain.GotoNextPanel (m_serifPanel.gameObject, m_dressupPanel.gameObject,
			()=>{	//アウトイベント
				var dressupPanel = m_dressupPanel.GetComponent<DressupPanelMain> ();
				// The out event resets the dressup display and the model's face.
				dressupPanel.InitialDisplay();
				m_l2dPrincess.ResetFace ();
			}, () =>	//パネル表示前
			{
				//画面消す
				TweenManager.PlayTween(m_buttonPanel.gameObject, TweenManager.TWEEN_PANEL_ZOOM_FADE_OUT, false);

				TweenManager.PlayTween(m_l2dPrincess.gameObject, false, false, () =>
				{
					m_l2dPrincess.TouchEnabled = true;
				});
			}, () =>	//パネル表示後
			{
				//画面戻す
				CommonUIMain.Instance.RestoreUIState(originalUIState);	//パネル以外の部分の表示状態を退避しておいた場合
				TweenManager.PlayTween (m_cover.gameObject, false);

				// A reaction line is spoken only when the dressup was saved, chosen by the
				// coordination difference.
				if (dressup.IsSaved)
				{
					m_serifFrame.ToggleTween(true, () =>
					{
						//キャラクターにセリフを喋らせる
						var dressupDetail = m_princess.GetDressupWord(dressup.CoordinationDiff);
						m_serifFrame.PutSerif(m_princess.Name, dressupDetail.Text);

						//演技
						m_l2dPrincess.Live2DModel.PlayMotion (dressupDetail.MotionType, false);
						m_l2dPrincess.SetEmotion (dressupDetail.EmotionType);

						//音声の再生
						if (!string.IsNullOrEmpty(dressupDetail.Voice))
						{
							SoundManager.Instance.PlayVoice (dressupDetail.Voice);
						}
					});
				}
			});
	}

	private void State_OopartsOpenStart()
	{
		m_currentState = null;

		TweenManager.PlayTween (m_cover.gameObject);

		// The ooparts panel opens only after the serif frame has finished hiding.
		m_serifFrame.ToggleTween (false, () =>
		{
			m_currentState = State_OopartsOpen;
		});
	}

	private void State_OopartsOpen()
	{
		m_currentState = null;

		var oopartsPanel = m_oopartsPanel.GetComponent<OopartsPanelMain>();
		oopartsPanel.Items = m_princessItems;
		oopartsPanel.CurrentEquipment = new PrincessEquipment(m_princess);
		// Null when no storehouse item's Id matches the princess's equipped ItemId.
		oopartsPanel.EquippedOoparts = Array.Find( m_princessItems, i => i.Id == m_princess.Ooparts.ItemId );
		Debug.Log( "*** ooparts : " + oopartsPanel.EquippedOoparts );

		m_l2dPrincess.Live2DModel.PlayMotion( MstPrincessWordDetail.MOTION_TYPE_NORMAL, false );
		m_l2dPrincess.ResetEmotion();
		m_serifFrame.ClearSerif();
		// The model is hidden while the panel opens and is turned back on in the before-display
		// callback.
		m_l2dPrincess.gameObject.SetActive( false );

		TweenManager.PlayTween( m_buttonPanel.gameObject, TweenManager.TWEEN_PANEL_ZOOM_FADE_OUT, true, true);

		//現在のUI状態保持
		var originalUIState = CommonUIMain.Instance.HideCommonUI(true, true, false, true);

		CommonUIMain.GotoNextPanel (m_serifPanel.gameObject, m_oopartsPanel.gameObject,
			()=>{	//アウトイベント
			},
			() =>	//パネル表示前
			{
				m_l2dPrincess.gameObject.SetActive( true );
				TweenManager.PlayTween(m_buttonPanel.gameObject, TweenManager.TWEEN_PANEL_ZOOM_FADE_OUT, false);
			}, () =>	//パネル表示後
			{
				CommonUIMain.Instance.RestoreUIState( originalUIState );	//パネル以外の部分の表示状態を退避しておいた場合
				TweenManager.PlayTween(m_cover.gameObject, false);
			});
	}

	private void State_MissionOpenStart()
	{
		m_currentState = null;

		TweenManager.PlayTween (m_cover.gameObject);

		// The mission list opens only after the serif frame has finished hiding.
		m_serifFrame.ToggleTween (false, () =>
		{
			m_currentState = State_MissionOpen;
		});
	}

	private void State_MissionOpen()
	{
		m_currentState = null;

		m_l2dPrincess.Live2DModel.PlayMotion( MstPrincessWordDetail.MOTION_TYPE_NORMAL, false );
		m_l2dPrincess.ResetEmotion();
		m_serifFrame.ClearSerif();
		m_l2dPrincess.gameObject.SetActive( false );

		TweenManager.PlayTween( m_buttonPanel.gameObject, TweenManager.TWEEN_PANEL_ZOOM_FADE_OUT, true, true);

		//現在のUI状態保持
		var originalUIState = CommonUIMain.Instance.HideCommonUI(true, true, false, true);

		// Runs before the serif panel is shown again, bringing back the model in its normal pose
		// and the buttons.
		Action inAction = () =>
		{
			m_l2dPrincess.gameObject.SetActive( true );
			m_l2dPrincess.Live2DModel.PlayMotion( MstPrincessWordDetail.MOTION_TYPE_NORMAL, false );
			m_l2dPrincess.ResetEmotion();
			TweenManager.PlayTween(m_buttonPanel.gameObject, TweenManager.TWEEN_PANEL_ZOOM_FADE_OUT, false);
		};

		CommonUIMain.GotoNextPanel (m_serifPanel.gameObject, m_missionListPanel.gameObject,
			null,
			inAction, () =>	//パネル表示後
			{
				CommonUIMain.Instance.RestoreUIState( originalUIState );
				TweenManager.PlayTween(m_cover.gameObject, false);

				// The badge is checked again after returning from the mission list.
				m_currentState = State_CheckNewMission;
			});
	}

	public void OnLoadPrincess()
	{
		m_l2dPrincess.LoadL2DModel ();
	}

	public void OnUnloadPrincess()
	{
		m_l2dPrincess.UnloadL2DModel ();
	}
}
