/*
 * Switches a UIButton's normal sprite, and optionally its child label's effect color, between a
 * selected look and the original look. Awake caches the original sprite name and label effect
 * color. Setting Selected only queues State_UpdateSprite; the next Update runs it and then clears
 * the queue, so the change shows up on the following frame.
 */
using UnityEngine;

/// <summary>
/// 外部からの変更を指定したスプライトに反映する制御を有効にするスクリプトです。
/// </summary>
[RequireComponent( typeof( UIButton ) )]
public class ButtonToggler : MonoBehaviour {
	private UIButton m_button;
	private UILabel	 m_label;
	private bool	 m_isSelected;
	[SerializeField] private UISprite	m_selectedSprite;
	[SerializeField] private UILabel	m_selectedLabel;

	/// <summary>
	/// This holds the pending one-shot action that Update runs; null means there is nothing to do.
	/// </summary>
	private System.Action	m_currentState;
	private string			m_normalSprite;

	private Color			m_normalLabelEffectColor;

	
	void Awake () {
		m_button = this.gameObject.GetComponent<UIButton>();
		m_label  = this.gameObject.GetComponentInChildren<UILabel>();

		m_normalSprite = m_button.normalSprite;

		if ( m_label != null ) {
			m_normalLabelEffectColor = m_label.effectColor;
		}
	}

	void Update () {
		if ( m_currentState != null ) {
			m_currentState();
		}
	}

	//====================================================================================================
	// プロパティ
	//====================================================================================================

	public bool	Selected {
		set {
			m_isSelected = value;

			//	状態変更
			m_currentState = State_UpdateSprite;
		}
		get {
			return m_isSelected;
		}
	}

	//====================================================================================================
	// 状態
	//====================================================================================================

	private void State_UpdateSprite() {
		// Returning early leaves m_currentState set, so the update stays queued and is retried
		// every frame until both references are present.
		if ( m_button == null ) {
			return;
		}

		if ( m_selectedSprite == null ) {
			return;
		}

		// With Selected true, the button takes the selected sprite's name. With Selected false, it
		// gets back the name cached in Awake.
		m_button.normalSprite  = m_isSelected ? m_selectedSprite.spriteName : m_normalSprite;

		if ( m_selectedLabel != null
		  && m_label         != null ) {
			m_label.effectColor = ( m_isSelected ) ? m_selectedLabel.effectColor : m_normalLabelEffectColor;
		}

		m_currentState = null;
	}
}
