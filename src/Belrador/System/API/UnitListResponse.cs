/*
 * Response for the unit list. The payload is wrapped in ResponseData, whose unit_list may be null.
 */
using Belrador.System.API.Common;
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	/// <summary>
	/// /units/list のレスポンス（リクエストは EmptyRequestWithSign）
	/// </summary>
	public class UnitListResponse : APIResponse
	{
		public ResponseData data;

		public ResponseData Data { get { return data; } }

		public class ResponseData
		{
			public UnitInfo[] unit_list;

			public UnitInfo[] UnitList { get { return unit_list; } }
		}
	}
}
