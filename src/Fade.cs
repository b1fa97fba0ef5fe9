/*
 * Animates the alpha of a full-screen colour cover over game time. StartAlphaFade writes all
 * timing state into one lazily created component that is kept across scene loads. Update then
 * counts down the delay, interpolates, and fires the stored callback once. FadeEnd, Alpha and
 * FadeColor never create the component, so before any fade they report finished, 0 and black.
 */
using System;
using UnityEngine;

/// <summary>
/// 画面全体のフェード。色の覆いの濃さ（Alpha）を time 秒（ゲーム時間）かけて変え、終わったらコールバックを呼ぶ。
/// フェードイン（覆いが消える）は 1 / true、フェードアウト（覆いで隠す）は 0 / false。
/// シーンをまたいで残るオブジェクトに載っている。何も描かない。
/// </summary>
public class Fade : MonoBehaviour
{
	/// <summary>
	/// 標準のフェード時間（秒）
	/// </summary>
	public const float FADE_TIME = 0.5f;

	private static Fade s_instance;

	private Color m_color = Color.black;
	private float m_alpha = 0f;
	private float m_fromAlpha;
	private float m_toAlpha;
	private float m_time;
	private float m_delay;
	private float m_elapsed;
	private bool m_isFading;
	private Action m_callback;

	private static Fade Instance
	{
		get
		{
			// Created on the first StartAlphaFade call; DontDestroyOnLoad lets a running fade
			// continue into the next scene.
			if (s_instance == null)
			{
				var obj = new GameObject("Fade");
				DontDestroyOnLoad(obj);
				s_instance = obj.AddComponent<Fade>();
			}
			return s_instance;
		}
	}

	/// <summary>
	/// フェードを始める。delay 秒待ってから time 秒かけて覆いを変え、終わったら callback。
	/// 途中のフェードは置き換わり、そのコールバックは呼ばれない。
	/// </summary>
	/// <param name="color">覆いの色</param>
	/// <param name="isFadeIn">true: 覆いを消す（画面を見せる）、false: 覆いで隠す</param>
	public static void StartAlphaFade(Color color, bool isFadeIn, float time, float delay = 0f, Action callback = null)
	{
		var fade = Instance;
		fade.m_color = color;
		fade.m_fromAlpha = isFadeIn ? 1f : 0f;
		fade.m_toAlpha = isFadeIn ? 0f : 1f;
		fade.m_alpha = fade.m_fromAlpha;
		fade.m_time = time;
		fade.m_delay = delay;
		fade.m_elapsed = 0f;
		fade.m_callback = callback;
		fade.m_isFading = true;
	}

	/// <param name="fadeType">1: フェードイン、0: フェードアウト</param>
	public static void StartAlphaFade(Color color, int fadeType, float time, float delay = 0f, Action callback = null)
	{
		StartAlphaFade(color, fadeType != 0, time, delay, callback);
	}

	/// <summary>
	/// フェード中でなければ true
	/// </summary>
	public static bool FadeEnd()
	{
		return s_instance == null || !s_instance.m_isFading;
	}

	/// <summary>
	/// 覆いの濃さ。0 で画面が見え、1 で隠れている。
	/// </summary>
	public static float Alpha
	{
		get { return s_instance == null ? 0f : s_instance.m_alpha; }
	}

	/// <summary>
	/// 覆いの色
	/// </summary>
	public static Color FadeColor
	{
		get { return s_instance == null ? Color.black : s_instance.m_color; }
	}

	void Update()
	{
		if (!m_isFading)
		{
			return;
		}
		// The frame that uses up the delay does not advance the fade, and any leftover time is
		// dropped.
		if (m_delay > 0f)
		{
			m_delay -= Time.deltaTime;
			return;
		}
		m_elapsed += Time.deltaTime;
		// A time of 0 or less jumps straight to the target. Example: a fade-out with time 0.5 at
		// elapsed 0.25 gives alpha 0.5.
		if (m_elapsed < m_time)
		{
			m_alpha = Mathf.Lerp(m_fromAlpha, m_toAlpha, m_elapsed / m_time);
			return;
		}

		m_alpha = m_toAlpha;
		m_isFading = false;
		// The callback is cleared before it runs, so a callback that starts a new fade keeps that
		// fade's callback.
		var callback = m_callback;
		m_callback = null;
		if (callback != null)
		{
			callback();
		}
	}
}
