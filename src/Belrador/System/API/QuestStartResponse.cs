/*
 * Request and reply types for starting a battle. QuestStartRequest covers normal and raid starts,
 * and DebugQuestStartRequest covers the debug endpoint, which shares the same reply.
 * QuestStartResponse carries everything the battle needs, from the party and helper to enemy
 * placements, drops and stats. QuestsResetResponse derives its ResponseData from the one here, so
 * a field added here also appears in the reset reply. The MstQuest and MstEnemy properties look up
 * the global master by code on every read.
 */
using Belrador.System.API.Common;
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	/// <summary>
	/// /quests/start のリクエスト
	/// </summary>
	public class QuestStartRequest : APIRequestWithSign
	{
		public string mst_quest_code;
		public int party_index;
		/// <summary>
		/// 助っ人に選んだユーザー
		/// </summary>
		public int reinforcement_user_id;
		/// <summary>
		/// 共同戦闘に出撃するときの共同戦闘ID。それ以外は null。
		/// </summary>
		public int? raid_battle_id;

		/// <summary>
		/// Takes four positional values: the quest code, the party index, the helper user id and
		/// the raid id.
		/// </summary>
		public override void SetParam( params object[] requestParams )
		{
			this.mst_quest_code = (string)requestParams[0];
			this.party_index = (int)requestParams[1];
			// Unlike raid_battle_id this is a plain int, so a null here throws.
			this.reinforcement_user_id = (int)requestParams[2];
			// The cast to int? accepts null for a non-raid start as well as a boxed int.
			this.raid_battle_id = (int?)requestParams[3];
		}
	}

	/// <summary>
	/// /debugs/quest_start のリクエスト（レスポンスは QuestStartResponse）
	/// </summary>
	public class DebugQuestStartRequest : APIRequestWithSign
	{
		/// <summary>
		/// The debug start names the units and the helper by master code instead of by party index
		/// and user id.
		/// </summary>
		public string[] mst_unit_codes;
		public string reinforcement_mst_unit_code;
		public string mst_quest_code;

		public override void SetParam( params object[] requestParams )
		{
			this.mst_unit_codes = (string[])requestParams[0];
			this.reinforcement_mst_unit_code = (string)requestParams[1];
			this.mst_quest_code = (string)requestParams[2];
		}
	}

	/// <summary>
	/// /quests/start のレスポンス。戦闘に必要な情報一式。
	/// </summary>
	public class QuestStartResponse : APIResponse
	{
		public ResponseData data;

		public ResponseData Data { get { return data; } }

		public class ResponseData
		{
			/// <summary>
			/// Identifies this battle. QuestEndRequest and QuestsBattleHistoryRequest send a field
			/// of the same name.
			/// </summary>
			public int battle_history_id;
			public string mst_quest_code;
			public string mst_stage_code;
			public Princess princess;
			/// <summary>
			/// 助っ人
			/// </summary>
			public Reinforcement reinforcement;
			/// <summary>
			/// To find the leader, look up each member's party_order, where 1 is the leader.
			/// </summary>
			public PartyMember[] party_members;
			/// <summary>
			/// 助太刀（サブパーティ）。いなければ null。
			/// </summary>
			public PartyMember[] assist_party_members;
			public Enemy[] enemies;
			public QuestFlags quest_flags;
			/// <summary>
			/// 共同戦闘の情報。共同戦闘でなければ null。
			/// </summary>
			public RaidBattleShortInfo raid;

			public int BattleHistoryId { get { return battle_history_id; } }
			public string MstQuestCode { get { return mst_quest_code; } }
			public string MstStageCode { get { return mst_stage_code; } }
			public Princess Princess { get { return princess; } }
			public Reinforcement Reinforcement { get { return reinforcement; } }
			public PartyMember[] PartyMembers { get { return party_members; } }
			public PartyMember[] AssistPartyMembers { get { return assist_party_members; } }
			public Enemy[] Enemies { get { return enemies; } }
			public QuestFlags QusetFlags { get { return quest_flags; } }
			public RaidBattleShortInfo Raid { get { return raid; } }
			/// <summary>
			/// Equivalent to checking raid for null, so it is true only when the reply carried raid
			/// data.
			/// </summary>
			public bool HasRaidInfo { get { return raid != null; } }

			/// <summary>
			/// マスタ（グローバルの MstQuest）
			/// </summary>
			public MstQuest MstQuest { get { return global::MstQuest.FindByCode( mst_quest_code ); } }

			/// <summary>
			/// パーティの1人
			/// </summary>
			public class PartyMember
			{
				/// <summary>
				/// 1 はじまりの並び順（1 がリーダー）
				/// </summary>
				public int party_order;
				public UnitInfo unit;

				public int PartyOrder { get { return party_order; } }
				public UnitInfo Unit { get { return unit; } }
			}

			/// <summary>
			/// このクエストを遊んだ・クリアしたことがあるか
			/// </summary>
			public class QuestFlags
			{
				public bool played;
				public bool cleared;

				public bool Played { get { return played; } }
				public bool Cleared { get { return cleared; } }
			}

			/// <summary>
			/// 出現する敵
			/// </summary>
			public class Enemy
			{
				/// <summary>
				/// This is the code QuestEndRequest lists in defeated_enemies when this enemy is
				/// beaten.
				/// </summary>
				public string placement_code;
				public string mst_enemy_code;
				public float x;
				public float y;
				public float z;
				/// <summary>
				/// appearance_pattern_parameter is kept as a raw string, and this type does no
				/// parsing of it.
				/// </summary>
				public int appearance_pattern;
				public string appearance_pattern_parameter;
				/// <summary>
				/// drops and enemy_parameters are values sent with each placement, separate from
				/// the MstEnemy master that is looked up by code.
				/// </summary>
				public EnemyDrops drops;
				public EnemyParameter enemy_parameters;

				public string PlacementCode { get { return placement_code; } }
				public string MstEnemyCode { get { return mst_enemy_code; } }
				public float X { get { return x; } }
				public float Y { get { return y; } }
				public float Z { get { return z; } }
				public int Appearance_pattern { get { return appearance_pattern; } }
				public string Appearance_pattern_parameter { get { return appearance_pattern_parameter; } }
				public EnemyDrops Drops { get { return drops; } }
				public EnemyParameter EnemyParameters { get { return enemy_parameters; } }

				/// <summary>
				/// マスタ（グローバルの MstEnemy）
				/// </summary>
				public MstEnemy MstEnemy { get { return global::MstEnemy.FindByCode( mst_enemy_code ); } }
			}

			/// <summary>
			/// 敵を倒したときのドロップ
			/// </summary>
			public class EnemyDrops
			{
				/// <summary>
				/// 宝箱の種類（0:なし 1:金 2:銀 3:銅）
				/// </summary>
				public int drop_type;
				public int drop_status_item;
				public int drop_gold;

				public int DropType { get { return drop_type; } }
				public int DropStatusItem { get { return drop_status_item; } }
				public int DropGold { get { return drop_gold; } }
			}

			/// <summary>
			/// 敵のパラメータ
			/// </summary>
			public class EnemyParameter
			{
				public int attack;
				public int defense;
				public int hp;
				public float speed;

				public int Attack { get { return attack; } }
				public int Defense { get { return defense; } }
				public int Hp { get { return hp; } }
				public float Speed { get { return speed; } }
			}

			public override string ToString()
			{
				// Prints the enemy count instead of the array, with 0 when enemies is null, so
				// three enemies give enemies=3. The party, princess and helper are left out.
				return string.Format( "[ResponseData: battle_history_id={0}, mst_quest_code={1}, mst_stage_code={2}, enemies={3}, raid={4}]",
					battle_history_id, mst_quest_code, mst_stage_code, enemies == null ? 0 : enemies.Length, raid );
			}
		}
	}
}
