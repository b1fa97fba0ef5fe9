/*
 * Shows the opened ranking quests with the player's own rank and points, and opens the detail
 * panel or the ranking scene from them. Update drives a small state machine on m_initState. In
 * START it runs StateRequestQuestList, whose server callback moves to DATA_END; the next Update
 * then runs StateSetQuestList, which sorts the quests, builds the rows and ends at COMPLETE. The
 * first opened quest supplies the event code that both ranking buttons pass to RankingPointMain.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ランキングクエスト.
/// </summary>
public class RankingQuest : MonoBehaviour
{
    /// <summary>
    /// クエストタイプ.
    /// </summary>
	[SerializeField]
    private QuestType m_questType;

    /// <summary>
    /// クエスト詳細.
    /// </summary>
	[SerializeField]
    private GameObject m_rankingDetailPanel;

    /// <summary>
    /// リスト表示のアイテム.
    /// </summary>
    [SerializeField]
    private GameObject m_listItemPrefab;

    /// <summary>
    /// スクロールビュー.
    /// </summary>
    [SerializeField]
    private UIScrollView m_scrollView;

    /// <summary>
    /// グリッド.
    /// </summary>
    [SerializeField]
    private UIGrid m_grid;

    /// <summary>
    /// 自身の現在イベントランク.
    /// </summary>
    [SerializeField]
    private UILabel m_currentRank;

    /// <summary>
    /// 自身の現在イベントポイント.
    /// </summary>
    [SerializeField]
    private UILabel m_currentPoint;

    /// <summary>
    /// ランキングのクエスト.
    /// </summary>
    private Quest[] m_quest;

    /// <summary>
    /// イベントのマスタコード.
    /// </summary>
    private string m_mstEventCode;

    /// <summary>
    /// 初期状態.
    /// </summary>
    private INIT_STATE m_initState;

    /// <summary>
    /// 状態.
    /// </summary>
    private System.Action m_state;

    /// <summary>
    /// 初期状態列挙型.
    /// </summary>
    private enum INIT_STATE { START, INITIALIZING, DATA_END, SET_QUEST_LIST, COMPLETE, }

    // Use this for initialization.
    private void Awake()
    {
    }

    /// <summary>
    /// start時の処理.
    /// </summary>
    private void Start()
    {
        // Resetting to START here means the next Update sends the quest request.
        m_initState = INIT_STATE.START;
    }

    /// <summary>
    /// Update時の処理.
    /// </summary>
    private void Update()
    {
        // Only START and DATA_END arm a state, and each state method clears m_state at once, so a
        // request or list build runs once per transition rather than every frame.
        if (m_initState == INIT_STATE.START)
        {
            m_state = StateRequestQuestList;
        }
        else if (m_initState == INIT_STATE.DATA_END)
        {
            m_state = StateSetQuestList;
        }

        if (m_state != null)
        {
            m_state();
        }
    }

    /// <summary>
    /// ランキング更新状態への移行.
    /// </summary>
    public void InitStateReset()
    {
        // After COMPLETE the reset has no effect. From any earlier state it sends the next Update
        // back to the request state, so a reset while a request is pending issues another request.
        if (m_initState != INIT_STATE.COMPLETE)
        {
            m_initState = INIT_STATE.START;
        }
    }

    /// <summary>
    /// クエスト情報を問い合わせる状態.
    /// </summary>
    private void StateRequestQuestList()
    {
        // Moving to INITIALIZING before the request keeps Update from re-arming this state while
        // the callback is awaited.
        m_initState = INIT_STATE.INITIALIZING;
        m_state = null;
        SetUserRanking();

        // クエスト情報を問い合わせる
        DataManager.Instance.GetRankingQuestList((subSections) =>
        {
            var listTmpQuest = new List<Quest>();

            foreach (QuestSubSection subSection in subSections)
            {
                foreach (Quest quest in subSection.Quests)
                {
                    // Unopened quests are dropped here, so m_quest holds only opened ones.
                    if (quest.IsOpened)
                    {
                        listTmpQuest.Add(quest);
                    }
                }
            }

            this.m_quest = listTmpQuest.ToArray();
            // The event code comes from the first opened quest; with no opened quest it stays
            // unset and the empty list is still shown.
            if (this.m_quest.Length > 0)
            {
                this.m_mstEventCode = MstQuestEventTerm.GetMstEventCode(this.m_quest[0].MstQuestCode);
            }
            // DATA_END is what lets the next Update run StateSetQuestList.
            m_initState = INIT_STATE.DATA_END;
        });
    }

    /// <summary>
    /// クエストリストセット状態.
    /// </summary>
    private void StateSetQuestList()
    {
        m_initState = INIT_STATE.SET_QUEST_LIST;
        m_state = null;

        // m_quest stays null until the callback has stored it; without data the list is left as it
        // is, and the state still ends at COMPLETE.
        if (m_quest != null)
        {
            // クエストのソート
            System.Array.Sort(m_quest);

            SetQuestList();

            // Once the rows, sorted by Quest's own comparison, are built, the scrollbars are
            // refreshed and the view is scrolled back to its start.
            m_scrollView.UpdateScrollbars();
            m_scrollView.SetDragAmount(0, 0, false);
        }
        m_initState = INIT_STATE.COMPLETE;
    }

    /// <summary>
    /// 自分の順位とポイントを表示.
    /// </summary>
    private void SetUserRanking()
    {
        m_currentRank.text = "-";
        m_currentPoint.text = "-";
        DataManager.Instance.ReloadUser((user) =>
        {
            // The labels stay at "-" unless the reloaded user has a positive rank; a rank of 0
            // hides both rank and points.
            if (user.Ranking.Rank > 0)
            {
                m_currentRank.text = user.Ranking.Rank.ToString();
                m_currentPoint.text = user.Ranking.EventPoint.ToString();
            }
        });
    }

    /// <summary>
    /// クエスト詳細への遷移を行う.
    /// </summary>
    /// <param name="que">クエスト</param>
    /// <param name="obj">オブジェクト</param>
    public void TransitionToQuestDetail(Quest que, GameObject obj)
    {
        // クエスト詳細の画面にクエスト情報を設定し、遷移する
        RankingDetail rankingDetail = m_rankingDetailPanel.GetComponent<RankingDetail>();
        rankingDetail.SetDetail(que);
        // The detail panel is filled before the switch, and obj is the panel being left.
        CommonUIMain.GotoNextPanel(obj, m_rankingDetailPanel, null, null);
    }

    /// <summary>
    /// クエストランキングの名前をタップしたら上位陣画面に遷移する.
    /// </summary>
    public void TransitionToRankingTopRanker()
    {
        SoundManager.Instance.PlaySE(SoundManager.SE_02);

        // m_mstEventCode is the code found by the last quest load; it is null before one arrives
        // or when no quest was opened.
        RankingPointMain.RankingPointParams param = new RankingPointMain.RankingPointParams(
                                                        m_mstEventCode, RankingPointMain.MODE.HIGH_RANKER);
        CommonUIMain.GotoNextScene(RankingPointMain.SceneName, false, param);
    }

    /// <summary>
    /// クエストランキングの報酬ボタンタップしたらポイント報酬画面に遷移する.
    /// </summary>
    public void TransitionToRankingPointReward()
    {
        SoundManager.Instance.PlaySE(SoundManager.SE_02);

        RankingPointMain.RankingPointParams param = new RankingPointMain.RankingPointParams(
                                                        m_mstEventCode, RankingPointMain.MODE.POINT_REWARD);
        CommonUIMain.GotoNextScene(RankingPointMain.SceneName, false, param);
    }

    /// <summary>
    /// クエストの追加.
    /// </summary>
    /// <param name="que">クエスト</param>
    private void AddQuest(Quest que)
    {
        GameObject obj = (GameObject)Instantiate(m_listItemPrefab);
        m_grid.AddChild(obj.transform);
        obj.transform.localScale = Vector3.one;

        QuestRow row = obj.GetComponent<QuestRow>();
        row.RootObject = gameObject.GetComponent<UIRoot>();
        row.TargetQuest = que;
        // The handler ignores its argument and uses the captured quest, with this panel's
        // GameObject as the panel to leave.
        row.OnSelectFunc = (Quest targetQuest) =>
        {
            TransitionToQuestDetail(que, gameObject);
        };
        m_grid.Reposition();
    }

    /// <summary>
    /// クエストリストの作成.
    /// </summary>
    public void SetQuestList()
    {
        // グリッドをクリアしてから、クエスト情報分の子オブジェクトを追加
        ClearQuestList();

        // Requires m_quest to be set; the IsOpened check repeats the filter applied in the request
        // callback.
        foreach (Quest que in m_quest)
        {
            if (que.IsOpened)
            {
                AddQuest(que);
            }
        }
        m_grid.Reposition();
    }

    /// <summary>
    /// クエストリストのクリア.
    /// </summary>
    private void ClearQuestList()
    {
        foreach (Transform trans in m_grid.GetChildList())
        {
            // Destroy takes effect only later in the frame, so each child is detached first to
            // drop it from the grid before new rows are added and repositioned.
            trans.parent = null;
            Destroy(trans.gameObject);
        }
    }
}
