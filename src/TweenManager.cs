/*
 * Plays NGUI UITweener components on a target and calls a callback once they have all stopped.
 * Tweens can be the target's own, or they can be copied onto it from a source. A source is a
 * prefab instance loaded by name from Resources and cached in s_namedSources, or any GameObject or
 * single UITweener given directly. Copying goes through CopyTween, which can shift position tweens
 * by the target's remembered base position. Play starts the tweens, and a coroutine on a hidden,
 * scene-persistent Runner polls them every frame, then optionally deactivates the target and
 * invokes the callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// NGUI のトゥイーンを再生し、全部終わったらコールバックを呼ぶ。
/// トゥイーンの元（prefab）を渡すと、そのトゥイーンを対象にコピーしてから再生する。
/// </summary>
public static class TweenManager
{
	/// <summary>
	/// トゥイーン元の prefab の置き場所（Resources）
	/// </summary>
	public const string TWEEN_SOURCE_PATH = "UI/Common/Tween/";

	// 名前で指定するトゥイーン元
	public const string TWEEN_PANEL_ZOOM_FADE_IN = "PanelZoomFadeIn";
	public const string TWEEN_PANEL_ZOOM_FADE_OUT = "PanelZoomFadeOut";
	public const string TWEEN_UPDATE_NUMBER = "UpdateNumber";
	public const string TWEEN_UPDATE_NUMBER_WHITE = "UpdateNumberWhite";

	/// <summary>
	/// Source instances survive scene loads, so each name is loaded from Resources once and reused
	/// until its instance is destroyed.
	/// </summary>
	private static Dictionary<string, GameObject> s_namedSources = new Dictionary<string, GameObject>();
	/// <summary>
	/// Keyed by target object; the first position recorded for a target is kept for all later
	/// offset tweens.
	/// </summary>
	private static Dictionary<GameObject, Vector3> s_basePositions = new Dictionary<GameObject, Vector3>();
	private static Runner s_runner;

	/// <summary>
	/// トゥイーンの終わりを見張るオブジェクト（シーンをまたいで残る）
	/// </summary>
	private class Runner : MonoBehaviour
	{
	}

	private static Runner TweenRunner
	{
		get
		{
			// Created on first use, or again if destroyed, and kept across scene loads, so
			// coroutines waiting on tweens are not stopped by a scene change.
			if (s_runner == null)
			{
				var obj = new GameObject("TweenManager");
				UnityEngine.Object.DontDestroyOnLoad(obj);
				s_runner = obj.AddComponent<Runner>();
			}
			return s_runner;
		}
	}

	/// <summary>
	/// トゥイーン元の prefab を複製する。複製は非アクティブにしておくので、それ自体は動かない。
	/// </summary>
	public static GameObject InstantiateTweenSource(string name)
	{
		var prefab = Resources.Load<GameObject>(TWEEN_SOURCE_PATH + name);
		var source = UnityEngine.Object.Instantiate(prefab) as GameObject;
		source.name = name;
		// Deactivated so the source's own tweens never run; only their field values are copied.
		source.SetActive(false);
		UnityEngine.Object.DontDestroyOnLoad(source);
		return source;
	}

	/// <summary>
	/// 対象に付いているトゥイーンを再生する
	/// </summary>
	/// <param name="forward">true: 順再生（表示する）、false: 逆再生（隠す）</param>
	/// <param name="disableOnFinished">終わったら対象を非アクティブにする</param>
	/// <param name="callback">全部終わったら呼ぶ</param>
	public static void PlayTween(GameObject target, bool forward = true, bool disableOnFinished = false, Action callback = null)
	{
		// Own tweens are not reset, so they play on from their current value in the given
		// direction.
		Play(target, target.GetComponents<UITweener>(), forward, disableOnFinished, callback, false);
	}

	/// <summary>
	/// トゥイーン元（prefab の複製）のトゥイーンを対象にコピーして、向きの始めから再生する
	/// </summary>
	/// <param name="isOffsetTweening">位置のトゥイーンの from/to を、対象の元の位置からのずれとして扱う</param>
	public static void PlayTween(GameObject target, GameObject tweenSource, bool forward, bool disableOnFinished = false, Action callback = null, bool isOffsetTweening = true)
	{
		var tweens = new List<UITweener>();
		foreach (var sourceTween in tweenSource.GetComponents<UITweener>())
		{
			tweens.Add(CopyTween(sourceTween, target, isOffsetTweening));
		}
		Play(target, tweens.ToArray(), forward, disableOnFinished, callback, true);
	}

	/// <summary>
	/// トゥイーン1つを対象にコピーして再生する
	/// </summary>
	public static void PlayTween(GameObject target, UITweener tweenSource, bool forward, bool disableOnFinished = false, Action callback = null, bool isOffsetTweening = true)
	{
		Play(target, new UITweener[] { CopyTween(tweenSource, target, isOffsetTweening) }, forward, disableOnFinished, callback, true);
	}

	/// <summary>
	/// 名前（TWEEN_* の定数）で指定したトゥイーン元を対象にコピーして再生する
	/// </summary>
	public static void PlayTween(GameObject target, string tweenName, bool forward, bool disableOnFinished = false, Action callback = null, bool isOffsetTweening = true)
	{
		GameObject source;
		if (!s_namedSources.TryGetValue(tweenName, out source) || source == null)
		{
			source = InstantiateTweenSource(tweenName);
			s_namedSources[tweenName] = source;
		}
		PlayTween(target, source, forward, disableOnFinished, callback, isOffsetTweening);
	}

	/// <summary>
	/// 対象で再生中のトゥイーンをすぐ終わりまで進める。コールバックは次のフレームに呼ばれる。
	/// </summary>
	public static void FastFoward(GameObject target)
	{
		foreach (var tween in target.GetComponents<UITweener>())
		{
			if (!tween.enabled)
			{
				continue;
			}
			// A tween running forward has a positive amountPerDelta and ends at 1; a reversed one
			// ends at 0.
			float end = (tween.amountPerDelta >= 0f) ? 1f : 0f;
			tween.Sample(end, true);
			// Disabled so the waiting coroutine sees no running tween on its next check and fires
			// the callback.
			tween.enabled = false;
		}
	}

	private static void Play(GameObject target, UITweener[] tweens, bool forward, bool disableOnFinished, Action callback, bool resetOnPlay)
	{
		// 対象を有効にしておく（非アクティブではトゥイーンが進まない。戻るときも前のパネルを再び表示する）
		if (!target.activeSelf)
		{
			target.SetActive(true);
		}
		foreach (var tween in tweens)
		{
			tween.Play(forward);
			if (resetOnPlay)
			{
				// Reset after Play has set the direction, so a reverse play starts from the
				// tween's end value.
				tween.ResetToBeginning();
			}
		}
		TweenRunner.StartCoroutine(WaitForFinish(target, tweens, disableOnFinished, callback));
	}

	private static IEnumerator WaitForFinish(GameObject target, UITweener[] tweens, bool disableOnFinished, Action callback)
	{
		// 少なくとも1フレームは待ち、呼び出し元の処理が終わってからコールバックする
		do
		{
			yield return null;
		}
		while (IsPlaying(target, tweens));

		if (disableOnFinished && target != null)
		{
			target.SetActive(false);
		}
		if (callback != null)
		{
			callback();
		}
	}

	/// <summary>
	/// 対象が残っていて、有効なトゥイーンがまだあるか（対象が非アクティブになったら終わりとみなす）
	/// </summary>
	private static bool IsPlaying(GameObject target, UITweener[] tweens)
	{
		// A destroyed or deactivated target counts as finished, so the callback still runs if the
		// target vanishes mid-tween.
		if (target == null || !target.activeInHierarchy)
		{
			return false;
		}
		foreach (var tween in tweens)
		{
			if (tween != null && tween.enabled)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 対象にある同じ型のトゥイーン（無ければ追加）に、元の公開フィールド（from/to、時間など）を写す。
	/// 終了時のコールバックは写さない。isOffsetTweening なら位置の from/to に対象の元の位置を足す。
	/// </summary>
	private static UITweener CopyTween(UITweener source, GameObject target, bool isOffsetTweening)
	{
		Type type = source.GetType();
		var copy = target.GetComponent(type) as UITweener;
		if (copy == null)
		{
			copy = target.AddComponent(type) as UITweener;
		}
		foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			// Skipping onFinished keeps the source's completion delegates from being shared with
			// the copy.
			if (field.Name == "onFinished")
			{
				continue;
			}
			field.SetValue(copy, field.GetValue(source));
		}
		var position = copy as TweenPosition;
		if (isOffsetTweening && position != null)
		{
			Vector3 basePosition = GetBasePosition(target);
			// Example: base position (0, 100, 0) with from (-50, 0, 0) and to (0, 0, 0) gives from
			// (-50, 100, 0) and to (0, 100, 0).
			position.from += basePosition;
			position.to += basePosition;
		}
		return copy;
	}

	/// <summary>
	/// 対象の元の位置（最初にずれのトゥイーンをしたときの位置）
	/// </summary>
	private static Vector3 GetBasePosition(GameObject target)
	{
		Vector3 basePosition;
		// Only the first position is recorded, so a target moved by an earlier offset tween does
		// not shift the base for the next one.
		if (!s_basePositions.TryGetValue(target, out basePosition))
		{
			basePosition = target.transform.localPosition;
			s_basePositions[target] = basePosition;
		}
		return basePosition;
	}
}
