/*
 * Lists the reinforcement candidates for the current quest and moves to party selection when one
 * is picked. Start arms StateReinforcementListRequest, and Update runs it once. The server
 * callback sorts the list by the current sort setting and starts SetReinforcementList, a coroutine
 * that rebuilds the grid one row per frame. The sort dialog and ChangePointIcon replace or redraw
 * the same array through the same coroutine; m_coroutine holds the running one, so each rebuild
 * first stops the previous build. Picking a row stores the reinforcement on the QuestMain and
 * opens the party selection panel.
 */
using Belrador.System.API;
using System.Collections;
using UnityEngine;

/// <summary>
/// 援軍選択ビューモーデル.
/// </summary>
[DefaultInactive]
public class ReinforcementSelectMain : MonoBehaviour
{
    /// <summary>
    /// 援軍の向ユーザ用ポイントのモード(friend or event).
    /// </summary>
    public enum MODE
    {
        /// <summary>
        /// FRIEND and EVENT each select a point icon on every row, while MONEY selects neither.
        /// </summary>
        FRIEND, // 友情ポイント
        EVENT,  // イベントポイント
        MONEY,  // ゴールド
    }

    /// <summary>
    /// クエスト選択メイン.
    /// </summary>
    [SerializeField]
    private QuestMain m_questMain;

    /// <summary>
    /// 援軍リストのアイテム.
    /// </summary>
    [SerializeField]
    private GameObject m_listItemPrefab;

    /// <summary>
    /// グリッド.
    /// </summary>
    [SerializeField]
    private UIGrid m_grid;

    /// <summary>
    /// サブセクション名.
    /// </summary>
    [SerializeField]
    private UILabel m_subSectionName;

    /// <summary>
    /// パーティ編成.
    /// </summary>
    [SerializeField]
    private GameObject m_partySelectPanel;


    /// <summary>
    /// ステージアイコン.
    /// </summary>
    [SerializeField]
    private GameObject m_StageIcon;

    /// <summary>
    /// スクロールビュー.
    /// </summary>
    [SerializeField]
    private UIScrollView m_View;

    /// <summary>
    /// ソートラベル.
    /// </summary>
    [SerializeField]
    private UILabel m_SortLabel;

    /// <summary>
    /// 状態.
    /// </summary>
    private System.Action m_currentState;

    /// <summary>
    /// フレンド.
    /// </summary>
    private Reinforcement[] m_Reinforcement;

    /// <summary>
    /// ステージアイコンインスタンス.
    /// </summary>
    private GameObject m_StageIconIns;

    /// <summary>
    /// 援軍セットコルーチン.
    /// </summary>
    private IEnumerator m_coroutine;

    /// <summary>
    /// プレイヤーポイントのモード.
    /// </summary>
    private MODE m_pointMode;

    /// <summary>
    /// プレイヤーポイントのモード.
    /// </summary>
    public MODE PointMode
    {
        get { return this.m_pointMode; }
        set { this.m_pointMode = value; }
    }

    // Use this for initialization.
    private void Start()
    {
        // 援軍情報を取得する
        m_currentState = StateReinforcementListRequest;
    }

    /// <summary>
    /// Update時の処理.
    /// </summary>
    private void Update()
    {
        // 呼び出し時指定のステートメソッドを実行する
        if (m_currentState != null)
        {
            m_currentState();
        }
    }

    /// <summary>
    /// 援軍要求の初期化.
    /// </summary>
    public void Reset()
    {
        // Re-arms the request, so the next Update fetches the list again.
        this.m_currentState = this.StateReinforcementListRequest;
    }

    /// <summary>
    /// クエストをセットする.
    /// </summary>
    /// <param name="quest">クエスト</param>
    public void SetQuest(Quest quest)
    {
        // クエストアイコンデータ
        m_questMain.CurrentQuest = quest;

        // 過去データを削除
        Destroy(m_StageIconIns);

        // 新しくクエストアイコンステージカード生成
        m_StageIconIns = m_questMain.GetStageIcon(m_StageIcon, quest.mstQuest);
    }

    /// <summary>
    /// 援軍情報を問い合わせる.
    /// </summary>
    private void StateReinforcementListRequest()
    {
        // 援軍情報を問い合わせる
        Server.Instance.ReinforcementsList((res) => 
        {
            Debug.Log(res);
            // The list is stored before sorting, so HasReinforcementList turns true once the
            // response arrives.
            m_Reinforcement = res.Data.Reinforcements;

            SortDispReinforcement();
        },
        ()=>CommonUIMain.GotoNextScene("Home"));

        // Cleared right after the request is sent rather than in the callback, so Update sends it
        // only once; ChangePointIcon also waits for this null state.
        m_currentState = null;
    }

    /// <summary>
    /// 援軍のセット.
    /// </summary>
    /// <param name="reinforcements">援軍.</param>
    private IEnumerator SetReinforcementList(Reinforcement[] reinforcements)
    {
        //　グリッドをクリアしてから、援軍情報分の子オブジェクトを追加.
        ClearReinforcementList();
        // One frame passes between clearing the grid and adding rows.
        yield return null;

        foreach (Reinforcement r in reinforcements)
        {
            AddReinforcement(r);

            // After each added row the scrollbars are refreshed and the view is put back to its
            // start; control then returns for one frame.
            m_View.UpdateScrollbars();
            m_View.SetDragAmount(0, 0, false);

            // 1フレーム制御を返す
            yield return null;
        }
    }

    /// <summary>
    /// 援軍のクリア.
    /// </summary>
    private void ClearReinforcementList()
    {
        foreach (Transform trans in m_grid.GetChildList())
        {
            trans.parent = null;
            Destroy(trans.gameObject);
        }
    }

    /// <summary>
    /// 援軍の追加.
    /// </summary>
    /// <param name="reinforcement">援軍</param>
    public void AddReinforcement(Reinforcement reinforcement)
    {
        GameObject obj = (GameObject)Instantiate(m_listItemPrefab);
        m_grid.AddChild(obj.transform);
        obj.transform.localScale = Vector3.one;

        ReinforcementRow row = obj.GetComponent<ReinforcementRow>();

        row.Reinforcement = reinforcement;
        // Picking a row stores its reinforcement on the QuestMain before the party selection panel
        // opens.
        row.OnSelectFunc = (Reinforcement targetReinforcement) =>
        {
            m_questMain.Reinforcement = targetReinforcement;
            TransitionToPartySelect();
        };

        // The icon follows m_pointMode at the time the row is built, so a change of mode needs a
        // rebuild, which ChangePointIcon performs.
        if (this.m_pointMode == MODE.FRIEND)
        {
            row.SetFriendPointIcon();
        }

        if (this.m_pointMode == MODE.EVENT)
        {
            row.SetEventPointIcon();
        }

        m_grid.Reposition();
    }

    /// <summary>
    /// パーティ選択に移動.
    /// </summary>
    private void TransitionToPartySelect()
    {
        // While the common UI is locked, a selection does nothing and this panel stays.
        if (CommonUIMain.Instance.IsUILocked)
        {
            return;
        }

        m_partySelectPanel.SetActive(true);

        // 遷移先でPartySelectMain.Start()により画面のリセットを実行する
        // 遅延Activeして、PartySelectMain.Startを実行させる
        m_partySelectPanel.GetComponent<PartySelectMain>().StartInit();

        CommonUIMain.GotoNextPanel(gameObject, m_partySelectPanel);
    }

    /// <summary>
    ///　援軍リストをソートする.
    /// </summary>
    public void OpenSortDialog()
    {
        SoundManager.Instance.PlaySE(SoundManager.SE_02);

        // The sort window receives the current array and returns the chosen field, direction and
        // sorted array.
        CommonUIMain.OpenReinforcementSortWindow(
            gameObject, 
            this.m_Reinforcement, 
            (sortField, sortDir, sorted) =>
        {
            m_SortLabel.text = string.Format("{0} / {1}", sortField, sortDir);
            this.m_Reinforcement = sorted;
            if (this.m_coroutine != null)
            {
                // Stopping the previous build keeps two coroutines from adding rows to the same
                // grid.
                StopCoroutine(m_coroutine);
            }

            this.m_coroutine = SetReinforcementList(this.m_Reinforcement);
            StartCoroutine(this.m_coroutine);
        });
    }

    /// <summary>
    ///　援軍リストをソートして表示する.
    /// </summary>
    private void SortDispReinforcement()
    {
        string sortField;
        string sortDir;
        // Sorting uses the saved sort setting and reports its field and direction for the label.
        m_Reinforcement = CommonUIMain.SortReinforcementByCurrentSetting(m_Reinforcement, out sortField, out sortDir);

        m_SortLabel.text = string.Format("{0} / {1}", sortField, sortDir); ;

        if (this.m_coroutine != null)
        {
            StopCoroutine(m_coroutine);
        }

        this.m_coroutine = SetReinforcementList(m_Reinforcement);
        StartCoroutine(this.m_coroutine);
    }

    /// <summary>
    /// 援軍リストのプレイヤーポイントのアイコンを変更する.
    /// </summary>
    /// <param name="pointMode">ポイントモード</param>
    public void ChangePointIcon(MODE pointMode)
    {
        // Acts only when no list request is armed. The rebuild iterates m_Reinforcement, so
        // callers can check HasReinforcementList first.
        if (this.m_currentState == null)
        {
            this.m_pointMode = pointMode;

            if (this.m_coroutine != null)
            {
                StopCoroutine(m_coroutine);
            }

            this.m_coroutine = SetReinforcementList(this.m_Reinforcement);
            StartCoroutine(this.m_coroutine);
        }
    }

    /// <summary>
    /// 援軍リストの配列が存在しているかどうか.
    /// </summary>
    /// <returns>配列が存在していたらtrue</returns>
    public bool HasReinforcementList()
    {
        return this.m_Reinforcement != null;
    }
}
