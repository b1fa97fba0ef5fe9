/*
 * Keeps, in one object that survives scene loads, a record of what sound is meant to be playing:
 * the current BGM and its loop flag, the last effect, the set of looping effects, the current
 * voice, and the BGM and effect volumes. Each name-taking play call ignores null or empty names
 * and otherwise just updates these fields, and the stop calls clear them. Volumes start from the
 * saved options in Awake and are clamped to 0–1 on every later change.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// BGM・効果音・ボイスの再生。シーンをまたいで1つだけ存在する。
/// この実行環境では音は出さず、何が鳴っているか（BGM・ループ中の効果音・ボイス・音量）を覚えている。
/// BGM と効果音はファイル名で指定する（下の定数）。
/// </summary>
public class SoundManager : MonoBehaviour
{
	#region BGM
	public const string BGM_02_MAIN = "BGM_002";
	public const string BGM_04_RUMOR_BATTLE = "BGM_004";
	public const string BGM_05_EVENT_BATTLE = "BGM_005";
	public const string BGM_06_DAILY_BATTLE = "BGM_006";
	public const string BGM_07_EVENT_BOSS = "BGM_007";
	public const string BGM_08_GACHA = "BGM_008";
	public const string BGM_09_RESULT = "BGM_009";
	public const string BGM_11_OPEN_MOIVE = "BGM_011";
	public const string BGM_13_RUMOR_BOSS = "BGM_013";
	#endregion

	#region SE
	public const string SE_01 = "SE_001";
	public const string SE_02 = "SE_002";
	public const string SE_05 = "SE_005";
	public const string SE_06 = "SE_006";
	public const string SE_08 = "SE_008";
	public const string SE_11 = "SE_011";
	public const string SE_12 = "SE_012";
	public const string SE_13 = "SE_013";
	public const string SE_14 = "SE_014";
	public const string SE_16 = "SE_016";
	public const string SE_17 = "SE_017";
	public const string SE_18 = "SE_018";
	public const string SE_22 = "SE_022";
	public const string SE_23 = "SE_023";
	public const string SE_25 = "SE_025";
	public const string SE_26 = "SE_026";
	public const string SE_27 = "SE_027";
	#endregion

	private static SoundManager s_instance;

	private bool m_isInitialized;
	private string m_currentBGM;
	private bool m_isBGMLoop;
	private float m_bgmVolume = 1f;
	private float m_seVolume = 1f;
	private string m_lastSE;
	private List<string> m_loopingSE = new List<string>();
	private string m_currentVoice;

	public static SoundManager Instance
	{
		get
		{
			// First access builds a new GameObject, keeps it across scene loads and adds this
			// component, whose Awake then reads the saved volumes.
			if (s_instance == null)
			{
				var obj = new GameObject("SoundManager");
				DontDestroyOnLoad(obj);
				s_instance = obj.AddComponent<SoundManager>();
			}
			return s_instance;
		}
	}

	void Awake()
	{
		// Scales the saved option by 0.1, so 7 becomes 0.7; unlike VolumeBGM, no clamp is applied
		// here.
		m_bgmVolume = Options.BGM.Volume.Value * 0.1f;
		m_seVolume = Options.SE.Volume.Value * 0.1f;
		m_isInitialized = true;
	}

	/// <summary>
	/// 再生の準備ができたか
	/// </summary>
	public bool IsInitialized
	{
		get { return m_isInitialized; }
	}

	#region 状態

	/// <summary>
	/// 再生中の BGM（止まっていれば null）
	/// </summary>
	public string CurrentBGM
	{
		get { return m_currentBGM; }
	}

	public bool IsBGMLoop
	{
		get { return m_isBGMLoop; }
	}

	/// <summary>
	/// 最後に鳴らした効果音
	/// </summary>
	public string LastSE
	{
		get { return m_lastSE; }
	}

	/// <summary>
	/// ループ再生中の効果音
	/// </summary>
	public string[] LoopingSE
	{
		// Returns a new array, so callers cannot change the looping set through it.
		get { return m_loopingSE.ToArray(); }
	}

	/// <summary>
	/// 再生中のボイス（止まっていれば null）
	/// </summary>
	public string CurrentVoice
	{
		get { return m_currentVoice; }
	}

	/// <summary>
	/// BGM の音量（0〜1）
	/// </summary>
	public float BGMVolume
	{
		get { return m_bgmVolume; }
	}

	/// <summary>
	/// 効果音の音量（0〜1）
	/// </summary>
	public float SEVolume
	{
		get { return m_seVolume; }
	}

	#endregion

	#region BGM

	/// <summary>
	/// BGM を再生する。同じ BGM が鳴っていればそのまま。
	/// </summary>
	public void PlayBGM(string bgmName, bool isLoop)
	{
		// A null or empty name leaves the current BGM and loop flag unchanged.
		if (string.IsNullOrEmpty(bgmName))
		{
			return;
		}
		// Playing the name that is already current only rewrites the loop flag.
		m_currentBGM = bgmName;
		m_isBGMLoop = isLoop;
	}

	/// <summary>
	/// 番号で BGM を再生する（2 なら "BGM_002"）
	/// </summary>
	public void PlayBGM(int bgmNumber, bool isLoop)
	{
		// D3 pads to three digits: 2 gives BGM_002 and 13 gives BGM_013, while 1000 gives
		// BGM_1000.
		PlayBGM(string.Format("BGM_{0:D3}", bgmNumber), isLoop);
	}

	/// <summary>
	/// クリップで BGM を再生する（クリップの名前で覚える）
	/// </summary>
	public void PlayBGM(AudioClip clip, bool isLoop)
	{
		if (clip == null)
		{
			return;
		}
		PlayBGM(clip.name, isLoop);
	}

	public void StopBGM()
	{
		// The loop flag keeps its last value.
		m_currentBGM = null;
	}

	/// <param name="volume">0〜1</param>
	public void VolumeBGM(float volume)
	{
		m_bgmVolume = Mathf.Clamp01(volume);
	}

	/// <summary>
	/// 整数の文字列（0〜10）で BGM の音量を変える
	/// </summary>
	public void VolumeBGMAtoI(string volume)
	{
		// The parsed integer times 0.1, then clamped: "7" gives 0.7, and "15" gives 1.5, clamped
		// to 1.
		VolumeBGM(volume.ToInteger() * 0.1f);
	}

	#endregion

	#region SE

	/// <summary>
	/// 効果音を鳴らす
	/// </summary>
	/// <param name="isLoop">止めるまで鳴らし続ける（StopSE で止める）</param>
	public void PlaySE(string seName, bool isLoop = false)
	{
		if (string.IsNullOrEmpty(seName))
		{
			return;
		}
		m_lastSE = seName;
		// Looping effects form a set: a name already looping is not added twice, and a one-shot
		// play only updates LastSE.
		if (isLoop && !m_loopingSE.Contains(seName))
		{
			m_loopingSE.Add(seName);
		}
	}

	public void StopSE(string seName)
	{
		// Removes the name if present; unknown names are ignored and LastSE is untouched.
		m_loopingSE.Remove(seName);
	}

	public void StopAllSE()
	{
		m_loopingSE.Clear();
	}

	/// <param name="volume">0〜1</param>
	public void VolumeSe(float volume)
	{
		m_seVolume = Mathf.Clamp01(volume);
	}

	/// <summary>
	/// 整数の文字列（0〜10）で効果音の音量を変える
	/// </summary>
	public void VolumeSEAtoI(string volume)
	{
		VolumeSe(volume.ToInteger() * 0.1f);
	}

	#endregion

	#region ボイス

	/// <summary>
	/// ボイスを再生する（前のボイスは止まる）
	/// </summary>
	public void PlayVoice(string voiceName)
	{
		if (string.IsNullOrEmpty(voiceName))
		{
			return;
		}
		// A new voice simply replaces the previous name, which is how the older one counts as
		// stopped.
		m_currentVoice = voiceName;
	}

	public void PlayVoice(AudioClip clip)
	{
		if (clip == null)
		{
			return;
		}
		PlayVoice(clip.name);
	}

	public void StopVoice()
	{
		m_currentVoice = null;
	}

	#endregion
}
