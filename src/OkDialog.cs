/*
 * General OK dialog: Open loads the prefab, sets title and description, wires OK to hide and
 * destroy the dialog before running okFunc, and moves it to the top.
 */
using System;

using UnityEngine;

/// <summary>
/// 汎用的なOKのダイアログ
/// </summary>
public class OkDialog : CommonDialogBase
{
    [SerializeField]
    private UIButton m_okButton;

    /// <summary>
    /// ダイアログを開く
    /// </summary>
    public static OkDialog Open(GameObject go, string title, string description, Action okFunc = null)
    {
        var prefab = Resources.Load<GameObject>("UI/Common/Dialog/OkDialog");
        var gameObject = Instantiate(prefab) as GameObject;
        var dialog = gameObject.GetComponent<OkDialog>();
        dialog.Title = title;
        dialog.Description = description;
        dialog.SetOkClicked(() => { if (okFunc != null) okFunc(); }, true);
        gameObject.MoveToTop();
        return dialog;
    }

    protected override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// Okコールバックを設定します
    /// </summary>
    public void SetOkClicked(EventDelegate.Callback callback, bool isDestroy = false)
    {
        // Set replaces earlier OK handlers; SE_02 is played only when the button has no
        // SoundEffect component, and Hide receives the callback together with isDestroy.
        EventDelegate.Set(m_okButton.onClick, () => {
            if (m_okButton.gameObject.GetComponent<SoundEffect>() == null)
            {
                SoundManager.Instance.PlaySE(SoundManager.SE_02);
            }
            Hide(() =>
            {
                if (callback != null)
                {
                    callback();
                }
            }, isDestroy);
        });
    }
}
