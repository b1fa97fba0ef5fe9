/*
 * Popup for choosing a sort field and direction. Each frame, Update first searches the children
 * for toggle groups named Fields and SortDirections and wires their click handlers; after that it
 * redraws the selection whenever it is marked invalid. Choosing a direction only records it.
 * Choosing a field hides and destroys the popup, builds a new TSorter from the current values,
 * goes back through CommonUIMain and passes the sorter to OnDecision.
 */
using System;
using UnityEngine;

/// <summary>
/// ソート画面 共通クラスです
/// </summary>
public class SorterMainBase<TClass, TSorter, TField> : BelradorUIPopup
	where TClass : ISortable
	where TSorter : SorterBase<TClass>, new()
	where TField : SortFieldBase
{
	// 表示するソート項目
	[SerializeField]
	private ToggleGroup m_fieldGroup;

	[SerializeField]
	private ToggleGroup m_directionGroup;

	private TSorter m_sorter;

	public TSorter sorter {
		set {
			m_sorter = value;

			// Copies the given sorter's field and direction as the starting selection and forces a
			// redraw; without this, both start at 1.
			m_currentField = m_sorter.TargetField;
			m_currentDirection = m_sorter.SortDirection;

			m_invalidate = true;
		}
	}

	public Action<TSorter> OnDecision { get; set; }

	private bool m_isInitialized;

	private bool m_invalidate = true;

	private int m_currentField = 1;
	private int m_currentDirection = 1;

	protected override void Awake ()
	{
		base.Awake ();
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update ()
	{
		if (!m_isInitialized) {
			Initialize ();
			return;
		}

		if (m_invalidate) {
			Draw ();
			m_invalidate = false;
		}
	}

	/// <summary>
	/// データ初期化
	/// </summary>
	private void Initialize ()
	{
		ToggleGroup[] inputList = base.gameObject.GetComponentsInChildren<ToggleGroup> ();
		foreach (ToggleGroup toggleGroup in inputList) {
			if ("Fields" == toggleGroup.name) {
				Debug.Log ("SorterMainBase.Initialize 'Fields' found(2).");
				m_fieldGroup = toggleGroup;
				m_fieldGroup.ClickEventHandler = this.SortFieldClicked;
			} else if ("SortDirections" == toggleGroup.name) {
				Debug.Log ("SorterMainBase.Initialize 'SortDirections' found(2).");
				m_directionGroup = toggleGroup;
				m_directionGroup.ClickEventHandler = this.SortDirectionClicked;
			}
		}
		// Initialization finishes only when both groups are set; until then Update retries every
		// frame and Draw never runs.
		if (null != m_fieldGroup	
			&& null != m_directionGroup) {
			m_isInitialized = true;
			Debug.Log ("SorterMainBase.Initialize finished.");
		}
	}

	/// <summary>
	/// 画面描画処理
	/// (初期表示、ソート項目・並び順の変更時に実行される)
	/// </summary>
	private void Draw ()
	{
		TField fieldToggle = m_fieldGroup.FindComponent<TField> ((field)=> field.SortField == m_currentField);
		// If no toggle carries the current value, the group's selection stays as it was.
		if(fieldToggle != null) {
			m_fieldGroup.Selected = fieldToggle.transform;
		}

		CommonSortDirection dirToggle = m_directionGroup.FindComponent<CommonSortDirection> ((dir)=> dir.SortDirection == m_currentDirection);
		if(dirToggle != null) {
			m_directionGroup.Selected = dirToggle.transform;
		}
	}

    /// <summary>
    /// ソート項目が選択されたときのコールバック
    /// </summary>
    public void SortFieldClicked ()
	{
		m_currentField = m_fieldGroup.Selected.GetComponent<TField>().SortField;
		Debug.Log ("*** selected sort field : " + m_currentField);

		// The popup is destroyed after hiding, and ExecuteBack runs before OnDecision. The sorter
		// handed over is a new one, not the one passed in through sorter.
		Hide (() => {
			Debug.Log (string.Format ("sort field : {0},  sort direction : {1}", m_currentField, m_currentDirection));
			var sorter = new TSorter ();
			sorter.TargetField = m_currentField;
			sorter.SortDirection = m_currentDirection;

			CommonUIMain.Instance.ExecuteBack();
			if (OnDecision != null) {
				OnDecision (sorter);
			}
		}, true);
	}

	/// <summary>
	/// ソート方向が選択された際のコールバック
	/// </summary>
	public void SortDirectionClicked ()
	{
		m_currentDirection = m_directionGroup.Selected.GetComponent<CommonSortDirection>().SortDirection;
		Debug.Log ("*** selected sort direction : " + m_currentDirection);
	}
}
