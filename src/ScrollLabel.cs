/*
 * Scrolls a label inside a scroll view like a ticker through delegate states run every frame by
 * Update. It waits one second, scrolls left until the label's right edge is visible, waits another
 * second, resets the position and starts over.
 */
using UnityEngine;
using System.Collections;

public class ScrollLabel : MonoBehaviour
{
	public UILabel m_label;
    public UIScrollView m_scrollView;

    private GameObject m_root;
    /// <summary>
    /// Update calls this delegate every frame; null means a coroutine is waiting and will set the
    /// next state itself.
    /// </summary>
    private System.Action m_currentState;


	void Start () {
        m_currentState = StateWaitScrollStart;
        m_root = NGUITools.GetRoot(gameObject);
	}

	void Update ()
    {
        if (m_currentState != null)
        {
            m_currentState();
        }
	}

    private void StateWaitScrollStart()
    {
        // Clearing the state after starting the wait keeps Update from starting a new coroutine
        // each frame.
        StartCoroutine(Wait(1.0f, delegate() {
            m_currentState = StateScrollToLeft;
        }));

        m_currentState = null;
    }

    private void StateScrollToLeft()
    {
        if (LabelRightSideIsVisible())
        {
            m_currentState = StateResetScrollPosition;
            return;
        }

        Debug.Log(Time.deltaTime);
        
        // Scroll amount grows with frame time, so speed stays steady whatever the frame rate.
        m_scrollView.Scroll(Time.deltaTime * 0.5f);
    }

    private void StateResetScrollPosition()
    {
        StartCoroutine(Wait(1.0f, delegate() {
            m_scrollView.ResetPosition();
            m_currentState = StateWaitScrollStart;
        }));

        m_currentState = null;
    }

    private bool LabelRightSideIsVisible()
    {
        // GetSides returns the label edges relative to the root; element 2 is taken as the right
        // side.
        Vector3[] ret = m_label.GetSides(m_root.transform);

        Vector3 rightSide = ret[2];
        Vector3 rightSideInScrollView = m_root.transform.TransformPoint(rightSide);

        // The same point is passed as all four corners, so only that single edge point is tested
        // for visibility.
        return m_scrollView.panel.IsVisible(rightSideInScrollView, rightSideInScrollView, rightSideInScrollView, rightSideInScrollView);
    }

    private IEnumerator Wait(float seconds, System.Action callback)
    {
        yield return new WaitForSeconds(seconds);
        callback();
    }
}
