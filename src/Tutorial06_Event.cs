/*
 * Handles party member info and organization steps; every other type does nothing. A null target
 * redirects the common Quest button, and a real target has its click wrapped so that it also
 * advances the phase.
 */
using UnityEngine;

public class Tutorial06_Event : TutorialEvent
{
    public override void OverrideEvent<T>(UIButton target, TutorialPhaseController phaseCtl)
    {
        if (typeof(T) == typeof(PartyMemberInfo) || typeof(T) == typeof(Organization))
        {
            if (null == target)
            {
                // With no target, the common Quest button is rewired instead: it opens quests and
                // then finishes the phase.
                CommonUIMain.Instance.OverrideButtonEvent(
                    CommonUIMain.CommonUIButtons.Quest,
                    new EventDelegate(delegate
                    {
                        CommonUIMain.Instance.OpenScene_Quest();
                        phaseCtl.Finish();
                    }));
            }
            else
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
}
