/*
 * One chapter row: shows a section's names and new and complete markers, and forwards clicks to
 * the parent RumorChapter. Clicks are ignored until the tutorial phase controller arrives
 * asynchronously and takes over the button's event.
 */
using UnityEngine;

public class RumorChapterSelect : MonoBehaviour 
{
    [SerializeField]
    private UILabel m_ChapterName;
    [SerializeField]
    private GameObject m_NewObj;
    [SerializeField]
    private GameObject m_ClearObj;
    [SerializeField]
    private GameObject m_CompleteObj;
	[SerializeField]
	private TutorialPhaseController m_phaseCtl;

    private QuestSection m_QuestSection;
    private UIButton m_button;
    //遅延初期化して初回クリック取りこぼす対策
    bool m_init = false;

	private void Awake()
	{
		TutorialPhaseController.GetInstanceAsync(this, (ctl) => {
			this.m_phaseCtl = ctl;
			this.m_phaseCtl.OverrideEvent<RumorChapterSelect>(this, this.m_button);
			this.m_init = true;
		});
		this.m_button = this.GetComponent<UIButton>();
	}

    public void SetData(QuestSection q)
    {
        m_QuestSection = q;
        // The label joins the chapter name and section name with a space.
        m_ChapterName.text = string.Format ("{0} {1}",q.ChapterName,q.SectionName);
        m_NewObj.SetActive(q.IsNew);
        m_CompleteObj.SetActive(q.IsCompleted);
    }

    public void OnChapterClick()
    {
        if (!m_init)
        {
            return;
        }
        SoundManager.Instance.PlaySE(SoundManager.SE_02, false);
        // The parent is looked up on each click, so the row must sit under a RumorChapter.
        GetComponentInParent<RumorChapter>().OnSelectFunc(m_QuestSection);
    }
}
