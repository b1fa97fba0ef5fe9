/*
 * General Yes/No dialog. Open loads the prefab, sets the texts and wires both buttons to hide and
 * destroy the dialog before running yesFunc or noFunc; the label overload then replaces the button
 * captions. Yes and No handlers are wrapped by one shared ExclusiveAction, and Unlock is called
 * only after the chosen callback has run.
 */
using System;

using UnityEngine;

/// <summary>
/// 汎用的なOK/Cancelダイアログ
/// </summary>
public class YesNoDialog : CommonDialogBase
{
    /// <summary>
    /// OK時のボタン
    /// </summary>
    [SerializeField]
    public UIButton m_yesButton;

    /// <summary>
    /// Cancel時のボタン
    /// </summary>
    [SerializeField]
    public UIButton m_noButton;

    /// <summary>
    /// Yesボタンのラベル
    /// </summary>
    [SerializeField]
    public UILabel m_yesLabel;

    /// <summary>
    /// Noボタンのラベル
    /// </summary>
    [SerializeField]
    public UILabel m_noLabel;

    /// <summary>
    /// One instance guards both buttons, so they share the lock released by Unlock.
    /// </summary>
    private ExclusiveAction m_exclusive = new ExclusiveAction();

    /// <summary>
    /// ダイアログを開く
    /// </summary>
    public static YesNoDialog Open(GameObject go, string title, string description, string yesLabel, string noLabel, Action yesFunc = null, Action noFunc = null)
    {
        // Labels are set after the base Open, overwriting the prefab's captions.
        var dialog = Open(go, title, description, yesFunc, noFunc);
        dialog.m_yesLabel.text = yesLabel;
        dialog.m_noLabel.text = noLabel;
        return dialog;
    }

    /// <summary>
    /// Both callbacks may be null; the wrappers check before calling.
    /// </summary>
    public static YesNoDialog Open(GameObject go, string title, string description, Action yesFunc = null, Action noFunc = null)
    {
        var prefab = Resources.Load<GameObject>("UI/Common/Dialog/YesNoDialog");
        var gameObject = Instantiate(prefab) as GameObject;
        var dialog = gameObject.GetComponent<YesNoDialog>();

        dialog.Title = title;
        dialog.Description = description;

        dialog.SetYesClicked(() => { if (yesFunc != null) yesFunc(); }, true);
        dialog.SetNoClicked(() => { if (noFunc != null) noFunc(); }, true);
        gameObject.MoveToTop();

        return dialog;
    }

    /// <summary>
    /// Okコールバックを設定します
    /// </summary>
    public void SetYesClicked(EventDelegate.Callback callback, bool isDestroy = false)
    {
        // Set replaces earlier Yes handlers; SE_08 plays unless the button has its own
        // SoundEffect.
        EventDelegate.Set(m_yesButton.onClick, m_exclusive.WrapEventDelegate(() => {
            if (m_yesButton.gameObject.GetComponent<SoundEffect>() == null)
            {
                SoundManager.Instance.PlaySE(SoundManager.SE_08);
            }
            Hide(() =>
            {
                if (callback != null)
                {
                    callback();
                }
                m_exclusive.Unlock();
            }, isDestroy);
        }));
    }

    /// <summary>
    /// YesコールバックをAddします
    /// </summary>
    public void AddYesClicked(EventDelegate.Callback callback)
    {
        // Added handlers are not wrapped by m_exclusive and run alongside the one that was set.
        EventDelegate.Add(m_yesButton.onClick, callback);
    }

    /// <summary>
    /// Noコールバックを設定します
    /// </summary>
    public void SetNoClicked(EventDelegate.Callback callback = null, bool isDestroy = false)
    {
        // No plays SE_16 and is wrapped by the same ExclusiveAction as Yes.
        EventDelegate.Set(m_noButton.onClick, m_exclusive.WrapEventDelegate(() => {
            if (m_noButton.gameObject.GetComponent<SoundEffect>() == null)
            {
                SoundManager.Instance.PlaySE(SoundManager.SE_16);
            }
            Hide(() =>
            {
                if (callback != null)
                {
                    callback();
                }
                m_exclusive.Unlock();
            }, isDestroy);
        }));
    }

}
