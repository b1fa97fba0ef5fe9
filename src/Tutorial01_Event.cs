/*
 * Replaces the common Quest button's action so that it opens the quest scene and then finishes the
 * tutorial phase; target and T are ignored.
 */
using UnityEngine;

public class Tutorial01_Event : TutorialEvent
{
    public override void OverrideEvent<T>(UIButton target, TutorialPhaseController phaseCtl)
    {
        CommonUIMain.Instance.OverrideButtonEvent(
            CommonUIMain.CommonUIButtons.Quest,
            new EventDelegate(delegate
            {
                CommonUIMain.Instance.OpenScene_Quest();
                phaseCtl.Finish();
            }));
    }
}
