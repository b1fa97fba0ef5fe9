/*
 * Replaces the common Party button's action so that it opens the party menu scene and then
 * finishes the tutorial phase; target and T are ignored.
 */
using UnityEngine;

/// <summary>
/// チュートリアルのパーティへ誘導イベント
/// </summary>
public class Tutorial04_Event : TutorialEvent
{
    public override void OverrideEvent<T>(UIButton target, TutorialPhaseController phaseCtl)
    {
        CommonUIMain.Instance.OverrideButtonEvent(
            CommonUIMain.CommonUIButtons.Party,
            new EventDelegate(delegate
            {
                CommonUIMain.Instance.OpenScene_PartyMenu();
                phaseCtl.Finish();
            }));
    }
}
