/*
 * Adds the numeric stats, level, cost and protection flag an icon shows to the icon texture
 * source.
 */
using UnityEngine;

/// <summary>
/// NIvIconを生成するのに必要な情報を保持するクラスに実装するinterface
/// </summary>
public interface IIconSource : IIconTexture
{
    int ElementType { get; }
    int Rarity { get; }
    int Level { get; }
    int Job { get; }
    int Attack { get; }
    int Hp { get; }
    int Cost { get; }
    bool IsProtected { get; }
}
