// Stand-in for NGUI's UIBasicSprite, UISprite and UITexture: widgets that show an atlas sprite or a texture (held by name or reference; nothing is drawn).
using UnityEngine;

/// <summary>
/// Base of the sprite widgets: how much of the image is shown.
/// </summary>
public abstract class UIBasicSprite : UIWidget
{
	[SerializeField] private float m_fillAmount = 1f;

	/// <summary>
	/// Share of a filled sprite that shows, from 0 to 1.
	/// </summary>
	public float fillAmount
	{
		get { return m_fillAmount; }
		set { m_fillAmount = Mathf.Clamp01(value); }
	}
}

/// <summary>
/// A widget showing one sprite of an atlas, named by <see cref="spriteName"/>.
/// </summary>
public class UISprite : UIBasicSprite
{
	[SerializeField] private string m_spriteName;

	public string spriteName
	{
		get { return m_spriteName; }
		set { m_spriteName = value; }
	}
}

/// <summary>
/// A widget showing a whole texture.
/// </summary>
public class UITexture : UIBasicSprite
{
	[SerializeField] private Texture m_texture;

	public Texture mainTexture
	{
		get { return m_texture; }
		set { m_texture = value; }
	}
}
