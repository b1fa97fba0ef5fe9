/*
 * Hosts the ranking scene and shows one of two panels, chosen by the parameter passed with the
 * scene change. A caller builds a RankingPointParams and hands it to the scene change. After the
 * base Start finishes, Start arms StateInit, and Update runs it once on the next frame. StateInit
 * reads the parameter back from CommonUIMain.CurrentParameter, configures and activates either the
 * rank panel or the point reward panel, and stores the back action. BackButtonOnClick later runs
 * that stored action, so it relies on StateInit having run first.
 */
using System;
using System.Collections;
using RSG;
using UnityEngine;

/// <summary>
/// ランキングポイントメイン.
/// </summary>
public class RankingPointMain : BelradorUIMain
{
    /// <summary>
    /// シーン名.
    /// </summary>
    public static readonly string SceneName = "RankingPoint";

    /// <summary>
    /// 遷移モード.
    /// </summary>
    public enum MODE { HIGH_RANKER, POINT_REWARD, JIIYA_RANKING }

    /// <summary>
    /// ランキングポイント画面移行パラメータ.
    /// </summary>
    public class RankingPointParams
    {
        /// <summary>
        /// 表示するイベントのマスタコード.
        /// </summary>
        private string mstEventCode;

        /// <summary>
        /// 移行モード.
        /// </summary>
        private MODE mode;

        /// <summary>
        /// 戻るボタン押下時の処理.
        /// </summary>
        private Action m_backFunc;

        /// <summary>   /// 表示するイベントのマスタ.
        /// </summary>
        private MstEvent m_mstEvent;

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="mstEventCode">マスタイベントコード</param>
        /// <param name="mode">モード</param>
        public RankingPointParams(string mstEventCode, MODE mode, Action backFunc = null)
        {
            // The back action is optional; when it is null, StateInit falls back to returning to
            // the quest ranking view in the two event modes.
            this.mstEventCode = mstEventCode;
            this.mode = mode;
            this.m_backFunc = backFunc;
        }

        /// <summary>
        /// Leaves the event code and back action null; only the JIIYA_RANKING branch of StateInit
        /// reads neither of them.
        /// </summary>
        public RankingPointParams(MODE mode)
        {
            this.mode = mode;
        }

        public string MstEventCode
        {
            get
            {
                return this.mstEventCode;
            }

            set
            {
                this.mstEventCode = value;
            }
        }

        public MODE Mode
        {
            get
            {
                return this.mode;
            }

            set
            {
                this.mode = value;
            }
        }

        public Action BackFunc
        {
            get
            {
                return this.m_backFunc;
            }

            set
            {
                this.m_backFunc = value;
            }
        }

        public MstEvent MstEvent
        {
            get
            {
                // Only the two event modes carry an event code, so the getter throws
                // InvalidOperationException for JIIYA_RANKING before any lookup.
                if (this.mode != RankingPointMain.MODE.HIGH_RANKER && this.mode != RankingPointMain.MODE.POINT_REWARD)
                {
                    throw new InvalidOperationException("MstEventの参照はランキングイベントのみ可能です");
                }
                // The master is looked up once and cached; if FindByCode yields null, the lookup
                // repeats on every get.
                if (this.m_mstEvent == null)
                {
                    this.m_mstEvent = global::MstEvent.FindByCode(this.mstEventCode);
                }
                return this.m_mstEvent;
            }
        }

        public override string ToString()
        {
            // For example, code "A1" with POINT_REWARD formats as "A1, POINT_REWARD".
            return string.Format("{0}, {1}", this.mstEventCode, this.mode);
        }
    }

    /// <summary>
    /// ランキング表示信用.
    /// </summary>
    [SerializeField]
    [AssertNotNull]
    private GameObject m_rankingRankPanel;

    /// <summary>
    /// ポイント報酬表示信用.
    /// </summary>
    [SerializeField]
    [AssertNotNull]
    private GameObject m_pointRewardPanel;

    /// <summary>
    /// ランキングランク.
    /// </summary>
    [SerializeField]
    [AssertNotNull]
    private RankingRank m_rankingRank;

    /// <summary>
    /// ポイント報酬.
    /// </summary>
    [SerializeField]
    [AssertNotNull]
    private PointReward m_pointReward;

    /// <summary>
    /// 表示コントローラ.
    /// </summary>
    private Action m_currentState;

    /// <summary>
    /// 戻るボタン押下時の処理.
    /// </summary>
    private Action m_backButtonFunc;

    /// <summary>
    /// awake時の処理.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// start時の処理.
    /// </summary>
    /// <returns>nullの場合・・・処理終了</returns>
    protected override IEnumerator Start()
    {
        // The base start coroutine must complete before the common UI is hidden and the initial
        // state is armed.
        yield return StartCoroutine(base.Start());

        CommonUIMain.Instance.ShowCommonUI(false, false, false, false);

        // 初期処理フラグを立てる
        m_currentState = StateInit;
    }

    /// <summary>
    /// Update時の処理.
    /// </summary>
    private void Update()
    {
        // 呼び出し時指定のステートメソッドを実行する
        if (m_currentState != null)
        {
            // StateInit clears m_currentState as its first step, so it runs once for each time it
            // is armed.
            m_currentState();
        }
    }

    /// <summary>
    /// ステート初期化.
    /// </summary>
    private void StateInit()
    {
        // 初期処理フラグを降ろす
        m_currentState = null;

        // ランキングポイントに遷移要求時に渡したパラメータを取得する
        RankingPointParams param = ((RankingPointParams)CommonUIMain.CurrentParameter);

        // The cast throws InvalidCastException if the scene was entered with another parameter
        // type, and a null parameter fails when Mode is read. Each panel component receives its
        // code and mode before its panel is activated.
        switch (param.Mode)
        {
            case MODE.HIGH_RANKER:
                // A back action supplied by the caller wins; otherwise back returns to the quest
                // scene's ranking view.
                m_backButtonFunc = param.BackFunc ?? RankingQuestBack;
                m_rankingRank.MstEventCode = param.MstEventCode;
                m_rankingRank.Mode = RankingRank.MODE.EVENT;
                m_rankingRankPanel.SetActive(true);
                break;

            case MODE.POINT_REWARD:
                m_backButtonFunc = param.BackFunc ?? RankingQuestBack;
                m_pointReward.MstEventCode = param.MstEventCode;
                m_pointRewardPanel.SetActive(true);
                break;

            case MODE.JIIYA_RANKING:
                // This mode always returns home, ignoring any BackFunc in the parameter, and
                // passes no event code on to the rank component.
                m_backButtonFunc = JiiBack;
                m_rankingRank.Mode = RankingRank.MODE.JII;
                m_rankingRankPanel.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// 戻るボタン押下.
    /// </summary>
    public void BackButtonOnClick()
    {
        // m_backButtonFunc is null until StateInit has run, so a tap before that throws
        // NullReferenceException.
        this.m_backButtonFunc();
    }

    private void JiiBack()
    {
        SoundManager.Instance.PlaySE(SoundManager.SE_16);
        CommonUIMain.GotoNextScene("Home");
    }

    /// <summary>
    /// ランキング画面に戻る.
    /// </summary>
    private void RankingQuestBack()
    {
        SoundManager.Instance.PlaySE(SoundManager.SE_16);
        CommonUIMain.GotoNextScene("Quest", false, "Ranking");
    }
}
