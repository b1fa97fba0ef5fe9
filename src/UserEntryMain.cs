/*
 * Drives new-user registration as a small state machine: Update calls whatever m_currentState
 * holds each frame, and each state clears or replaces it. OnSubmit checks the name, hides the
 * entry panel and starts an additive load of SelectPrincess. The princess selection's callback
 * then stores the chosen code and switches to the server request. Success marks the user
 * registered and hands off through goNextFunc. Failure shows a dialog, and closing it returns to
 * the name panel. The invite code comes from a separate panel opened by OnInviteCodeInput.
 */
using UnityEngine;

public class UserEntryMain : BelradorUIMain
{
    public static readonly string SceneName = "UserEntry";
    // 決定が押されたら呼び出される関数
    // パラメータ：プレイヤー名、初期プリンセスのタイプ名（＝タイトル上のID）
    public System.Action<string, string> goNextFunc { get; set; }

    //-- ----------------------------------
    // Unity Editor 上から設定する変数
    //---------------------------------------
    // ユーザー登録パネル
    [SerializeField]
    UIPanel m_userEntryPanel;
    // ユーザー名が入る Input
    [SerializeField]
    UIInput m_userName;
    [SerializeField]
    UILabel m_NameLabel;

    // 招待コード入力ボタン
    [SerializeField]
    GameObject m_inviteCodeButton;
    // ルリの吹き出し
    [SerializeField]
    GameObject m_ruruBalloon;
    // 確認ダイアログ
    [SerializeField]
    YesNoDialog m_confirmDialog;

    [SerializeField]
    UIPanel m_mainPanel;
    [SerializeField]
    UIPanel m_inviteCodePanel;

    //-- ----------------------------------
    // 変数
    //---------------------------------------
    // Unity Editor 上から設定できない変数

    // 現在ステートメソッド
    System.Action m_currentState;

    // プリンセス選択
    SelectPrincessMain m_princessSelect;
    // 選択されたプリンセスコード
    string m_princessCode = string.Empty;
    // 招待コード
    string m_inviteCode = string.Empty;

    // FontKindクラス読み込み
    FontKind m_FontKind = new FontKind();

    AsyncOperation m_asyncOpeningMovieLoad;
    MovieMain m_openingMovieMain;

    /// <summary>
    /// Pending additive load of the princess selection scene; null means no load has begun, or the
    /// last one was already consumed.
    /// </summary>
    AsyncOperation m_asyncLoadPrincessSelection;
    SelectPrincessMain m_selectPrincessMain;

    protected override void Awake()
    {
        base.Awake();

        // 審査中であれば招待コードボタンとルリ吹き出し非表示
        if (ServerInfo.IsReviewing)
        {
            // During review the invite button is hidden, so that panel can't be opened from it and
            // m_inviteCode normally stays empty.
            m_inviteCodeButton.SetActive(false);
            m_ruruBalloon.SetActive(false);
        }
        
        // フォントデータの読み込み
        m_FontKind.StartFontKindDataLoad();
    }

    //--------------------------------
    // Update
    //--------------------------------
    void Update()
    {
        if (null != m_currentState)
        {
            // A state may replace m_currentState during this call; the replacement first runs on
            // the next frame.
            m_currentState();
        }
    }

    /// <summary>
    /// The princess selection lives in the separately loaded scene, so it is destroyed here
    /// explicitly along with the confirm dialog's object.
    /// </summary>
    void OnDestroy()
    {
        if (m_confirmDialog != null)
        {
            Destroy(m_confirmDialog.gameObject);
        }
        if (m_princessSelect != null)
        {
            Destroy(m_princessSelect.gameObject);
        }
    }

    // 招待コード入力
    public void OnInviteCodeInput()
    {
        var ctl = m_inviteCodePanel.GetComponent<InviteCodePanelController>();
        // Each call replaces the callback. The received code, even an empty one, overwrites any
        // earlier code. InviteCodePanelController calls it from OnDecision before going back.
        ctl.OnDecisionFunc = delegate ( string code )
        {
            m_inviteCode = code;
        };
        CommonUIMain.GotoNextPanel(
            m_mainPanel.gameObject,
            m_inviteCodePanel.gameObject);
    }

    //-- ----------------------------------
    // Unity Editor上から呼ばれる関数
    //---------------------------------------
    public void OnSubmit()
    {
        DebugCommon.Trace("=== OnSubmit");

        // 未入力チェック
        if (string.IsNullOrEmpty(m_userName.value))
        {
            // The state is left as it is, so nothing proceeds until the player submits again with
            // a name.
            ErrorDialog.OpenErrorDialog(gameObject, "騎士団長名入力", "騎士団長名を入力してください");
            return;
        }

        // 自分を消して、状態をプリンセス選択へ
        m_userEntryPanel.gameObject.SetActive(false);
        // Update runs the loading state from the next frame.
        m_currentState = State_LoadPrincessSelection;
    }

    //-- ----------------------------------
    // プリンセス選択読み込み
    //---------------------------------------
    void State_LoadPrincessSelection()
    {
        DebugCommon.Trace("=== State:LoadPrincessSelection");

        // プリンセス選択を読み込み開始
        if (null == m_asyncLoadPrincessSelection)
        {
            // The load is started only on the first pass; later frames poll the same operation.
            m_asyncLoadPrincessSelection = SysLoad.SceneLoadAdditiveAsync("SelectPrincess");
        }

        // 読み込み中は何もしない
        if (false == m_asyncLoadPrincessSelection.isDone)
        {
            return;
        }

        // プリンセス選択取得
        m_princessSelect = FindObjectOfType<SelectPrincessMain>();
        // The loaded scene must contain a SelectPrincessMain, or this throws. The callback only
        // records the code and switches state, and the request is sent from the next Update.
        m_princessSelect.onSubmit = delegate (string princessCode)
        {
            m_princessCode = princessCode;
            m_currentState = State_SubmitUserEntry;
        };

        // 読み込み完了
        m_asyncLoadPrincessSelection = null;
        // No state runs while the player picks a princess; only the callback above restarts the
        // machine.
        m_currentState = null;
    }

    //-- ----------------------------------
    // ユーザー登録処理
    //---------------------------------------
    void State_SubmitUserEntry()
    {
        // The name is checked again because the selection step can be reached with the input
        // emptied. The state is cleared so the dialog opens once, and closing it brings back the name panel.
        if (string.IsNullOrEmpty(m_userName.value))
        {
            m_currentState = null;
            OkDialog.Open(gameObject, "プロフィール", "騎士団長名を入力してください。", delegate()
            {
                m_currentState = State_ReviseUserName;
            });
            return;
        }
        // Clearing the state before the request stops Update from calling this method on every
        // frame while the promise is pending, so the registration is sent once.
        DebugCommon.Trace("=== State:SubmitUserEntry");

        // 状態クリア
        m_currentState = null;

        // User.RegistResponse api用レスポンスクラス

        Server.Instance.UserRegist(m_userName.value, m_princessCode, m_inviteCode, Gamemain.Instance.DeviceContext.PmangUserId)
            .Then(
            delegate(Belrador.System.API.UserRegistResponse res)
            {
                // The flag is set first, so it holds even when no goNextFunc is set and this
                // object stays alive.
                ClientInfo.IsRegisteredUser.Value = true;

                // 自分を消して保存
                if(m_userEntryPanel.gameObject.activeSelf)
                {
                    m_userEntryPanel.gameObject.SetActive(false);
                }

                // 次の処理へ
                if (goNextFunc != null)
                {
                    // The name is read from the input again here. The object is destroyed only
                    // when a callback took over, and OnDestroy then removes the princess selection
                    // and the dialog.
                    goNextFunc(m_userName.value, m_princessCode);
                    Destroy(gameObject);
                }
            })
            .Catch(
            delegate(System.Exception ex)
            {
                // Any failure shows its message. The princess and invite codes are kept, and
                // closing the dialog reopens the name panel through State_ReviseUserName.
                OkDialog.Open(gameObject, "ユーザー登録", ex.Message, delegate()
                {
                    m_currentState = State_ReviseUserName;
                });
            });
    }

    //-- ----------------------------------
    // ユーザーのエントリー失敗時の対応
    //---------------------------------------
    void State_ReviseUserName()
    {
        // A one-shot state that shows the entry panel again and then stops the machine until
        // OnSubmit is called.
        DebugCommon.Trace("=== State:ReviseUserName");

        // 登録パネルを表示
        m_userEntryPanel.gameObject.SetActive(true);

        // 状態クリアで終わり
        m_currentState = null;
    }

    //--------------------------------------------------
    // 文字数の削減・禁止ワードの確認
    //--------------------------------------------------
    public void OnUserName()
    {
        // InputされたUserNameを取得
        string UserName = m_userName.value;

        // 空白文字削減
        //　改行文字削減
        UserName = UserName.Replace("\n", null);

        //スペース文字削減
        UserName = UserName.Replace(" ", null);

        //全角スペース文字削減
        UserName = UserName.Replace("　", null);

        // 禁止単語確認
        m_userName.value = m_FontKind.FontKindCheck(UserName);
    }

    public void OnOpenPolicy()
    {
        // Opens the policy address held in ServerInfo through Unity's URL handler.
        Application.OpenURL(ServerInfo.URLs.Policy);
    }
}
