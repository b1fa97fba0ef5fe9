/*
 * Response for the initial user call. It carries a new-user flag, an RSA-encrypted user token, a
 * set of URLs and game constants. The token stays encrypted in user_token and is decrypted by
 * RSA.decrypt each time DecryptedUserToken is read. The ToString overrides print selected fields
 * for logging, and none of them includes the token.
 */
using Belrador.System.API.Internal;
using Belrador.System.Crypt;

namespace Belrador.System.API
{
	/// <summary>
	/// /users/init のレスポンス（リクエストは EmptyRequest、署名なし）
	/// </summary>
	public class UserInitResponse : APIResponse
	{
		/// <summary>
		/// Unlike most responses here, there is no Data property, so callers read the data field
		/// directly.
		/// </summary>
		public ResponseData data;

		public class ResponseData
		{
			/// <summary>
			/// サーバがまだこのクライアントのユーザーを知らない（新規）なら true
			/// </summary>
			public bool new_play;
			/// <summary>
			/// レスポンス用の公開鍵で RSA 暗号化されたユーザートークン
			/// </summary>
			public byte[] user_token;
			/// <summary>
			/// 公式サイトなどの URL
			/// </summary>
			public Urls url;
			/// <summary>
			/// ゲーム定数
			/// </summary>
			public FixedNumber fixed_number;

			/// <summary>
			/// 復号したユーザートークン（届いていなければ null）
			/// </summary>
			public string DecryptedUserToken
			{
				// Decrypts on every read without caching, and yields null when no token was sent.
				get { return user_token == null ? null : RSA.decrypt( user_token ); }
			}

			public override string ToString()
			{
				// user_token is left out of this text, so the token does not appear in logs.
				return string.Format( "[ResponseData: new_play={0}, url={1}, fixed_number={2}]", new_play, url, fixed_number );
			}
		}

		/// <summary>
		/// 公式サイトなどの URL
		/// </summary>
		public class Urls
		{
			public string official;
			public string top;
			public string announcement;
			public string policy;
			public string faq;
			public string specific_rule;
			public string settlement;
			public string gacha_proscout;
			public string gacha_weapon;
			public string gacha_event;
			public string gacha_special;
			public string apple_store;
			public string google_play_store;
			public string maintenance;
			public string ranking;

			public string Official { get { return official; } }
			public string Top { get { return top; } }
			public string Announcement { get { return announcement; } }
			public string Policy { get { return policy; } }
			public string Faq { get { return faq; } }
			public string SpecificRule { get { return specific_rule; } }
			public string Settlement { get { return settlement; } }
			public string GachaProscout { get { return gacha_proscout; } }
			public string GachaWeapon { get { return gacha_weapon; } }
			public string GachaEvent { get { return gacha_event; } }
			public string GachaSpecial { get { return gacha_special; } }
			public string AppleStore { get { return apple_store; } }
			public string GooglePlayStore { get { return google_play_store; } }
			public string Maintenance { get { return maintenance; } }
			public string Ranking { get { return ranking; } }

			public override string ToString()
			{
				// Only five of the fifteen URLs are printed here. The rest are reachable through
				// the properties.
				return string.Format( "[Urls: official={0}, top={1}, announcement={2}, maintenance={3}, ranking={4}]", official, top, announcement, maintenance, ranking );
			}
		}

		/// <summary>
		/// ゲーム定数
		/// </summary>
		public class FixedNumber
		{
			/// <summary>
			/// アシスト基本補正値（百分率）
			/// </summary>
			public int sub_party_unit_uprate;
			/// <summary>
			/// アシストジョブ補正値（百分率）
			/// </summary>
			public int sub_party_job_uprate;
			/// <summary>
			/// 限界突破最大数
			/// </summary>
			public int ext_lv_count_max;

			/// <summary>
			/// Both uprate values are percentages, so 120 means 1.2 times.
			/// </summary>
			public int Sub_party_unit_uprate { get { return sub_party_unit_uprate; } }
			public int Sub_party_job_uprate { get { return sub_party_job_uprate; } }
			public int Ext_lv_count_max { get { return ext_lv_count_max; } }

			public override string ToString()
			{
				// Prints all three constants, so it can be used to check the values received.
				return string.Format( "[FixedNumber: sub_party_unit_uprate={0}, sub_party_job_uprate={1}, ext_lv_count_max={2}]", sub_party_unit_uprate, sub_party_job_uprate, ext_lv_count_max );
			}
		}
	}
}
