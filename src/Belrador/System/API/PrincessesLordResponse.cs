/*
 * Typed view of the /princesses/lord reply, whose data part is the player's own Princess.
 */
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	/// <summary>
	/// /princesses/lord のレスポンス（リクエストは EmptyRequestWithSign）。データ部は自分の姫さま。
	/// </summary>
	public class PrincessesLordResponse : APIResponse
	{
		public Princess data;

		public Princess Data { get { return data; } }
	}
}
