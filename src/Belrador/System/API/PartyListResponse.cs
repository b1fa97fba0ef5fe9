/*
 * Party types. /parties/list returns each party as three fixed unit-ID slots, and
 * /parties/organize sends one party back as an ordered ID array with the gaps closed up. The Order
 * properties have setters, so a fetched entry can be edited before its non-zero slots are turned
 * into that array.
 */
using Belrador.System.API.Common;
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	/// <summary>
	/// /parties/list のレスポンス（リクエストは EmptyRequestWithSign）。パーティごとのメンバーのユニットID。
	/// </summary>
	public class PartyListResponse : APIResponse
	{
		public PartyInfo[] data;

		public PartyInfo[] Data { get { return data; } }

		/// <summary>
		/// パーティ1つ。order1 がリーダー、空きは 0。
		/// </summary>
		public class PartyInfo
		{
			public int party_index;
			public int order1;
			public int order2;
			public int order3;

			public int PartyIndex { get { return party_index; } }
			public int Order1 { get { return order1; } set { order1 = value; } }
			public int Order2 { get { return order2; } set { order2 = value; } }
			public int Order3 { get { return order3; } set { order3 = value; } }

			public override string ToString()
			{
				return string.Format( "[PartyInfo: party_index={0}, order1={1}, order2={2}, order3={3}]", party_index, order1, order2, order3 );
			}
		}
	}

	/// <summary>
	/// /parties/organize のリクエスト
	/// </summary>
	public class PartyOrganizeRequest : APIRequestWithSign
	{
		public int party_index;
		/// <summary>
		/// 並び順のユニットID（空きは詰める）
		/// </summary>
		public int[] unit_ids;

		public override void SetParam( params object[] requestParams )
		{
			// Both arguments need their exact types, a boxed int and then an int array, or the
			// cast throws.
			this.party_index = (int)requestParams[0];
			// Array position sets party order. For slots 12, 0, 34 the array is {12, 34}, so unit
			// 34 moves into the second place.
			this.unit_ids = (int[])requestParams[1];
		}
	}

	/// <summary>
	/// /parties/organize のレスポンス
	/// </summary>
	public class PartyOrganizeResponse : EmptyResponse
	{
	}
}
