/*
 * Debug helpers: assertions that throw AssertFailure, a timer finish step that logs elapsed
 * stopwatch time, and a trace logger. Methods marked Conditional are removed, along with the
 * evaluation of their arguments, from builds where DEBUG or TRACE is not defined. Their checks and
 * side effects therefore exist only in those builds.
 */
using UnityEngine;
using System;
using System.Diagnostics;
using System.Collections.Generic;

/// <summary>
/// デバッグ用の便利メソッドを提供するクラス。
/// </summary>
public static class DebugCommon
{

    /// <summary>
    /// ストップウォッチのクラス
    /// </summary>
    public class DebugTimer
    {
        /// <summary>
        /// FinishTimer writes name into its log line next to the elapsed time.
        /// </summary>
        public string name;
        public System.Diagnostics.Stopwatch stopWatch;
    }

    /// <summary>
    /// 実行中のストップウォッチのハッシュセット
    /// </summary>
    static System.Collections.Generic.HashSet<DebugTimer> s_stopWatches = new System.Collections.Generic.HashSet<DebugTimer>();

    /// <summary>
    /// アサーション
    /// </summary>
    /// <param name="condition">真偽値</param>
    /// <exception cref="Belrador.System.Exception.AssertFailure">
    /// conditionがfalseの場合
    /// </exception>
    [System.Diagnostics.Conditional("DEBUG")]
    public static void Assert( bool condition )
    {
        if ( !condition ) throw new Belrador.System.Exception.AssertFailure( "*** アサーション失敗 ***" );
    }

    [System.Diagnostics.Conditional("DEBUG")]
    public static void Assert( bool condition, string message )
    {
        if ( !condition ) throw new Belrador.System.Exception.AssertFailure( string.Format( "*** アサーション失敗 ***:{0}", message ) );
    }

    /// <summary>
    /// メッセージを遅延して作成するオーバーロード
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG")]
    public static void Assert( bool condition, System.Func<string> getMessage )
    {
        // getMessage is called only when the condition fails, so building the message costs
        // nothing when the assertion holds.
        if ( !condition ) throw new Belrador.System.Exception.AssertFailure( string.Format( "*** アサーション失敗 ***:{0}", getMessage() ) );
    }

    /// <summary>
    /// 処理時間計測用のタイマーを返す。現在は常にnullを返す。
    /// </summary>
    public static DebugTimer StartTimer( string name = "", string comment = "" )
    {
        return null;
    }

    /// <summary>
    /// 処理時間の計測を終了する。
    /// </summary>
    /// <param name="timer">StartTimerで取得したタイマー</param>
    /// <param name="comment">追加情報</param>
    [System.Diagnostics.Conditional("DEBUG")]
    public static void FinishTimer( DebugTimer timer, string comment = "" )
    {
        // The timer must be in s_stopWatches or this throws. On success it is stopped, its elapsed
        // milliseconds are logged and it is removed from the set, so finishing the same timer
        // twice throws the second time.
        if ( !s_stopWatches.Contains( timer ) )
            throw new Belrador.System.Exception.AssertFailure( "指定されたタイマーが開始されていません。" );

        timer.stopWatch.Stop();
        UnityEngine.Debug.Log( "[StopWatch] *** 計測終了↑↑↑: {0} 処理時間: {1} (ms) comment: {2}".FormatWith( timer.name, timer.stopWatch.ElapsedMilliseconds, comment ) );
        s_stopWatches.Remove( timer );
    }

    /// <summary>
    /// デバッグ用トレースメッセージ表示
    /// </summary>
    /// <param name="message">
    /// 表示するメッセージ
    /// </param>
    [System.Diagnostics.Conditional("TRACE")]
    public static void Trace( object message )
    {
        // A null message logs (null) instead of calling ToString.
        if ( message != null ) UnityEngine.Debug.Log( message.ToString() );
        else UnityEngine.Debug.Log( "(null)" );
    }
}
