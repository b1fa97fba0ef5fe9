/*
 * Replaces the common message box button's action so that it opens the message box scene and then
 * finishes the phase; target and T are unused.
 */
using UnityEngine;

public class Tutorial20_Event : TutorialEvent
{
    public override void OverrideEvent<T>(UIButton target, TutorialPhaseController phaseCtl)
    {
        // メッセージボックスボタンイベントのオーバーライド
        CommonUIMain.Instance.OverrideButtonEvent(
            CommonUIMain.CommonUIButtons.MessageBox,
            new EventDelegate(delegate
            {
                CommonUIMain.Instance.OpenScene_MessageBox();
                phaseCtl.Finish();          // 同時に進行を止める
            }));
    }
}
