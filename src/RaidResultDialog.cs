/*
 * Shows the outcome of a raid battle: success or failure title, enemy, quest, points earned and
 * total, the deadline, and which follow-up buttons to offer. Open stores the data and the caller's
 * callbacks, wires the buttons and sets State_Initialize as the current state. The next Update
 * then runs that state once, and the state clears itself so it does not repeat. The label texts
 * present at Awake serve as format strings, so Awake must run before State_Initialize overwrites
 * those labels.
 */
using System;
using UnityEngine;
using Belrador.System;

public class RaidResultDialog : CommonDialogBase 
{
    [SerializeField]
    [AssertNotNull]
    private UILabel m_titleSuccess;

    [SerializeField]
    [AssertNotNull]
    private UILabel m_titleFailure;

    [SerializeField]
    [AssertNotNull]
    private UILabel m_enemyName;

    [SerializeField]
    [AssertNotNull]
    private UILabel m_enemyLv;

    [SerializeField]
    [AssertNotNull]
    private UILabel m_questName;

    [SerializeField]
    [AssertNotNull]
    private UILabel m_raidPoint;

    [SerializeField]
    [AssertNotNull]
    private UILabel m_raidPointTotal;

    [SerializeField]
    [AssertNotNull]
    private UISprite m_bonusBalloon;

    [SerializeField]
    [AssertNotNull]
    private UILabel m_bonusRateLabel;

    [SerializeField]
    [AssertNotNull]
    private GameObject m_timeLimitContainer;

    [SerializeField]
    [AssertNotNull]
    private UILabel m_limitDateTime;

    [SerializeField]
    [AssertNotNull]
    private GameObject m_timeOver;

    [SerializeField]
    [AssertNotNull]
    private UIButton m_okButton;

    [SerializeField]
    [AssertNotNull]
    private GameObject m_requestsGrid;

    [SerializeField]
    [AssertNotNull]
    private UIButton m_requestToAll;

    [SerializeField]
    [AssertNotNull]
    private UIButton m_requestToFriend;

    [SerializeField]
    [AssertNotNull]
    private UIButton m_requestNone;

    [SerializeField]
    [AssertNotNull]
    private UILabel m_rescueRequested;

    /// <summary>
    /// These hold the original label texts captured in Awake; State_Initialize replaces the label
    /// texts with filled values, so reading the labels afterwards would give the result, not the
    /// pattern.
    /// </summary>
    private string m_formatEnemyLv;
    private string m_formatRaidPoint;
    private string m_formatRaidPointTotal;

    /// <summary>
    /// 現在の状態を表すメソッド
    /// </summary>
    private Action m_currentState;

    #region 比較的自由に使っていい変数

    /// <summary>
    /// 関連データ
    /// </summary>
    private Belrador.System.API.Common.RaidBattleShortInfo m_raidBattleInfo;

    private Belrador.System.API.Common.RaidResultInfo m_raidResultInfo;

    private Belrador.System.API.Common.Ranking m_rankingResultInfo;

    /// <summary>
    /// Bonus percentage; the bonus balloon is shown only when this is greater than zero.
    /// </summary>
    private int m_bonusRate;
    #endregion
    
    protected override void Awake()
    {
        base.Awake();
        // Captured before anything writes to the labels, so each later Open formats from the
        // untouched pattern.
        m_formatEnemyLv = m_enemyLv.text;
        m_formatRaidPoint = m_raidPoint.text;
        m_formatRaidPointTotal = m_raidPointTotal.text;
    }

    /// <summary>
    /// 状態遷移
    /// </summary>
    void Update()
    {
        if (m_currentState != null)
        {
            m_currentState();
        }
    }

    /// <summary>
    /// ダイアログが開かれたときに呼ばれる
    /// </summary>
    public void Open(GameObject go, Belrador.System.API.Common.RaidBattleShortInfo raidBattleInfo, Belrador.System.API.Common.RaidResultInfo raidResultInfo, Belrador.System.API.Common.Ranking rankingResultInfo, int bonusRate, Action onRequestToAll, Action onRequestToFriend, Action onClose)
    {
        // 受け取ったデータを保管
        m_raidBattleInfo = raidBattleInfo;
        m_raidResultInfo = raidResultInfo;
        m_rankingResultInfo = rankingResultInfo;
        m_bonusRate = bonusRate;
        // For example, a rate of 20 gives "20%"; the label is set even when the balloon is hidden.
        m_bonusRateLabel.text = "{0}%".FormatWith(m_bonusRate);
        m_bonusBalloon.gameObject.SetActive(0 < m_bonusRate);

        Show();

        // 救援要請ボタン押下時
        EventDelegate.Set(m_requestToAll.onClick, () =>
            {
                // The callbacks are invoked without null checks, so a null action passed to Open
                // throws when its button is pressed.
                onRequestToAll();
            });

        // 非フレンド救援要請ボタン押下時
        EventDelegate.Set(m_requestToFriend.onClick, () =>
        {
            onRequestToFriend();
        });

        // 救援要請しないボタン押下時
        EventDelegate.Set(m_requestNone.onClick, () =>
        {
            // Both this button and OK only call onClose; the dialog does not hide itself here.
            onClose();
        });

        // OKボタン押下
        EventDelegate.Set(m_okButton.onClick, () =>
        {
            onClose();
        });
        
        // Filling the view is deferred to the next Update after Show rather than done here.
        m_currentState = State_Initialize;
    }

    void State_Initialize()
    {
        // Cleared first so this state runs once per Open; Update does nothing while it is null.
        m_currentState = null;

        m_titleSuccess.gameObject.SetActive(m_raidResultInfo.FinalAttacked);
        m_titleFailure.gameObject.SetActive(!m_raidResultInfo.FinalAttacked);
        m_enemyName.text = m_raidBattleInfo.MstEnemy.Name;
        m_enemyLv.text = m_formatEnemyLv.FormatWith(m_raidBattleInfo.BossLv);
        m_questName.text = m_raidBattleInfo.MstQuest.Name;
        // The format receives two values: the points from the ranking result and the event's point
        // unit.
        m_raidPoint.text = m_formatRaidPoint.FormatWith(m_rankingResultInfo.point, m_raidBattleInfo.MstEvent.PointUnit);
        m_raidPointTotal.text = m_formatRaidPointTotal.FormatWith(m_rankingResultInfo.total_point, m_raidBattleInfo.MstEvent.PointUnit);
        // The deadline is shown as month/day and hour:minute.
        m_limitDateTime.text = m_raidBattleInfo.LimitTime.ToDateTime().ToString("MM/dd  HH:mm");

        // クエスト終了時刻を過ぎたかどうか
        bool timeOver = false;
        // The deadline counts as passed when it equals the server time, not only after it.
        if (m_raidBattleInfo.LimitTime.ToDateTime() <= ServerDate.Now)
        {
            timeOver = true;
        }
        m_timeLimitContainer.SetActive(!timeOver);
        m_timeOver.SetActive(timeOver);

        // 時間切れかルーム作成者以外か討伐済みか救援登録済みならOKボタンのみ表示
        if (timeOver || !m_raidResultInfo.Founder || m_raidResultInfo.FinalAttacked || m_raidBattleInfo.RescueStatus == 2)
        {
            m_okButton.gameObject.SetActive(true);
            m_requestsGrid.SetActive(false);

        }
        else
        {
            // Reached only when the deadline has not passed, the player is the founder, the enemy
            // is not final-attacked and RescueStatus is not 2.
            m_okButton.gameObject.SetActive(false);
            m_requestsGrid.SetActive(true);

            // フレンドのみ（他人限定）状態なら、非フレンド救援要請ボタンを非表示
            if (m_raidBattleInfo.RescueStatus == 1)
            {
                // With any RescueStatus other than 1 or 2, both request buttons stay as they are.
                m_requestToFriend.gameObject.SetActive(false);
            }

            var gird = m_requestsGrid.GetComponent<UIGrid>();
            // Repositions the grid after the friend button may have been hidden, so the grid
            // re-lays its children.
            gird.Reposition();
        }

        // オーナーかつ救援済みなら「救援要請しました」を表示
        var rescueRequested = m_raidResultInfo.Founder && m_raidBattleInfo.RescueStatus == 2;
        // Because RescueStatus 2 also selects the OK-only branch, this notice appears together
        // with the OK button.
        m_rescueRequested.gameObject.SetActive(rescueRequested);

    }
}
