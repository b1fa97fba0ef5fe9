/*
 * Request and reply types for /present_boxes: listing the message box, receiving or removing one
 * message by id, receiving in bulk from the newest, and deleting all received messages, which
 * returns the deleted ids.
 */
using Belrador.System.API.Common;
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	/// <summary>
	/// /present_boxes/list のレスポンス（リクエストは EmptyRequestWithSign）。メッセージボックスの中身。
	/// </summary>
	public class PresentBoxesListResponse : APIResponse
	{
		public MessageBoxItem[] data;

		public MessageBoxItem[] Data { get { return data; } }
	}

	/// <summary>
	/// メッセージを1件指定するリクエスト（/present_boxes/receive）
	/// </summary>
	public class PresentBoxesReceiveRequest : APIRequestWithSign
	{
		public int id;

		public override void SetParam( params object[] requestParams )
		{
			// The receive and remove requests carry the same single id. It must arrive as a boxed
			// int, because a null or any other numeric type throws on unboxing.
			this.id = (int)requestParams[0];
		}
	}

	/// <summary>
	/// /present_boxes/receive のレスポンス。受け取ったメッセージ。
	/// </summary>
	public class PresentBoxesReceiveResponse : APIResponse
	{
		/// <summary>
		/// This reply holds a single MessageBoxItem, unlike the arrays returned by list and bulk
		/// receive.
		/// </summary>
		public MessageBoxItem data;

		public MessageBoxItem Data { get { return data; } }
	}

	/// <summary>
	/// /present_boxes/remove のリクエスト
	/// </summary>
	public class PresentBoxesRemoveRequest : APIRequestWithSign
	{
		public int id;

		public override void SetParam( params object[] requestParams )
		{
			this.id = (int)requestParams[0];
		}
	}

	/// <summary>
	/// /present_boxes/remove のレスポンス
	/// </summary>
	public class PresentBoxesRemoveResponse : EmptyResponse
	{
	}

	/// <summary>
	/// /present_boxes/bulk_receive_from_latest のレスポンス（リクエストは EmptyRequestWithSign）。
	/// 受け取れたメッセージ（枠がいっぱいなら空）。
	/// </summary>
	public class PresentBoxesBulkReceiveFromLatestResponse : APIResponse
	{
		public MessageBoxItem[] data;

		public MessageBoxItem[] Data { get { return data; } }
	}

	/// <summary>
	/// /present_boxes/remove_all のレスポンス（リクエストは EmptyRequestWithSign）。受け取り済みを全部消す。
	/// </summary>
	public class PresentBoxesRemoveAllResponse : APIResponse
	{
		public ResponseData data;

		public ResponseData Data { get { return data; } }

		public class ResponseData
		{
			/// <summary>
			/// 消したメッセージのID
			/// </summary>
			public int[] ids;

			/// <summary>
			/// Only ids come back here, not MessageBoxItem objects, so a locally held list has to
			/// be matched to the server by id.
			/// </summary>
			public int[] Ids { get { return ids; } }
		}
	}
}
