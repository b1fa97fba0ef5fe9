/*
 * Debug screen for changing a unit's level: it lists the user's units from the server, shows the
 * one clicked and sends a new level. Update calls whatever delegate is in m_currentState each
 * frame, and each state sets the next one or null. The flow is therefore Init, then DrawUnitList,
 * then idle until a click sets DrawCurrentUnit. A successful Submit goes back to Init.
 */
using UnityEngine;
using System;
using Belrador.System.API;

public class DebugUpdateUnit : MonoBehaviour
{
    [SerializeField]
    private SDUnit m_sdUnit;

    [SerializeField]
    private UITexture m_face;

    [SerializeField]
    private UILabel m_unitName;

    [SerializeField]
    private UIInput m_unitLevel;

    [SerializeField]
    private UIGrid m_grid;

    [SerializeField]
    private GameObject m_listTemplate;

    private Belrador.System.API.Common.UnitInfo m_currentUnit;
    private Action m_currentState;

    private void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
        m_currentState = State_Init;
    }

    // Update is called once per frame
    void Update()
    {
        if (m_currentState != null)
        {
            m_currentState();
        }
    }

    private void State_Init()
    {
        // 初期化
        m_unitName.text = "***";
        m_unitLevel.value = string.Empty;
        m_face.mainTexture = null;
        m_sdUnit.UnitData = null;
        // Every grid child except the template is removed. Detaching before Destroy takes it out
        // of the grid at once, since Destroy only takes effect at the end of the frame, so the
        // next list build starts empty.
        foreach (Transform trans in m_grid.GetChildList())
        {
            if (trans.gameObject == m_listTemplate)
            {
                // スルー
                continue;
            }
            trans.parent = null;
            GameObject.Destroy(trans.gameObject);
        }
        // The template stays hidden; each clone is activated when it is made.
        m_listTemplate.SetActive(false);

        m_currentState = State_DrawUnitList;
    }

    // ユニットリストの表示
    private void State_DrawUnitList()
    {
        // The request is sent once, because the state is cleared right after the call; rows are
        // built only when the response arrives.
        Server.Instance.UnitList().Then(res =>
        {
            var unitArray = res.Data.UnitList;
            foreach (var unit in unitArray)
            {
                var unitPrefab = UnityEngine.Object.Instantiate(m_listTemplate) as GameObject;
                unitPrefab.SetActive(true);
                m_grid.AddChild(unitPrefab.transform);
                unitPrefab.transform.localScale = Vector2.one;
                var label = unitPrefab.GetComponent<UILabel>();
                label.text = string.Format("[{0}] {1}={2} (Lv.{3})", unit.MstUnitCode, unit.MstUnit.FirstName, unit.MstUnit.LastName, unit.Lv);

                var button = unitPrefab.GetComponent<UIButton>();
                // A click stores that row's unit and schedules State_DrawCurrentUnit for the next
                // Update.
                EventDelegate.Set(button.onClick, Bind(unit, u =>
                {
                    m_currentUnit = u;
                    Debug.Log(u.MstUnit.FirstName);
                    m_currentState = State_DrawCurrentUnit;
                }));
            }
            m_grid.Reposition();
        });

        m_currentState = null;
    }

    // 現在のユニットを画面に反映
    private void State_DrawCurrentUnit()
    {
        // Runs once, then clears the state so the display is not rewritten every frame.
        m_face.mainTexture = m_currentUnit.MstUnit.FaceIcon;
        m_unitName.text = m_currentUnit.MstUnit.FullName;
        m_unitLevel.value = m_currentUnit.Lv.ToString();
        m_sdUnit.UnitData = m_currentUnit.ToUnit();
        m_currentState = null;
    }

    public void Submit()
    {
        // Requires a unit to have been selected first, or m_currentUnit is null. A level that
        // validate refuses is not sent.
        if (!validate(m_unitLevel, "レベル"))
        {
            return;
        }
        int id = m_currentUnit.Id;
        int level = m_unitLevel.value.ToInteger();
        Debug.Log(string.Format("id: {0}, lv: {1}", id, level));

        Server.Instance.DebugSetUnitsLv(id, level, res =>
        {
            ErrorDialog.OpenErrorDialog(gameObject, "Update unit", string.Format("ユニットのレベルを{0}に変更しました。", level));
            // After the server confirms, returning to State_Init clears the screen and reloads the
            // list so it shows the new level.
            m_currentState = State_Init;
        });
    }

    private bool validate(UIInput target, string name)
    {
        // A value that fails IsNumeric is rejected before the empty check; either failure opens a
        // dialog and returns false.
        if (!target.value.IsNumeric())
        {
            ErrorDialog.OpenErrorDialog(gameObject, "入力エラー", string.Format("{0} は数値で入力してください", name));
            return false;
        }
        if (target.value == string.Empty)
        {
            ErrorDialog.OpenErrorDialog(gameObject, "入力エラー", string.Format("{0} を入力してください", name));
            return false;
        }
        return true;
    }

    public void Back()
    {
        SysLoad.SceneLoad("OtherFeaturesMenu");
    }

    // 引数を束縛したコールバックを返す
    EventDelegate.Callback Bind<T>(T param, Action<T> lambda)
    {
        return () =>
        {
            lambda(param);
        };
    }
}
