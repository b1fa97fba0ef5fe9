/*
 * Leaves every button unchanged; this step rewires no event.
 */
using UnityEngine;

public class Tutorial19_Event : TutorialEvent
{
    public override void OverrideEvent<T>(UIButton target, TutorialPhaseController phaseCtl)
    {
    }
}
