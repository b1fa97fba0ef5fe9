/*
 * Lists ranking entries page by page: either the top rankers of one event, or a set of rankings in
 * JII mode. Mode, and for EVENT also MstEventCode, must be assigned before Awake, which builds the
 * page controller for the chosen mode; Start then fetches the data from the server. The server
 * callback hands the array to that controller together with a page coroutine, ShowRankerEntries or
 * ShowRanking. That coroutine clears the grid and builds rows through CreateRankerRow. A failed
 * request goes to the Home scene.
 */
using System.Collections;
using System.Collections.Generic;
using Belrador.System.API.Common;
using RSG;
using UnityEngine;

/// <summary>
/// ランキングランク.
/// </summary>
[DefaultInactive]
public class RankingRank : BelradorBehaviour
{
    /// <summary>
    /// ページあたりの個数.
    /// </summary>
    private const int amountPerPage = 30;

    /// <summary>
    /// 更新間隔(分).
    /// </summary>
    private const int updateInterval = 15;

    /// <summary>
    /// ランキングのモード.
    /// </summary>
    public enum MODE { EVENT, JII }

    /// <summary>
    /// リスト表示のアイテム.
    /// </summary>
    [SerializeField]
    [AssertNotNull]
    private GameObject m_listItemPrefab;

    /// <summary>
    /// スクロールビュー.
    /// </summary>
    [SerializeField]
    [AssertNotNull]
    private UIScrollView m_scrollView;

    /// <summary>
    /// グリッド.
    /// </summary>
    [SerializeField]
    [AssertNotNull]
    private UIGrid m_grid;

    /// <summary>
    /// 前へボタン.
    /// </summary>
    [SerializeField]
    [AssertNotNull]
    private UIButton m_prevButton;

    /// <summary>
    /// 次へボタン.
    /// </summary>
    [SerializeField]
    [AssertNotNull]
    private UIButton m_nextButton;

    /// <summary>
    /// ランキングタイトル.
    /// </summary>
    [SerializeField]
    [AssertNotNull]
    private UILabel m_rankingTitle;

    /// <summary>
    /// 更新日時.
    /// </summary>
    [SerializeField]
    [AssertNotNull]
    private UILabel m_updatedAt;

    /// <summary>
    /// ページ.
    /// </summary>
    [SerializeField]
    [AssertNotNull]
    private UILabel m_page;

    /// <summary>
    /// 更新時間ラベル.
    /// </summary>
    [SerializeField]
    [AssertNotNull]
    private UILabel m_updateIntervalLavel;

    /// <summary>
    /// イベントのマスタコード.
    /// </summary>
    private string m_mstEventCode;

    /// <summary>
    /// モード.
    /// </summary>
    private MODE m_mode;

    /// <summary>
    /// modeがMODE.EVENTが設定されているとき.
    /// RankingQuestHighRankersresponse.RankerEntries.Pointにつく単位.
    /// modeがMODE.JIIが設定されているとき
    /// RankingJiiyaListResponse.RankingEntryListi.Infoitems.ScoreUnitにつく単位.
    /// </summary>
    private string m_scoreUnit;

    // modeがMODE.EVENTのときに使用.
    /// <summary>
    /// ページコントローラ.
    /// </summary>
    private CommonListController<RankerEntry> m_rankerListController;

    /// <summary>
    /// トップランカー.
    /// </summary>
    private RankerEntry[] m_rankerEntries;

    // modeがMODE.JIIのときに使用.
    /// <summary>
    /// ページコントローラ.
    /// </summary>
    private CommonListController<RankingInfo> m_rankingListController;

    /// <summary>
    /// ランキング.
    /// </summary>
    private RankingInfo[] m_rankings;

    /// <summary>
    /// Looked up from m_mstEventCode in Start for EVENT mode and read for the title and point unit;
    /// it stays null in JII mode.
    /// </summary>
    private MstEvent m_mstEvent;

    /// <summary>
    /// イベントのマスタコード.
    /// </summary>
    public string MstEventCode
    {
        get
        {
            return this.m_mstEventCode;
        }

        set
        {
            this.m_mstEventCode = value;
        }
    }

    /// <summary>
    /// モード.
    /// </summary>
    public MODE Mode
    {
        get
        {
            return this.m_mode;
        }

        set
        {
            this.m_mode = value;
        }
    }

    /// <summary>
    /// awake時の処理.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        switch (this.m_mode)
        {
            case MODE.EVENT:
                // EVENT mode pages single entries, 30 rows per page.
                this.m_rankerListController = new CommonListController<RankerEntry>(this.m_prevButton, this.m_nextButton, this.m_grid, amountPerPage);
                break;

            case MODE.JII:
                // JII mode pages whole rankings, one RankingInfo per page, so each page shows the
                // entries of one ranking.
                this.m_rankingListController = new CommonListController<RankingInfo>(this.m_prevButton, this.m_nextButton, this.m_grid, 1);
                break;
        }
    }

    /// <summary>
    /// Use this for initialization.
    /// </summary>
    private void Start()
    {
        switch (this.m_mode)
        {
            case MODE.EVENT:
                // m_mstEvent must be set before GetHighRankerList, which reads its Name for the
                // title, and before ShowRankerEntries reads its PointUnit.
                this.m_mstEvent = MstEvent.FindByCode(this.m_mstEventCode);
                this.m_updateIntervalLavel.text = string.Format("ランキング順位は{0}分毎に更新されます。", updateInterval);
                this.GetHighRankerList(this.m_mstEventCode);
                break;

            case MODE.JII:
                // The update interval note is hidden in JII mode, where each ranking supplies its
                // own update time instead.
                this.m_updateIntervalLavel.gameObject.SetActive(false);
                this.GetJiiRankingList();
                break;
        }
    }

    /// <summary>
    /// 上位ランカーのリストを取得.
    /// </summary>
    /// <param name="mstEventCode">マスタ・イベント・コード</param>
    private void GetHighRankerList(string mstEventCode)
    {
        this.m_rankingTitle.text = string.Format("{0} / ランキング表示", this.m_mstEvent.Name);

        // クエストのランキング情報を取得する
        Server.Instance.RankingQuestHighRankers(mstEventCode, (res) =>
        {
            this.m_rankerEntries = res.Data.RankerEntries;
            this.m_updatedAt.text = string.Format("最終更新時間: {0}", res.Data.UpdatedAt);

            // The entries are kept in m_rankerEntries and handed to the controller together with
            // the page coroutine that draws them.
            this.m_rankerListController.Initialize(this.m_rankerEntries, ShowRankerEntries);
        },
        () => CommonUIMain.GotoNextScene("Home"));
    }

    /// <summary>
    /// ジイヤのランキングリストを取得.
    /// </summary>
    private void GetJiiRankingList()
    {
        // ジイヤのランキング情報を取得する.
        Server.Instance.RankingJiiyaList((res) =>
        {
            this.m_rankings = res.Data.Rankings;

            this.m_rankingListController.Initialize(this.m_rankings, this.ShowRanking);
        },
        () => CommonUIMain.GotoNextScene("Home"));
    }

    /// <summary>
    /// ランキングに格納されたランカーのランキング列を生成.
    /// </summary>
    /// <param name="page">page</param>
    /// <param name="rankers">ランカーの配列</param>
    /// <returns>nullの場合・・・処理完了</returns>
    private IEnumerator ShowRankerEntries(int page, RankerEntry[] rankers)
    {
        // The controller is flagged locked while the page is being rebuilt and is unlocked only
        // after the last row and the scrollbar update.
        this.m_rankerListController.IsLocked = true;
        this.m_page.text = string.Format("ページ {0}/{1}", page, this.m_rankerListController.LastPage);

        // グリッドのクリア
        GameObjectUtil.ClearGrid(m_grid);
        // One frame passes after the grid is cleared, before the scroll position is reset and rows
        // are added.
        yield return null;
        m_scrollView.SetDragAmount(0, 0, false);

        // The unit comes from the event master, so every row on the page gets the same unit.
        if (m_mode == MODE.EVENT)
        {
            this.m_scoreUnit = this.m_mstEvent.PointUnit;
        }

        foreach (RankerEntry entry in rankers)
        {
            CreateRankerRow(entry);
            // One row is created per frame.
            yield return null;
        }

        m_scrollView.UpdateScrollbars();
        this.m_rankerListController.IsLocked = false;
    }

    /// <summary>
    /// ランキングを生成.
    /// </summary>
    /// <param name="page">ページ</param>
    /// <param name="rankings">ランキングの配列.</param>
    /// <returns>nullの場合・・・処理完了</returns>
    private IEnumerator ShowRanking(int page, RankingInfo[] rankings)
    {
        this.m_rankingListController.IsLocked = true;
        this.m_page.text = string.Format("ページ {0}/{1}", page, this.m_rankingListController.LastPage);

        // グリッドのクリア
        GameObjectUtil.ClearGrid(m_grid);
        yield return null;
        m_scrollView.SetDragAmount(0, 0, false);

        // The title, unit and update time are taken from each ranking in turn, so with several
        // rankings on a page the last one's values remain; all entries of one ranking are created
        // within a single frame.
        foreach (RankingInfo ranking in rankings)
        {
            this.m_rankingTitle.text = ranking.Title;
            this.m_scoreUnit = ranking.Unit;
            this.m_updatedAt.text = string.Format("最終更新時間: {0}", ranking.UpdatedAt);

            foreach (RankerEntry entry in ranking.RankerEntries)
            {
                CreateRankerRow(entry);
            }
            
            yield return null;
        }

        m_scrollView.UpdateScrollbars();
        this.m_rankingListController.IsLocked = false;
    }

    private void CreateRankerRow(RankerEntry entry)
    {
        GameObject obj = (GameObject)Instantiate(m_listItemPrefab);
        // The row is parented into the grid and its scale reset to one, and the grid is
        // repositioned after each added row.
        m_grid.AddChild(obj.transform);
        obj.transform.localScale = Vector3.one;

        RankingRow row = obj.GetComponent<RankingRow>();
        // A null unit leaves the row's own default unit in place.
        if (this.m_scoreUnit != null)
        {
            row.ScoreUnit = this.m_scoreUnit;
        }
        row.RankerEntry = entry;
        // SetRowParams reads the entry and the unit, so both are assigned before the call.
        row.SetRowParams();

        m_grid.Reposition();
    }
}
