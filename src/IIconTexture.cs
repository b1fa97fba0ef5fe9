using UnityEngine;

/// <summary>
/// アイコン情報（テクスチャのみ）を保持するクラスに実装するinterface
/// </summary>
public interface IIconTexture
{
    /// <summary>
    /// Smallest icon data: only the texture.
    /// </summary>
    Texture IconTexture { get; }
}
