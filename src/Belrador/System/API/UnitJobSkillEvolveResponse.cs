using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	/// <summary>
	/// /units/job_skill_evolve のリクエスト
	/// </summary>
	public class UnitJobSkillEvolveRequest : APIRequestWithSign
	{
		public int unit_id;
		/// <summary>
		/// 使うアイテムの MstItem コード
		/// </summary>
		public string material_code;

		public override void SetParam( params object[] requestParams )
		{
			this.unit_id = (int)requestParams[0];
			this.material_code = (string)requestParams[1];
		}
	}

	/// <summary>
	/// /units/job_skill_evolve のレスポンス
	/// </summary>
	public class UnitJobSkillEvolveResponse : APIResponse
	{
		public ResponseData data;

		public ResponseData Data { get { return data; } }

		public class ResponseData
		{
			/// <summary>
			/// 進化後の奥義のスキルコード
			/// </summary>
			public string mst_skill_code;

			public string Mst_skill_code { get { return mst_skill_code; } }
		}
	}
}
