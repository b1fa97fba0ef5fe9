/*
 * Drives the title scene through a chain of steps, each a parameterless method stored in one of
 * two delegate fields that Update calls once per frame. m_currentState carries the main flow: the
 * server status check, user init or new registration, and the storage check. After the tap it
 * continues through user entry or a device-info notice, user info, the one-time movies and the
 * move to the next scene. m_downloadState runs alongside it for master data, store setup, the
 * contents table and asset downloads, or for the data-recovery chain. Most steps first set their
 * delegate to null so they run once, and an async callback stores the next step; persistent
 * AppConfig flags let finished phases be skipped on later launches.
 */
using UnityEngine;
using System.Collections.Generic;
using Belrador.System;

/// <summary>
/// タイトルシーンのメインスクリプト
/// </summary>
public class TitleMain : BelradorUIMain
{
    public enum Parameter
    {
        None,
        ClientDownload,
        MasterDownload,
        AssetDownload,
    };

    #region SERIALIZABLE FIELDS
    /// <summary>タイトル画面で使用するカメラ</summary>
    [UnityEngine.SerializeField] private Camera m_myCamera;

    /// <summary>デフォルトの背景BGM</summary>
    [SerializeField] private AudioClip m_defaultBGM;

    /// <summary>起動時のローディングパネル</summary>
    [SerializeField] private UIPanel m_titlePanel;

    /// <summary>ダウンロード進捗表示パネル</summary>
    [SerializeField] private UIPanel m_progressBarPanel;

    /// <summary>ダウンロード進捗バー</summary>
    private ProgressBar m_progressBar;

    /// <summary>すべてのボタンを含むパネル</summary>
    [SerializeField] private UIPanel m_panelButtons;

    /// <summary>パネル表示時にボタン操作を無効化するタッチレイヤー</summary>
    [SerializeField] private TouchLayer m_touchLayer;

    /// <summary>
    /// Hidden together with m_myCamera while user entry or a movie scene is shown, and shown again
    /// in State_ShowDownloadProgress.
    /// </summary>
    [SerializeField] private GameObject m_bgElements;

    /// <summary>画面下部の「画面をタッチ」ボタン</summary>
    [SerializeField] private UISprite m_touchScreen;

    [SerializeField] private AudioClip m_defaultTouchSE;

    /// <summary>
    /// Made visible in Awake only when ClientInfo.IsRegisteredUser is set; OnRecover starts the
    /// repair download chain on m_downloadState.
    /// </summary>
    [SerializeField] private UIButton m_recover;

    /// <summary>
    /// Made visible in Awake only when TutorialProgress.IsFinished; OnPlayOpeningMovie replays the
    /// movie and then reloads this scene.
    /// </summary>
    [SerializeField] private UIButton m_playOpeningMovie;

    /// <summary>
    /// Filled in from the users-init response, with an asterisk appended when the environment name
    /// is "exam".
    /// </summary>
    [SerializeField] private UILabel m_version;
    #endregion

    /// <summary>
    /// Null until State_UserRegistrationWait finds the UserEntryMain of the additively loaded
    /// UserEntry scene, which it polls for each frame.
    /// </summary>
    private UserEntryMain m_userRegist;
    private LoginBonusMain m_loginBonusMain;
    private AnnouncementsMain m_announcementsMain;

    /// <summary>シーンのStartが実行されてサーバと通信が開始されたか? (⇔ ボタン表示までが完了したか？)</summary>
    private bool m_initialized = false;

    /// <summary>ダウンロード処理中か？</summary>
    private bool m_isDownloading = false;

    /// <summary>
    /// Current step of the main flow; Update invokes it every frame, and null means the flow is
    /// waiting for a server, download, dialog or movie callback to store the next step.
    /// </summary>
    private System.Action m_currentState;

    /// <summary>
    /// Second step chain, run by Update after m_currentState in the same frame; it carries master,
    /// store and content downloads, and data recovery, so they proceed while the movie steps play.
    /// </summary>
    private System.Action m_downloadState;

    /// <summary>
    /// Latch set on the first accepted tap so later taps do nothing; it is never cleared here, so
    /// the start flow runs once per scene load.
    /// </summary>
    private bool m_StartClickOff = false;

    /// <summary>
    /// Set only by State_RequestUserInfo, that is when the server already knows this client; stays
    /// null for a new player, which skips the title voice and passes hasMoved false to
    /// TutorialProgress.Resume.
    /// </summary>
    private User m_user;

    /// <summary>シーンに表示する情報NWからダウンロードしたJSON</summary>
    private live2d.Value m_bootstrapJson = null;

    private MstContent[] m_downloadTargetInMovedContents;

    #region シーンロード

    /// <summary>オープニングムービーのロード</summary>
    private AsyncOperation m_asyncOpeningMovieLoad = null;
    /// <summary>オープニングムービー本体</summary>
    private MovieMain m_openingMovieMain = null;

    /// <summary>姫さま紹介ムービーのロード</summary>
    private AsyncOperation m_asyncLoadPrincessIntro = null;
    /// <summary>姫さま紹介ムービー本体</summary>
    private MovieMain m_princessIntro = null;

    /// <summary>ルル紹介ムービーのロード</summary>
    private AsyncOperation m_asyncLoadRuruIntro = null;
    /// <summary>ルル紹介ムービー本体</summary>
    private MovieMain m_ruruIntoro = null;

    #endregion

    #region CONSTANTS

    /// <summary>
    /// Passed to CommonUIMain.GotoNextScene to reload this scene after failures, after recovery and
    /// after a movie replay.
    /// </summary>
    public static readonly string SceneName = "Title";

    /// <summary>起動時に必要なファイル郡のダウンロードが完了しているか？</summary>
    public static AppConfig<bool> IsBootstrapFinished = new AppConfig<bool>("TitleMain.IsBootstrapFinished", false, "Bootstrapのダウンロード完了?");

    /// <summary>
    /// Persisted flag set when the user entry callback fires; when true, State_UserRegistration
    /// skips loading the UserEntry scene.
    /// </summary>
    public static AppConfig<bool> IsUserRegist = new AppConfig<bool>("TitleMain.IsUserRegist", false, "ユーザ登録が完了しているか？");

    /// <summary>オープニングムービーが再生済みか？</summary>
    public static AppConfig<bool> IsOpeningMovieFinished = new AppConfig<bool>("TitleMain.IsOpeningMovieFinished", false, "オープニングムービー再生済？");

    /// <summary>姫さま紹介ムービーが再生済みか？</summary>
    public static AppConfig<bool> IsPrincessIntroFinished = new AppConfig<bool>("TitleMain.IsPrincessIntroFinished", false, "姫さま紹介ムービー再生済？");

    /// <summary>ルル紹介ムービーが再生済みか？</summary>
    public static AppConfig<bool> IsRuruIntroFinished = new AppConfig<bool>("TitleMain.RuruIntroFinished", false, "ルル紹介ムービー再生済？");

    #endregion


    #region UNITY METHODS

    /// <summary>
    /// 基底のAwakeを呼んだ後に初期化処理を行う
    /// </summary>
    protected override void Awake()
    {
        // Runs the base setup before any serialized field below is touched.
        base.Awake();

        RuntimeInfo.Init();
        DefaultBGM = m_defaultBGM;
        // The ProgressBar component sits on the progress panel object; every download step drives
        // its Title and Progress through this reference.
        m_progressBar = m_progressBarPanel.GetComponent<ProgressBar>();

        //------ 「画面をタッチ」は非表示、タイトルパネルの透過度を0に。
        m_touchScreen.gameObject.SetActive(false);
        // The title panel starts fully transparent, and the touch prompt stays hidden until
        // State_CheckStorageFreeSpace finishes initialization.
        m_titlePanel.alpha = 0f;

        // 機種変更ボタン初期化
        m_recover.gameObject.SetActive(ClientInfo.IsRegisteredUser);

        // オープニングムービー再生ボタン初期化
        m_playOpeningMovie.gameObject.SetActive(TutorialProgress.IsFinished);
    }
    /// <summary>
    /// すべての初期化処理が終わった後に呼ばれる
    /// </summary>
    protected override System.Collections.IEnumerator Start()
    {
        // Waits for the base class Start coroutine to complete before hiding the common UI and
        // storing the first step.
        yield return StartCoroutine(base.Start());

        // タイトルでは共通UIを表示しない
        CommonUI.HideCommonUI();

        // キャッシュフォルダを削除
        PersistentAssetLoader.DeleteOnDemandUnzipCache();

        // ロード完了時の処理を行う
        CommonUI.OnLevelWasLoaded(Application.loadedLevel);

        // 最初のステートを移行
        // i．サーバーの稼働状況チェック State_DownloadServerStatusJson
        // ii．ユーザーデバイス情報取得 State_RequestUserInit

        m_currentState = State_DownloadServerStatusJson;
    }

    /// <summary>
    /// スクリプトの実行中に毎フレーム1回実行される
    /// </summary>
    void Update()
    {
        // A step that leaves the delegate unchanged runs again next frame; the movie-loading steps
        // rely on this to poll AsyncOperation.isDone.
        if (m_currentState != null)
        {
            m_currentState();
        }

        if (m_downloadState != null)
        {
            // Runs after the main step each frame; the two chains only meet through
            // m_isDownloading, which State_ShowNextScene waits on.
            m_downloadState();
        }
    }

    #endregion

    #region BUTTON EVENTS
    /// <summary>
    /// タイトルをタップした時に呼ばれる
    /// </summary>
    public void OnStartButtonClicked()
    {
        // Taps before State_CheckStorageFreeSpace sets m_initialized are logged and ignored.
        if (!m_initialized)
        {
            Debug.Log("*** TitleMain is not initialized yet.");
            return;
        }

        if (m_StartClickOff)
        {
            return;
        }
        // Set before any other work so a second tap during the fade cannot restart the flow.
        m_StartClickOff = true;

        //タイトルの文字をフェードアウトさせ
        //その後ボタンをたくさん出す
        FadeoutButtonPanel();

        // m_user exists only for users reloaded from the server; any exception from the voice
        // lookup or playback is swallowed so it cannot block the start flow.
        if (m_user != null)
        {
            try
            {
                SoundManager.Instance.PlayVoice(
                    m_user.Princess.MstPrincess.GetTitleCall());
            }
            catch (System.Exception) { }
        }

        // 未登録の場合:  Bootstrapイメージ表示 => UserEntry:名前入力 => DownloadBootstrapJson
        // 登録済の場合:  タイトル画面を表示 => SendDeviceInfo
        m_currentState = ClientInfo.IsRegisteredUser.Value ?
            State_SendDeviceInfo : State_DownloadBootstrapJson;
    }

    /// <summary>
    /// ボタンパネルをフェードアウトさせる
    /// </summary>
    private void FadeoutButtonPanel()
    {
        // When the tween completes, the touch layer is deactivated; FadeinButtonPanel does the
        // reverse and reactivates it.
        TweenManager.PlayTween(
            m_panelButtons.gameObject,
            true,
            false,
            () => { m_touchLayer.gameObject.SetActive(false); });
    }
    /// <summary>
    /// ボタンパネルをフェードインさせる
    /// </summary>
    private void FadeinButtonPanel()
    {
        // Called only when the recovery dialog is declined, bringing the buttons back after
        // OnRecover faded them out.
        TweenManager.PlayTween(
            m_panelButtons.gameObject,
            false,
            false,
            () => { m_touchLayer.gameObject.SetActive(true); });
    }
    #endregion

    // サーバの各リソースバージョン情報・ダウンロードURLをstatus.jsonで受取り、リソースダウンロード処理を行う

    // 状態１ : サーバのステータスを確認した後、サーバから初期化処理を行います

    private void State_DownloadServerStatusJson()
    {
        // ステートをクリア
        m_currentState = null;

        // The MD5 of the app version names the status folder on the CDN and is also compared with
        // the client hash inside the response.
        string versionHash = Gamemain.Instance.DeviceContext.AppVersion.ToMD5();
        // The URL is CDNHost + "statuses/" + hash + "/status.json", with the current tick count as
        // the q parameter so each request uses a distinct URL.
        string statusJsonURL = string.Format("{0}statuses/{1}/status.json?q={2}", ServerInfo.CDNHost, versionHash, System.DateTime.Now.Ticks);

        // Called with 2 and 0.5f as retry count and interval; both the success and the failure
        // callback store a next step, so a failed download does not stop startup.
        SysLoad.Instance.DownloadText(statusJsonURL,
            (string json) =>
            {
                var serverStatus = new Belrador.System.ServerStatus.ServerStatus(json);

                // Client-Hashの照合に失敗した場合は旧バージョン扱いせずにサーバ稼働中の前提で処理を継続する
                if (serverStatus.clientHash != versionHash)
                {
                    Debug.LogWarning("*** status.json のclient-hashは不正な値であるため無視します。 hash:" + serverStatus.clientHash);
                    // A hash mismatch skips the status switch entirely and continues as if the
                    // server were running.
                    m_currentState = State_RequestUserInit;
                    return;
                }

                // 新環境導入時は server.json の status を未定義値に書き換え、status.json の稼働状況を無効化します
                // これにより status.json の情報に左右されずに常に本番環境へ接続できるようになります
                // これにより誤って旧サーバに繋がった後が不具合調査の際の混信要因となるのを防げます

                switch (serverStatus.server.status)
                {
                    case Belrador.System.ServerStatus.ServerStatus.Statuses.Running:
                        // 通常時は何もせず処理を継続します
                        break;

                    // The OK handler restores this step, so the status file is fetched again after
                    // each dismissal until the server reports another status.
                    case Belrador.System.ServerStatus.ServerStatus.Statuses.Maintenance:
                        // ダウンロード処理を終了してメンテナンス中表示
                        OkDialog.Open(this.gameObject, "サーバーメンテナンス中", "サーバーメンテナンス中です。", () =>
                        {
                            m_currentState = State_DownloadServerStatusJson;
                        });
                        // Returning skips the assignment below, so m_currentState stays null while
                        // the maintenance dialog is open.
                        return; // メンテナンス中は以降の処理を行わず終了する

                    // On iPhone during review the environment switches to "exam", which later adds
                    // the asterisk to the version label.
                    case Belrador.System.ServerStatus.ServerStatus.Statuses.InReview:
                        if (ClientInfo.DeviceType.IsIPhone)
                        {
                            // iphoneレビュー中だったら検品サーバに向ける
                            ServerInfo.SwitchEnv("exam");
                        }
                        break;

                    // Unknown statuses are logged and then handled like Running.
                    default:
                        Debug.LogWarning("*** status.json のステータスは不正な値であるため無視します。 status:" + serverStatus.server.status);
                        break;
                }

                // サーバの稼働状況がOKだったら、初期化・認証処理を行います
                m_currentState = State_RequestUserInit;
            },
            () =>
            {
                // ダウンロードに失敗した場合は何も表示せずに遷移します
                DebugCommon.Trace("*** status.json がダウンロードできなかったためサーバ稼働中の前提で処理継続します...");
                m_currentState = State_RequestUserInit;
            }, 2, 0.5f// retryCount, retryInterval
        );
    }

    /// <summary>
    /// （状態２）前処理。クライアントがサーバに受け入れられているか確認する
    /// </summary>
    private void State_RequestUserInit()
    {
        // ステートをクリア
        m_currentState = null;

        // 初期化処理実行
        Server.Instance.UsersInit()
            .Then((Belrador.System.API.UserInitResponse res) =>
            {
                // new_play true means the server has no record of this client.
                if (res.data.new_play)
                {
                    // サーバにクライアントが登録されていないのでクライアントの状態を完全に初期化し新規に登録・認証を行う
                    if (ClientInfo.HasPlayData)
                    {
                        DebugCommon.Trace("**************************************************************\n" +
                                  "サーバにクライアントが登録されていないのでクライアントの状態を初期化します\n" +
                                  "**************************************************************");
                        // Existing local play data is wiped, including user status but keeping the
                        // URL cache, before a fresh registration.
                        ClientInfo.Reset(withUserStatus: true, withUrlCache: false);
                    }
                    ClientInfo.IsRegisteredUser.Value = false;

                    // OS情報をサーバに通知して新規に認証を行う
                    m_currentState = State_RequestUserNewPlay;
                }
                else
                {
                    // すでに認証済みのユーザならユーザ情報を再取得する
                    ClientInfo.IsRegisteredUser.Value = true;
                    // Known client: the decrypted token from the response replaces the stored one,
                    // and the user data is reloaded in the next step.
                    ClientInfo.UserToken.Value = res.data.DecryptedUserToken;
                    m_currentState = State_RequestUserInfo;
                }

                // ゲーム会員サーバ接続情報を復号し、URLキャッシュを行う
                {
                    // Both branches above fall through to here, so URLs, game constants and the
                    // version label are cached for new and known clients alike.
                    var urls = res.data.url;
                    ServerInfo.URLs.OfficialTop.Value = urls.Official;
                    ServerInfo.URLs.MemberTop.Value = urls.Top;
                    ServerInfo.URLs.Announcement.Value = urls.Announcement;
                    ServerInfo.URLs.Policy.Value = urls.Policy;
                    ServerInfo.URLs.FAQ.Value = urls.Faq;
                    ServerInfo.URLs.SpecificRule.Value = urls.SpecificRule;
                    ServerInfo.URLs.Settlement.Value = urls.Settlement;
                    ServerInfo.URLs.GachaProscout.Value = urls.GachaProscout;
                    ServerInfo.URLs.GachaWeapon.Value = urls.GachaWeapon;
                    ServerInfo.URLs.GachaEvent.Value = urls.GachaEvent;
                    ServerInfo.URLs.GachaSpecail.Value = urls.GachaSpecial;
                    ServerInfo.URLs.AppleStore.Value = urls.AppleStore;
                    ServerInfo.URLs.GooglePlayStore.Value = urls.GooglePlayStore;
                    ServerInfo.URLs.Maintenance.Value = urls.Maintenance;
                    ServerInfo.URLs.Ranking.Value = urls.Ranking;
                }

                // ゲーム定数をキャッシュする
                {
                    var setting = res.data.fixed_number;
                    // The server sends rates as percentages and they are stored as fractions, e.g.
                    // 150 becomes 1.5f and 20 becomes 0.2f.
                    ServerInfo.Setting.SubPartyUnitUprate.Value = (float)setting.Sub_party_unit_uprate * 0.01f;
                    ServerInfo.Setting.SubPartyJobUprate.Value = (float)setting.Sub_party_job_uprate * 0.01f;
                    ServerInfo.Setting.LimitBreakMax.Value = setting.Ext_lv_count_max;
                }

                // バージョン表示処理
                {
                    string versionState = string.Empty;
                    // "exam" is the environment chosen for iPhone review; there the label reads
                    // "Ver. <AppVersion> *", elsewhere "Ver. <AppVersion> " with an empty suffix.
                    if (ServerInfo.EnvName == "exam")
                    {
                        versionState = "*";
                    }
                    m_version.text = "Ver. {0} {1}".FormatWith(
                        Gamemain.Instance.DeviceContext.AppVersion,
                        versionState);
                }
            })
            .Done();
    }

    /// <summary>
    /// （状態２）新規認証 : クライアントの状態を初期化し、登録コードを取得します。
    /// </summary>
    private void State_RequestUserNewPlay()
    {
        // ステートをクリア
        m_currentState = null;

        // 登録コードを要求
        Server.Instance.UserNewPlay()
            .Then((Belrador.System.API.UserNewPlayResponse res) =>
            {
                // 登録コードを保存
                ClientInfo.UserToken.Value = res.data.DecryptedUserToken;

                // New players skip the user reload and go straight to the storage check, so m_user
                // stays null for them.
                m_currentState = State_CheckStorageFreeSpace;
            })
            .Done();
    }

    /// <summary>
    /// （状態２）認証済みの場合 : ユーザ情報を再取得します
    /// </summary>
    private void State_RequestUserInfo()
    {
        // ステートをクリア
        m_currentState = null;

        // On success the user is kept for the title voice and tutorial resume; on failure the
        // title scene is reloaded, restarting from the status check.
        DataManager.Instance.ReloadUser(
            (User user) =>
            {
                m_user = user;

                // ディスク空き容量をチェック
                m_currentState = State_CheckStorageFreeSpace;

            }, () =>
            {
                // 失敗
                CommonUIMain.GotoNextScene(SceneName);
            }
        );
    }

    /// <summary>
    /// （状態２）ストレージ残量確認 : クライアント初回起動時にストレージの空き容量によって警告する
    /// </summary>
    private void State_CheckStorageFreeSpace()
    {
        // ステートをクリア
        m_currentState = null;

        // ここが起動処理完了位置になる
        System.Action OnFinishInitializing = () =>
        {
            // Only after this runs do the tap, recovery, model-change and movie-replay handlers
            // act.
            m_initialized = true;
            m_touchScreen.gameObject.SetActive(true);
        };

        // The check runs once per install; the flag is set right after either outcome, even while
        // the warning dialog is still open.
        if (!ClientInfo.IsFreeSpaceCheckd)
        {
            // ストレージの空き容量を確認する
            long availableDiskSizeMB = Gamemain.Instance.DeviceContext.AvailableStorageSizeMB;
            // 2.0 * 1024.0 = 2048 MB; with e.g. 1500 MB free the dialog is shown and
            // initialization waits for its OK, with 3000 MB free it finishes at once.
            float recommendedMB = (float)(2.0 * 1024.0); // 推奨値は約２ＧＢ

            // 空き容量が推奨値より低い場合は警告を出す
            if (recommendedMB > availableDiskSizeMB)
            {
                Debug.Log("Disk free(MB): " + availableDiskSizeMB);
                OkDialog.Open(this.gameObject,
                    "ストレージ空き容量チェック",
                    "安定した動作には約２ＧＢの空き容量が必要です。容量が足りない" +
                    "場合には正常に表示されない場合があります。",
                    OnFinishInitializing);
            }
            else
            {
                OnFinishInitializing();
            }

            ClientInfo.IsFreeSpaceCheckd.Value = true;
        }
        else
        {
            // Later launches finish initialization immediately without measuring storage.
            OnFinishInitializing();
        }
    }

    /// <summary>
    /// Bootstrapイメージ用のjsonファイルをダウンロードする
    /// </summary>
    private void State_DownloadBootstrapJson()
    {
        // The bootstrap pack is fetched once per install; afterwards the tap goes straight to user
        // registration.
        if (IsBootstrapFinished.Value)
        {
            m_currentState = State_UserRegistration;
            return;
        }


        // Uses the same tick query as the status file; DownloadText below gets 5 and 5f in the
        // retry count and interval positions.
        string url = string.Format("{0}/Bootstrap/Bootstrap.json?q={1}",
                    ServerInfo.CDNHost, System.DateTime.Now.Ticks);

        SysLoad.Instance.DownloadText(url,
            (string json) =>
            {
                Debug.Log(json);

                // Kept in a field because State_DownloadBootstrapAssets reads its download_list on
                // a later frame.
                m_bootstrapJson = live2d.Json.parseFromString(json);
                Debug.Log(m_bootstrapJson);

                m_currentState = State_DownloadBootstrapAssets;
            }, null, 5, 5f
        );

        // Clearing after starting the request keeps Update from issuing a new request every frame.
        m_currentState = null;
    }

    /// <summary>
    /// Turns each download_list entry of the bootstrap JSON into a MstContent, downloads them all
    /// with the progress bar shown, then moves on to user registration.
    /// </summary>
    private void State_DownloadBootstrapAssets()
    {
        // ステートをクリア
        m_currentState = null;

        // ダウンロードリストから読み込むファイルリストを作成
        live2d.Value jsonDownloadList =
            m_bootstrapJson.get("download_list");

        List<MstContent> removeList = new List<MstContent>();
        // Each entry is an array read by index: [0] content id, [1] name, [2] URL path without
        // extension, relative to CDNHost.
        foreach (live2d.Value item in jsonDownloadList.getVector(new List<live2d.Value>()))
        {
            Debug.Log("**** download : " + item.toString());
            List<live2d.Value> values = item.getVector(new List<live2d.Value>());
            int contentId = values[0].toInt();                        // コンテンツID[0]

            string name = values[1].toString();                    // ファイル名[1]
            string url = ServerInfo.CDNHost + values[2].toString();  // 拡張子なしURL[2]

            // A platform suffix completes the URL, e.g. path "Bootstrap/bg" on Android yields
            // CDNHost + "Bootstrap/bg_Android.zip".
            if (ClientInfo.DeviceType.IsIPhone)
            {
                url += "_iPhone.zip";
            }
            else
            {
                url += "_Android.zip";
            }

            // The entry supplies only id, name and URL, so revision is fixed at 1, hash empty and
            // size 0.
            MstContent mstContent = new MstContent("dummy",
                                                   contentId,     // content_id
                                                   name,       // content name
                                                   1,          // revision
                                                   url,           // url
                                                   string.Empty,  // hash
                                                   0);            // size

            // Collects the targets handed to DownloadAsync below.
            removeList.Add(mstContent);
        }

        NGUITools.SetActive(m_progressBarPanel.gameObject, true);
        m_progressBar.ShowDescription();
        m_progressBar.Reset();
        PersistentAssetLoader.DownloadAsync(removeList.ToArray(),
            () =>
            {
                NGUITools.SetActive(m_progressBarPanel.gameObject, false);
                Debug.Log("*** Bootstrap Download finished.");
                // Persisting the flag lets both bootstrap paths skip this download on later runs.
                IsBootstrapFinished.Value = true;
                m_currentState = State_UserRegistration;
            },
            (string title, float progress) =>
            {
                DebugCommon.Trace("*** Progress: " + progress);
                m_progressBar.Title = title;
                m_progressBar.Progress = progress;
            },
            () =>
            {
                // Retry restores this step, rebuilding the list from the stored JSON; abort
                // reloads the title scene with resources reloaded.
                ErrorDialog.OpenRetryOrAbortDialog(
                    this.gameObject,
                    "ダウンロードエラー",
                    "ファイルのダウンロードに失敗しました。\nファイルが破損している可能性があります。",
                    () => m_currentState = State_DownloadBootstrapAssets,
                    () => CommonUIMain.GotoNextScene(SceneName, reloadResource: true));
            }, true
        );
    }

    /// <summary>
    /// ユーザー登録フェーズに移行する　=> State_UserRegistrationWait
    /// </summary>
    private void State_UserRegistration()
    {
        // Players who completed user entry on this device go straight to fetching user info.
        if (IsUserRegist.Value)
        {
            m_currentState = State_GetUserInfo;
        }
        else
        {
            // Loads the UserEntry scene on top of this one; the wait step then polls for its
            // UserEntryMain.
            SysLoad.SceneLoadAdditive("UserEntry");
            m_currentState = State_UserRegistrationWait;
        }
    }

    /// <summary>
    /// ユーザー登録が終わるまで待機する  「あなたのお名前を教えてください」  「ユーザ登録がおわったらState_GetUserInfoに進む」
    /// </summary>
    private void State_UserRegistrationWait()
    {
        // 待機処理
        if (m_userRegist == null)
        {
            // Returns null until the additive scene's objects exist, so this step repeats each
            // frame until it finds one.
            m_userRegist = FindObjectOfType<UserEntryMain>();

            if (m_userRegist != null)
            {
                // The entry scene calls back with the chosen princess code, which is persisted
                // together with the registration flag before the flow moves on.
                m_userRegist.goNextFunc = (userName, princessCode) =>
                {
                    ClientInfo.SelectedPrincessCode.Value = princessCode;
                    IsUserRegist.Value = true;
                    m_currentState = State_GetUserInfo;
                };

                // The title camera and background are hidden while the entry scene is up and stay
                // hidden through the movie steps.
                m_myCamera.gameObject.SetActive(false);
                m_bgElements.gameObject.SetActive(false);
                // Polling stops here; the flow resumes only through goNextFunc.
                m_currentState = null;
            }
        }
    }

    /// <summary>
    /// デバイス情報をサーバに通知します
    /// </summary>
    private void State_SendDeviceInfo()
    {
        // ステートをクリア
        m_currentState = null;

        // デバイス情報通知処理
        Server.Instance.UserDeviceInfo(Gamemain.Instance.DeviceContext.PmangUserId,
            (res) =>
            {
                // Registered players go from the device notice to user info; on failure the title
                // scene reloads.
                m_currentState = State_GetUserInfo;
            },
            () =>
            {
                // 失敗
                CommonUIMain.GotoNextScene(SceneName, reloadResource: true);
            });
    }

    /// <summary>
    /// Fetches user info, then the princess lord data, whose princess code becomes the selected
    /// one; on success both chains start in the same callback, movies on m_currentState and
    /// downloads on m_downloadState.
    /// </summary>
    private void State_GetUserInfo()
    {
        Server.Instance.UserInfo(
            (Belrador.System.API.UserInfoResponse res) =>
            {
                Server.Instance.PrincessesLord(
                    (Belrador.System.API.PrincessesLordResponse princessRes) =>
                    {
                        ClientInfo.SelectedPrincessCode.Value = princessRes.Data.MstPrincessCode;

                        // ダウンロード処理を行う
                        m_currentState = State_PrepareOpeningMovie;
                        // Downloads begin now and run while the movie steps play;
                        // State_ShowNextScene holds the flow until they finish.
                        m_downloadState = DownloadState_MasterRequest;
                    }, null);
            }, null);

        // Cleared after the request so Update does not repeat it each frame.
        m_currentState = null;
    }

    /// <summary>
    /// マスタダウンロード処理
    /// </summary>
    private void DownloadState_MasterRequest()
    {
        DebugCommon.Trace("=== MASTER REQ");
        m_downloadState = null;
        // Set here and cleared only in DownloadState_Finished, which is the condition
        // State_ShowNextScene waits for.
        m_isDownloading = true;
        DownloadMaster(DownloadState_PeriodMasterRequest, isShowDescription: true);
    }

    /// <summary>
    /// Advances to nextState at once when local and server master versions are both non-empty and
    /// equal; otherwise requests the master, resetting the bar first and advancing on completion.
    /// E.g. "A" vs "A" skips; empty vs "A", or "A" vs "B", downloads.
    /// </summary>
    private void DownloadMaster(System.Action nextState, bool isShowDescription)
    {
        // Holds true exactly when no download is needed.
        bool isVersionUpdated =
            !(string.IsNullOrEmpty(ClientInfo.MasterVersion.Value)
              || string.IsNullOrEmpty(ServerInfo.MasterVersion)
              || ClientInfo.MasterVersion.Value != ServerInfo.MasterVersion);

        if (isVersionUpdated)
        {
            m_downloadState = nextState;
            return;
        }

        Server.Instance.Master(
            () =>
            {
                if (isShowDescription)
                {
                    m_progressBar.ShowDescription();
                }
                m_progressBar.Reset();
            },
            (Belrador.System.API.MasterResponse res) =>
            {
                // Master Downloaded
                m_downloadState = nextState;
            }, (string title, float progress) =>
            {
                // Progress is ignored while the panel is hidden, e.g. during the movie steps
                // before State_ShowDownloadProgress enables it.
                if (!m_progressBarPanel.gameObject.activeSelf)
                {
                    return;
                }
                DebugCommon.Trace("*** Progress: " + progress);
                m_progressBar.Title = title;
                m_progressBar.Progress = progress;
            });
    }
    /// <summary>
    /// 期間限定ダウンロード処理
    /// </summary>
    private void DownloadState_PeriodMasterRequest()
    {
        DebugCommon.Trace("=== PERIOD MASTER REQ");
        m_downloadState = null;
        DownloadPeriodMaster(DownloadState_InitStoreItems, isShowDescription: true);
    }

    /// <summary>
    /// Same skip rule as DownloadMaster, applied to PeriodMasterVersion, with PeriodMaster as the
    /// request.
    /// </summary>
    private void DownloadPeriodMaster(System.Action nextState, bool isShowDescription)
    {
        if (!(string.IsNullOrEmpty(ClientInfo.PeriodMasterVersion.Value) || string.IsNullOrEmpty(ServerInfo.PeriodMasterVersion)) &&
            ((string)ClientInfo.PeriodMasterVersion == ServerInfo.PeriodMasterVersion))
        {
            m_downloadState = nextState;
        }
        else
        {
            Server.Instance.PeriodMaster(
                () =>
                {
                    if (isShowDescription)
                    {
                        m_progressBar.ShowDescription();
                    }
                    m_progressBar.Reset();
                },
                (Belrador.System.API.PeriodMasterResponse res) =>
                {
                    // Master Downloaded
                    m_downloadState = nextState;
                }, (string title, float progress) =>
                {
                    if (!m_progressBarPanel.gameObject.activeSelf)
                    {
                        return;
                    }
                    DebugCommon.Trace("*** Progress: " + progress);
                    m_progressBar.Title = title;
                    m_progressBar.Progress = progress;
                });
        }
    }

    private void DownloadState_InitStoreItems()
    {
        DebugCommon.Trace("=== INIT STORE ITEMS");
        m_downloadState = null;

        // Store setup happens once per process through the static Gamemain.IsSoomlaInitialized
        // flag; later visits to the title go straight on.
        if (!Gamemain.IsSoomlaInitialized)
        {
            Server.Instance.ShopsList((Belrador.System.API.ShopsListResponse res) =>
                {
                    // Only crystal items from the shop list are handed to StoreItem, which
                    // SoomlaStore is then initialized with.
                    var items = ShopItemExtensions.FilterCrystals(res.Data);
                    StoreItem.Instance.Initialize(items);
                    Soomla.Store.SoomlaStore.Initialize(StoreItem.Instance);
                    Gamemain.IsSoomlaInitialized = true;
                    m_downloadState = DownloadState_DownloadContentsCSV;
                }, null);
        }
        else
        {
            m_downloadState = DownloadState_DownloadContentsCSV;
        }
    }

    private void DownloadState_DownloadContentsCSV()
    {
        m_downloadState = null;
        DebugCommon.Trace("=== DOWNLOAD contents.csv");
        DownloadContentsCSV(DownloadState_MoveCacheLocation);
    }

    /// <summary>
    /// Fetches contents.csv.zip from the CDN, unzips it with the CSV password, decodes it as UTF-8
    /// and imports it into the MstContent table before advancing to nextState.
    /// </summary>
    private void DownloadContentsCSV(System.Action nextState)
    {
        //contents.csvのダウンロードとインポート
        string url = string.Format("{0}contents.csv.zip?q={1}",
            ServerInfo.CDNHost,
            System.DateTime.Now.Ticks);

        // Called with 2 and 1f in the retry count and interval positions.
        SysLoad.Instance.DownloadBinary(url,
            (byte[] zipData) =>
            {
                byte[] rowData = Belrador.System.Crypt.Zip.Unzip(zipData, EncryptedData.store.CsvPass);
                string csv = System.Text.Encoding.UTF8.GetString(rowData);
                MstContent.ImportTableFromCSV(csv,
                    (float progress) =>
                    {
                        Debug.Log("Import contents.csv progress: " + progress);
                    },
                    () =>
                    {
                        // Advances only from the import's completion callback, so later steps see
                        // the new table.
                        m_downloadState = nextState;
                    });
            },
            () =>
            {
                #region エラー処理
                Debug.LogError("Download contents.csv error.");
                ErrorDialog.OpenRetryOrAbortDialog(
                    this.gameObject,
                    "ダウンロードエラー",
                    "ファイルのダウンロードに失敗しました。\nファイルが破損している可能性があります。",
                    () => m_downloadState = () =>
                    {
                        // Retry installs a one-shot step that clears itself and reruns this
                        // download with the same nextState, so both the startup and the recovery
                        // chain resume where they were.
                        m_downloadState = null;
                        DownloadContentsCSV(nextState);
                    },
                    () => CommonUIMain.GotoNextScene(SceneName, reloadResource: true));
                #endregion
            },
            2, 1f);
    }

    /// <summary>
    /// Relocates the downloadAssetBundle folder from the temporary cache path to the asset bundle
    /// path once per install, then sends the flow on to check the moved files.
    /// </summary>
    private void DownloadState_MoveCacheLocation()
    {
        m_downloadState = null;

        string temporaryCachePath = System.IO.Path.Combine(RuntimeInfo.TemporaryCachePath, "downloadAssetBundle");
        string persistentDataPath = System.IO.Path.Combine(RuntimeInfo.AssetBundlePath, "downloadAssetBundle");

        bool sourceFolderNotExists = !System.IO.Directory.Exists(temporaryCachePath);

        // With no earlier move and nothing to move, both the move and the content check are
        // skipped.
        if (!ClientInfo.IsCacheDirectoryMoved && sourceFolderNotExists)
        {
            // 移動元のフォルダが見つからなかったら移動させない
            m_downloadState = DownloadState_DownloadContents;
            return;
        }

        if (!ClientInfo.IsCacheDirectoryMoved)
        {
            // 移動先パスのディレクトリが存在していたら消す
            if (System.IO.Directory.Exists(persistentDataPath))
            {
                // Directory.Move fails when the destination exists, so any leftover destination
                // folder is deleted recursively first.
                System.IO.Directory.Delete(persistentDataPath, true);
            }

            // ファイルを移動する
            System.IO.Directory.Move(temporaryCachePath, persistentDataPath);

            // フラグを立てる
            ClientInfo.IsCacheDirectoryMoved.Value = true;
        }

        // Reached right after a move and on every later launch; the check step skips itself once
        // its own flag is set.
        m_downloadState = DownloadState_CheckMovedContents;
    }

    /// <summary>
    /// Verifies every known content entry against the moved files once, showing "count/total"
    /// progress, then continues to the content download.
    /// </summary>
    private void DownloadState_CheckMovedContents()
    {
        m_downloadState = null;
        if (!ClientInfo.IsMovedCacheContentsCheckFinished)
        {
            MstContent[] movedTargetContents = MstContent.FindAll();
            StartCoroutine(PersistentAssetLoader.CheckContents(
                movedTargetContents,
                () =>
                {
                    ClientInfo.IsMovedCacheContentsCheckFinished.Value = true;
                    m_downloadState = DownloadState_DownloadContents;
                },
                (int count, int total, float progress) =>
                {
                    m_progressBar.Title = "移行データチェック中...({0}/{1})".FormatWith(count, total);
                    m_progressBar.Progress = progress;
                }, true
            ));
        }
        else
        {
            m_downloadState = DownloadState_DownloadContents;
        }
    }

    private void DownloadState_DownloadContents()
    {
        DebugCommon.Trace("=== DOWNLOAD CONTENTS");
        m_downloadState = null;

        //ダウンロードリストを作成
        DownloadContents(DownloadState_DownloadContents, DownloadState_Finished);
    }

    /// <summary>
    /// Downloads whatever MstContent.FindNewContents returns; on error, retry restores currentState
    /// so the list is rebuilt, and abort reloads the title scene.
    /// </summary>
    private void DownloadContents(System.Action currentState, System.Action nextState)
    {
        PersistentAssetLoader.DownloadAsync(MstContent.FindNewContents(),
            () =>
            {
                // ダウンロードが全て完了
                m_downloadState = nextState;
            },
            (string title, float progress) =>
            {
                if (!m_progressBarPanel.gameObject.activeSelf)
                {
                    return;
                }
                DebugCommon.Trace("*** Progress: " + progress);
                m_progressBar.Title = title;
                m_progressBar.Progress = progress;
            },
            () =>
            {
                ErrorDialog.OpenRetryOrAbortDialog(
                    this.gameObject,
                    "ダウンロードエラー",
                    "ファイルのダウンロードに失敗しました。\nファイルが破損している可能性があります。",
                    () => m_downloadState = currentState,
                    () => CommonUIMain.GotoNextScene(SceneName, reloadResource: true));
            }, false);
        // Resets the bar right after the download call returns.
        m_progressBar.Reset();
    }

    private void DownloadState_Finished()
    {
        m_downloadState = null;
        // Releases State_ShowNextScene from its wait.
        m_isDownloading = false;
    }

    /// <summary>
    /// First movie step: hides the title camera and background, which State_ShowDownloadProgress
    /// restores after the movies.
    /// </summary>
    private void State_PrepareOpeningMovie()
    {
        // パネルを非アクティブに
        m_myCamera.gameObject.SetActive(false);
        m_bgElements.gameObject.SetActive(false);

        // ステートを次に進める
        m_currentState = State_DownloadBootstrapJsonBeforeMovie;
    }

    /// <summary>
    /// Both tap paths arrive here; new players already fetched the bootstrap pack, so only players
    /// who skipped that path download it now.
    /// </summary>
    private void State_DownloadBootstrapJsonBeforeMovie()
    {
        if (IsBootstrapFinished.Value)
        {
            m_currentState = State_LoadOpeningMovie;
            return;
        }

        string url = string.Format("{0}/Bootstrap/Bootstrap.json?q={1}",
                    ServerInfo.CDNHost, System.DateTime.Now.Ticks);

        SysLoad.Instance.DownloadText(url,
            (string json) =>
            {
                DebugCommon.Trace(json);

                m_bootstrapJson = live2d.Json.parseFromString(json);
                DebugCommon.Trace(m_bootstrapJson);

                m_currentState = State_DownloadBootstrapAssetsBeforeMovie;
            }, null, 5, 5f
        );

        m_currentState = null;
    }

    /// <summary>
    /// Same as State_DownloadBootstrapAssets except that the description is not shown and
    /// completion continues to the opening movie.
    /// </summary>
    private void State_DownloadBootstrapAssetsBeforeMovie()
    {
        // ステートをクリア
        m_currentState = null;

        // ダウンロードリストから読み込むファイルリストを作成
        live2d.Value jsonDownloadList =
            m_bootstrapJson.get("download_list");

        List<MstContent> removeList = new List<MstContent>();
        foreach (live2d.Value item in jsonDownloadList.getVector(new List<live2d.Value>()))
        {
            Debug.Log("**** download : " + item.toString());
            List<live2d.Value> values = item.getVector(new List<live2d.Value>());
            int contentId = values[0].toInt();                        // コンテンツID[0]

            string name = values[1].toString();                    // ファイル名[1]
            string url = ServerInfo.CDNHost + values[2].toString();  // 拡張子なしURL[2]

            if (ClientInfo.DeviceType.IsIPhone)
            {
                url += "_iPhone.zip";
            }
            else
            {
                url += "_Android.zip";
            }

            MstContent mstContent = new MstContent("dummy",
                                                   contentId,     // content_id
                                                   name,       // content name
                                                   1,          // revision
                                                   url,           // url
                                                   string.Empty,  // hash
                                                   0);            // size

            removeList.Add(mstContent);
        }

        NGUITools.SetActive(m_progressBarPanel.gameObject, true);
        m_progressBar.Reset();
        PersistentAssetLoader.DownloadAsync(removeList.ToArray(),
            () =>
            {
                NGUITools.SetActive(m_progressBarPanel.gameObject, false);
                Debug.Log("*** Bootstrap Download finished.");
                IsBootstrapFinished.Value = true;
                m_currentState = State_LoadOpeningMovie;
            },
            (string title, float progress) =>
            {
                DebugCommon.Trace("*** Progress: " + progress);
                m_progressBar.Title = title;
                m_progressBar.Progress = progress;
            },
            () =>
            {
                ErrorDialog.OpenRetryOrAbortDialog(
                    this.gameObject,
                    "ダウンロードエラー",
                    "ファイルのダウンロードに失敗しました。\nファイルが破損している可能性があります。",
                    () => m_currentState = State_DownloadBootstrapAssetsBeforeMovie,
                    () => CommonUIMain.GotoNextScene(SceneName, reloadResource: true));
            }, true
        );
    }

    /// <summary>
    /// Skips to the princess intro once the movie has been seen; otherwise starts the additive load
    /// once, stops BGM and polls isDone each frame before hooking the finish callback.
    /// </summary>
    private void State_LoadOpeningMovie()
    {
        DebugCommon.Trace("=== State:LoadOpningMovie");
        if (IsOpeningMovieFinished.Value)
        {
            m_currentState = State_LoadPrincessIntro;
        }
        else
        {
            // The AsyncOperation is kept so later frames poll the same load instead of starting
            // new ones.
            if (m_asyncOpeningMovieLoad == null)
            {
                m_asyncOpeningMovieLoad = SysLoad.SceneLoadAdditiveAsync("OpeningMovie");
            }
            
            SoundManager.Instance.StopBGM();
            if (!m_asyncOpeningMovieLoad.isDone)
            {
                return;
            }

            // The finish callback destroys the movie object, records the flag and advances; the
            // flag is set only there, so a movie left unfinished plays again on the next run.
            m_openingMovieMain = FindObjectOfType<MovieMain>();
            m_openingMovieMain.OnMovieFinished = () =>
            {
                UnityEngine.Object.Destroy(m_openingMovieMain.gameObject);
                m_openingMovieMain = null;

                IsOpeningMovieFinished.Value = true;
                m_currentState = State_LoadPrincessIntro;
            };

            // ステートをクリア
            m_currentState = null;
        }
    }

    /// <summary>
    /// Replay from the title button: the same loading pattern without the persisted flag, ending in
    /// a scene reload instead of the intro steps.
    /// </summary>
    private void State_LoadOpeningMovie_Replay()
    {
        DebugCommon.Trace("=== State:LoadOpningMovie <REPLAY>");
        
        if (m_asyncOpeningMovieLoad == null)
        {
            m_asyncOpeningMovieLoad = SysLoad.SceneLoadAdditiveAsync("OpeningMovie");
        }

        SoundManager.Instance.StopBGM();
        if (!m_asyncOpeningMovieLoad.isDone)
        {
            return;
        }

        m_openingMovieMain = FindObjectOfType<MovieMain>();
        m_openingMovieMain.OnMovieFinished = () =>
        {
            UnityEngine.Object.Destroy(m_openingMovieMain.gameObject);
            m_openingMovieMain = null;

            // シーンをリロード
            CommonUIMain.GotoNextScene(SceneName, reloadResource: true);
        };

        // ステートをクリア
        m_currentState = null;
    }

    private void State_LoadPrincessIntro()
    {
        DebugCommon.Trace("=== State:LoadPrincessIntroduction");

        if (IsPrincessIntroFinished.Value)
        {
            m_currentState = State_LoadRuruIntro;
        }
        else
        {
            // The selected princess code was stored during user entry or from the princess lord
            // data, and picks the intro scene to load.
            string selectedPrincess = ClientInfo.SelectedPrincessCode;

            if (m_asyncLoadPrincessIntro == null)
            {
                string introSceneName = Princess.IntroductionMovie(selectedPrincess);
                m_asyncLoadPrincessIntro = SysLoad.SceneLoadAdditiveAsync(introSceneName);
            }

            if (!m_asyncLoadPrincessIntro.isDone)
            {
                return;
            }

            // ロード完了時の処理
            m_princessIntro = FindObjectOfType<MovieMain>();
            m_princessIntro.OnMovieFinished = () =>
            {
                UnityEngine.Object.Destroy(m_princessIntro.gameObject);
                m_princessIntro = null;

                IsPrincessIntroFinished.Value = true;
                m_currentState = State_LoadRuruIntro;
            };

            // ステートをクリア
            m_currentState = null;
        }
    }

    /// <summary>
    /// Last movie step, the same pattern for the "Ruru_introduction" scene, then on to
    /// State_ShowDownloadProgress.
    /// </summary>
    private void State_LoadRuruIntro()
    {
        DebugCommon.Trace("=== State:LoadRuruIntro");

        if (IsRuruIntroFinished.Value)
        {
            m_currentState = State_ShowDownloadProgress;
        }
        else
        {
            if (m_asyncLoadRuruIntro == null)
            {
                m_asyncLoadRuruIntro = SysLoad.SceneLoadAdditiveAsync("Ruru_introduction");
            }

            if (!m_asyncLoadRuruIntro.isDone)
            {
                return;
            }

            // ロード完了時の処理
            m_ruruIntoro = FindObjectOfType<MovieMain>();
            m_ruruIntoro.OnMovieFinished =
                () =>
                {
                    UnityEngine.Object.Destroy(m_ruruIntoro.gameObject);
                    m_ruruIntoro = null;

                    IsRuruIntroFinished.Value = true;
                    m_currentState = State_ShowDownloadProgress;
                };

            // ステートをクリア
            m_currentState = null;
        }
    }

    /// <summary>
    /// Restores the camera and background and shows the progress bar, whose updates were ignored
    /// until now.
    /// </summary>
    private void State_ShowDownloadProgress()
    {
        // 背景の表示を有効にして、ムービー用のカメラを非表示に。
        m_myCamera.gameObject.SetActive(true);
        m_bgElements.gameObject.SetActive(true);

        // ダウンロードの進捗を表示する
        NGUITools.SetActive(m_progressBarPanel.gameObject, true);

        m_currentState = State_ShowNextScene;
    }

    /// <summary>
    /// ダウンロード完了後に呼ばれる
    /// </summary>
    private void State_ShowNextScene()
    {
        // ダウンロードが完了していなければ待つ
        if (m_isDownloading)
        {
            // Polled each frame until DownloadState_Finished clears m_isDownloading.
            return;
        }

        // ステートをクリア
        m_currentState = null;

        if (!TutorialProgress.IsFinished)
        {
            // True only for clients the server already knew, since m_user is set only on that
            // path.
            bool hasMoved = (m_user != null);
            TutorialProgress.Resume(this.gameObject, hasMoved, () =>
            {
                // チュートリアル進行場所がホーム以外の場合は、ユーザ情報を更新してから遷移する
                if (TutorialPhaseController.CurrentPhase.SceneName != "Home")
                {
                    // When the tutorial resumes outside Home, the user status is reloaded first
                    // and the resume scene is entered from its callback.
                    CommonUIMain.Instance.ReloadUserStatus(
                       (User user) => TutorialPhaseController.GotoResumeScene(), true, true);
                }
                else
                {
                    TutorialPhaseController.GotoResumeScene();
                }


            });

        }
        else
        {
            // Players who finished the tutorial go to the login bonus scene.
            CommonUIMain.GotoNextScene("LoginBonus", reloadResource: true);
        }
    }

    /// <summary>
    /// First recovery step, run on m_downloadState: asks for confirmation; yes shows the bar
    /// without a description and starts the chain, no fades the buttons back in.
    /// </summary>
    private void State_RecoverStart()
    {
        m_downloadState = null;

        YesNoDialog.Open(this.gameObject, "データ修復",
            "データの破損が検出された場合\n該当データの再ダウンロードを行います\nデータ修復を実行しますか？",
            () =>
            {
                NGUITools.SetActive(m_progressBarPanel.gameObject, true);
                m_progressBar.HideDescription();
                m_downloadState = State_RecoverDownloadMaster;
            },
            () =>
            {
                FadeinButtonPanel();
                return;
            });
    }

    private void State_RecoverDownloadMaster()
    {
        m_downloadState = null;

        // Emptying the stored version makes DownloadMaster always request the master.
        ClientInfo.MasterVersion.Value = string.Empty;
        DownloadMaster(State_RecoverDownloadPeriodMaster, isShowDescription: false);
    }

    private void State_RecoverDownloadPeriodMaster()
    {
        m_downloadState = null;

        // Emptying the stored version forces the period master request in the same way.
        ClientInfo.PeriodMasterVersion.Value = string.Empty;
        DownloadPeriodMaster(State_RecoverDownloadContentsCSV, isShowDescription: false);
    }

    private void State_RecoverDownloadContentsCSV()
    {
        m_downloadState = null;
        // Reimports the contents table, then checks every file against it.
        DownloadContentsCSV(State_CheckDownloadedAssets);
    }

    private void State_CheckDownloadedAssets()
    {
        m_downloadState = null;

        StartCoroutine(CheckDownloadedAssets(() =>
                                    {
                                        m_downloadState = State_RecoverDownloadContents;
                                    }));
    }

    /// <summary>
    /// Runs PersistentAssetLoader.CheckContents over every content entry with "count/total"
    /// progress, then calls back.
    /// </summary>
    private System.Collections.IEnumerator CheckDownloadedAssets(System.Action callback)
    {
        MstContent[] contents = MstContent.FindAll();
        yield return StartCoroutine(PersistentAssetLoader.CheckContents(
                contents,
                callback,
                (int count, int total, float progress) =>
                {
                    m_progressBar.Title = "破損データチェック中...({0}/{1})".FormatWith(count, total);
                    m_progressBar.Progress = progress;
                }, false
            ));
    }

    /// <summary>
    /// Retry on failure reruns this step, so DownloadContents rebuilds the list of contents to
    /// fetch.
    /// </summary>
    private void State_RecoverDownloadContents()
    {
        m_downloadState = null;
        DownloadContents(State_RecoverDownloadContents, State_RecoverFinished);
    }

    private void State_RecoverFinished()
    {
        m_downloadState = null;

        NGUITools.SetActive(m_progressBarPanel.gameObject, false);
        // Recovery ends with a scene reload once the dialog is dismissed.
        OkDialog.Open(this.gameObject, "データ修復", "データ修復が完了しました。", () =>
        {
            CommonUIMain.GotoNextScene(SceneName, reloadResource: true);
        });
    }

    /// <summary>
    /// Requests the master with the bar shown, then the shop list; initializes the store with
    /// crystal items and moves to the Crystalshop scene, without checking versions or the store
    /// flag.
    /// </summary>
    private void State_GotoCrystalShop()
    {
        m_currentState = null;

        NGUITools.SetActive(m_progressBarPanel.gameObject, true);
        m_progressBar.Reset();

        // マスタ取得処理の実行
        Server.Instance.Master(() => { }, (Belrador.System.API.MasterResponse mstRes) =>
        {
            NGUITools.SetActive(m_progressBarPanel.gameObject, false);

            Server.Instance.ShopsList(
                (Belrador.System.API.ShopsListResponse res) =>
                {
                    var items = ShopItemExtensions.FilterCrystals(res.Data);
                    StoreItem.Instance.Initialize(items);
                    Soomla.Store.SoomlaStore.Initialize(StoreItem.Instance);
                    Gamemain.IsSoomlaInitialized = true;
                    CommonUIMain.GotoNextScene("Crystalshop", reloadResource: true);
                }, null);
        }, (string title, float progress) =>
        {
            DebugCommon.Trace("*** Progress: " + progress);
            m_progressBar.Title = title;
            m_progressBar.Progress = progress;
        });
    }

    public void OnModelChange()
    {
        // Ignored until initialization finishes; afterwards it opens the ModelChange scene.
        if (!m_initialized)
        {
            return;
        }
        CommonUIMain.GotoNextScene("ModelChange");
    }

    public void OnRecover()
    {
        if (!m_initialized)
        {
            return;
        }
        // Recovery steps run on the download chain, leaving the main flow untouched.
        FadeoutButtonPanel();

        // 状態を復旧ダウンロード処理に進める
        m_downloadState = State_RecoverStart;
    }

    public void OnPlayOpeningMovie()
    {
        // まだ準備中の場合は抜ける
        if (!m_initialized)
        {
            return;
        }

        // 状態をムービーの再生処理に進める
        m_currentState = State_LoadOpeningMovie_Replay;

        // カメラと背景を非表示にする
        m_myCamera.gameObject.SetActive(false);
        m_bgElements.gameObject.SetActive(false);
    }

}
