/*
 * Request and response types for the server's debug endpoints, which grant units, items, element
 * pieces and evolve materials, rewrite user values, open quests, set unit and weapon levels and
 * change the tutorial state. Each request fills its public fields from the positional params array
 * in SetParam, so callers must pass arguments in field order with matching types. A wrong type
 * makes a cast throw InvalidCastException, and too few arguments throw IndexOutOfRangeException.
 * The response types shown derive from EmptyResponse and add nothing.
 */
using Belrador.System.API.Common;
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	/// <summary>
	/// /debugs/add_units のリクエスト
	/// </summary>
	public class DebugAddUnitsRequest : APIRequestWithSign
	{
		public string mst_unit_code;

		public override void SetParam( params object[] requestParams )
		{
			// A null argument is accepted and leaves the code null; the string cast throws only
			// for a value that is not a string.
			this.mst_unit_code = (string)requestParams[0];
		}
	}

	/// <summary>
	/// /debugs/add_units のレスポンス
	/// </summary>
	public class DebugAddUnitsResponse : EmptyResponse
	{
	}

	/// <summary>
	/// /debugs/add_items のリクエスト
	/// </summary>
	public class DebugAddItemsRequest : APIRequestWithSign
	{
		public string mst_item_code;

		public override void SetParam( params object[] requestParams )
		{
			this.mst_item_code = (string)requestParams[0];
		}
	}

	/// <summary>
	/// /debugs/add_items のレスポンス
	/// </summary>
	public class DebugAddItemsResponse : EmptyResponse
	{
	}

	/// <summary>
	/// /debugs/update_user のリクエスト（ユーザーの値を書き換える）
	/// </summary>
	public class DebugUpdateUserRequest : APIRequestWithSign
	{
		/// <summary>
		/// SetParam assigns all seven fields, so every request carries all of them. The array order
		/// is gold, level, stamina, purchased crystal, non-purchased crystal, event point and
		/// friend point.
		/// </summary>
		public int gold;
		public int lv;
		public int stamina;
		public int purchased_crystal;
		public int non_purchased_crystal;
		public int event_point;
		public int friend_point;

		public override void SetParam( params object[] requestParams )
		{
			// Unboxing requires each argument to be a boxed int; a boxed long or short throws even
			// when the value would fit.
			this.gold = (int)requestParams[0];
			this.lv = (int)requestParams[1];
			this.stamina = (int)requestParams[2];
			this.purchased_crystal = (int)requestParams[3];
			this.non_purchased_crystal = (int)requestParams[4];
			this.event_point = (int)requestParams[5];
			this.friend_point = (int)requestParams[6];
		}
	}

	/// <summary>
	/// /debugs/update_user のリクエスト（ログイン日数だけを書き換える）
	/// </summary>
	public class DebugUpdateUserLoginBonusRequest : APIRequestWithSign
	{
		public int login_days;

		public override void SetParam( params object[] requestParams )
		{
			// Fills only login_days from the first argument; no other user value is part of this
			// request.
			this.login_days = (int)requestParams[0];
		}
	}

	/// <summary>
	/// /debugs/update_user のレスポンス
	/// </summary>
	public class DebugUpdateUserResponse : EmptyResponse
	{
	}

	/// <summary>
	/// /debugs/add_element_pieces のリクエスト（レスポンスは EmptyResponse）
	/// </summary>
	public class DebugAddElementPiecesRequest : APIRequestWithSign
	{
		public ElementPieces element_pieces;

		public override void SetParam( params object[] requestParams )
		{
			// The argument must already be an ElementPieces; the reference cast lets null through
			// and throws for any other type.
			this.element_pieces = (ElementPieces)requestParams[0];
		}
	}

	/// <summary>
	/// /debugs/open_all_quests のリクエスト
	/// </summary>
	public class DebugOpenAllQuestsRequest : APIRequestWithSign
	{
		/// <summary>
		/// CommonTypes.QuestType の値
		/// </summary>
		public int quest_type;

		public override void SetParam( params object[] requestParams )
		{
			// Stored as a plain int taken from the first argument.
			this.quest_type = (int)requestParams[0];
		}
	}

	/// <summary>
	/// /debugs/open_all_quests のレスポンス
	/// </summary>
	public class DebugOpenAllQuestsResponse : EmptyResponse
	{
	}

	/// <summary>
	/// /debugs/set_units_lv のリクエスト
	/// </summary>
	public class DebugSetUnitsLvRequest : APIRequestWithSign
	{
		public int unit_id;
		public int lv;

		public override void SetParam( params object[] requestParams )
		{
			// Argument order is unit id, then level.
			this.unit_id = (int)requestParams[0];
			this.lv = (int)requestParams[1];
		}
	}

	/// <summary>
	/// /debugs/set_units_lv のレスポンス
	/// </summary>
	public class DebugSetUnitsLvResponse : EmptyResponse
	{
	}

	/// <summary>
	/// /debugs/set_weapons_lv のリクエスト（ユニットが装備している武器のレベル）
	/// </summary>
	public class DebugSetWeaponsLvRequest : APIRequestWithSign
	{
		public int unit_id;
		public int lv;

		public override void SetParam( params object[] requestParams )
		{
			// Keyed by unit id, not by a weapon id, with the level as the second argument.
			this.unit_id = (int)requestParams[0];
			this.lv = (int)requestParams[1];
		}
	}

	/// <summary>
	/// /debugs/set_weapons_lv のレスポンス
	/// </summary>
	public class DebugSetWeaponsLvResponse : EmptyResponse
	{
	}

	/// <summary>
	/// /debugs/add_evolve_recipe_materials のリクエスト（レシピに必要な進化素材をそろえる。レスポンスは EmptyResponse）
	/// </summary>
	public class DebugAddEvolveRecipeMaterialsRequest : APIRequestWithSign
	{
		public string mst_evolve_recipe_code;

		public override void SetParam( params object[] requestParams )
		{
			this.mst_evolve_recipe_code = (string)requestParams[0];
		}
	}

	/// <summary>
	/// /debugs/add_evolve_materials のリクエスト（レスポンスは EmptyResponse）
	/// </summary>
	public class DebugAddEvolveMaterialsRequest : APIRequestWithSign
	{
		public EvolveMaterials evolve_materials;

		public override void SetParam( params object[] requestParams )
		{
			// The materials arrive as one EvolveMaterials object; a null passes through the cast
			// unchanged.
			this.evolve_materials = (EvolveMaterials)requestParams[0];
		}
	}

	/// <summary>
	/// /debugs/change_tutorial_state のリクエスト（レスポンスは EmptyResponse）
	/// </summary>
	public class DebugChangeTutorialStateRequest : APIRequestWithSign
	{
		public int phase;

		public override void SetParam( params object[] requestParams )
		{
			// The phase number is taken as an int, and no range is checked here.
			this.phase = (int)requestParams[0];
		}
	}
}
