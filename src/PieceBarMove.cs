/*
 * Drives a vertical drag handle that picks how many pieces of one element to use, from 0 up to
 * m_PieceMax. The handle moves between local y 80 and 240; OnDrag turns its position into a
 * fraction and a count, while SetPieceInput does the reverse and places the handle from a count.
 * Either way the count goes to PieceSelect if it is assigned, otherwise to WeaponPieceSelect,
 * through the setter for the first element flag that is set, checked in the order fire, water,
 * thunder.
 */
using UnityEngine;

public class PieceBarMove : MonoBehaviour
{
	[SerializeField]
	private PieceSelect m_PieceSelect;
    [SerializeField]
    private WeaponPieceSelect m_WeaponPieceSelect;
	[SerializeField]
	private UILabel m_PieceLabel;
	[SerializeField]
	private UILabel m_PieceLabelMax;
    [SerializeField]
    private UIInput m_PieceInput;

    [SerializeField]
	private UIProgressBar m_Bar;
	[SerializeField]
	private GameObject m_UpArrow;
	[SerializeField]
	private GameObject m_DownArrow;

	[SerializeField]
	private bool m_Fire;
    [SerializeField]
    private bool m_Water;
    [SerializeField]
    private bool m_Thunder;

    private int m_PieceNumber;
	private int m_PieceMax;

    private TutorialPhaseController m_tutorialPhaseCtl;
    /// <summary>
    /// Set once the tutorial controller arrives; drags are ignored until then.
    /// </summary>
    private bool m_init;

    void Start()
    {
        TutorialPhaseController.GetInstanceAsync(this, (TutorialPhaseController ctl) =>
        {
            m_tutorialPhaseCtl = ctl;
            m_init = true;
        });

        // Starts at zero with the handle at the bottom of its range.
        ResetBar();
    }
	public void ResetBar()
	{
		m_PieceNumber = 0;
		m_PieceLabel.text = m_PieceNumber.ToString();
		m_Bar.value = 0;
		m_UpArrow.SetActive(true);
		m_DownArrow.SetActive(false);
		transform.localPosition = new Vector3(-2, 80, 0);
        m_PieceInput.value = "0";
	}

    /// <summary>
    /// Sets the maximum count that scales the bar and the count.
    /// </summary>
    public void SetPieceType(int num)
    {
        m_PieceMax = num;
    }

    void OnDrag(Vector2 delta)
    {
        if (!m_init)
            return;

        // Only the vertical component of the drag moves the handle.
        transform.localPosition += new Vector3(0, delta.y, 0);
        // Clamps the handle to the 80 to 240 range; the arrows show which way it can still move.
        if (80 > transform.localPosition.y)
        {
            transform.localPosition = new Vector3(-2, 80, 0);
            m_UpArrow.SetActive(true);
            m_DownArrow.SetActive(false);
        }
        else if (240 < transform.localPosition.y)
        {
            transform.localPosition = new Vector3(-2, 240, 0);
            m_UpArrow.SetActive(false);
            m_DownArrow.SetActive(true);
        }
        else
        {
            m_UpArrow.SetActive(true);
            m_DownArrow.SetActive(true);
        }
        // Position maps linearly to a count: with 50 pieces, y = 160 gives bar 0.5 and 25 pieces,
        // and the remaining label shows 50 - 25 = 25.
        float bar = (transform.localPosition.y - 80) / 160;
        m_PieceNumber = (int)(m_PieceMax * bar);
        if (m_PieceMax < m_PieceNumber)
        {
            m_PieceNumber = m_PieceMax;
        }
        else if (0 > m_PieceNumber)
        {
            m_PieceNumber = 0;
        }
        m_PieceLabel.text = m_PieceNumber.ToString();
        m_PieceLabelMax.text = string.Format("{0}", (m_PieceMax - m_PieceNumber));
        m_Bar.value = bar;
        m_PieceInput.value = m_PieceNumber.ToString();
        if (null != m_PieceSelect)
        {
            if (m_Fire)
            {
                m_PieceSelect.SetFirePiece(m_PieceNumber);
            }
            else if (m_Water)
            {
                m_PieceSelect.SetWaterPiece(m_PieceNumber);
            }
            else if (m_Thunder)
            {
                m_PieceSelect.SetThunderPiece(m_PieceNumber);
            }
        }
        else if (null != m_WeaponPieceSelect)
        {
            if (m_Fire)
            {
                m_WeaponPieceSelect.SetFirePiece(m_PieceNumber);
            }
            else if (m_Water)
            {
                m_WeaponPieceSelect.SetWaterPiece(m_PieceNumber);
            }
            else if (m_Thunder)
            {
                m_WeaponPieceSelect.SetThunderPiece(m_PieceNumber);
            }
        }
    }

    void OnDragEnd()
    {
        // During the tutorial, releasing the handle with at least one piece chosen advances it one
        // step.
        if (m_tutorialPhaseCtl.IsShown && m_PieceNumber > 0)
        {
            m_tutorialPhaseCtl.ShowNextStep(false);
        }
    }

    public void SetPieceInput()
    {


        // The count is read back from the label text; if parsing fails, TryParse sets
        // m_PieceNumber to 0 and nothing else is updated.
        if (!int.TryParse(m_PieceLabel.text, out m_PieceNumber))
        {
            return;
        }

        // A negative count resets the count and input to 0 and returns early, without moving the
        // handle or notifying the selector.
        if (0 > m_PieceNumber)
        {
            m_PieceNumber = 0;
            m_PieceInput.value = "0";
            return;
        }
        else if (m_PieceMax < m_PieceNumber)
        {
            m_PieceNumber = m_PieceMax;
            m_PieceLabel.text = m_PieceNumber.ToString();
            m_PieceInput.value = m_PieceLabel.text;
        }

        m_PieceLabelMax.text = string.Format("{0}", (m_PieceMax - m_PieceNumber));
        float bar = (float)m_PieceNumber / (float)m_PieceMax;
        m_Bar.value = bar;

        if (m_PieceNumber == 0)
        {
            transform.localPosition = new Vector3(-2, 80, 0);
            m_UpArrow.SetActive(true);
            m_DownArrow.SetActive(false);
        }
        else if (m_PieceMax <= m_PieceNumber)
        {
            transform.localPosition = new Vector3(-2, 240, 0);
            m_UpArrow.SetActive(false);
            m_DownArrow.SetActive(true);
        }
        else
        {
            // Between the ends the handle uses the inverse mapping: 10 of 40 pieces gives bar 0.25
            // and y = 120.
            transform.localPosition = new Vector3(-2, bar * 160 + 80, 0);
            m_UpArrow.SetActive(true);
            m_DownArrow.SetActive(true);
        }

        if (null != m_PieceSelect)
        {
            if (m_Fire)
            {
                m_PieceSelect.SetFirePiece(m_PieceNumber);
            }
            else if (m_Water)
            {
                m_PieceSelect.SetWaterPiece(m_PieceNumber);
            }
            else if (m_Thunder)
            {
                m_PieceSelect.SetThunderPiece(m_PieceNumber);
            }
        }
        else if (null != m_WeaponPieceSelect)
        {
            if (m_Fire)
            {
                m_WeaponPieceSelect.SetFirePiece(m_PieceNumber);
            }
            else if (m_Water)
            {
                m_WeaponPieceSelect.SetWaterPiece(m_PieceNumber);
            }
            else if (m_Thunder)
            {
                m_WeaponPieceSelect.SetThunderPiece(m_PieceNumber);
            }
        }

        SoundManager.Instance.PlaySE(SoundManager.SE_02);
    }
}
