/*
 * Friend request dialog: shows the helper's name, level and unit icon and asks whether to send a
 * request. Yes hides and destroys the dialog, then sends the offer to the server; the response
 * opens an OkDialog whose OK runs yesFunc, while the other server callback runs noFunc. No hides,
 * destroys and runs noFunc.
 */
using System;
using Belrador.System.API;
using UnityEngine;

/// <summary>
/// フレンド申請ダイアログ
/// </summary>
public class FriendDialog : CommonDialogBase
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

    [SerializeField]
    public UILabel m_HelpUserName;

    [SerializeField]
    public UILabel m_HelpUserLv;

    /// <summary>
    /// フレンド申請を送信する
    /// </summary>
    private static void OnFriendYes(GameObject go , int id  , Action yesFunc , Action noFunc)
     {
         // The first lambda receives the response and opens the confirmation; the second runs
         // noFunc.
         Server.Instance.FriendsSendFriendOffer( id , (FriendsSendFriendOfferResponse res) => {
            OkDialog.Open(go :go , title:"フレンド申請", description : "フレンドの申請をしました。" , okFunc : () => {
                if (yesFunc != null) yesFunc();
                // Plays after yesFunc returns, in addition to any sound from the OkDialog button.
                SoundManager.Instance.PlaySE(SoundManager.SE_02);
            });
        } , () => {
            if (noFunc != null) noFunc();
        });
     }


    /// <summary>
    /// ダイアログを開く
    /// </summary>
    public static FriendDialog Open(GameObject go, Unit FriendUnit, int id, string helpusername ,int helpuserlv,  Action yesFunc = null, Action noFunc = null)
    {
        var prefab = Resources.Load<GameObject>("UI/Common/Dialog/FriendDialog");
        var gameObject = Instantiate(prefab) as GameObject;
        var dialog = gameObject.GetComponent<FriendDialog>();

        dialog.Title = "フレンド申請"
                       ;
        dialog.Description = "このユーザーにフレンド申請をしますか？";
        dialog.m_HelpUserName.text = helpusername;
        // A level of 25 shows as LV.25.
        dialog.m_HelpUserLv.text = "LV." + helpuserlv;

        // YES
        dialog.SetYesClicked(() =>
        {
            // Runs as the callback handed to Hide, after the Yes sound from SetYesClicked.
            OnFriendYes(go, id, yesFunc, noFunc);
            SoundManager.Instance.PlaySE(SoundManager.SE_02);
        }, true);

        dialog.SetNoClicked(() =>
        {
            // The No sound here plays only when noFunc is given.
            if (noFunc != null)
            {
                noFunc();
                SoundManager.Instance.PlaySE(SoundManager.SE_02);
            }

        }, true);

        gameObject.MoveToTop();

        // Depends on the prefab holding Container/DialogWindow and Container/Cover; the cover at
        // depth -1 sits below the window at 0.
        var message = dialog.transform.FindChild("Container/DialogWindow");
        message.GetComponent<UISprite>().depth = 0;
        dialog.transform.FindChild("Container/Cover").GetComponent<UISprite>().depth = -1;
        var obj = UnitIcon.CreateInstance(FriendUnit, (Camera)null, go, IconBase.DISP_TYPE.LV);
        // The unit icon is parented under the first Tweener found in the dialog, placed 80 units
        // above its origin, and cannot be touched.
        obj.transform.parent = dialog.GetComponentInChildren<Tweener>().transform;
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = new Vector3(0, 80, 0);

        obj.GetComponent<UnitIcon>().DisableTouch = true;

        return dialog;
    }



    /// <summary>
    /// Okコールバックを設定します
    /// </summary>
    public void SetYesClicked(EventDelegate.Callback callback, bool isDestroy = false)
    {
        // Set replaces any earlier Yes handlers; SE_08 is skipped when the button has its own
        // SoundEffect.
        EventDelegate.Set(m_yesButton.onClick, () => {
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
            }, isDestroy);
        });
    }

    /// <summary>
    /// YesコールバックをAddします
    /// </summary>
    public void AddYesClicked(EventDelegate.Callback callback)
    {
        // Adds a handler alongside the one set by SetYesClicked instead of replacing it.
        EventDelegate.Add(m_yesButton.onClick, callback);
    }

    /// <summary>
    /// Noコールバックを設定します
    /// </summary>
    public void SetNoClicked(EventDelegate.Callback callback = null, bool isDestroy = false)
    {
        // No uses SE_16 and, like Yes, replaces earlier handlers.
        EventDelegate.Set(m_noButton.onClick, () => {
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
            }, isDestroy);
        });
    }

}
