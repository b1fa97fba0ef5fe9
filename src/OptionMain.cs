/*
 * Drives the options screen: it loads the stored audio, camera, notification and short-story-skip
 * settings into labels and paired button objects, then writes each click straight back into
 * Options. Each click handler is a public method that dispatches on the clicked object's name
 * string. It then calls a setter that updates the Options value first and redraws the matching
 * button pair second. The notification value seen at Start is kept so that BeforeExitScene can
 * tell whether it changed and, if it was switched off, report that to the server before the scene
 * is allowed to close.
 */
using UnityEngine;
using System.Collections;

public class OptionMain : BelradorUIMain
{
	/// <summary>
	/// The volume step methods keep every volume between these bounds inclusive, one step per
	/// click: 10 plus Up stays 10, and 1 plus Down stays 1.
	/// </summary>
	private const int VOLUME_MIN = 1;
	private const int VOLUME_MAX = 10;
    
	[SerializeField]
	private GameObject m_cameraFarButtonP;
    
	[SerializeField]
	private GameObject m_cameraFarButtonN;
    
	[SerializeField]
	private GameObject m_cameraMiddleButtonP;
    
	[SerializeField]
	private GameObject m_cameraMiddleButtonN;
    
	[SerializeField]
	private GameObject m_cameraNearButtonP;
    
	[SerializeField]
	private GameObject m_cameraNearButtonN;
    
	[SerializeField]
	private UILabel m_bgmValue;
    
	[SerializeField]
	private GameObject m_bgmOnButtonP;
    
	[SerializeField]
	private GameObject m_bgmOnButtonN;
    
	[SerializeField]
	private GameObject m_bgmOffButtonP;
    
	[SerializeField]
	private GameObject m_bgmOffButtonN;
    
	[SerializeField]
	private UILabel m_seValue;
    
	[SerializeField]
	private GameObject m_seOnButtonP;
    
	[SerializeField]
	private GameObject m_seOnButtonN;
    
	[SerializeField]
	private GameObject m_seOffButtonP;
    
	[SerializeField]
	private GameObject m_seOffButtonN;
    
	[SerializeField]
	private UILabel m_voiceValue;
    
	[SerializeField]
	private GameObject m_voiceOnButtonP;
    
	[SerializeField]
	private GameObject m_voiceOnButtonN;
    
	[SerializeField]
	private GameObject m_voiceOffButtonP;
    
	[SerializeField]
	private GameObject m_voiceOffButtonN;
    
	[SerializeField]
	private GameObject m_notificationOnButtonP;
    
	[SerializeField]
	private GameObject m_notificationOnButtonN;
    
	[SerializeField]
	private GameObject m_notificationOffButtonP;
    
	[SerializeField]
	private GameObject m_notificationOffButtonN;
    
	[SerializeField]
	private GameObject m_SS_SkipOnButtonP;
    
	[SerializeField]
	private GameObject m_SS_SkipOnButtonN;
    
	[SerializeField]
	private GameObject m_SS_SkipOffButtonP;
    
	[SerializeField]
	private GameObject m_SS_SkipOffButtonN;

    /// <summary>
    /// Notification setting as read at the end of Start, compared with the current value on exit;
    /// it is not updated when the user toggles.
    /// </summary>
    private bool m_initialNotificationState;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override IEnumerator Start()
    {
        // The base start coroutine runs to completion before any Options value is read or any
        // widget is touched.
        yield return base.StartCoroutine(base.Start());
        yield return null;
		
		// Labels show the stored integer volume as plain digits, for example 7 shows as "7".
		m_bgmValue.text = Options.BGM.Volume.Value.ToString();
		m_seValue.text = Options.SE.Volume.Value.ToString();
		m_voiceValue.text = Options.Voice.Volume.Value.ToString();
		
		// One of the three camera pairs shows its P object and the other two show their N objects.
		// A stored value matching none of the cases leaves all six objects as the scene set them.
		switch (Options.Battle.CameraView.Value) {
			case (int)Gamemain.E_CAMERA_VIEW.FAR:
				m_cameraFarButtonN.SetActive(false);
				m_cameraFarButtonP.SetActive(true);
				m_cameraMiddleButtonN.SetActive(true);
				m_cameraMiddleButtonP.SetActive(false);
				m_cameraNearButtonN.SetActive(true);
				m_cameraNearButtonP.SetActive(false);
				break;
			case (int)Gamemain.E_CAMERA_VIEW.MIDDLE:
				m_cameraFarButtonN.SetActive(true);
				m_cameraFarButtonP.SetActive(false);
				m_cameraMiddleButtonN.SetActive(false);
				m_cameraMiddleButtonP.SetActive(true);
				m_cameraNearButtonN.SetActive(true);
				m_cameraNearButtonP.SetActive(false);
				break;
			case (int)Gamemain.E_CAMERA_VIEW.NEAR:
				m_cameraFarButtonN.SetActive(true);
				m_cameraFarButtonP.SetActive(false);
				m_cameraMiddleButtonN.SetActive(true);
				m_cameraMiddleButtonP.SetActive(false);
				m_cameraNearButtonN.SetActive(false);
				m_cameraNearButtonP.SetActive(true);
				break;
			default:
				break;
		}
		
		// The same state methods used after a click are reused here, so the initial display and
		// the post-click display follow one rule.
		BgmOnOffState(Options.BGM.On.Value);
		SeOnOffState(Options.SE.On.Value);
		VoiceOnOffState(Options.Voice.On.Value);
		NotificationOnOffState(Options.Notifications.On.Value);
		SS_SkipOnOffState(Options.Battle.SkipShortStory.Value);
		m_initialNotificationState = Options.Notifications.On;
	}

	void Update()
	{
		
    }
	
	/// <summary>
	/// Only the N object names are handled, so clicking an already-selected camera (whose N object
	/// is hidden) does nothing. Any other name is ignored.
	/// </summary>
	public void CameraButtonClick(string obj) {
		switch (obj) {
			case "FarButton_N":
				SetCameraFar();
				break;
			case "MiddleButton_N":
				SetCameraMiddle();
				break;
			case "NearButton_N":
				SetCameraNear();
				break;
			default:
				break;
		}
	}
	
	/// <summary>
	/// カメラ: 遠
	/// </summary>
	private void SetCameraFar() {
		Options.Battle.CameraView.Value = (int)Gamemain.E_CAMERA_VIEW.FAR;
		m_cameraFarButtonN.SetActive(false);
		m_cameraFarButtonP.SetActive(true);
		// Exactly one other pair can be showing its P object, so only that one is reset. If
		// Middle's P is not active the else branch assumes Near was the selection, which holds as
		// long as one camera was selected before the click.
		if (m_cameraMiddleButtonP.activeInHierarchy) {
			m_cameraMiddleButtonN.SetActive(true);
			m_cameraMiddleButtonP.SetActive(false);
		} else {
			m_cameraNearButtonN.SetActive(true);
			m_cameraNearButtonP.SetActive(false);
		}
	}
	
	/// <summary>
	/// カメラ: 中
	/// </summary>
	private void SetCameraMiddle() {
		Options.Battle.CameraView.Value = (int)Gamemain.E_CAMERA_VIEW.MIDDLE;
		m_cameraMiddleButtonN.SetActive(false);
		m_cameraMiddleButtonP.SetActive(true);
		// Same pattern as SetCameraFar: reset whichever of Far or Near currently shows its P
		// object.
		if (m_cameraFarButtonP.activeInHierarchy) {
			m_cameraFarButtonN.SetActive(true);
			m_cameraFarButtonP.SetActive(false);
		} else {
			m_cameraNearButtonN.SetActive(true);
			m_cameraNearButtonP.SetActive(false);
		}
	}
	
	/// <summary>
	/// カメラ: 近
	/// </summary>
	private void SetCameraNear() {
		Options.Battle.CameraView.Value = (int)Gamemain.E_CAMERA_VIEW.NEAR;
		m_cameraNearButtonN.SetActive(false);
		m_cameraNearButtonP.SetActive(true);
		// Same pattern again: reset whichever of Far or Middle currently shows its P object.
		if (m_cameraFarButtonP.activeInHierarchy) {
			m_cameraFarButtonN.SetActive(true);
			m_cameraFarButtonP.SetActive(false);
		} else {
			m_cameraMiddleButtonN.SetActive(true);
			m_cameraMiddleButtonP.SetActive(false);
		}
	}
	
	/// <summary>
	/// Volume解析
	/// </summary>
	/// <param name="btnObj">ボタン</param>
	/// <param name="rootObj">親オブジェクト</param>
	public void VolumeClick(string btnObj, string rootObj) {
		
		// The sample clip is fetched on every click, including BGM and SE clicks where it goes
		// unused.
		AudioClip voiceClip = CommonUI.UserData.Princess.MstPrincess.GetTestVoice();
		
		// Any button name other than "UpButton" is treated as a Down click, and an unknown rootObj
		// does nothing.
		if (btnObj == "UpButton") {
			//UP
			switch (rootObj) {
				case "BGM":
					BgmVolUp();
					break;
				case "SE":
					SeVolUp();
					break;
				case "VOICE":
					VoiceVolUp();
					// The sample plays even when the volume was already at VOLUME_MAX and did not
					// change.
					SoundManager.Instance.PlayVoice(voiceClip);
					break;
				default:
					break;
			}
		} else {
			//DOWN
			switch (rootObj) {
				case "BGM":
					BgmVolDown();
					break;
				case "SE":
					SeVolDown();
					break;
				case "VOICE":
					VoiceVolDown();
					// Plays the sample even when the volume was already at VOLUME_MIN.
					SoundManager.Instance.PlayVoice(voiceClip);
					break;
				default:
					break;
			}
		}
	}
	
	/// <summary>
	/// BGM ボリュームUP
	/// </summary>
	private void BgmVolUp() {
		// At or above the cap the call returns without touching the label. Otherwise the stored
		// value is raised first and the label is then re-read from Options, for example 4 becomes
		// 5 and the label shows "5".
		if ( Options.BGM.Volume.Value >= VOLUME_MAX ) {
			return;
		} else {
			Options.BGM.Volume.Value += 1;
			m_bgmValue.text = Options.BGM.Volume.Value.ToString();
		}
	}
	
	/// <summary>
	/// BGM ボリュームDOWN
	/// </summary>
	private void BgmVolDown() {
		// Mirrors BgmVolUp: at or below 1 nothing happens, otherwise 5 becomes 4 and the label is
		// refreshed from Options.
		if (Options.BGM.Volume.Value <= VOLUME_MIN) {
			return;
		} else {
			Options.BGM.Volume.Value -= 1;
			m_bgmValue.text = Options.BGM.Volume.Value.ToString();
		}
	}
	
	/// <summary>
	/// SE ボリュームUP
	/// </summary>
	private void SeVolUp() {
		// Same clamp-and-refresh rule as BgmVolUp, applied to SE.
		if ( Options.SE.Volume.Value >= VOLUME_MAX ) {
			return;
		} else {
			Options.SE.Volume.Value += 1;
			m_seValue.text = Options.SE.Volume.Value.ToString();
		}
	}
	
	/// <summary>
	/// SE ボリュームDOWN
	/// </summary>
	private void SeVolDown() {
		// Same clamp-and-refresh rule as BgmVolDown, applied to SE.
		if (Options.SE.Volume.Value <= VOLUME_MIN) {
			return;
		} else {
			Options.SE.Volume.Value -= 1;
			m_seValue.text = Options.SE.Volume.Value.ToString();
		}
	}
	
	/// <summary>
	/// Voice ボリュームUP
	/// </summary>
	private void VoiceVolUp() {
		// Same clamp-and-refresh rule as BgmVolUp, applied to Voice. VolumeClick plays the sample
		// afterwards.
		if (Options.Voice.Volume.Value >= VOLUME_MAX) {
			return;
		} else {
			Options.Voice.Volume.Value += 1;
			m_voiceValue.text = Options.Voice.Volume.Value.ToString();
		}
	}
	
	/// <summary>
	/// Voice ボリュームDOWN
	/// </summary>
	private void VoiceVolDown() {
		// Same clamp-and-refresh rule as BgmVolDown, applied to Voice.
		if (Options.Voice.Volume.Value <= VOLUME_MIN) {
			return;
		} else {
			Options.Voice.Volume.Value -= 1;
			m_voiceValue.text = Options.Voice.Volume.Value.ToString();
		}
	}
	
	/// <summary>
	/// ON/OFF 切替
	/// </summary>
	/// <param name="btnObj">ボタン</param>
	/// <param name="rootObj">親オブジェクト</param>
	public void OnOffButtonClick(string btnObj, string rootObj) {
		bool onFlag;
		// Only "OnButton_N" turns a setting on. Every other name, including "OffButton_N", turns
		// it off.
		if (btnObj == "OnButton_N") {
			onFlag = true;
		} else {
			onFlag = false;
		}
		
		// The rootObj strings must match these exact names. Anything else leaves all options
		// unchanged.
		switch (rootObj) {
			case "BGM":
				SetBgmOnOff(onFlag);
				break;
			case "SE":
				SetSeOnOff(onFlag);
				break;
			case "VOICE":
				SetVoiceOnOff(onFlag);
				break;
			case "Notification":
				SetNotificationOnOff(onFlag);
				break;
			case "SS_Skip":
				SetSS_SkipOnOff(onFlag);
				break;
			default:
				break;
		}
	}
	
	/// <summary>
	/// BGM ON/OFF
	/// </summary>
	private void SetBgmOnOff(bool onFlag) {
		// Each setter stores the option first and then redraws from the same flag, so the display
		// always matches what was just saved.
		Options.BGM.On.Value = onFlag;
		BgmOnOffState(onFlag);
	}
	
	/// <summary>
	/// SE ON/OFF
	/// </summary>
	private void SetSeOnOff(bool onFlag) {
		Options.SE.On.Value = onFlag;
		SeOnOffState(onFlag);
	}
	
	/// <summary>
	/// VOICE ON/OFF
	/// </summary>
	private void SetVoiceOnOff(bool onFlag) {
		Options.Voice.On.Value = onFlag;
		VoiceOnOffState(onFlag);
	}
	
	/// <summary>
	/// Notification ON/OFF
	/// </summary>
	private void SetNotificationOnOff(bool onFlag) {
		// The notification change is only stored here. Server or device handling is deferred to
		// BeforeExitScene.
		Options.Notifications.On.Value = onFlag;
		Debug.Log("*** Notification on : " + onFlag);
		NotificationOnOffState(onFlag);
	}
	
	/// <summary>
	/// SS_Skip ON/OFF
	/// </summary>
	private void SetSS_SkipOnOff(bool onFlag) {
		Options.Battle.SkipShortStory.Value = onFlag;
		Debug.Log("*** SS_Skip on : " + onFlag);
		SS_SkipOnOffState(onFlag);
	}
	
	/// <summary>
	/// BGM ON/OFF 表示
	/// </summary>
	private void BgmOnOffState(bool onFlag) {
		// For on=true, On P and Off N are shown while On N and Off P are hidden. False gives the
		// reverse, so only the N object of the unselected choice is clickable.
		m_bgmOnButtonN.SetActive(!onFlag);
		m_bgmOnButtonP.SetActive(onFlag);
		m_bgmOffButtonN.SetActive(onFlag);
		m_bgmOffButtonP.SetActive(!onFlag);
	}
	
	/// <summary>
	/// SE ON/OFF 表示
	/// </summary>
	private void SeOnOffState(bool onFlag) {
		m_seOnButtonN.SetActive(!onFlag);
		m_seOnButtonP.SetActive(onFlag);
		m_seOffButtonN.SetActive(onFlag);
		m_seOffButtonP.SetActive(!onFlag);
	}
	
	/// <summary>
	/// VOICE ON/OFF 表示
	/// </summary>
	private void VoiceOnOffState(bool onFlag) {
		m_voiceOnButtonN.SetActive(!onFlag);
		m_voiceOnButtonP.SetActive(onFlag);
		m_voiceOffButtonN.SetActive(onFlag);
		m_voiceOffButtonP.SetActive(!onFlag);
	}
	
	/// <summary>
	/// Notification ON/OFF 表示
	/// </summary>
	private void NotificationOnOffState(bool onFlag) {
		m_notificationOnButtonN.SetActive(!onFlag);
		m_notificationOnButtonP.SetActive(onFlag);
		m_notificationOffButtonN.SetActive(onFlag);
		m_notificationOffButtonP.SetActive(!onFlag);
	}
	
	/// <summary>
	/// SS_Skip ON/OFF 表示
	/// </summary>
	private void SS_SkipOnOffState(bool onFlag) {
		m_SS_SkipOnButtonN.SetActive(!onFlag);
		m_SS_SkipOnButtonP.SetActive(onFlag);
		m_SS_SkipOffButtonN.SetActive(onFlag);
		m_SS_SkipOffButtonP.SetActive(!onFlag);
	}

    public override void BeforeExitScene(System.Action<bool> canClose, bool isBack)
    {
        // Three outcomes. If the value is unchanged, the screen closes at once. If it was switched
        // on, handling is deferred to Gamemain. If it was switched off, the screen closes only
        // after the server reply arrives.
        bool isChanged = (m_initialNotificationState != Options.Notifications.On);
        if (isChanged == false)
        {
            canClose(true);
            return;
        }
        // 初回通知設定をONにした場合はGamemainに任せて、本画面では対応しない
        if (Options.Notifications.On)
        {
            var device = Gamemain.Instance.DeviceContext;
            // Clearing both token flags marks the device token as neither received nor sent.
            device.IsTokenReceived = false;
            device.IsTokenSent = false;
            canClose(true);
            return;
        }
        // OFFにした場合はAPI実行
        Server.Instance.OptionsPush(false, string.Empty, res =>
        {
            Debug.Log("*** Push notification off");
            if (CommonUI.UserData != null)
            {
                // PushRequire from the response is copied only when user data exists. canClose is
                // called either way.
                CommonUI.UserData.PushRequire = res.Data.PushRequire;
            }
            canClose(true);
        }, null);
    }
}
