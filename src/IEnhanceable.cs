/*
 * Read-only element, level and retire experience of an enhance target.
 */
using UnityEngine;

/// <summary>
/// エンハンス対象に実装するinterface
/// </summary>
public interface IEnhanceable
{
    int ElementType { get; }
    int RetireExp { get; }
    int Level { get; }
}
