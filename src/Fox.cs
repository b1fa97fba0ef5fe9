/*
 * Reports analytics events through FoxPlugin. These are two one-time LTV sends guarded by stored
 * AppConfig flags, an amount send carrying price and code parameters, and a purchase event sent on
 * every call. Each LTV ID is looked up by event key and by device index, and Reset deletes both
 * stored flags.
 */
using UnityEngine;
using Belrador.System;
using System.Collections.Generic;

public class Fox
{
	private static AppConfig<bool> mIsTutorialFinished = new AppConfig<bool>(
		"Belrador.Fox.Flag.IsTutorialFinished", false, "チュートリアルクエストを完了したかどうか"
	);
	private static AppConfig<bool> mIsFirstPayment = new AppConfig<bool>(
		"Belrador.Fox.Flag.FirstPayment", false, "最初の課金が完了したかどうか"
	);

	/// <summary>
	/// Each entry holds two IDs picked by DeviceIndex, slot 0 on iPhone and slot 1 otherwise; e.g.
	/// on a non-iPhone device LtvAmount reads 4102.
	/// </summary>
	private static Dictionary<string, int[]> mLtvIDs = new Dictionary<string, int[]> {
		{ "Tutorial", new int[]{ 4096, 4100 } },
		{ "FirstPurchase", new int[]{ 4097, 4101 } },
		{ "Amount", new int[]{ 4098, 4102 } }
	};

	/// 端末によって、送付する Fox での LtvID が異なるので、
	/// Ios, Android (Amazon) の順にする必要がある。
	private static int DeviceIndex {
		get { return (ClientInfo.DeviceType.IsIPhone) ? 0 : 1; }
	}

	private static int LtvTutorialFinished {
		get { return mLtvIDs["Tutorial"][DeviceIndex]; }
	}

	private static int LtvFirstPayment {
		get { return mLtvIDs["FirstPurchase"][DeviceIndex]; }
	}

	private static int LtvAmount {
		get { return mLtvIDs["Amount"][DeviceIndex]; }
	}

	/// <summary>
	/// チュートリアルクエスト終了時に 1 回送る
	/// </summary>
	public static void SendTutorialFinished()
	{
		// The flag is set only after sendLtv returns, so if that call throws, the send is
		// attempted again on the next call.
		if (mIsTutorialFinished){
			return;
		}
		Debug.Log(">>>> START FOX FoxPlugin.sendLtv : " + LtvTutorialFinished);
		FoxPlugin.sendLtv(LtvTutorialFinished);
		Debug.Log("<<<< END   FOX FoxPlugin.sendLtv : " + LtvTutorialFinished);
		mIsTutorialFinished.Value = true;
	}

	/// <summary>
	/// 最初の購入完了時に 1 回送る
	/// </summary>
	public static void SendFirstPayment()
	{
		// Same guard-then-set order as SendTutorialFinished, using the first-payment flag and ID.
		if (mIsFirstPayment){
			return;
		}
		Debug.Log(">>>> START FOX FoxPlugin.sendLtv : " + LtvFirstPayment);
		FoxPlugin.sendLtv(LtvFirstPayment);
		Debug.Log("<<<< END   FOX FoxPlugin.sendLtv : " + LtvFirstPayment);
		mIsFirstPayment.Value = true;
	}

	/// <summary>
	/// 予約購入などした課金額をサーバに対して送る、metric_30(合計課金額)
	/// </summary>
	/// <param name="amount">Amount.</param>
	public static void SendAmount(string code, string name, int amount)
	{
		// Both parameters are added before sendLtv so that they accompany this LTV send.
		FoxPlugin.addParameter("_price", amount.ToString());
		FoxPlugin.addParameter("code", code);
		Debug.Log(">>>> START FOX FoxPlugin.sendLtv : " + LtvAmount);
		Debug.Log("     Param: _price, Value: " + amount.ToString());
		Debug.Log("     Param: code, Value: " + code);
		FoxPlugin.sendLtv(LtvAmount);
		Debug.Log("<<<< END   FOX FoxPlugin.sendLtv : " + LtvAmount);
	}

    /// <summary>
    /// 購入時に都度送る、_p_pid(Purchase product code)
    /// </summary>
    public static void SendPurchaseEvent(string productCode, string productName, int price)
    {
		string EventType = "Purchase";
		Debug.Log(">>>> START FOX FoxPlugin.sendEventPurchase : " + productCode);
		// Sends a quantity of 1 in JPY with price as given, passing null for the three fields
		// after the event type.
		FoxPlugin.sendEventPurchase(EventType, null, null, null, productCode, productName, price, 1, "JPY");
		Debug.Log("<<<< END   FOX FoxPlugin.sendEventPurchase : " + productCode);
    }

	public static class Config
	{
		public static string TutorialQuest = "QUE_RUM_NORMAL_0_4";
	}

	/// <summary>
	/// Deletes both stored flags, which SendTutorialFinished and SendFirstPayment check on their
	/// next call.
	/// </summary>
	public static void Reset()
	{
		mIsTutorialFinished.Delete();
		mIsFirstPayment.Delete();
	}
}
