/*
 * Request and reply types for ending a quest. QuestEndRequest reports the battle outcome, and
 * /quests/end, /quests/lose and /quests/retire all reply with the same ResponseData. That data
 * holds the quest code, rewards and level-ups, plus the raid and ranking results when they apply.
 */
using Belrador.System.API.Common;
using Belrador.System.API.Common.Rewards;
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	/// <summary>
	/// /quests/end のリクエスト
	/// </summary>
	public class QuestEndRequest : APIRequestWithSign
	{
		public int battle_history_id;
		public bool bonus_speed;
		public bool bonus_no_die;
		public bool bonus_mass_defeat;
		public bool bonus_skill_finish;
		public int cleared_time;
		/// <summary>
		/// 倒した敵の配置コード
		/// </summary>
		public string[] defeated_enemies;
		/// <summary>
		/// 共同戦闘のボスの残りHP（共同戦闘でなければ 0）
		/// </summary>
		public int remain_hp;

		/// <summary>
		/// Takes eight positional values in field order: the battle id, the four bonus flags, the
		/// cleared time, the defeated placement codes and the remaining boss HP. Each value type
		/// must be boxed exactly, so a missing entry or a null int or bool throws.
		/// </summary>
		public override void SetParam( params object[] requestParams )
		{
			this.battle_history_id = (int)requestParams[0];
			this.bonus_speed = (bool)requestParams[1];
			this.bonus_no_die = (bool)requestParams[2];
			this.bonus_mass_defeat = (bool)requestParams[3];
			this.bonus_skill_finish = (bool)requestParams[4];
			this.cleared_time = (int)requestParams[5];
			// These are the same kind of code as Enemy.placement_code in QuestStartResponse.
			this.defeated_enemies = (string[])requestParams[6];
			this.remain_hp = (int)requestParams[7];
		}
	}

	/// <summary>
	/// /quests/end のレスポンス（/quests/lose, /quests/retire も同じデータ部）
	/// </summary>
	public class QuestEndResponse : APIResponse
	{
		public ResponseData data;

		public class ResponseData
		{
			public string mst_quest_code;
			public BattleRewards rewards;
			public LevelUps level_ups;
			/// <summary>
			/// 共同戦闘の結果。共同戦闘でなければ null。
			/// </summary>
			public RaidResultInfo raid;
			/// <summary>
			/// ランキング（イベントポイント）。期間外・対象外なら null。
			/// </summary>
			public Ranking ranking;

			public override string ToString()
			{
				// level_ups is not included in the string.
				return string.Format( "[ResponseData: mst_quest_code={0}, rewards={1}, raid={2}, ranking={3}]", mst_quest_code, rewards, raid, ranking );
			}
		}
	}

	/// <summary>
	/// /quests/lose のレスポンス
	/// </summary>
	public class QuestsLoseResponse : APIResponse
	{
		/// <summary>
		/// Reuses QuestEndResponse.ResponseData, so a change there also changes the lose and retire
		/// replies.
		/// </summary>
		public QuestEndResponse.ResponseData data;
	}

	/// <summary>
	/// /quests/retire のレスポンス
	/// </summary>
	public class QuestsRetireResponse : APIResponse
	{
		public QuestEndResponse.ResponseData data;
	}
}
