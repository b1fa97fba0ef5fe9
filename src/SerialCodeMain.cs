/*
 * Serial code entry dialog. OnDecision sends the typed code to the server, and a success reply
 * opens the item-received dialog. That dialog's OK button tweens it out, passes the code to
 * OnDecisionFunc, then closes this dialog either through the common back handling or by tweening
 * out and destroying itself, depending on CanBack.
 */
using UnityEngine;
using Belrador.System.API;
using System;

public class SerialCodeMain : BelradorUIMain
{
    [SerializeField]
    private OkDialog m_itemReceivedDialog;

    [SerializeField]
    private OkDialog m_receivedFailureDialog;

    [SerializeField]
    private UIInput m_serialCodeInput;

    [SerializeField]
    private UILabel m_titleLabel;

    [SerializeField]
    private UILabel m_bodyLabel;

    /// <summary>
    /// Defaults to true, so Close uses CommonUI.ExecuteBack unless a caller sets CanBack to false.
    /// </summary>
    private bool m_canBack = true;

    protected override void Awake()
    {
        base.Awake();
    }

    void Update()
    {
    }

    /// <summary>
    /// シリアルコード入力後実行する処理
    /// </summary>
    public Action<string> OnDecisionFunc { get; set; }

    /// <summary>
    /// タイトルテキスト
    /// </summary>
    public string Title
    {
        set
        {
            m_titleLabel.text = value;
        }
    }

    /// <summary>
    /// 本文テキスト
    /// </summary>
    public string Body
    {
        set
        {
            m_bodyLabel.text = value;
        }
    }

    /// <summary>
    /// シリアルコード
    /// </summary>
    public string SerialCode
    {
        set
        {
            m_serialCodeInput.value = value;
        }
    }

    /// <summary>
    /// 背面タップでダイアログを閉じることが出来るか
    /// </summary>
    public bool CanBack
    {
        get
        {
            return m_canBack;
        }
        set
        {
            m_canBack = value;
        }
    }


    private void OnDestroy()
    {
    }

    /// <summary>
    /// シリアルコード入力後実行する処理
    /// </summary>
    public void OnDecision()
    {
        // The field value is sent exactly as typed.
        string serialCode = m_serialCodeInput.value;
        
        // ここでAPIを呼び出して、シリアルコードをサーバーに送信して結果を受け取る
        Server.Instance.OptionsSerialCode(serialCode, (res) => {
            // Only the success callback is handled here. The received-item dialog is shown with a
            // tween.
            TweenManager.PlayTween(m_itemReceivedDialog.gameObject, true, false);
        }, null);
    }


    /// <summary>
    /// Closeボタン押下時に呼び出してください。
    /// </summary>
    public void OnClose()
    {
        Close();
    }

    /// <summary>
    /// 商品GET・OKボタン押下時に呼び出してください。
    /// </summary>
    public void OnItenReceiveDialog_Ok()
    {
        TweenManager.PlayTween(m_itemReceivedDialog.gameObject, false, false, () => 
            {
                if (OnDecisionFunc != null)
                {
                    // Reads the input again at OK time, so the caller receives the current field
                    // value.
                    OnDecisionFunc(m_serialCodeInput.value);
                }
                Close();
            });
    }

    /// <summary>
    /// 商品GET・NGで閉じる処理
    /// </summary>
    private void Close()
    {
        // When back is not allowed, the dialog tweens out and destroys its own GameObject once the
        // tween ends.
        if (CanBack)
        {
            CommonUI.ExecuteBack();
        }
        else
        {
            TweenManager.PlayTween(this.gameObject, false, false, () =>
            {
                Destroy(this.gameObject);
            });
        }
    }

}
