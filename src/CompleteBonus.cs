/*
 * Dialog that shows a title and description; on OK it plays a sound, hides itself, and then runs
 * the caller's optional callback. Open wires the button through SetOkClicked with destroy-on-hide
 * and moves the dialog to the top.
 */
using UnityEngine;

public class CompleteBonus : CommonDialogBase
{
	[SerializeField]
	private UIButton   m_okButton;

	public void Open(GameObject go, string title, string description, System.Action okFunc = null)
	{
		this.Title = title;
		this.Description = description;

		SetOkClicked(delegate{
			if(okFunc != null)
			{
				okFunc();
			}
		}, true);
        NGUIUtility.MoveToTop(this.gameObject);
	}

	protected override void Awake(){
		base.Awake();
	}

	public void SetOkClicked(EventDelegate.Callback callback, bool isDestroy = false)
	{
		EventDelegate.Set(m_okButton.onClick, delegate{
			SoundManager.Instance.PlaySE(SoundManager.SE_02, false);
			Hide(() => 
			{
				if(callback != null)
				{
					callback();
				}
			},isDestroy);
		});
	}
}
