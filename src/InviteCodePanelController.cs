/*
 * Panel for typing an invite code. OnDecision hands the current input text to OnDecisionFunc, if
 * one is set, and then navigates back. OnClose only navigates back, and no confirm dialog is ever
 * requested.
 */
using System;
using UnityEngine;

public class InviteCodePanelController : BelradorUIPanel
{
    [SerializeField]
    private UIInput m_inviteCode;

    protected override void Awake ()
    {
        base.Awake();
    }
    public string InviteCode
    {
        get { return m_inviteCode.value; }
        set { m_inviteCode.value = value; }
    }
    public System.Action<string> OnDecisionFunc { get; set; }

    public void OnDecision()
    {
        if (OnDecisionFunc != null)
        {
            OnDecisionFunc(InviteCode);
        }
        // Back navigation runs whether or not a callback was set.
        CommonUIMain.Instance.ExecuteBack();
    }
    public void OnClose()
    {
        CommonUIMain.Instance.ExecuteBack();
    }

    public override bool IsNeedConfirm()
    {
        return false;
    }

    public override YesNoDialog ConfirmDialog
    {
        get { return null; }
    }
}
