/*
 * Shows the profile of one princess chosen by code. Setting PrincessCode finds the matching
 * serialized entry and shows its name plate and text. It also replaces the L2D and SD model
 * instances under their placeholders. The decision and back handlers call their optional callbacks
 * and then hide the object. Back also destroys the models, and disabling the object stops any
 * voice that is playing.
 */
using System;
using System.Linq;
using UnityEngine;

public class PrincessProfileController : MonoBehaviour {
	[SerializeField]
	private PrincessProfileData[] m_princessProfiles;
	[SerializeField]
	private GameObject m_l2dPlaceHolder;
	[SerializeField]
	private GameObject m_sdPlaceHolder;
	[SerializeField]
	private UILabel m_description;
	[SerializeField]
	private UILabel m_birthday;
	[SerializeField]
	private UILabel m_actorName;

	private string m_currentCode;
	private PrincessProfileData m_currentProfile;
	private GameObject m_l2dInstance;
	private GameObject m_sdInstance;

	private void Awake()
	{
		DebugCommon.Trace(m_l2dPlaceHolder != null);
		DebugCommon.Trace(m_sdPlaceHolder != null);
		DebugCommon.Trace(m_description != null);
	}

	private void OnDisable()
	{
		SoundManager.Instance.StopVoice();
	}

	public string PrincessCode
	{
		get{ return m_currentCode; }
		set
		{
			m_currentCode = value;
			// First throws InvalidOperationException when no profile has this code, so the setter
			// must get a code present in m_princessProfiles.
			m_currentProfile = m_princessProfiles.First(p => p.PrincessCode == value);
			// Each time the code is set, the previous Live2D and SD models are destroyed and new
			// ones are created.
			DrawProfile();

		}
	}
	public Action OnCloseFunc { get; set; }
	public Action<string> OnDecisionFunc { get; set; }

	private void DrawProfile()
	{
		// 表示してるプリンセスレコード以外を非表示にしてる。
		foreach (PrincessProfileData profile in m_princessProfiles) {
			// Every name plate whose code matches stays active and all others are hidden.
			profile.NamePlate.gameObject.SetActive(profile.PrincessCode == m_currentCode);
		}

		m_birthday.text = m_currentProfile.BirthDay;
		m_description.text = m_currentProfile.Description;
		m_actorName.text = m_currentProfile.ActorName;

		if (m_l2dInstance != null) {
			Destroy(m_l2dInstance);
		}
		if (m_sdInstance != null) {
			Destroy(m_sdInstance);
		}
		// Destroy takes effect at the end of the frame, so the old and new instances exist
		// together briefly. Each new instance has its local scale and position reset so it sits at
		// the placeholder's origin.
		m_l2dInstance = Instantiate(m_currentProfile.L2DModel) as GameObject;
		m_l2dInstance.transform.parent = m_l2dPlaceHolder.transform;
		m_l2dInstance.transform.localScale = Vector3.one;
		m_l2dInstance.transform.localPosition = Vector3.zero;


		m_sdInstance = Instantiate(m_currentProfile.SDModel) as GameObject;
		m_sdInstance.transform.parent = m_sdPlaceHolder.transform;
		m_sdInstance.transform.localScale = Vector3.one;
		m_sdInstance.transform.localPosition = Vector3.zero;
	}

	public void OnDecision()
	{
		if (OnDecisionFunc != null) {
			// The current code is passed to the callback, and the object is hidden whether or not
			// a callback is set.
			OnDecisionFunc(PrincessCode);
		}
		gameObject.SetActive(false);
	}

	public void OnBack()
	{
		if (OnCloseFunc != null) {
			OnCloseFunc();
		}
		// Unlike OnDecision, the model instances are destroyed here; after a decision they remain
		// until the next DrawProfile replaces them.
		Destroy(m_l2dInstance);
		Destroy(m_sdInstance);
		gameObject.SetActive(false);
	}

	public void Voice1()
	{
		// Voice1 to Voice3 read SampleVoices slots 0 to 2, so each profile needs at least three
		// entries. A null slot plays nothing.
		AudioClip clip = m_currentProfile.SampleVoices[0];
		if (clip != null) {
            Debug.Log("*** play1");		
			SoundManager.Instance.PlayVoice(clip);
		}
	}

	public void Voice2()
	{
		AudioClip clip = m_currentProfile.SampleVoices[1];
		if (clip != null) {
            Debug.Log("*** play2");		
			SoundManager.Instance.PlayVoice(clip);
		}
	} 

	public void Voice3()
	{
		AudioClip clip = m_currentProfile.SampleVoices[2];
		if (clip != null) {
            Debug.Log("*** play3");		
			SoundManager.Instance.PlayVoice(clip);
		}
	} 

	/// <summary>
	/// プリンセスプロフィール情報
	/// </summary>
    [Serializable]
	public class PrincessProfileData
	{
		/// <summary>
		/// PrincessCode is the key that the PrincessCode setter matches against.
		/// </summary>
		public string PrincessCode;
		public AudioClip[] SampleVoices;
		public string BirthDay;
		public string Description;
		public string ActorName;
		public GameObject NamePlate;
		public GameObject L2DModel;
		public GameObject SDModel;
	}
}
