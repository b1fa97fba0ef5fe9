/*
 * A text-type tutorial panel. Its Awake hooks the skip button to the nearest
 * TutorialFlowController and disables any key binding found below it.
 */
using UnityEngine;

public class TutorialTextPanel : TutorialPanel
{
	[SerializeField]
	private UIButton m_skipBtn;
	
	// ======== Method =========
	
	private void Awake()
	{
		if(m_skipBtn != null)
		{
			// The controller is looked up at click time; Set replaces any handlers already on the
			// button.
			EventDelegate.Set(m_skipBtn.onClick, delegate() 
			{
                // 親を辿って、一番近いTutorialFlowControllerの関数を実行
				TutorialFlowController sequence = GetComponentInParent<TutorialFlowController>();
                if (sequence != null)
                {
                    sequence.OnSkip();
                }
			});
		}
        
		UIKeyBinding keyBinding = GetComponentInChildren<UIKeyBinding>();
		if(keyBinding != null)
		{
			Debug.LogWarning("*** チュートリアルパネルのオブジェクトに設定された KeyBinding は無効化されます : " + keyBinding.gameObject.name, keyBinding.gameObject);
			keyBinding.enabled = false;
		}
	}

	// ======== Propaty =========
	

	public override PanelTypeEnum PanelType { get {return PanelTypeEnum.Text;} }
}
