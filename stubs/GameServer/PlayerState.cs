// The game server's stand-in: the one player's state, kept in memory and read from seed.json.
// Field names are the API's snake_case keys, so a record packs to the map that the client's class
// (User, Princess, UnitInfo, ...) unpacks.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using Belrador.System.API;
using Belrador.System.API.Common;
using MsgPack;

namespace GameServer
{
	/// <summary>
	/// プレイヤー1人の状態。seed.json（同じキーの JSON）から作り、/users/new_play で seed に戻す。
	/// </summary>
	public class PlayerState
	{
		/// <summary>
		/// 発行したユーザートークン。/users/new_play まで null。
		/// </summary>
		public string user_token;
		/// <summary>
		/// /users/regist が済んだか
		/// </summary>
		public bool registered;
		/// <summary>
		/// このプレイヤーを遊ぶ端末の ID（登録した端末、引き継ぎの後は引き継いだ端末）
		/// </summary>
		public string device_id;
		/// <summary>
		/// ほかの端末の /users/new_play に発行したトークン。その端末が登録すると、このプレイヤーに代わる。
		/// </summary>
		public string new_play_token;
		public string pmang_user_id;
		public string transfer_code;
		public string transfer_password;
		/// <summary>
		/// 新しいID（団員・武器・アイテム・プレゼント・戦闘）の次の値
		/// </summary>
		public int next_id = 1000;

		public UserRecord user = new UserRecord();
		public PrincessRecord princess = new PrincessRecord();
		public List<UnitInfo> units = new List<UnitInfo>();
		public List<WeaponInfo> weapons = new List<WeaponInfo>();
		/// <summary>
		/// 武器でないアイテム（道具、オーパーツ、アクセサリ、姫さまのパーツ）
		/// </summary>
		public List<ItemRecord> items = new List<ItemRecord>();
		public ElementPieces element_pieces = new ElementPieces();
		public List<EvolveMaterial> evolve_materials = new List<EvolveMaterial>();
		public List<PartyListResponse.PartyInfo> parties = new List<PartyListResponse.PartyInfo>();
		/// <summary>
		/// ほかのプレイヤー（協力者・フレンド・申請）
		/// </summary>
		public List<OtherPlayer> players = new List<OtherPlayer>();
		public List<MissionRecord> missions = new List<MissionRecord>();
		public List<PresentRecord> presents = new List<PresentRecord>();
		/// <summary>
		/// 開いているクエスト
		/// </summary>
		public List<QuestRecord> quests = new List<QuestRecord>();
		/// <summary>
		/// 使えるシリアルコードと、その報酬
		/// </summary>
		public List<SerialCode> serial_codes = new List<SerialCode>();
		/// <summary>
		/// 戦闘中なら、その戦闘
		/// </summary>
		public BattleRecord battle;
		/// <summary>
		/// ランキングイベントでのポイント（ほかのプレイヤーのと自分の、イベントごと）
		/// </summary>
		public List<RankerRecord> rankers = new List<RankerRecord>();
		/// <summary>
		/// 終わったランキング・共同戦闘での自分の成績
		/// </summary>
		public List<RankingHistoryRecord> ranking_histories = new List<RankingHistoryRecord>();
		/// <summary>
		/// 共同戦闘（自分が見つけたもの、ほかのプレイヤーが見つけて救援を求めているもの）
		/// </summary>
		public List<RaidBattleRecord> raid_battles = new List<RaidBattleRecord>();
		/// <summary>
		/// 箱ガチャ（lottery_type 2）のもう引かれた景品
		/// </summary>
		public List<GainedBoxPrize> box_prizes = new List<GainedBoxPrize>();

		[NonSerialized]
		private string m_seed;

		/// <summary>
		/// seed.json から読む。
		/// </summary>
		public static PlayerState Load(string seedPath)
		{
			return FromJson(File.ReadAllText(seedPath));
		}

		public static PlayerState FromJson(string json)
		{
			// JSON を素の値にして ObjectPacker に通す: クライアントが応答を読むのと同じ対応でフィールドに入る。
			object plain;
			using (var doc = JsonDocument.Parse(json))
			{
				plain = Plain(doc.RootElement);
			}
			var packer = new ObjectPacker(true);
			var state = packer.Unpack<PlayerState>(packer.Pack(plain));
			state.m_seed = json;
			return state;
		}

		/// <summary>
		/// seed の状態に戻す（同じオブジェクトのまま）。
		/// </summary>
		public void Reset()
		{
			CopyFrom(FromJson(m_seed));
		}

		/// <summary>
		/// 今の状態の写し。Restore で戻せる（要求がエラーになったとき、途中の変更を捨てる）。
		/// </summary>
		public byte[] Snapshot()
		{
			return new ObjectPacker(true).Pack(this);
		}

		public void Restore(byte[] snapshot)
		{
			var packer = new ObjectPacker(true);
			var copy = packer.Unpack<PlayerState>(snapshot);
			copy.m_seed = m_seed;
			CopyFrom(copy);
		}

		private void CopyFrom(PlayerState other)
		{
			foreach (var field in typeof(PlayerState).GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
			{
				field.SetValue(this, field.GetValue(other));
			}
		}

		public int NextId()
		{
			return next_id++;
		}

		public static string Now()
		{
			return DateTime.Now.ToString("yyyy-MM-dd'T'HH:mm:ss");
		}

		public UnitInfo Unit(int id)
		{
			return units.FirstOrDefault(u => u.id == id);
		}

		public WeaponInfo Weapon(int id)
		{
			return weapons.FirstOrDefault(w => w.id == id);
		}

		public OtherPlayer Player(int userId)
		{
			return players.FirstOrDefault(p => p.user_id == userId);
		}

		public QuestRecord Quest(string code)
		{
			return quests.FirstOrDefault(q => q.mst_quest_code == code);
		}

		/// <summary>
		/// 今の AP（User.Stamina と同じ計算: 最大未満なら回復起点から StaminaRecoverInterval 秒ごとに1）
		/// </summary>
		public int Stamina()
		{
			return Math.Min(user.stamina + Recovered(), Math.Max(user.stamina, user.max_stamina));
		}

		/// <summary>
		/// AP を value にする。回復の途中の分は残す（回復起点を回復した回数分だけ進める）。
		/// </summary>
		public void SetStamina(int value)
		{
			var recovered = Recovered();
			var since = user.stamina < user.max_stamina && Stamina() < user.max_stamina
				? RecoveredAt().AddSeconds(recovered * (double)global::User.StaminaRecoverInterval)
				: DateTime.Now;
			user.stamina = value;
			user.stamina_recovered_at = since.ToString("yyyy-MM-dd'T'HH:mm:ss");
		}

		/// <summary>
		/// 回復起点から回復した回数（最大以上なら 0）
		/// </summary>
		private int Recovered()
		{
			if (user.stamina >= user.max_stamina)
			{
				return 0;
			}
			return Math.Max(0, (int)((DateTime.Now - RecoveredAt()).TotalSeconds / global::User.StaminaRecoverInterval));
		}

		private DateTime RecoveredAt()
		{
			return string.IsNullOrEmpty(user.stamina_recovered_at) ? DateTime.Now : DateTime.Parse(user.stamina_recovered_at, System.Globalization.CultureInfo.InvariantCulture);
		}

		private static object Plain(JsonElement element)
		{
			switch (element.ValueKind)
			{
			case JsonValueKind.Object:
				return element.EnumerateObject().ToDictionary(p => p.Name, p => Plain(p.Value));
			case JsonValueKind.Array:
				return element.EnumerateArray().Select(Plain).ToList();
			case JsonValueKind.String:
				return element.GetString();
			case JsonValueKind.Number:
				long l;
				return element.TryGetInt64(out l) ? (object)l : element.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
			}
		}
	}

	/// <summary>
	/// User（/users/info）と同じキー。後ろの数個はサーバだけが持つ。
	/// </summary>
	public class UserRecord
	{
		public int user_id;
		public string name;
		public string comment;
		public string knights_id;
		public int lv = 1;
		public int lv_max;
		public int exp;
		public int crystal;
		public int gold;
		public int friend_point;
		public int stamina;
		public int max_stamina;
		public string stamina_recovered_at;
		public int deck_cost;
		public int max_friends;
		public int max_units;
		public int max_weapons;
		public int present_box_count;
		public int reinforcement_unit_id;
		public int rest_invite_count;
		public int? inviter_user_id;
		public bool push_require;
		public List<string> gacha_free_once_day = new List<string>();
		public RankingRecord ranking = new RankingRecord();
		public RaidRecord raid = new RaidRecord();
		/// <summary>
		/// /users/info が運ぶ姫さま（State.princess）
		/// </summary>
		public PrincessRecord princess;

		// サーバだけの値
		public int event_point;
		/// <summary>
		/// ranking が答えるイベント: 最後にイベントを名指した要求（ランキングのクエスト一覧、共同戦闘の情報、
		/// ランキングとポイント報酬、ランキング・共同戦闘のクエストの終わり）のもの。/users/info はイベントを名指さない。
		/// </summary>
		public string ranking_event;
		/// <summary>
		/// ログインボーナスを受けた日数（通算）と、最後に受けた日 (yyyy-MM-dd)
		/// </summary>
		public int login_days;
		public string login_bonus_date;
		public bool tutorial_completed;
		public int tutorial_phase;
		public bool review_rewarded;
		/// <summary>
		/// クリスタルを買った月 (yyyy-MM) とその月の合計（円）
		/// </summary>
		public string payment_month;
		public int payment_total;
	}

	public class RankingRecord
	{
		public int event_point;
		public int rank;
	}

	public class RaidRecord
	{
		public bool rescue_requested;
	}

	/// <summary>
	/// Princess（/princesses/lord）と同じキー
	/// </summary>
	public class PrincessRecord
	{
		public int princess_id;
		public string mst_princess_code;
		public int user_id;
		public int temper;
		public string created_at;
		public AccessoryRecord earing;
		public AccessoryRecord necklace;
		public AccessoryRecord hairband;
		public AccessoryRecord glasses;
		public AccessoryRecord headband;
		public AccessoryRecord broach;
		public AccessoryRecord hairstyle;
		public AccessoryRecord dress;
		public OopartsRecord oparts;

		/// <summary>
		/// 着けているアクセサリ
		/// </summary>
		public IEnumerable<AccessoryRecord> Equipped()
		{
			return new[] { earing, necklace, hairband, glasses, headband, broach, hairstyle, dress }.Where(a => a != null);
		}
	}

	/// <summary>
	/// Princess.AccessoryInfo と同じキー
	/// </summary>
	public class AccessoryRecord
	{
		public int item_id;
		public string mst_item_code;
		public int equip_princess_id;
	}

	/// <summary>
	/// Princess.OopartsInfo と同じキー
	/// </summary>
	public class OopartsRecord
	{
		public int item_id;
		public string mst_item_code;
		public string mst_skill_code;
		public string mst_skill_code2;
		public int equip_princess_id;
	}

	/// <summary>
	/// 所持アイテム（ItemListResponse.ItemInfo の id と mst_item_code、オーパーツはスキルも）
	/// </summary>
	public class ItemRecord
	{
		public int id;
		public string mst_item_code;
		public string mst_skill_code;
		public string mst_skill_code2;
	}

	/// <summary>
	/// ほかのプレイヤー。FriendInfo と Reinforcement はここから作る。
	/// </summary>
	public class OtherPlayer
	{
		public int user_id;
		public string name;
		public int user_lv;
		public string comment;
		public string knights_id;
		public string last_action_at;
		/// <summary>
		/// フレンドか / こちらへ申請してきているか / こちらから申請したか / 保護しているか
		/// </summary>
		public bool friend;
		public bool offered;
		public bool offer_sent;
		public bool protect;
		/// <summary>
		/// 協力者として出している団員
		/// </summary>
		public UnitInfo unit;
		/// <summary>
		/// 最後に協力者としてクエストに連れて行った日時（助っ人履歴）。連れて行ったことがなければ null。
		/// </summary>
		public string helped_at;
	}

	/// <summary>
	/// MissionInfo と同じキー。trigger はサーバだけの値で、その出来事（"quest_end", "gacha",
	/// "enhance", "login"）ごとに achievement_value が1進む。
	/// </summary>
	public class MissionRecord
	{
		public string mst_mission_code;
		public string title;
		public string contents;
		public int mission_type;
		public int target_value;
		public int status = (int)MissionInfo.StatusEnum.Progress;
		public int achievement_value;
		public string expire_time;
		public string achievement_time;
		public List<RewardBaseInfo> rewards = new List<RewardBaseInfo>();
		public int mission_word_pattern;
		public int confirm_status;
		public string trigger;
	}

	/// <summary>
	/// MessageBoxItem（プレゼントボックスの1件）と同じキー
	/// </summary>
	public class PresentRecord
	{
		public int id;
		public int user_id;
		public int box_type = (int)MessageBoxItem.BoxTypeEnum.Present;
		public string reward_code;
		public int reward_type;
		public int reward_category = 1;
		public int reward_num;
		public string title;
		public string body;
		public string received_at;
		public string created_at;
	}

	/// <summary>
	/// Quest（/quests/list の1件）と同じキー
	/// </summary>
	public class QuestRecord
	{
		public string mst_quest_code;
		public int cleared_times;
		public bool fresh = true;
		public bool oparts;
	}

	public class SerialCode
	{
		public string code;
		public bool used;
		public RewardBaseInfo reward;
	}

	/// <summary>
	/// 戦闘中の記録
	/// </summary>
	public class BattleRecord
	{
		public int battle_history_id;
		public string mst_quest_code;
		public int party_index;
		public int reinforcement_user_id;
		public int continues;
		/// <summary>
		/// 共同戦闘なら、その ID
		/// </summary>
		public int? raid_battle_id;
	}

	public class RankerRecord
	{
		public string mst_event_code;
		public int user_id;
		public string mst_princess_code;
		public int point;
	}

	/// <summary>
	/// RankingHistory と同じキー。ranking_type（Ranking.RankingType）はサーバだけの値。
	/// </summary>
	public class RankingHistoryRecord
	{
		public string mst_event_code;
		public int ranking_type;
		public int rank;
		public int point;
	}

	/// <summary>
	/// RaidBattleInfo と同じキー（found_user などの組み立てるものを除く）。members はサーバだけの値。
	/// </summary>
	public class RaidBattleRecord
	{
		public int raid_battle_id;
		/// <summary>
		/// 見つけたプレイヤー
		/// </summary>
		public int user_id;
		public string mst_event_code;
		public string mst_quest_code;
		public string mst_enemy_code;
		public string boss_placement_code;
		public int battle_status;
		public int rescue_status;
		public string start_time;
		public string limit_time;
		public string friend_rescue_requested_time;
		public string all_rescue_requested_time;
		public int boss_lv;
		public int boss_hp;
		public int remain_hp;
		public int member_limit;
		public bool confirmed;
		public string finished_at;
		public int final_attacker_user_id;
		public List<RaidMemberRecord> members = new List<RaidMemberRecord>();
	}

	/// <summary>
	/// 共同戦闘の参加者と、与えたダメージ
	/// </summary>
	public class RaidMemberRecord
	{
		public int user_id;
		public int damage_point;
	}

	/// <summary>
	/// 箱ガチャの引かれた景品: 箱の中（prize_codes の並び）の位置
	/// </summary>
	public class GainedBoxPrize
	{
		public string mst_gacha_code;
		public int index;
	}
}
