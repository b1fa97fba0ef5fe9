/*
 * Draws one item tile that can be locked, unlocked or marked as selected. SetOoparts tints every
 * child widget and button gray when locked, and restores the button colours captured in Awake when
 * unlocked, so a reused tile can switch either way. A locked tile hides the name as "????". Clicks
 * pass the tile to OnItemSelect, and IsSelected toggles the equipped marker.
 */
using System;
using Belrador.System;

public class OopartsFrameController : UnityEngine.MonoBehaviour {

	private UIButton m_button;

	[UnityEngine.SerializeField]
	private UITexture m_oopartsIcon;

	[UnityEngine.SerializeField]
	private UISprite m_equipped;

	[UnityEngine.SerializeField]
	private UILabel m_name;

	private Item m_ooparts;

	public Action<OopartsFrameController> OnItemSelect;

	public Item Item
	{
		get {
			return m_ooparts;
		}
	}

	private bool m_isSelected;
	/// <summary>
	/// Setting this shows or hides the equipped marker to match.
	/// </summary>
	public bool IsSelected
	{
    get {
			return m_isSelected;
    }
    set {
			m_isSelected = value;
			NGUITools.SetActive(m_equipped.gameObject, m_isSelected);
    }
	}

	UnityEngine.Color m_originalHoverColor;
	UnityEngine.Color m_originalPressedColor;
	UnityEngine.Color m_originalDisabledColor;
	UnityEngine.Color m_originalDefaultColor;

	/// <summary>
	/// Button colours are captured here because SetOoparts overwrites them with gray for locked
	/// items.
	/// </summary>
	private void Awake()
	{
		m_button = gameObject.GetComponent<UIButton>();
		m_originalDefaultColor = m_button.defaultColor;
		m_originalHoverColor = m_button.hover;
		m_originalPressedColor = m_button.pressed;
		m_originalDisabledColor = m_button.disabledColor;
	}

	private void OnClick()
	{
		DebugCommon.Trace("*** Onclick");
		if (OnItemSelect != null) {
			OnItemSelect(this);
		}
	}

	public void SetOoparts(Item ooparts, bool isUnlocked)
	{
		m_ooparts = ooparts;
		foreach (UIWidget widget in GetComponentsInChildren<UIWidget>())
		{
			// Every child widget is tinted, white when unlocked and gray when locked.
			widget.color = isUnlocked ? UnityEngine.Color.white : UnityEngine.Color.gray;
		}
		foreach (UIButton button in GetComponentsInChildren<UIButton>())
		{
			if (isUnlocked) {
				button.defaultColor = m_originalDefaultColor;
				button.hover = m_originalHoverColor;
				button.pressed = m_originalPressedColor;
				button.disabledColor = m_originalDisabledColor;
			} else {
				button.defaultColor = UnityEngine.Color.gray;
				button.hover = UnityEngine.Color.gray;
				button.pressed = UnityEngine.Color.gray;
				button.disabledColor = UnityEngine.Color.gray;
			}
		}
		// The locked branch leaves the icon texture as it was.
		if (isUnlocked) {
			m_oopartsIcon.mainTexture = ooparts.IconTexture;
			m_name.text = ooparts.MstItem.Name;
		} else {
			m_name.text = "????";
		}
	}
}
