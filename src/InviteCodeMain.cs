/*
 * Screen for entering a friend invite code. The submit button is enabled only while the input
 * holds text. Submitting hides shared UI and sends the code inside an ExclusiveAction, which is
 * unlocked only on the error path. Success shows a reward dialog, reloads user status and goes
 * back; an error refocuses the input and restores the UI, and the third callback sends the game to
 * the Title scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InviteCodeMain : BelradorUIMain
{
    [SerializeField]
    private UIInput m_inviteCode = null;
    [SerializeField]
    private UIButton m_submit = null;

    private ExclusiveAction m_exclusive = new ExclusiveAction();

    protected override void Awake()
    {
        base.Awake();
        // Stays disabled until InviteCode_OnChange sees a non-empty value.
        m_submit.isEnabled = false;
    }

    protected override IEnumerator Start()
    {
        yield return StartCoroutine(base.Start());
        ShowCommonUI();
    }

    //コモンの非表示処理を大量にかいたくないため作成
    private void HideCommonUI()
    {
        CommonUIMain.Instance.HideCommonUI(hideFooter: true, hideStatus: true, hideBackButton: true, hideSysMenuButton: true);
    }

    //コモンの表示処理を大量にかいたくないため作成
    private void ShowCommonUI()
    {
        // Footer stays hidden on this screen while status and buttons show.
        CommonUIMain.Instance.ShowCommonUI(showFooter: false, showStatus: true, showBackButton: true, showSysMenuButton: true);
    }

    public void InviteCode_OnChange()
    {
        m_submit.isEnabled = !string.IsNullOrEmpty(m_inviteCode.value);
    }

    public void Button_OnSubmit()
    {
        // WrapAction returns a delegate that the trailing parentheses invoke at once.
        m_exclusive.WrapAction(() =>
        {
            HideCommonUI();
            Server.Instance.FriendsInviteCode(m_inviteCode.value, (Belrador.System.API.Common.EmptyResponse res) =>
            {
                //成功
                OkDialog.Open(gameObject, "招待コード入力", "招待報酬がメッセージボックスに\n送られました。", () =>
                {
                    // The success path never unlocks; the screen leaves through ExecuteBack after
                    // the status reload.
                    CommonUIMain.Instance.ReloadUserStatus((User user) =>
                    {
                        CommonUIMain.Instance.ExecuteBack();
                    }, false, false);
                });
            }, (string msg, int code) =>
            {
                //エラー
                ErrorDialog.OpenErrorDialog(gameObject, "招待コード入力", msg, () =>
                {
                    m_inviteCode.isSelected = true;
                    ShowCommonUI();
                    // Unlocks last so another submit is possible once the error dialog closes.
                    m_exclusive.Unlock();
                });

            }, () =>
            {
                //覚醒してたりするとAPIコールでエラーのためタイトルへ移動させる
                CommonUIMain.GotoNextScene("Title", true, null, null);
            });
        })();
    }
}
