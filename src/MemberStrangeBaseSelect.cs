/*
 * Lists the player's units in pages of 54 icons so one can be picked as the base unit, which is
 * then handed to MemberStrange before moving on to the member select panel. Awake waits for the
 * tutorial controller, which queues StateInitialize. That loads the units, then the parties, and
 * only then sorts and draws the page and runs the callback stored by StartActive. Sorting, paging
 * and the sort dialog each restart one drawing coroutine. It clears the grid, adds one icon per
 * frame and labels each icon with the parties it belongs to.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MemberStrangeBaseSelect : MonoBehaviour
{
    //一ページに表示するユニットの数
    private const int UNIT_DISP_MAX = 54;
    [SerializeField]
    private MemberStrange m_MemberStrange;
    [SerializeField]
    private UIGrid m_Grid;
    [SerializeField]
    private UILabel m_UnitListMax;
    [SerializeField]
    private GameObject m_MemberSelect;
    [SerializeField]
    private UILabel m_PageLabel;
    [SerializeField]
    private UILabel m_SortLabel;
    [SerializeField]
    private GameObject m_LeftArrow;
    [SerializeField]
    private GameObject m_RightArrow;
    [SerializeField]
    private UIScrollView m_View;
    [SerializeField]
    private GameObject m_PartyLabel;

    List<Unit> m_DispUnit = new List<Unit>();

    Unit[] m_UnitList;
    private int m_currentSortField;
    private int m_currentSortDir;
    int m_Page;
    int m_PageMax;
    System.Action m_state;
    System.Action m_InitState;
    Party[] m_Party;
    TutorialPhaseController m_tutorialPhaseCtl = null;
    bool m_init = false;
    IEnumerator m_coroutine;

    /// <summary>
    /// 編成画面から戻ってアクティブになった時の状態初期化
    /// </summary>
    /// <param name="callback">コールバック</param>
    public void StartActive(System.Action callback)
    {
        gameObject.SetActive(true);
        // The callback is invoked from StateInitialize once the party list has loaded.
        m_InitState = callback;
    }

    //-------------------- Mono ---------------------

    // Use this for initialization
    void Awake()
    {
        m_state = null;

        TutorialPhaseController.GetInstanceAsync(
            this,
            (ctl) =>
            {
                m_tutorialPhaseCtl = ctl;
                // m_init gates icon presses, so taps made before the tutorial controller arrives
                // are ignored.
                m_init = true;
                m_state = StateInitialize;
            }
        );
    }
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (null != m_state)
        {
            m_state();
        }
    }

    /// <summary>
    /// ステート初期化
    /// </summary>
    void StateInitialize()
    {
        DataManager.Instance.GetUnitsWithWeaponList()
        .Then(unitList =>
        {
            // この導線上は固定チュートリアルがセットされているので
            // 6体持っていない場合はもうチュートリアルを進められない
            if (m_tutorialPhaseCtl.IsShown && (int)TutorialProgress.CurrentPhaseNo == 14 && unitList.Length < 6) //MENU_TUTORIAL_DIARY_MEMBER_STRANGE_BEGIN
            {
                // Only when the tutorial is shown at phase 14 with fewer than six units is the
                // phase advanced and this panel's events handed to the tutorial controller.
                m_tutorialPhaseCtl.ShowNextPhase(null, false, true);
                m_tutorialPhaseCtl.OverrideEvent<MemberStrangeBaseSelect>(this);
            }

            m_UnitList = unitList;
            m_UnitListMax.text = string.Format("{0}/{1}", m_UnitList.Length, DataManager.Instance.User.MaxUnits);
            m_Page = 0;
            // Integer division gives the last zero-based page. For example, 110 units gives 109 /
            // 54 = 2, so there are three pages labelled 1/3. 54 units gives 0, one page with both
            // arrows hidden. An empty list gives -1 / 54 = 0, because C# truncates toward zero.
            m_PageMax = (m_UnitList.Length - 1) / UNIT_DISP_MAX;
            m_PageLabel.text = string.Format("{0}/{1}", m_Page + 1, m_PageMax + 1);
            m_LeftArrow.SetActive(false);
            m_RightArrow.SetActive(false);
            if (0 < m_PageMax)
            {
                m_LeftArrow.SetActive(true);
                m_RightArrow.SetActive(true);
            }

            // SetPartyObject reads the party list while icons are drawn, so drawing starts only
            // inside this second callback.
            DataManager.Instance.GetPartyListAndUpdateUnitCache()
            .Then(parties =>
            {
                m_Party = parties;

                SortDispUnitIcon();

                //表示更新
                if (null != m_InitState)
                {
                    m_InitState();
                }
            })
            .Catch(ex =>
            {
                // Either load failure leaves the screen by going to the Home scene.
                CommonUIMain.GotoNextScene("Home");
            });
        })
        .Catch(ex =>
        {
            CommonUIMain.GotoNextScene("Home");
        });

        // Cleared right away so Update does not start the asynchronous load again; the results
        // arrive later through the callbacks.
        m_state = null;
    }




    /// <summary>
    /// 表示するユニットをソートする
    /// </summary>
    void SortDispUnitIcon()
    {
        string sortName;
        string sortDirName;
        int sortType;

        // The whole list is re-sorted by the stored setting on every page change, and the returned
        // sortType decides which value the icons show.
        m_UnitList = CommonUIMain.SortUnitsByCurrentSetting(m_UnitList, out sortName, out sortDirName, out sortType);
        m_SortLabel.text = string.Format("{0} / {1}", sortName, sortDirName);


        // Stopping the previous drawing coroutine keeps two of them from adding icons to the grid
        // at once.
        if (m_coroutine != default(IEnumerator))
        {
            StopCoroutine(m_coroutine);
        }
        m_coroutine = DispUnitIcon(m_Page, sortType);
        StartCoroutine(m_coroutine);
    }

    /// <summary>
    /// メンバー強化前のユニットを列挙する
    /// </summary>
    IEnumerator DispUnitIcon(int page, int sortType)
    {
        //古いアイコンを削除
        DestoryIcon();

        //表示ブロック取得
        int start = page * UNIT_DISP_MAX;
        // A page past the end leaves the grid empty, because the old icons are already destroyed;
        // with no units, page 0 starts at 0 and ends here.
        if (start >= m_UnitList.Length)
        {
            yield break;
        }
        int end = start + UNIT_DISP_MAX;
        // The last page is clamped: page 2 of 110 units runs from index 108 up to 110, which is
        // two icons.
        if (end >= m_UnitList.Length)
        {
            end = m_UnitList.Length;
        }

        //表示対象分表示
        m_DispUnit.Clear();
        for (int i = start; i < end; i++)
        {
            if (i >= m_UnitList.Length)
            {
                break;
            }
            m_DispUnit.Add(m_UnitList[i]);
        }

        IconBase.DISP_TYPE type;
        // Sort types 6, 5 and 3 show attack, HP and cost; any other sort type shows level.
        if(sortType == 6){
            type = IconBase.DISP_TYPE.ATK;
        }
        else if(sortType == 5){
            type = IconBase.DISP_TYPE.HP;
        }
        else if(sortType == 3){
            type = IconBase.DISP_TYPE.COST;
        }
        else
        {
            type = IconBase.DISP_TYPE.LV;
        }

        bool alreadyResetPos = false;
        foreach (Unit unit in m_DispUnit)
        {
            GameObject tmp;
            tmp = UnitIcon.CreateInstance(unit, null, gameObject, type);
            m_Grid.AddChild(tmp.transform);
            tmp.transform.localScale = Vector3.one;
            tmp.GetComponent<BoxCollider>().size = new Vector3(m_Grid.cellWidth, m_Grid.cellHeight, 0);
            SetPartyObject(tmp.GetComponent<UnitIcon>());

            // Repositioning after each icon keeps the grid laid out while the page fills over
            // several frames. The scroll is reset to its start only once, after the first icon, so
            // later icons do not move the view back.
            m_Grid.Reposition();
            if (!alreadyResetPos)
            {
                m_View.UpdateScrollbars();
                m_View.SetDragAmount(0, 0, false);
                alreadyResetPos = true;
            }
            yield return null;
        }
    }

    void DestoryIcon()
    {
        foreach (Transform t in m_Grid.GetChildList())
        {
            // Detaching first takes the icon out of the grid's child list at once, because Destroy
            // removes the object only at the end of the frame.
            t.parent = null;
            Destroy(t.gameObject);
        }
    }

    public void OnUnitListNextPage()
    {
        SoundManager.Instance.PlaySE(SoundManager.SE_02);
        m_Page++;
        // Paging wraps, so going next from the last page returns to page 0.
        if (m_Page > m_PageMax)
        {
            m_Page = 0;
        }
        SortDispUnitIcon();
        m_PageLabel.text = string.Format("{0}/{1}", m_Page + 1, m_PageMax + 1);
    }

    public void OnUnitListPrevPage()
    {
        SoundManager.Instance.PlaySE(SoundManager.SE_02);
        m_Page--;
        if (0 > m_Page)
        {
            // Going back from page 0 wraps to the last page.
            m_Page = m_PageMax;
        }
        SortDispUnitIcon();
        m_PageLabel.text = string.Format("{0}/{1}", m_Page + 1, m_PageMax + 1);
    }

    private void OnIconPressRelease(GameObject obj)
    {
        if (!m_init)
        {
            return;
        }

        SoundManager.Instance.PlaySE(SoundManager.SE_02);
        //基礎ユニットを渡す
        m_MemberStrange.BaseUnit = obj.GetComponent<UnitIcon>().UnitData;
        //次の画面へ遷移
        CommonUIMain.GotoNextPanel(gameObject, m_MemberSelect,
            () =>
            {
                DestoryIcon();
                m_MemberSelect.GetComponent<MemberStrangeSelect>().StateInitialize(null);
            },
            () =>
            {
                //戻りはメンバー選択画面からベース選択画面に戻す
                m_MemberSelect.GetComponent<MemberStrangeSelect>().ReturnBaseSelect();
            },
            () =>
            {
                StateInitialize();
            });

        if (m_tutorialPhaseCtl.IsShown)
        {
            m_tutorialPhaseCtl.ShowNextStep();
        }
    }


    public void OpenSortDialog()
	{
		SoundManager.Instance.PlaySE(SoundManager.SE_02);

        CommonUIMain.OpenUnitSortWindow(
            gameObject,
            m_UnitList,
            (sortField, sortDir, sortType, sorted) =>
            {
                // The dialog returns an already sorted list, so drawing restarts at page 0 without
                // sorting again, and m_PageMax is left unchanged.
                m_SortLabel.text = string.Format("{0} / {1}", sortField, sortDir);
                m_UnitList = sorted;
                m_Page = 0;


                if (m_coroutine != default(IEnumerator))
                {
                    StopCoroutine(m_coroutine);
                }
                m_coroutine = DispUnitIcon(m_Page, sortType);
                StartCoroutine(m_coroutine);
                m_PageLabel.text = string.Format("{0}/{1}", m_Page + 1, m_PageMax + 1);
            }
        );
	}

    //アイコンに所属中Party情報を付与する
    private void SetPartyObject(UnitIcon unitIcon)
    {
        // Letters are chosen by party index, so the first party shows A.
        var labels = new string[] { "A", "B", "C", "D", "E", "ア" };

        //PartyのラベルをUnitIconに付与する
        Transform partyTransform = null;

        // 所属ParyとテキストのUIを設定
        for (var partyNo = 0; partyNo < m_Party.Length; partyNo++)
        {
            List<Unit> partyMember = m_Party[partyNo].GetMember();
            for (var i = 0; i < partyMember.Count; i++)
            {
                if (partyMember[i] == null)
                {
                    continue;
                }

                if (partyMember[i].ID != unitIcon.UnitData.ID)
                {
                    continue;
                }

                //同じUnitがLeaderになること無い想定
                if (null == partyTransform)
                {
                    GameObject o = Instantiate(m_PartyLabel) as GameObject;
                    o.SetActive(true);
                    o.transform.parent = unitIcon.transform;
                    o.transform.localPosition = new Vector3(0f, -66f, 0f);
                    o.transform.localScale = Vector3.one;

                    if (i == (int)Party.MEMBER_CATEGORY.LEADER)
                    {
                        o.GetComponent<UILabel>().text = string.Format("[ce4054]{0}", labels[partyNo]);
                    }
                    else
                    {
                        o.GetComponent<UILabel>().text = string.Format("[ffffff]{0}", labels[partyNo]);
                    }

                    partyTransform = o.transform;
                }
                else if (i == (int)Party.MEMBER_CATEGORY.LEADER)
                {
                    var label = partyTransform.GetComponent<UILabel>();
                    label.text = string.Format("[ffffff]{0}/[ce4054]{1}", label.text, labels[partyNo]);
                }
                else
                {
                    var label = partyTransform.GetComponent<UILabel>();
                    label.text = string.Format("[ffffff]{0}/[ffffff]{1}", label.text, labels[partyNo]);
                }
            }
        }

        // サポート助っ人に設定されているかのチェック
        if (unitIcon.UnitData.ID == DataManager.Instance.User.ReinforcementUnitId)
        {
            //初期値とサポート部隊なので、ほかの部隊が編成されていても必ず助が一番上になる

            if (null == partyTransform)
            {
                // The support unit gets a label of its own when it is in no party.
                GameObject o = Instantiate(m_PartyLabel) as GameObject;
                o.SetActive(true);
                o.transform.parent = unitIcon.transform;
                o.transform.localPosition = new Vector3(0f, -66f, 0f);
                o.transform.localScale = Vector3.one;
                o.GetComponent<UILabel>().text = string.Format("[6acd00]助");

                partyTransform = o.transform;
            }
            else
            {
                var label = partyTransform.GetComponent<UILabel>();
                // Otherwise the support mark is appended on a new line after the party letters.
                label.text += string.Format("[6acd00]\n助");
            }
        }
    }
}
