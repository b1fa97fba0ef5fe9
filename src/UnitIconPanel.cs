/*
 * Shows one unit's battle icon. It moves the unit's own face texture under this panel, turns on
 * marker objects for element, rarity and job, and shows the unit's SP gauge and stock. SetData
 * fills an unused panel. ChangeSetData first destroys the face and hides all markers it set, then
 * fills the panel again or shows an empty slot when unit_main is null. Each SpGaugeUpdate call
 * refreshes the bar, the label, a grey face during mental break and the stock-ready tween. Touch
 * handlers lock onto the unit or trigger its special skill through BattleMain.
 */
using UnityEngine;

public class UnitIconPanel : MonoBehaviour
{
    /// <summary>
    /// Exactly one of each marker group is switched on per unit; unknown values leave the whole
    /// group off.
    /// </summary>
    [SerializeField]
    private GameObject m_FaceIcon;
    [SerializeField]
    private GameObject m_Base;
    [SerializeField]
    private GameObject m_Empty;
    [SerializeField]
    private GameObject m_RareN;
    [SerializeField]
    private GameObject m_RareR;
    [SerializeField]
    private GameObject m_RareHR;
    [SerializeField]
    private GameObject m_RareSR;
    [SerializeField]
    private GameObject m_FIG;
    [SerializeField]
    private GameObject m_KNI;
    [SerializeField]
    private GameObject m_CLE;
    [SerializeField]
    private GameObject m_MAG;
    [SerializeField]
    private GameObject m_ARC;
    [SerializeField]
    private GameObject m_MAR;
    [SerializeField]
    private GameObject m_Fire;
    [SerializeField]
    private GameObject m_Water;
    [SerializeField]
    private GameObject m_Thunder;

    [SerializeField]
    private UIProgressBar m_ProgressBar;
    [SerializeField]
    private UILabel m_SpGaugelabel;
    [SerializeField]
    private GameObject m_Stock;
    [SerializeField]
    private GameObject m_StockOk;

    /// <summary>
    /// Played forward when SP stock becomes available and in reverse when it runs out.
    /// </summary>
    [SerializeField]
    private TweenPosition m_TweenPostion;
    [SerializeField]
    private TweenAlpha m_TweenAlpha;

    /// <summary>
    /// Touch highlight, switched on and off together with m_TouchTexture.
    /// </summary>
    [SerializeField]
    private TweenAlpha m_TouchTween;
    [SerializeField]
    private UITexture m_TouchTexture;

    private UITexture m_FaceTexture;
    /// <summary>
    /// True while the face is grey, so the colour is written only when the mental-break state
    /// changes.
    /// </summary>
    private bool m_FaceChangeFlag;

    private BattleMain m_BattleMain = null;
    private UnitMain m_UnitMain = null;
    private OperationPanel m_OperationPanel = null;

    void Start()
    {
        m_OperationPanel = GetComponentInParent<OperationPanel>();
    }

    public void SetData(BattleMain b_main, UnitMain unit_main)
    {
        m_BattleMain = b_main;
        m_UnitMain = unit_main;
        // The face is moved out of the unit, not copied: it is reparented with a fixed offset (7,
        // 0, 0), zero rotation and unit scale. SetData hides no markers first, so it expects all
        // of them to be off.
        Transform trans = unit_main.transform.FindChild("FaceIcon/Face");
        trans.parent = m_FaceIcon.transform;
        trans.gameObject.SetActive(true);
        trans.localPosition = new Vector3(7, 0, 0);
        trans.transform.localEulerAngles = new Vector3(0, 0, 0);
        trans.transform.localScale = new Vector3(1, 1, 1);
        m_FaceTexture = trans.GetComponent<UITexture>();
        m_FaceChangeFlag = false;

        m_Empty.SetActive(false);
        m_Base.SetActive(true);
        switch (unit_main.Unit.Attribute.Element)
        {
            case CharacterData.ElementAttribute.FIRE: m_Fire.SetActive(true); break;
            case CharacterData.ElementAttribute.WATER: m_Water.SetActive(true); break;
            case CharacterData.ElementAttribute.THUNDER: m_Thunder.SetActive(true); break;
            default: break;
        }
        switch (unit_main.Unit.Attribute.RareRank)
        {
            case CharacterData.RareRank.N: m_RareN.SetActive(true); break;
            case CharacterData.RareRank.R: m_RareR.SetActive(true); break;
            case CharacterData.RareRank.HR: m_RareHR.SetActive(true); break;
            case CharacterData.RareRank.SR: m_RareSR.SetActive(true); break;
            default: break;
        }
        switch (unit_main.Unit.Attribute.Job)
        {
            case CharacterData.JobType.FIG: m_FIG.SetActive(true); break;
            case CharacterData.JobType.KNI: m_KNI.SetActive(true); break;
            case CharacterData.JobType.CLE: m_CLE.SetActive(true); break;
            case CharacterData.JobType.MAG: m_MAG.SetActive(true); break;
            case CharacterData.JobType.ARC: m_ARC.SetActive(true); break;
            case CharacterData.JobType.MAR: m_MAR.SetActive(true); break;
            default: break;
        }
    }

    public void ChangeSetData(BattleMain b_main, UnitMain unit_main)
    {
        m_BattleMain = b_main;
        m_UnitMain = unit_main;
        // Destroys the face moved here for the previous unit, so that unit no longer has its own
        // face object.
        Transform trans = m_FaceIcon.transform.FindChild("Face");
        if (null != trans)
        {
            Destroy(trans.gameObject);
        }

        m_Fire.SetActive(false);
        m_Water.SetActive(false);
        m_Thunder.SetActive(false);
        m_RareN.SetActive(false);
        m_RareR.SetActive(false);
        m_RareHR.SetActive(false);
        m_RareSR.SetActive(false);
        m_FIG.SetActive(false);
        m_KNI.SetActive(false);
        m_CLE.SetActive(false);
        m_MAG.SetActive(false);
        m_ARC.SetActive(false);
        m_MAR.SetActive(false);
        // An empty slot shows the empty frame, a zero bar and label, and the stock tween in
        // reverse.
        if (null == m_UnitMain)
        {
            m_Empty.SetActive(true);
            m_Base.SetActive(false);

            m_ProgressBar.value = 0f;
            m_SpGaugelabel.text = "0";
            SpGaugeOff();
        }
        else
        {
            trans = unit_main.transform.FindChild("FaceIcon/Face");
            trans.parent = m_FaceIcon.transform;
            trans.gameObject.SetActive(true);
            trans.localPosition = new Vector3(7, 0, 0);
            trans.transform.localEulerAngles = new Vector3(0, 0, 0);
            trans.transform.localScale = new Vector3(1, 1, 1);
            m_FaceTexture = trans.GetComponent<UITexture>();
            m_FaceChangeFlag = false;

            // SpGauge is divided by 100 for the progress bar; the label shows the stock count.
            m_ProgressBar.value = m_UnitMain.Unit.NowStatus.SpGauge / 100;
            m_SpGaugelabel.text = string.Format("{0}", m_UnitMain.Unit.NowStatus.SpStock);
            m_Empty.SetActive(false);
            m_Base.SetActive(true);

            switch (unit_main.Unit.Attribute.Element)
            {
                case CharacterData.ElementAttribute.FIRE: m_Fire.SetActive(true); break;
                case CharacterData.ElementAttribute.WATER: m_Water.SetActive(true); break;
                case CharacterData.ElementAttribute.THUNDER: m_Thunder.SetActive(true); break;
                default: break;
            }
            switch (unit_main.Unit.Attribute.RareRank)
            {
                case CharacterData.RareRank.N: m_RareN.SetActive(true); break;
                case CharacterData.RareRank.R: m_RareR.SetActive(true); break;
                case CharacterData.RareRank.HR: m_RareHR.SetActive(true); break;
                case CharacterData.RareRank.SR: m_RareSR.SetActive(true); break;
                default: break;
            }
            switch (unit_main.Unit.Attribute.Job)
            {
                case CharacterData.JobType.FIG: m_FIG.SetActive(true); break;
                case CharacterData.JobType.KNI: m_KNI.SetActive(true); break;
                case CharacterData.JobType.CLE: m_CLE.SetActive(true); break;
                case CharacterData.JobType.MAG: m_MAG.SetActive(true); break;
                case CharacterData.JobType.ARC: m_ARC.SetActive(true); break;
                case CharacterData.JobType.MAR: m_MAR.SetActive(true); break;
                default: break;
            }
        }
    }

    private void FaceGreyColorChange()
    {
        // The face turns grey when MENTALBREAK starts and white again when it ends.
        if (!m_FaceChangeFlag)
        {
            if (m_UnitMain.Unit.NowStatus.GetBadState(CharacterStatus.BadState.MENTALBREAK))
            {
                m_FaceTexture.color = Color.grey;
                m_FaceChangeFlag = true;
            }
        }
        else
        {
            if (!m_UnitMain.Unit.NowStatus.GetBadState(CharacterStatus.BadState.MENTALBREAK))
            {
                m_FaceTexture.color = Color.white;
                m_FaceChangeFlag = false;
            }
        }
    }

    /// <summary>
    /// SP更新
    /// </summary>
    public bool SpGaugeUpdate()
    {
        FaceGreyColorChange();
        // Needs m_UnitMain to be set, so it must not be called for an empty slot.
        m_ProgressBar.value = m_UnitMain.Unit.NowStatus.SpGauge / 100;
        m_SpGaugelabel.text = string.Format("{0}", m_UnitMain.Unit.NowStatus.SpStock);
        // The ready state is read from m_StockOk.activeSelf. E.g. stock going from 0 to 1 plays
        // the tweens forward and returns true once, later frames with stock still above 0 return
        // false, and stock back at 0 plays them in reverse.
        if (!m_StockOk.activeSelf)
        {
            if (0 < m_UnitMain.Unit.NowStatus.SpStock)
            {
                m_TweenPostion.PlayForward();
                m_TweenAlpha.PlayForward();
                m_Stock.SetActive(false);
                m_StockOk.SetActive(true);
                return true;
            }
        }
        else
        {
            if (m_UnitMain.Unit.NowStatus.SpStock == 0)
            {
                m_TweenPostion.PlayReverse();
                m_TweenAlpha.PlayReverse();
                m_Stock.SetActive(true);
                m_StockOk.SetActive(false);
            }
        }
        return false;
    }

    private void SpGaugeOff()
    {
        m_TweenPostion.PlayReverse();
        m_TweenAlpha.PlayReverse();
        m_Stock.SetActive(true);
        m_StockOk.SetActive(false);
    }

    public void SetCharacterUnitPanel()
    {
        // Touches are ignored before data is set, while paused, and on an empty slot.
        if (null == m_BattleMain) { return; }
        if (m_BattleMain.GetPause) { return; }
        if (null == m_UnitMain) { return; }

        m_BattleMain.SetLockOn(m_UnitMain);
        // The parent panel is told first and this panel's highlight is switched on after it.
        m_OperationPanel.PanelTweenEnd(this);
        PanelTweenStart();
        SoundManager.Instance.PlaySE(SoundManager.SE_01);
    }

    public void PanelTweenEnd()
    {
        m_TouchTexture.enabled = false;
        m_TouchTween.enabled = false;
    }

    public void PanelTweenStart()
    {
        m_TouchTexture.enabled = true;
        m_TouchTween.enabled = true;
    }

    public void SetSpecialSkill()
    {
        // The tutorial trigger is set even when paused or empty; m_BattleMain must already be
        // assigned by SetData or ChangeSetData.
        m_BattleMain.TutorialTrigger = 1;
        if (m_BattleMain.GetPause) { return; }
        if (null == m_UnitMain) { return; }

        m_UnitMain.SetSpecialSkill();
    }
}
