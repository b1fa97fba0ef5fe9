/*
 * Shows one reinforcement candidate as a selectable row and reports taps to its owner. Awake
 * fetches the tutorial phase controller asynchronously, and only when it arrives does the row hand
 * its button to that controller and set m_init. RowSelected ignores taps until then. Assigning
 * Reinforcement fills every label and the unit icon, and the owner chooses the friend or event
 * point icon afterwards.
 */
using UnityEngine;

/// <summary>
/// 援軍の列.
/// </summary>
public class ReinforcementRow : BelradorBehaviour
{
    /// <summary>
    /// 友達コードの表示名.
    /// </summary>
    [SerializeField]
    [AssertNotNull]
    private UILabel m_name;

    /// <summary>
    /// 援軍メッセージ.
    /// </summary>
    [SerializeField]
    [AssertNotNull]
    private UILabel m_message;

    /// <summary>
    /// 援軍ボタンのフレンドオブジェクト.
    /// </summary>
    [SerializeField]
    [AssertNotNull]
    private GameObject m_Friend;

    /// <summary>
    /// 援軍ボタンのゲストオブジェクト.
    /// </summary>
    [SerializeField]
    [AssertNotNull]
    private GameObject m_Guset;

    /// <summary>
    /// ナイトレベル.
    /// </summary>
    [SerializeField]
    [AssertNotNull]
    private UILabel m_knightLvevel;

    /// <summary>
    /// 相対日時.
    /// </summary>
    [SerializeField]
    [AssertNotNull]
    private UILabel m_logindate;

    /// <summary>
    /// 奥義スキル名.
    /// </summary>
    [SerializeField]
    [AssertNotNull]
    private UILabel m_SpSkillName;

    /// <summary>
    /// 奥義スキルレベル.
    /// </summary>
    [SerializeField]
    [AssertNotNull]
    private UILabel m_SpSkillLevel;

    /// <summary>
    /// ユニットアイコン.
    /// </summary>
    [SerializeField]
    [AssertNotNull]
    private UnitIcon m_UnitIcon;

    /// <summary>
    /// プレイヤーポイントの友情ポイント.
    /// </summary>
    [SerializeField]
    [AssertNotNull]
    private UISprite m_friendPointIcon;

    /// <summary>
    /// プレイヤーポイントのイベントポイント.
    /// </summary>
    [SerializeField]
    [AssertNotNull]
    private UISprite m_eventPointIcon;

    /// <summary>
    /// 選択時処理.
    /// </summary>
    public System.Action<Reinforcement> OnSelectFunc;

    /// <summary>
    /// 援軍.
    /// </summary>
    private Reinforcement m_reinforcement;

    /// <summary>
    /// フェイズコントローラ.
    /// </summary>
    private TutorialPhaseController m_phaseCtl;

    /// <summary>
    /// 初期化済みフラグ.
    /// </summary>
    private bool m_init;

    /// <summary>
    /// Awake時の処理.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        TutorialPhaseController.GetInstanceAsync(this, ctl =>
        {
            m_phaseCtl = ctl;
            UIButton button = GetComponent<UIButton>();
            // The tutorial controller takes over the event of this row's button.
            m_phaseCtl.OverrideEvent(this, button);
            if (ctl.IsShown)
            {
                // While a tutorial is shown, the unit icon does not react to touch.
                m_UnitIcon.DisableTouch = true;
            }

            // Set last, so a tap is honoured only after the button has been handed over.
            m_init = true;
        });
    }

    /// <summary>
    /// 援軍.
    /// </summary>
    public Reinforcement Reinforcement
    {
        get
        {
            return this.m_reinforcement;
        }

        set
        {
            this.m_reinforcement = value;
            this.m_name.text = this.m_reinforcement.UserName;
            this.m_message.text = this.m_reinforcement.Comment;
            // Only the marker for the current kind is switched on; the other keeps whatever state
            // it already had.
            if (this.m_reinforcement.Friend)
            {
                this.m_Friend.SetActive(true);
            }
            else
            {
                this.m_Guset.SetActive(true);
            }

            this.m_knightLvevel.text = string.Format("騎士団 Lv.{0}", this.m_reinforcement.UserLv);
            this.m_logindate.text = this.m_reinforcement.RelativeLoginDateString;
            // The unit icon is for display only, with its lock and button displays turned off.
            this.m_UnitIcon.IconSource = this.m_reinforcement.ToUnit();
            this.m_UnitIcon.LockButtonDisp = false;
            this.m_UnitIcon.ButtonDisp = false;

            // スキルの表示.
            this.m_SpSkillName.text = string.Format("奥義 : {0}", m_reinforcement.JobSkill.Name);
            // JobSkill must be non-null, since its name and level feed the special skill labels.
            this.m_SpSkillLevel.text = string.Format("Lv.{0}", m_reinforcement.JobSkill.Level);
        }
    }

    /// <summary>
    /// 選択処理.
    /// </summary>
    public void RowSelected()
    {
        // Taps before initialisation, or with no handler set, are ignored without playing the
        // sound effect.
        if (!this.m_init)
        {
            return;
        }

        if (OnSelectFunc == null)
        {
            return;
        }

        SoundManager.Instance.PlaySE(SoundManager.SE_02);
        this.OnSelectFunc(m_reinforcement);
    }

    /// <summary>
    /// プレイヤーポイントのアイコンを、友情アイコンにする.
    /// </summary>
    public void SetFriendPointIcon()
    {
        // The two point icons are toggled together so that only one shows; a row on which neither
        // method is called keeps the prefab's state.
        this.m_friendPointIcon.gameObject.SetActive(true);
        this.m_eventPointIcon.gameObject.SetActive(false);
    }

    /// <summary>
    /// プレイヤーポイントのアイコンを、イベントポイントアイコンにする.
    /// </summary>
    public void SetEventPointIcon()
    {
        this.m_friendPointIcon.gameObject.SetActive(false);
        this.m_eventPointIcon.gameObject.SetActive(true);
    }
}
