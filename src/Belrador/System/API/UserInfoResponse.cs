/*
 * Response whose payload is a User object directly, with no wrapper.
 */
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	/// <summary>
	/// /users/info のレスポンス（リクエストは EmptyRequestWithSign）。データ部はユーザー情報そのもの。
	/// </summary>
	public class UserInfoResponse : APIResponse
	{
		public User data;

		public User Data { get { return data; } }
	}
}
