/*
 * Opens character details on a long press. SetData stores the unit and the display flags; a press
 * starts a 0.5 s wait, and releasing stops it. When the wait ends, the touch's click is suppressed
 * and CommonUIMain.ShowCharacterDetail gets the stored values. Presses are ignored until the
 * tutorial is finished.
 */
using UnityEngine;
using System.Collections;


public class IconTouch : MonoBehaviour
{

	IEnumerator m_waitingProc;

	Unit m_Unit;

	bool m_LockButtonDisp;


	bool m_ButtonDisp;

	bool m_EvolutionDisp;

	public IconTouch ()
	{
	}

	public void SetData (Unit unit, bool lockdisp, bool buttondisp, bool evolutionDisp)
	{
		m_Unit = unit;
		m_LockButtonDisp = lockdisp;
		m_ButtonDisp = buttondisp;
		m_EvolutionDisp = evolutionDisp;
	}

	void OnPress (bool isDown)
	{
		if (TutorialProgress.IsFinished == false) {
			return;
		}
		if (isDown) {
			m_waitingProc = WaitForPress ();
			this.StartCoroutine (m_waitingProc);
		} else if (m_waitingProc != null) {
			this.StopCoroutine (m_waitingProc);
		}
	}

	IEnumerator WaitForPress ()
	{
		yield return new WaitForSeconds (0.5f);
		if (null != UICamera.currentTouch) {
			UICamera.currentTouch.clickNotification = UICamera.ClickNotification.None;
		}

		CommonUIMain.ShowCharacterDetail (this.gameObject, m_Unit, m_LockButtonDisp, m_ButtonDisp, m_EvolutionDisp);
	}
}
