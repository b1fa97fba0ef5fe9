using Belrador.System.API.Common;
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	/// <summary>
	/// /units/equip のリクエスト。item_id が null なら武器を外す。
	/// </summary>
	public class UnitEquipRequest : APIRequestWithSign
	{
		public int unit_id;
		public int? item_id;

		public override void SetParam( params object[] requestParams )
		{
			this.unit_id = (int)requestParams[0];
			this.item_id = (int?)requestParams[1];
		}
	}

	/// <summary>
	/// /units/equip のレスポンス
	/// </summary>
	public class UnitEquipResponse : APIResponse
	{
		public ResponseData data;

		public ResponseData Data { get { return data; } }

		public class ResponseData
		{
			/// <summary>
			/// 装備後のユニット
			/// </summary>
			public UnitInfo unit;
			/// <summary>
			/// それまで装備していた武器。なければ null。
			/// </summary>
			public WeaponInfo eqip_was;

			public UnitInfo Unit { get { return unit; } }
			public WeaponInfo EqipWas { get { return eqip_was; } }
		}
	}
}
