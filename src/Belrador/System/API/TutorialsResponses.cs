using Belrador.System.API.Common;
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	/// <summary>
	/// /tutorials/add_ticket のリクエスト。チュートリアルのガチャチケットをもらう。
	/// </summary>
	public class TutorialsAddTicketRequest : APIRequestWithSign
	{
		/// <summary>
		/// Tutorial.Phase の値
		/// </summary>
		public int phase;

		public override void SetParam( params object[] requestParams )
		{
			this.phase = (int)(Tutorial.Phase)requestParams[0];
		}
	}

	/// <summary>
	/// /tutorials/add_ticket のレスポンス
	/// </summary>
	public class TutorialsAddTicketResponse : EmptyResponse
	{
	}

	/// <summary>
	/// /tutorials/complete のレスポンス（リクエストは EmptyRequestWithSign）
	/// </summary>
	public class TutorialsCompleteResponse : EmptyResponse
	{
	}
}
