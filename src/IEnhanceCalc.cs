/*
 * Exposes an enhance result as experience given and gold spent.
 */
using UnityEngine;

/// <summary>
/// エンハンスの計算結果を保持するクラスに実装するinterface
/// </summary>
public interface IEnhanceCalc
{
    int GivenExp { get; }
    int SpendGold { get; }
}
