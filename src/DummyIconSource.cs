using UnityEngine;

/// <summary>
/// テクスチャだけのアイコン情報。IconBase.IconTexture に渡されたテクスチャを、属性・レア・職業・
/// レベルなどを持たないアイコンとして描かせる。
/// </summary>
public class DummyIconSource : IIconSource
{
	private Texture m_texture;

	public DummyIconSource(Texture texture)
	{
		this.m_texture = texture;
	}

	public Texture IconTexture { get { return m_texture; } }

	/// <summary>
	/// All stats are zero, so the icon shows the item background and frame, no element or job
	/// mark, and no level label.
	/// </summary>
	public int ElementType { get { return 0; } }
	public int Rarity { get { return 0; } }
	public int Level { get { return 0; } }
	public int Job { get { return 0; } }
	public int Attack { get { return 0; } }
	public int Hp { get { return 0; } }
	public int Cost { get { return 0; } }
	public bool IsProtected { get { return false; } }
}
