/*
 * Contract for list rows: icon source, texts, submit flag, a settable count and a price.
 */
using UnityEngine;

/// <summary>
/// リスト（ListItemList）に表示させるクラスに実装するinterface
/// </summary>
public interface IListItem
{
    IIconSource IconSource { get; }
    string Name { get; }
    string Description { get; }
    bool CanSubmit { get; }
    int Count { get; set; }
	int Price { get; }	// 値段
}
