/*
 * Ranking history screen. Update runs whatever action is stored in m_currentState, and Start sets
 * it to StateInit, so initialization runs on the first frame after Start. StateInit applies the
 * scene parameter, requests histories of the chosen ranking type, and hands them to a paging
 * controller. The controller calls SetRankingResultButtons to rebuild the grid for each page.
 * Selecting an item opens the event's ranking page in a web view. OnBack stores the ranking type
 * back into the scene parameter.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Linq;

public class RankingResultMain : BelradorUIMain, ICustomBack
{
    /// <summary>
    /// Scene name string for this screen.
    /// </summary>
    public static readonly string SceneName = "RankingResult";

    /// <summary>
    /// ランキング種別
    /// </summary>
    private Belrador.System.API.Common.Ranking.RankingType m_rankingType = Belrador.System.API.Common.Ranking.RankingType.Ranking;

    /// <summary>
    /// １ページ内に最大表示件数（１行みっつだから３の倍数で）
    /// </summary>
	private const int amountPerPage = 3;

    /// <summary>
    /// クエスト名
    /// </summary>
    [SerializeField, AssertNotNull]
    private UILabel m_rankingQuestTitle;

    /// <summary>
    /// レイド名
    /// </summary>
    [SerializeField, AssertNotNull]
    private UILabel m_raidRankingTitle;

    /// <summary>
    /// 前へボタン
    /// </summary>
    [SerializeField, AssertNotNull]
    private UIButton m_prevButton;

    /// <summary>
    /// 次へボタン
    /// </summary>
    [SerializeField, AssertNotNull]
    private UIButton m_nextButton;

    /// <summary>
    /// リストを並べるグリッド
    /// </summary>
    [SerializeField, AssertNotNull]
    private UIGrid m_grid;

    /// <summary>
    /// ページ番号
    /// </summary>
    [SerializeField, AssertNotNull]
    private UILabel m_page;

    /// <summary>
    /// スクロールエリア
    /// </summary>
    [SerializeField, AssertNotNull]
    private UIRect m_window;

    /// <summary>
    /// リスト生成用のプレハブ
    /// </summary>
    [SerializeField, AssertNotNull]
    private GameObject m_listItemPrefab;

    /// <summary>
    /// 表示対象がひとつもない場合の空白ラベル
    /// </summary>
    [SerializeField, AssertNotNull]
    private UILabel m_blankLabel;
    
    /// <summary>
    /// イベント履歴データ
    /// </summary>
    private RankingHistory[] m_rankingHistories;

    /// <summary>
    /// リストコントローラ
    /// </summary>
    private CommonListController<RankingHistory> m_listController;

    /// <summary>
    /// 現時点が起動し後処理用アクション
    /// </summary>
    private Action m_currentState;

    /// <summary>
    /// The list controller is built in Awake, before Start and before any request, so it exists
    /// when the first response arrives.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        // Three items per page, using the prev/next buttons and the grid assigned in the scene.
        m_listController = new CommonListController<RankingHistory>(m_prevButton, m_nextButton, m_grid, amountPerPage);
        m_listController.SwipeAreaRect = m_window;
    }

    // Use this for initialization.
    protected override IEnumerator Start()
    {
        yield return base.StartCoroutine (base.Start ());
        CommonUIMain.Instance.ShowCommonUI(true, true, true);
        // 起動/初期化の状態へ遷移する
        m_currentState = StateInit;
    }

    // Update is called once per frame.
    void Update()
    {
        // m_currentState is null once StateInit has run, so Update then does nothing.
        if ( m_currentState != null )
        {
            m_currentState();
        }
    }

    /// <summary>
    /// 現状態：起動/初期化
    /// </summary>
    private void StateInit() 
    {
        // A parameter that is an Action<BelradorUIMain> is invoked with this screen. The same
        // parameter is then cast to RankingType.
        if (CommonUIMain.CurrentParameter != null)
        {
            object param = CommonUIMain.CurrentParameter;
            if (param is Action<BelradorUIMain>)
            {
                (param as Action<BelradorUIMain>)(this);
            }
            m_rankingType = (Belrador.System.API.Common.Ranking.RankingType)CommonUIMain.CurrentParameter;

        }
        // Exactly one title label is shown for the two handled types. Any other type hides both.
        m_rankingQuestTitle.gameObject.SetActive(m_rankingType == Belrador.System.API.Common.Ranking.RankingType.Ranking);
        m_raidRankingTitle.gameObject.SetActive(m_rankingType == Belrador.System.API.Common.Ranking.RankingType.Raid);
        
        // ランキングクエスト履歴
        Server.Instance.RankingQuestHistories((int)m_rankingType, (res) =>
        {
            m_rankingHistories = res.Data.RankingHistories;

            // ページングのセットアップ
            if (m_rankingHistories.Length > 0)
            {
                // The histories are reversed in place before paging, so the received order is
                // shown back to front.
                System.Array.Reverse(m_rankingHistories);
                m_listController.Initialize(m_rankingHistories, SetRankingResultButtons);
            }
            else
            {
                // No histories: the page label is cleared, the blank label is shown, and both
                // paging buttons are hidden.
                m_page.text = string.Empty;
                m_blankLabel.gameObject.SetActive(true);
                m_prevButton.gameObject.SetActive(false);
                m_nextButton.gameObject.SetActive(false);
            }
        },
        ()=>
        {
            // エラーが発生したらHomeに戻る
            CommonUIMain.GotoNextScene("Home");
        });

        // Cleared as soon as the request is sent, without waiting for the reply, so the request is
        // issued only once.
        m_currentState = null;
    }

    /// <summary>
    /// ランキング期間リストボタン並べ処理
    /// </summary>
    /// <param name="page">ページ番号</param>
    /// <param name="rankingHistories">表示対象のランキング履歴リスト</param>
    /// <returns>コルーチンイテレータ</returns>
    private IEnumerator SetRankingResultButtons(int page, RankingHistory[] rankingHistories)
    {
        // The controller is locked while the page is rebuilt and unlocked only after the last item
        // has been created.
        m_listController.IsLocked = true;
        // Shows the page number over the last page, for example "ページ 2/5".
        m_page.text = string.Format("ページ {0}/{1}", page, m_listController.LastPage);
        GameObjectUtil.ClearGrid(m_grid);

        // DestroyImmediate と コンポーネントの削除が被ってGridからの削除に失敗することがあるので１フレーム待つ
        yield return null;

        foreach (RankingHistory entry in rankingHistories)
        {
            CreateRankingResultButton(entry);
            // Creates one item per frame, so a full page of three takes three frames after the
            // first wait.
            yield return null;
        }
        
        m_listController.IsLocked = false;
    }

    // ランキング結果ボタン生成
    private void CreateRankingResultButton(RankingHistory entry)
    {
        GameObject listItem = Instantiate(m_listItemPrefab) as GameObject;

        m_grid.AddChild(listItem.transform);
        // The scale is reset to one after the item is added to the grid.
        listItem.transform.localScale = Vector3.one;

        RankingResultButton listButton = listItem.GetComponent<RankingResultButton>();
        // Setting RankingHistory fills the item's labels immediately.
        listButton.RankingHistory = entry;
        listButton.OnSelectFunc = delegate(string mstEventCode) { 
            // 該当イベントコードのランキングページへ遷移
            TransitionToRankingWebView(mstEventCode);
        };

        // Repositions after every added item, so the grid is laid out correctly even before the
        // page is complete.
        m_grid.Reposition();
    }

    /// <summary>
    /// ランキングWebView表示へ
    /// </summary>
    /// <param name="mstEventCode">イベントコード</param>
    private void TransitionToRankingWebView(string mstEventCode)
    {
        // URL equals the ranking base URL, plus the event's start-date string, plus
        // "_Ranking.html".
        RankingWebView.WebUrl = ServerInfo.URLs.Ranking + MstEvent.GetStartDateString(mstEventCode) + "_Ranking.html";
        CommonUIMain.GotoNextScene("RankingWebView");
    }

    /// <summary>
    /// 戻る.
    /// </summary>
    /// <param name="self">自身.</param>
    public void OnBack(BelradorUIMain self)
    {
        // Storing the type lets StateInit read the same ranking type when this scene is entered
        // again.
        CommonUIMain.CurrentParameter = m_rankingType;
    }

}
