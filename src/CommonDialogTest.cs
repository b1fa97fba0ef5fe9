/*
 * Test handlers wired to buttons that open and close three dialogs. The yes buttons chain dialogs:
 * custom yes hides the custom dialog and then opens the yes/no dialog, and yes hides that and
 * opens the OK dialog.
 */
using UnityEngine;

public class CommonDialogTest : MonoBehaviour
{
	public OkDialog m_okDialog;
	public YesNoDialog m_yesNoDialog;
	public CustomYesNoDialog m_customYesNoDialog;

	public void OnClick_OpenOkDialogButton()
	{
		m_okDialog.Show();
	}

	public void OnClick_OpenCustomYesNoDialogButton()
	{
		m_customYesNoDialog.Show();
	}

	public void OnClick_OpenYesNoDialogButton()
	{
		m_yesNoDialog.Show();
	}

	public void OnClick_OkButton()
	{
		Debug.Log("*** Ok button clicked!!!");

		m_okDialog.Hide();
	}

	public void OnClick_InheritedOkButton()
	{
		m_customYesNoDialog.Hide();
	}

	public void OnClick_YesButton()
	{
		Debug.Log("*** Yes button clicked!!!");

		// The OK dialog is opened from the delegate handed to Hide, not directly, so it appears
		// only when Hide invokes that callback.
		m_yesNoDialog.Hide(
			delegate()
			{
				m_okDialog.Show();
			}
			);
	}

	public void OnClick_NoButton()
	{
		Debug.Log("*** No button clicked!!!");

		m_yesNoDialog.Hide();
	}

	public void OnClick_CustomYesButton()
	{
		Debug.Log("*** Custom Yes button clicked!!!");

		// Same chaining as the plain yes button: the yes/no dialog opens from the Hide callback.
		m_customYesNoDialog.Hide(
			delegate()
			{
				m_yesNoDialog.Show();
			}
			);
	}

	public void OnClick_CustomNoButton()
	{
		Debug.Log("*** Custom No button clicked!!!");

		m_customYesNoDialog.Hide();
	}
}
