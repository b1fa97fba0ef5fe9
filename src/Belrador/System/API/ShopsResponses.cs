/*
 * Shapes for the shop endpoints: listing items, buying with in-game currency, checking before a
 * payment, and sending the receipt afterwards. Only the after-payment request transforms its
 * input. It picks a platform receipt, Base64-encodes it if it is raw bytes, and packs it with the
 * shop code and purchase token through Zip.ToZipAfterPayment into a single byte array.
 */
using Belrador.System.API.Common;
using Belrador.System.API.Internal;
using Belrador.System.Crypt;

namespace Belrador.System.API
{
	/// <summary>
	/// /shops/list のレスポンス（リクエストは EmptyRequestWithSign）。ショップの商品一覧。
	/// </summary>
	public class ShopsListResponse : APIResponse
	{
		/// <summary>
		/// The array is the payload itself, with no ResponseData wrapper.
		/// </summary>
		public ShopItem[] data;

		public ShopItem[] Data { get { return data; } }
	}

	/// <summary>
	/// /shops/purchase のリクエスト（クリスタルなどゲーム内通貨での購入）
	/// </summary>
	public class ShopsPurchaseRequest : APIRequestWithSign
	{
		public string mst_shop_code;

		public override void SetParam( params object[] requestParams )
		{
			this.mst_shop_code = (string)requestParams[0];
		}
	}

	/// <summary>
	/// /shops/purchase のレスポンス
	/// </summary>
	public class ShopsPurchaseResponse : EmptyResponse
	{
	}

	/// <summary>
	/// /shops/prepare_payment のリクエスト（課金の前の確認。月の上限を超えるとエラーコード 610）
	/// </summary>
	public class ShopsPreparePaymentRequest : APIRequestWithSign
	{
		public string mst_shop_code;
		public int age;

		public override void SetParam( params object[] requestParams )
		{
			this.mst_shop_code = (string)requestParams[0];
			// Must be a boxed int. A null or other numeric type throws.
			this.age = (int)requestParams[1];
		}
	}

	/// <summary>
	/// /shops/prepare_payment のレスポンス
	/// </summary>
	public class ShopsPreparePaymentResponse : EmptyResponse
	{
	}

	/// <summary>
	/// /shops/after_payment のリクエスト（課金後のレシート検証）。
	/// ショップコード・購入トークン・レシート（Base64）を Zip.ToZipAfterPayment で
	/// ユーザートークンをパスワードにして zip したものを送る。
	/// </summary>
	public class ShopsAfterPaymentRequest : APIRequestWithSign
	{
		public byte[] zipped_data;

		public override void SetParam( params object[] requestParams )
		{
			// SetParam needs four elements, even though only one of the two receipt forms is
			// normally set.
			var mstShopCode = (string)requestParams[0];
			var purchaseToken = (string)requestParams[1];
			var receiptDataIOS = (byte[])requestParams[2];
			var receiptDataAndroid = (string)requestParams[3];
			// The byte receipt wins: when receiptDataIOS is non-null, it is Base64-encoded and the
			// string receipt is ignored. For example, bytes {1,2,3} become "AQID".
			var receipt = receiptDataIOS != null ? global::System.Convert.ToBase64String( receiptDataIOS ) : receiptDataAndroid;
			// If both receipts are null, an empty string is zipped rather than null.
			this.zipped_data = Zip.ToZipAfterPayment( mstShopCode, purchaseToken, receipt ?? string.Empty );
		}
	}

	/// <summary>
	/// /shops/after_payment のレスポンス
	/// </summary>
	public class ShopsAfterPaymentResponse : EmptyResponse
	{
	}
}
