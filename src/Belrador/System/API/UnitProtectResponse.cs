/*
 * Shapes for toggling a unit's protection. The request unboxes an int and a bool. The response
 * returns an array of per-unit protection states rather than a wrapper object.
 */
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	/// <summary>
	/// /units/protect のリクエスト
	/// </summary>
	public class UnitProtectRequest : APIRequestWithSign
	{
		public int unit_id;
		public bool protect;

		public override void SetParam( params object[] requestParams )
		{
			this.unit_id = (int)requestParams[0];
			this.protect = (bool)requestParams[1];
		}
	}

	/// <summary>
	/// /units/protect のレスポンス。変わったユニットの保護状態。
	/// </summary>
	public class UnitProtectResponse : APIResponse
	{
		/// <summary>
		/// An array of states, so several units may be reported even though the request names one.
		/// </summary>
		public ProtectInfo[] data;

		public ProtectInfo[] Data { get { return data; } }

		public class ProtectInfo
		{
			public int unit_id;
			public bool protect;

			public int UnitId { get { return unit_id; } }
			public bool Protect { get { return protect; } }
		}
	}
}
