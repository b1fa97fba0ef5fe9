/*
 * Shapes for weapon endpoints: listing unequipped and equipped weapons, enhancing a weapon, and
 * selling weapons. The two list responses share one ResponseData type. Enhance mirrors the unit
 * enhance request, with enhance_type choosing which material field applies. Sell sends the ids
 * with the price shown on screen, and the response returns total_gold.
 */
using Belrador.System.API.Common;
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	/// <summary>
	/// /weapons/list のレスポンス（リクエストは EmptyRequestWithSign）。装備していない武器。
	/// </summary>
	public class WeaponsListResponse : APIResponse
	{
		public ResponseData data;

		public ResponseData Data { get { return data; } }

		public class ResponseData
		{
			public WeaponInfo[] weapons;

			public WeaponInfo[] Weapons { get { return weapons; } }
		}
	}

	/// <summary>
	/// /weapons/equipped_list のレスポンス（リクエストは EmptyRequestWithSign）。ユニットが装備している武器。
	/// </summary>
	public class WeaponsEquippedListResponse : APIResponse
	{
		/// <summary>
		/// Uses the unequipped list's ResponseData type, so both lists are read through the same
		/// weapons field.
		/// </summary>
		public WeaponsListResponse.ResponseData data;

		public WeaponsListResponse.ResponseData Data { get { return data; } }
	}

	/// <summary>
	/// /weapons/enhance のリクエスト
	/// </summary>
	public class WeaponsEnhanceRequest : APIRequestWithSign
	{
		/// <summary>
		/// 強化する武器
		/// </summary>
		public int item_id;
		/// <summary>
		/// 1: 武器を素材にする, 2: 属性のかけらを素材にする
		/// </summary>
		public int enhance_type;
		/// <summary>
		/// 素材にする武器（enhance_type 1）
		/// </summary>
		public int[] material_item_ids;
		/// <summary>
		/// 素材にする属性のかけら（enhance_type 2）
		/// </summary>
		public ElementPieces element_pieces;

		/// <summary>
		/// All four elements must be present. With enhance_type 1, element_pieces can be null. With
		/// type 2, material_item_ids can be null.
		/// </summary>
		public override void SetParam( params object[] requestParams )
		{
			this.item_id = (int)requestParams[0];
			this.enhance_type = (int)requestParams[1];
			this.material_item_ids = (int[])requestParams[2];
			this.element_pieces = (ElementPieces)requestParams[3];
		}
	}

	/// <summary>
	/// /weapons/enhance のレスポンス
	/// </summary>
	public class WeaponsEnhanceResponse : APIResponse
	{
		public ResponseData data;

		public ResponseData Data { get { return data; } }

		public class ResponseData
		{
			/// <summary>
			/// 強化後の武器
			/// </summary>
			public WeaponInfo weapon;
			/// <summary>
			/// 0: 成功, 1: 大成功, 2: 超成功
			/// </summary>
			public int success;
			public int total_exp;
			/// <summary>
			/// Unlike the unit enhance response, there is no skilllevelups field here.
			/// </summary>
			public EnhanceLevelUps level_ups;
			/// <summary>
			/// 限界突破。なければ null。
			/// </summary>
			public EnhanceLimitBreaks limit_breaks;

			public WeaponInfo Weapon { get { return weapon; } }
			public int Success { get { return success; } }
			public int TotalExp { get { return total_exp; } }
			public EnhanceLevelUps LevelUps { get { return level_ups; } }
			public EnhanceLimitBreaks LimitBreaks { get { return limit_breaks; } }
		}
	}

	/// <summary>
	/// /weapons/sell のリクエスト
	/// </summary>
	public class WeaponsSellRequest : APIRequestWithSign
	{
		public int[] item_ids;
		/// <summary>
		/// 画面に表示した売却額
		/// </summary>
		public int gold;

		/// <summary>
		/// The amount shown on screen is sent with the ids. The value the sell response returns is
		/// total_gold.
		/// </summary>
		public override void SetParam( params object[] requestParams )
		{
			this.item_ids = (int[])requestParams[0];
			this.gold = (int)requestParams[1];
		}
	}

	/// <summary>
	/// /weapons/sell のレスポンス
	/// </summary>
	public class WeaponsSellResponse : APIResponse
	{
		public ResponseData data;

		public ResponseData Data { get { return data; } }

		public class ResponseData
		{
			public int total_gold;

			public int TotalGold { get { return total_gold; } }

			public override string ToString()
			{
				// Prints only total_gold, the sole field.
				return string.Format( "[ResponseData: total_gold={0}]", total_gold );
			}
		}
	}
}
