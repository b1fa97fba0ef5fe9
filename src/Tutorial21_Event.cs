/*
 * For message box buttons, a click runs the original first action and then advances the phase;
 * other types are untouched.
 */
using UnityEngine;

public class Tutorial21_Event : TutorialEvent
{
    public override void OverrideEvent<T>(UIButton target, TutorialPhaseController phaseCtl)
    {
        if (typeof(T) == typeof(MessageBoxMain))
        {
            var original = target.onClick[0];
            EventDelegate.Set(target.onClick, delegate()
            {
                original.Execute();
                phaseCtl.ShowNextStep();
            });
        }
    }
}
