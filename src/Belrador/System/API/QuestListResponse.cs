/*
 * Request and reply types for /quests/list. The request sends one quest category, and the reply
 * holds the quests that can be played in it.
 */
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	/// <summary>
	/// /quests/list のリクエスト
	/// </summary>
	public class QuestCurrentListRequest : APIRequestWithSign
	{
		/// <summary>
		/// QuestListType の値
		/// </summary>
		public int quest_type;

		public override void SetParam( params object[] requestParams )
		{
			// A boxed int is required, such as one of the QuestListType constants.
			this.quest_type = (int)requestParams[0];
		}
	}

	/// <summary>
	/// /quests/list のレスポンス。挑戦できるクエスト。
	/// </summary>
	public class QuestListResponse : APIResponse
	{
		public ResponseData data;

		public ResponseData Data { get { return data; } }

		public class ResponseData
		{
			public Quest[] quests;

			public Quest[] Quests { get { return quests; } }
		}
	}
}
