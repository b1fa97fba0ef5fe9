/*
 * A list item that shows one ranking-history entry, with the event name from MstEvent, the rank
 * and the points. When clicked, it passes the entry's event code to OnSelectFunc.
 */
using UnityEngine;
using System;

public class RankingResultButton : MonoBehaviour
{
    [SerializeField]
    private UILabel m_rankingTitle;

    [SerializeField]
    private UILabel m_rank;

    [SerializeField]
    private UILabel m_point;

    /// <summary>
    /// イベント情報
    /// </summary>
    private RankingHistory m_rankingHistory;

    public Action<string> OnSelectFunc;

	/// <summary>
	/// Use this for initialization
	/// </summary>
	void Awake()
    {
    }

	void Start()
    {
    }

    /// <summary>
    /// Update is called every frame, if the MonoBehaviour is enabled.
    /// </summary>
    void Update()
    {
    }

    /// <summary>
    /// イベント情報セッタ
    /// </summary>
    public RankingHistory RankingHistory
    {
        get
        {
            return m_rankingHistory;
        }
        set
        {
            // Assigning the history immediately redraws the labels, so the three labels must be
            // wired before the setter is used.
            m_rankingHistory = value;
            UpdateLabel();
        }
    }

    /// <summary>
    /// ラベル更新
    /// </summary>
    private void UpdateLabel()
    {
        MstEvent mstEvent = MstEvent.FindByCode(m_rankingHistory.MstEventCode);
        m_rankingTitle.text = mstEvent.Name;
        // A rank of 0 or below counts as unranked and shows dashes, for example "- 位" and "- "
        // followed by the point unit. Rank 12 with 3400 points shows "12 位" and "3400" followed by
        // the unit.
        if (m_rankingHistory.Rank > 0)
        {
            m_rank.text = string.Format("{0} 位", m_rankingHistory.Rank);
            m_point.text = string.Format("{0} {1}", m_rankingHistory.Point, mstEvent.PointUnit);
        }
        else
        {
            m_rank.text = "- 位";
            m_point.text = "- {0}".FormatWith(mstEvent.PointUnit);
        }
    }
    
    /// <summary>
    /// 決定.
    /// </summary>
    public void OnSelect()
    {
        // Clicks before a handler is assigned are ignored.
        if( OnSelectFunc == null )
        {
            return;
        }

        OnSelectFunc(m_rankingHistory.MstEventCode);
    }

}
