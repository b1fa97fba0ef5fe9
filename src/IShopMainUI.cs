/*
 * Callbacks reporting each outcome of a shop status check or purchase.
 */
using UnityEngine;

/// <summary>
/// ショップの購入処理の結果を受け取るクラスに実装するinterface
/// </summary>
public interface IShopMainUI
{
    void OnStatusCheckSucceeded();
    void OnPurchaseSucceeded();
    void OnPurchaseNotAllowed();
    void OnPaymentCancelled();
    void OnPurchaseFailure();
    void OnValidationFailure();
}
