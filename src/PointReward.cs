/*
 * Shows the reward list for an event's point ranking, 20 entries per page. MstEventCode must be
 * set before Start, which looks up the event, fills the header labels and asks the server for the
 * reward entries; on failure it returns to Home. The list controller then calls ShowPointRewards
 * for each page. That coroutine rebuilds the grid one row per frame while paging is locked.
 */
using System.Collections;
using UnityEngine;
using Belrador.System.API;

[DefaultInactive]
public class PointReward : BelradorBehaviour {
    private const int amountPerPage = 20;

    [SerializeField]
    [AssertNotNull]
    private GameObject m_listItemPrefab;

    [AssertNotNull]
	[SerializeField]
	private UIRect m_window;

    [SerializeField]
    [AssertNotNull]
    private UIScrollView m_scrollView;
    [AssertNotNull]
    [SerializeField]
    private UIGrid m_grid;
    [SerializeField]
    [AssertNotNull]
    private UIButton m_prevButton;
    [SerializeField]
    [AssertNotNull]
    private UIButton m_nextButton;

    [AssertNotNull]
    [SerializeField]
    private UILabel m_rankingTitle;
    [AssertNotNull]
    [SerializeField]
    private UILabel m_currentPointCaption;
    [SerializeField]
    [AssertNotNull]
    private UILabel m_currentPoint;
    [SerializeField]
    [AssertNotNull]
    private UILabel m_page;

    /// <summary>
    /// Set from outside through MstEventCode before Start runs.
    /// </summary>
    private string m_mstEventCode;
    public string MstEventCode {
        get {
            return m_mstEventCode;
        }
        set {
            m_mstEventCode = value;
        }
    }

    private CommonListController<PointRewardEntry> m_listController;
    private PointRewardEntry[] m_pointRewardEntries;

    private string m_formatRankingTitle;
    private string m_formatCurrentPointCaption;
    private string m_formatCurrentPoint;
    private MstEvent m_mstEvent;

    protected override void Awake()
    {
        base.Awake();

        m_listController = new CommonListController<PointRewardEntry>(m_prevButton, m_nextButton, m_grid, amountPerPage);
        m_listController.SwipeAreaRect = m_window;

        // The labels' authored text is kept as format templates, so it must hold the placeholders
        // Initialize fills. Capturing it in Awake, before Initialize overwrites the text, keeps
        // the templates intact.
        m_formatRankingTitle = m_rankingTitle.text;
        m_formatCurrentPointCaption = m_currentPointCaption.text;
        m_formatCurrentPoint = m_currentPoint.text;
    }

    private void Start() 
    {
        m_mstEvent = MstEvent.FindByCode(m_mstEventCode);
        Initialize();
        GetPointRewardList(m_mstEventCode);
    }

    private void GetPointRewardList(string mstEventCode)
    {
        Server.Instance.RankingQuestAchieveRewards(
            mstEventCode,
            res => {
                m_pointRewardEntries = res.Data.PointRewardEntries;
                m_listController.Initialize(m_pointRewardEntries, ShowPointRewards);
            },
            () => {
                CommonUIMain.GotoNextScene("Home", false, null, null);
            }
        );
    }

    private IEnumerator ShowPointRewards(int page, PointRewardEntry[] rewardEntries)
    {
        // Locks the controller so page changes wait until every row is built.
        m_listController.IsLocked = true;

        m_page.text = string.Format("ページ {0}/{1}", page, m_listController.LastPage);
        GameObjectUtil.ClearGrid(m_grid);
        // Waits one frame after clearing the grid before adding rows.
        yield return null;

        m_scrollView.SetDragAmount(0, 0, false); // スクロールを１番上に 
        foreach(var entry in rewardEntries) {

            CreateRewardRow(entry);

            yield return null; // １フレーム待つ
        }
        // Updateを呼ばないと、ボタンがBoxCOlliderで表示されずにバグる
        m_scrollView.UpdateScrollbars(); 

        m_listController.IsLocked = false;

    }

    
    private void CreateRewardRow(PointRewardEntry entry)
    {
        GameObject go = (GameObject)Object.Instantiate(m_listItemPrefab);
        m_grid.AddChild(go.transform);
        go.transform.localScale = Vector3.one;
            
        RewardRow row = go.GetComponent<RewardRow>();
        // Each row gets the event's point unit before its entry is assigned.
        row.PointUnit = m_mstEvent.PointUnit;
        row.PointRewardEntry = entry;
        // Repositions after each row, so the grid is laid out as rows appear.
        m_grid.Reposition();
    }

    private void Initialize()
    {
        m_rankingTitle.text = string.Format(m_formatRankingTitle, m_mstEvent.Name, m_mstEvent.PointUnit);
        m_currentPointCaption.text = string.Format(m_formatCurrentPointCaption, m_mstEvent.PointUnit);
        // The user's event point goes in as text for placeholder 0, and the point unit fills
        // placeholder 1.
        m_currentPoint.text = string.Format(m_formatCurrentPoint, DataManager.Instance.User.Ranking.EventPoint.ToString(), m_mstEvent.PointUnit);
    }
}
