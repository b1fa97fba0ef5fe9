/*
 * Opens error dialogs behind a static guard so only one is shown at a time; a second request while
 * one is open logs an error and returns null. While a dialog is up, any TutorialFlowController and
 * WebViewObject found in the scene are deactivated, then reactivated when the user answers. The
 * guard is cleared in the button handlers and also in the dialog's destroy callback, so a dialog
 * removed by other means does not block later ones.
 */
using System;

using Belrador.System.API;

using UnityEngine;

public class ErrorDialog : MonoBehaviour
{
    private static Action no;
    private static Action yes;


    //ダイアログの二重起動防止フラグ
    private static bool m_isDialogOpened = false;


    /// <summary>
    /// Okタイプのエラーダイアログを開く
    /// </summary>
    /// <param name="go">使用しない</param>
    /// <param name="title">タイトル</param>
    /// <param name="description">説明文</param>
    /// <param name="callback">OKを押した時に呼ばれるコールバック</param>
    public static OkDialog OpenErrorDialog(GameObject go, string title, string description, Action callback = null)
    {
        if (m_isDialogOpened)
        {
            Debug.LogError("既にエラーダイアログが開いているため新しいダイアログは生成しません。 title: {0}, message: {1}".FormatWith(title, description));
            // Callers must handle a null result when another error dialog is already up.
            return null;
        }

        m_isDialogOpened = true;

        var prefab = Resources.Load<GameObject>("UI/Common/Dialog/ErrorDialog");
        var gameObject = Instantiate(prefab) as GameObject;
        var dialog = gameObject.GetComponent<OkDialog>();

        dialog.Title = title;
        dialog.Description = description;

        // The found objects are captured by the closures, so the same instances are restored
        // later.
        var tutorial = FindObjectOfType<TutorialFlowController>();
        if (null != tutorial)
        {
            tutorial.gameObject.SetActive(false);
        }
        var webView = FindObjectOfType<WebViewObject>();
        if (null != webView)
        {
            webView.gameObject.SetActive(false);
        }
        dialog.SetOkClicked(() =>
        {
            if (null != webView)
            {
                webView.gameObject.SetActive(true);
            }
            // The flag is cleared before the callback runs, so the callback may open another error
            // dialog.
            m_isDialogOpened = false;
            if (callback != null)
            {
                callback();
            }
            if (null != tutorial)
            {
                tutorial.gameObject.SetActive(true);
            }
        }, true);
        dialog.SetOnDestroyFunc(() =>
        {
            m_isDialogOpened = false;
        });

        return dialog;
    }

    /// <summary>
    /// YesNo(Retry or Abort)タイプのエラーダイアログを開く
    /// </summary>
    /// <param name="go">使用しない</param>
    /// <param name="title">タイトル</param>
    /// <param name="description">説明文</param>
    /// <param name="retryFunc">Yesを押した時に呼ばれるコールバック</param>
    /// <param name="abortFunc">Noを押した時に呼ばれるコールバック</param>
    public static YesNoDialog OpenRetryOrAbortDialog(GameObject go, string title, string description, Action retryFunc, Action abortFunc)
    {
        if (m_isDialogOpened)
        {
            Debug.LogError("既にエラーダイアログが開いているため新しいダイアログは生成しません。 title: {0}, message: {1}".FormatWith(title, description));
            return null;
        }

        m_isDialogOpened = true;

        var prefab = Resources.Load<GameObject>("UI/Common/Dialog/RetryOrAbortDialog");
        var gameObject = Instantiate(prefab) as GameObject;
        var dialog = gameObject.GetComponent<YesNoDialog>();

        dialog.Title = title;
        dialog.Description = description;

        var tutorial = FindObjectOfType<TutorialFlowController>();
        if (null != tutorial)
        {
            tutorial.gameObject.SetActive(false);
        }
        var webView = FindObjectOfType<WebViewObject>();
        if (null != webView)
        {
            webView.gameObject.SetActive(false);
        }
        dialog.SetYesClicked(() =>
        {
            if (null != webView)
            {
                webView.gameObject.SetActive(true);
            }
            m_isDialogOpened = false;
            if (retryFunc != null)
            {
                retryFunc();
            }
            if (null != tutorial)
            {
                tutorial.gameObject.SetActive(true);
            }
        }, true);
        dialog.SetNoClicked(() =>
        {
            m_isDialogOpened = false;
            // Before the tutorial is finished, No sends the user to the title screen and returns
            // early, so the web view and tutorial are not reactivated and abortFunc is not called.
            if(!TutorialProgress.IsFinished)
            {
                CommonUIMain.GotoTitleForcibly();
                return;
            }                
            if (null != webView)
            {
                webView.gameObject.SetActive(true);
            }
            if (abortFunc != null)
            {
                abortFunc();
            }
            if (null != tutorial)
            {
                tutorial.gameObject.SetActive(true);
            }
        }, true);
        dialog.SetOnDestroyFunc(() =>
        {
            m_isDialogOpened = false;
        });

        return dialog;
    }
}
