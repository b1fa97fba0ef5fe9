/*
 * Wraps the given button so that a click runs its first original onClick action and then finishes
 * the phase; target must have one.
 */
using UnityEngine;


public class Tutorial13_Event : TutorialEvent
{
    public override void OverrideEvent<T>(UIButton target, TutorialPhaseController phaseCtl)
    {
        // 騎士団展開ボタンイベントのオーバーライド
        var original = target.onClick[0];
        EventDelegate.Set(target.onClick, delegate()
        {
            original.Execute();         // 通常と同様の動作を呼び出して騎士団展開する
            phaseCtl.Finish();          // 同時に進行を止める
        });
    }
}
