/*
 * Wraps the target's first click action so that it runs and then finishes the phase; any other
 * onClick delegates are dropped.
 */
using UnityEngine;

public class Tutorial10_Event : TutorialEvent
{
    public override void OverrideEvent<T>(UIButton target, TutorialPhaseController phaseCtl)
    {
        var original = target.onClick[0];
        EventDelegate.Set(target.onClick, delegate()
        {
            original.Execute();
            phaseCtl.Finish();
        });
    }
}
