/*
 * A response type whose only payload is an untyped object data field.
 */
using Belrador.System.API.Internal;

namespace Belrador.System.API.Common
{
	/// <summary>
	/// データ部が空のレスポンスクラス
	/// </summary>
	public class EmptyResponse : APIResponse
	{
		public object data;

	}
}
