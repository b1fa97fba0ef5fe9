/*
 * Steps through the TutorialPanel components found under this object, showing one at a time, and
 * reports completion once through the callback given to Begin. m_index holds the shown panel. Next
 * and Prev move past panels that IsSkipped rejects. Stepping beyond the last panel, or OnSkip,
 * calls Finish, after which every navigation call is ignored. StepCount is never below 1, so a
 * prefab with no panels still takes one Next before it finishes.
 */
using UnityEngine;

/// <summary>
/// チュートリアル1つ分の表示の流れ。子の TutorialPanel を1枚ずつ順に出し（次へ・前へのボタン、またはフェーズの
/// ShowNextStep で進む）、最後のパネルを過ぎるかスキップされると終わりを知らせる。
/// パネルを持たないもの（中身のないプレハブ）は空のパネル1枚として扱う。
/// </summary>
public class TutorialFlowController : MonoBehaviour, ITutorialController
{
	[SerializeField]
	private GameObject m_prevButton;

	[SerializeField]
	private GameObject m_nextButton;

	[SerializeField]
	private GameObject m_cover;

	private TutorialPanel[] m_panels = new TutorialPanel[0];

	/// <summary>
	/// -1 means no panel is shown yet; Begin resets it so its first Next lands on index 0 or the
	/// first panel not skipped.
	/// </summary>
	private int m_index = -1;

	private bool m_isFinished = false;

	private System.Action m_onFinished;

	// ======== Method =========

	private void Awake()
	{
		m_panels = GetComponentsInChildren<TutorialPanel>(true);
		if (m_nextButton != null)
		{
			EventDelegate.Add(m_nextButton.GetComponent<UIButton>().onClick, Next);
		}
		if (m_prevButton != null)
		{
			EventDelegate.Add(m_prevButton.GetComponent<UIButton>().onClick, Prev);
		}
	}

	/// <summary>
	/// 最初のパネルから始める。終わったら onFinished を呼ぶ。
	/// </summary>
	public void Begin(System.Action onFinished)
	{
		m_onFinished = onFinished;
		m_isFinished = false;
		m_index = -1;
		Next();
	}

	/// <summary>
	/// 次のパネルへ。最後のパネルの次で終わる。
	/// </summary>
	public void Next()
	{
		if (m_isFinished)
		{
			return;
		}
		int index = m_index + 1;
		// Example: with three panels, a resumed phase and panel 1 marked SkipInResume, Next from
		// index 0 goes straight to 2.
		while (index < StepCount && IsSkipped(index))
		{
			index++;
		}
		if (index >= StepCount)
		{
			Finish();
			return;
		}
		ShowPanel(index);
	}

	/// <summary>
	/// 前のパネルへ。最初のパネルではそのまま。
	/// </summary>
	public void Prev()
	{
		if (m_isFinished)
		{
			return;
		}
		int index = m_index - 1;
		while (index >= 0 && IsSkipped(index))
		{
			index--;
		}
		if (index < 0)
		{
			return;
		}
		ShowPanel(index);
	}

	/// <summary>
	/// 残りのパネルを飛ばして終える（TutorialTextPanel のスキップボタン）
	/// </summary>
	public void OnSkip()
	{
		if (m_isFinished)
		{
			return;
		}
		Finish();
	}

	private void ShowPanel(int index)
	{
		m_index = index;
		for (int i = 0; i < m_panels.Length; i++)
		{
			m_panels[i].gameObject.SetActive(i == index);
		}
		// With no panels, index 0 is still a valid step but has no panel to open.
		if (index < m_panels.Length)
		{
			m_panels[index].OpenPanel(this);
		}
	}

	/// <summary>
	/// 途中から再開したフェーズでは SkipInResume のパネルを飛ばす
	/// </summary>
	private bool IsSkipped(int index)
	{
		return index < m_panels.Length && TutorialProgress.IsResumed && m_panels[index].SkipInResume;
	}

	private void Finish()
	{
		// The flag is set before the callback so a Next or OnSkip made from inside it is ignored.
		m_isFinished = true;
		if (m_onFinished != null)
		{
			m_onFinished();
		}
	}

	// ======== Propaty =========

	private int StepCount { get { return Mathf.Max(1, m_panels.Length); } }

	/// <summary>
	/// 最後のパネルを過ぎたか、スキップされたか
	/// </summary>
	public bool IsFinished { get { return m_isFinished; } }

	public GameObject PrevButton { get { return m_prevButton; } }

	public GameObject NextButton { get { return m_nextButton; } }

	public GameObject Cover { get { return m_cover; } }
}
