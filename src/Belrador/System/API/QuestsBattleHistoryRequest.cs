using Belrador.System.API.Common;
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	/// <summary>
	/// 戦闘履歴を指定するリクエスト（/quests/retire, resume, reset, continue, lose）
	/// </summary>
	public class QuestsBattleHistoryRequest : APIRequestWithSign
	{
		public int battle_history_id;
		/// <summary>
		/// リタイアでも経験値を受け取るか
		/// </summary>
		public bool exp;
		/// <summary>
		/// 共同戦闘のボスの残りHP（/quests/lose のみ）
		/// </summary>
		public int remain_hp;

		public override void SetParam( params object[] requestParams )
		{
			this.battle_history_id = (int)requestParams[0];
			this.exp = (bool)requestParams[1];
			if ( requestParams.Length > 2 )
			{
				this.remain_hp = (int)requestParams[2];
			}
		}
	}

	/// <summary>
	/// /quests/status のレスポンス（リクエストは EmptyRequestWithSign）。中断中の戦闘があるか。
	/// </summary>
	public class QuestStatusResponse : APIResponse
	{
		public ResponseData data;

		public ResponseData Data { get { return data; } }

		public class ResponseData
		{
			/// <summary>
			/// 中断中の戦闘があれば true
			/// </summary>
			public bool status;
			public int battle_history_id;

			public bool Status { get { return status; } }
			public int BattleHistoryId { get { return battle_history_id; } }
		}
	}

	/// <summary>
	/// /quests/reset のレスポンス。最初からやり直す戦闘の情報。
	/// </summary>
	public class QuestsResetResponse : APIResponse
	{
		public ResponseData data;

		public ResponseData Data { get { return data; } }

		public class ResponseData : QuestStartResponse.ResponseData
		{
			public int party_index;

			public int Party_index { get { return party_index; } }
		}
	}

	/// <summary>
	/// /quests/continue, /quests/resume のレスポンス
	/// </summary>
	public class QuestsContinueResponse : EmptyResponse
	{
	}

	/// <summary>
	/// /quests/section_complete のレスポンス（リクエストは EmptyRequestWithSign）
	/// </summary>
	public class QuestsSectionCompleteResponse : EmptyResponse
	{
	}
}
