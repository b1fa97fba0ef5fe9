/*
 * Typed view of the /items/evolve_materials reply, whose data part is an array of EvolveMaterial
 * entries read through Data.
 */
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	/// <summary>
	/// /items/evolve_materials のレスポンス（リクエストは EmptyRequestWithSign）。進化素材の所持数。
	/// </summary>
	public class ItemEvolveMaterialsResponse : APIResponse
	{
		public EvolveMaterial[] data;

		public EvolveMaterial[] Data { get { return data; } }
	}
}
