/*
 * Contract for a usable item: whether it can be used, post-use handling of the server response,
 * and a not-usable dialog.
 */
using UnityEngine;
using Belrador.System.API;
using Belrador.System.Exception;
using System;

/// <summary>
/// 使用処理の実装をするクラスに実装するinterface
/// </summary>
public interface IUsableItem
{
    bool CanUse { get; }

    void AfterUseItem(ItemsUseItemResponse res, Action callback);

    void ShowNotUsableDialog(GameObject go, Action callback);
}
