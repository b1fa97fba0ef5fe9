// Stand-in for NGUI's UILabel: a widget that holds a text (the player's `show` prints it; nothing is drawn).
using UnityEngine;

public class UILabel : UIWidget
{
	[SerializeField] private string m_text = "";
	[SerializeField] private Color m_effectColor = Color.black;

	/// <summary>
	/// The text shown; null is held as an empty text.
	/// </summary>
	public string text
	{
		get { return m_text; }
		set { m_text = value ?? ""; }
	}

	/// <summary>
	/// Colour of the shadow or outline.
	/// </summary>
	public Color effectColor
	{
		get { return m_effectColor; }
		set { m_effectColor = value; }
	}
}
