/*
 * Extension methods that run an action later through a coroutine started on the given
 * MonoBehaviour. Both overloads share one coroutine, and the returned Coroutine can be passed to
 * StopCoroutine to cancel the call.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Belrador.Extensions
{
  /// <summary>
  /// MonoBehaviour への拡張メソッド
  /// </summary>
  public static class MonoBehaviourExtensions
  {
    /// <summary>
    /// 次のフレームで action を呼ぶ。呼び出し元の処理が終わってから実行させたいときに使う。
    /// </summary>
    public static Coroutine CallLater(this MonoBehaviour self, Action action) {
      return self.StartCoroutine(CallLaterCoroutine(0f, action));
    }

    /// <summary>
    /// delay 秒（ゲーム時間）後に action を呼ぶ。
    /// </summary>
    public static Coroutine CallLater(this MonoBehaviour self, float delay, Action action) {
      return self.StartCoroutine(CallLaterCoroutine(delay, action));
    }

    private static IEnumerator CallLaterCoroutine(float delay, Action action) {
      // A delay of zero or less waits one frame instead, so the action never runs before CallLater
      // returns to its caller.
      if (delay > 0f) {
        yield return new WaitForSeconds(delay);
      } else {
        yield return null;
      }
      action();
    }
  }
}
