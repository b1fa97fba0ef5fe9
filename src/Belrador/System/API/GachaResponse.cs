/*
 * Request and response types for the gacha endpoints: drawing, the rate map per rarity, the box
 * prize list and resetting a box. Each request fills its fields from the positional params array
 * in SetParam, casting each slot to its field type, so callers must keep the order and the types
 * exactly. Responses hold the JSON fields under data, with read-only properties over them.
 */
using Belrador.System.API.Common;
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	/// <summary>
	/// /gachas/[unit|friend|weapon|event|special] のリクエスト
	/// </summary>
	public class GachaRequest : APIRequestWithSign
	{
		public string mst_gacha_code;
		/// <summary>
		/// 引く回数の種類（1: 1回, それ以外: 連続）
		/// </summary>
		public int draw_type;
		/// <summary>
		/// 画面に表示した価格（サーバ側の価格と違えばエラー）
		/// </summary>
		public int request_price;
		/// <summary>
		/// チケットなどのアイテムで引くか
		/// </summary>
		public bool use_item;

		/// <summary>
		/// The arguments are, in order, gacha code, draw type, price as an int and use_item as a
		/// bool. An int or bool slot holding any other type throws InvalidCastException when it is
		/// unboxed.
		/// </summary>
		public override void SetParam( params object[] requestParams )
		{
			this.mst_gacha_code = (string)requestParams[0];
			this.draw_type = (int)requestParams[1];
			this.request_price = (int)requestParams[2];
			this.use_item = (bool)requestParams[3];
		}
	}

	/// <summary>
	/// ガチャのレスポンス
	/// </summary>
	public class GachaResponse : APIResponse
	{
		public ResponseData data;

		public ResponseData Data { get { return data; } }

		public class ResponseData
		{
			/// <summary>
			/// 引いた景品
			/// </summary>
			public GachaData[] gacha_prizes;
			/// <summary>
			/// おまけの景品
			/// </summary>
			public GachaData[] bonus_prizes;

			public GachaData[] Gacha_prizes { get { return gacha_prizes; } }
			public GachaData[] Bonus_prizes { get { return bonus_prizes; } }

			/// <summary>
			/// 景品1つ
			/// </summary>
			public class GachaData
			{
				/// <summary>
				/// 景品の種類（Reward.Types の値。7 がユニット、9 が進化素材）
				/// </summary>
				public int prize_type;
				public string prize_code;
				public int prize_num;
				public int rarity;
				/// <summary>
				/// 枠がいっぱいでメッセージボックスに送られたか
				/// </summary>
				public bool is_send_box;

				public int PrizeType { get { return prize_type; } }
				public string PrizeCode { get { return prize_code; } }
				public int PrizeNum { get { return prize_num; } }
				public int Rarity { get { return rarity; } }
				public bool Is_send_box { get { return is_send_box; } }

				public override string ToString()
				{
					return string.Format( "[GachaData: prize_type={0}, prize_code={1}, prize_num={2}, rarity={3}, is_send_box={4}]", prize_type, prize_code, prize_num, rarity, is_send_box );
				}
			}

			public override string ToString()
			{
				// Both prize lists are printed as counts, 0 when null.
				return string.Format( "[ResponseData: gacha_prizes={0}, bonus_prizes={1}]", gacha_prizes == null ? 0 : gacha_prizes.Length, bonus_prizes == null ? 0 : bonus_prizes.Length );
			}
		}
	}

	/// <summary>
	/// /gachas/prize_rate_map のリクエスト
	/// </summary>
	public class GachasPrizeRateMapRequest : APIRequestWithSign
	{
		/// <summary>
		/// Only the gacha code is sent, and the response lists the rates per rarity for that gacha.
		/// </summary>
		public string mst_gacha_code;

		public override void SetParam( params object[] requestParams )
		{
			this.mst_gacha_code = (string)requestParams[0];
		}
	}

	/// <summary>
	/// /gachas/prize_rate_map のレスポンス。レアリティごとの出現率。
	/// </summary>
	public class GachasPrizeRateMapResponse : APIResponse
	{
		public ResponseData data;

		public ResponseData Data { get { return data; } }

		public class ResponseData
		{
			public RateMap[] rate_map;

			public RateMap[] Rate_map { get { return rate_map; } }

			/// <summary>
			/// Pairs a rarity with its rate as a double percentage, read through the properties.
			/// </summary>
			public class RateMap
			{
				public int rarity;
				/// <summary>
				/// 出現率（百分率）
				/// </summary>
				public double rate;

				public int Rarity { get { return rarity; } }
				public double Rate { get { return rate; } }
			}
		}
	}

	/// <summary>
	/// /gachas/box_prize_list のリクエスト
	/// </summary>
	public class GachasBoxPrizeListRequest : APIRequestWithSign
	{
		public string mst_gacha_code;

		public override void SetParam( params object[] requestParams )
		{
			this.mst_gacha_code = (string)requestParams[0];
		}
	}

	/// <summary>
	/// /gachas/box_prize_list のレスポンス。ボックスの景品（1件1個）。
	/// </summary>
	public class GachasBoxPrizeListResponse : APIResponse
	{
		/// <summary>
		/// Unlike the other responses here, data is the array itself rather than an object that
		/// wraps it.
		/// </summary>
		public BoxGachaPrizeInfo[] data;

		public BoxGachaPrizeInfo[] Data { get { return data; } }

		public class BoxGachaPrizeInfo
		{
			public int prize_type;
			public string prize_code;
			/// <summary>
			/// もう引かれたか
			/// </summary>
			public bool obtain;

			public int PrizeType { get { return prize_type; } }
			public string PrizeCode { get { return prize_code; } }
			public bool Obtain { get { return obtain; } }
		}
	}

	/// <summary>
	/// /gachas/reset_gained_box_prizes のリクエスト
	/// </summary>
	public class GachasBoxPrizeResetRequest : APIRequestWithSign
	{
		/// <summary>
		/// Same single-argument shape as the other gacha requests, with the gacha code in slot 0.
		/// </summary>
		public string mst_gacha_code;

		public override void SetParam( params object[] requestParams )
		{
			this.mst_gacha_code = (string)requestParams[0];
		}
	}

	/// <summary>
	/// /gachas/reset_gained_box_prizes のレスポンス
	/// </summary>
	public class GachasResetGainedBoxPrizesResponse : EmptyResponse
	{
	}
}
