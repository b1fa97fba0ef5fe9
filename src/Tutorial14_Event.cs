/*
 * For member strange select buttons, a click runs the original action and then advances the phase.
 * Member strange buttons, like any other type, keep their normal behaviour.
 */
using UnityEngine;

public class Tutorial14_Event : TutorialEvent
{
    public override void OverrideEvent<T>(UIButton target, TutorialPhaseController phaseCtl)
    {
        if (typeof(T) == typeof(MemberStrangeSelect))
        {
            var original = target.onClick[0];
            EventDelegate.Set(target.onClick, delegate()
            {
                original.Execute();
                phaseCtl.ShowNextStep();
            });
        }
        else if (typeof(T) == typeof(MemberStrange))
        {
            return;
        }
    }
}
