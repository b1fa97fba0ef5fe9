/*
 * Scene controller for the member strange screen that decides which of two child panels starts the
 * flow. After the base Start coroutine finishes, it redirects tutorial events to itself and queues
 * StateInitialize, which Update then runs once on a later frame. If the scene was entered with a
 * parameter, that parameter becomes BaseUnit and the member select panel starts directly.
 * Otherwise the base select panel opens and the member panel is hidden.
 */
using UnityEngine;
using System.Collections;

public class MemberStrange : BelradorUIMain
{
	static public readonly string SceneName = "MemberStrange";

    [SerializeField]
    private MemberStrangeBaseSelect m_BaseSelect;
    [SerializeField]
    private GameObject m_MemberSelect;
    private System.Action m_state;
    private Unit m_BaseUnit;
    public Unit BaseUnit
    {
        set
        {
            m_BaseUnit = value;
        }
        get
        {
            return m_BaseUnit;
        }
    }

    //------------- Mono ----------------
    protected override void Awake()
    {
        base.Awake();

    }

    void Update()
    {
        if (null != m_state)
        {
            m_state();
        }
    }

    protected override IEnumerator Start()
    {
        yield return StartCoroutine(base.Start());

        //MenuTutorialStrangeMainをSupportに差し替える
        m_tutorialPhaseCtrl.OverrideEvent<MemberStrange>(this);

        m_state = StateInitialize;
    }


    // 初期化
    void StateInitialize()
    {
        //遷移した合成編成情報からの初期化
        if (CommonUIMain.CurrentParameter != null)
        {
            // The as cast leaves BaseUnit null when the parameter is not a Unit.
            m_BaseUnit = CommonUIMain.CurrentParameter as Unit;
            //合成相手選択画面を表示してそっちでスタートアップ画面の動作をする
            m_MemberSelect.SetActive(true);
            m_MemberSelect.GetComponent<MemberStrangeSelect>().StateInitialize(() =>
            {
                //共通UI表示
                CommonUI.ShowCommonUI(true, true, true, false);
            });
        }
        else
        {
            m_BaseSelect.StartActive(() =>
            {
                //共通UI表示
                CommonUI.ShowCommonUI(true, true, true, false);
            });
            m_MemberSelect.SetActive(false);
        }

        // Clearing the state makes this set-up run only once.
        m_state = null;
    }


}
