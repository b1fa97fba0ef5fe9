/*
 * Shapes for registering a user, sending device info and updating the profile. Each SetParam
 * unboxes positional string arguments, so a null entry becomes a null field. Registration needs
 * all four elements present.
 */
using Belrador.System.API.Common;
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	/// <summary>
	/// /users/regist のリクエスト
	/// </summary>
	public class UserRegistRequest : APIRequestWithSign
	{
		public string name;
		public string mst_princess_code;
		public string invite_code;
		public string pmang_user_id;

		/// <summary>
		/// Order matters: name, princess code, invite code, then the id field. A swapped order
		/// still compiles and runs but sends the wrong values.
		/// </summary>
		public override void SetParam( params object[] requestParams )
		{
			this.name = (string)requestParams[0];
			this.mst_princess_code = (string)requestParams[1];
			this.invite_code = (string)requestParams[2];
			this.pmang_user_id = (string)requestParams[3];
		}
	}

	/// <summary>
	/// /users/regist のレスポンス
	/// </summary>
	public class UserRegistResponse : EmptyResponse
	{
	}

	/// <summary>
	/// /users/device_info のリクエスト（レスポンスは EmptyResponse）
	/// </summary>
	public class UserDeviceInfoRequest : APIRequestWithSign
	{
		/// <summary>
		/// The request carries only this single string field.
		/// </summary>
		public string pmang_user_id;

		public override void SetParam( params object[] requestParams )
		{
			this.pmang_user_id = (string)requestParams[0];
		}
	}

	/// <summary>
	/// /users/update のリクエスト（レスポンスは EmptyResponse）
	/// </summary>
	public class UserUpdateRequest : APIRequestWithSign
	{
		public string name;
		public string comment;

		public override void SetParam( params object[] requestParams )
		{
			this.name = (string)requestParams[0];
			this.comment = (string)requestParams[1];
		}
	}
}
