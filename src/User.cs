using System;
using Belrador.System;

/// <summary>
/// プレイヤー（騎士団長）の情報。/users/info のデータ部そのもので、DataManager.ReloadUser が
/// 取り直して持つ。姫さまも /users/info の princess に入って来る。
/// </summary>
public class User
{
	/// <summary>
	/// AP が1回復するまでの秒数
	/// </summary>
	public static readonly int StaminaRecoverInterval = 300;

	/// <summary>
	/// ユーザーレベルの成長コード（MstGrowthDetail の mst_growth_code）
	/// </summary>
	public static readonly string UserGrowthCode = "user";

	/// <summary>
	/// ランキングイベントでの自分の成績
	/// </summary>
	public class RankingStatus
	{
		private int event_point;
		/// <summary>
		/// 順位。0 はまだ順位なし。
		/// </summary>
		private int rank;

		public int EventPoint { get { return event_point; } }

		public int Rank { get { return rank; } }

		public override string ToString()
		{
			return string.Format("[RankingStatus: event_point={0}, rank={1}]", event_point, rank);
		}
	}

	/// <summary>
	/// 共同戦闘の状態
	/// </summary>
	public class RaidStatus
	{
		/// <summary>
		/// 救援依頼が届いているか
		/// </summary>
		private bool rescue_requested;

		public bool RescueRequested { get { return rescue_requested; } }

		public override string ToString()
		{
			return string.Format("[RaidStatus: rescue_requested={0}]", rescue_requested);
		}
	}

	private int user_id;
	private string name;
	private string comment;
	/// <summary>
	/// フレンド検索・招待に使う騎士団ID
	/// </summary>
	private string knights_id;
	private int lv;
	private int lv_max;
	/// <summary>
	/// 累計経験値
	/// </summary>
	private int exp;
	private int crystal;
	private int gold;
	private int friend_point;
	/// <summary>
	/// stamina_recovered_at の時点の AP。そこから StaminaRecoverInterval 秒ごとに1ずつ、
	/// max_stamina まで回復する。
	/// </summary>
	private int stamina;
	private int max_stamina;
	/// <summary>
	/// AP の回復起点 (ISO8601)
	/// </summary>
	private string stamina_recovered_at;
	/// <summary>
	/// パーティのコスト上限
	/// </summary>
	private int deck_cost;
	private int max_friends;
	private int max_units;
	private int max_weapons;
	/// <summary>
	/// メッセージボックスの未受け取り数
	/// </summary>
	private int present_box_count;
	/// <summary>
	/// 協力者として出している団員のID
	/// </summary>
	private int reinforcement_unit_id;
	/// <summary>
	/// 残りの招待可能数
	/// </summary>
	private int rest_invite_count;
	/// <summary>
	/// 招待してくれたユーザーのID。招待されずに始めたなら null。
	/// </summary>
	private int? inviter_user_id;
	/// <summary>
	/// PUSH通知を受ける設定か
	/// </summary>
	private bool push_require;
	/// <summary>
	/// 今日1日1回無料を使ったガチャのコード
	/// </summary>
	private string[] gacha_free_once_day;
	private RankingStatus ranking;
	private RaidStatus raid;

	/// <summary>
	/// stamina_recovered_at as read by PrepareStaminaCalc.
	/// </summary>
	[NonSerialized]
	private DateTime m_staminaRecoveredAt;

	[MsgPackFieldName("princess")]
	private Princess m_princess;

	public User()
	{
	}

	/// <summary>
	/// 取り直したユーザー情報 info を今のユーザーにする。Where info carries no princess, the current
	/// one is kept.
	/// </summary>
	public static User UpdateInfo(User current, User info)
	{
		if (current != null && info.m_princess == null)
		{
			info.m_princess = current.m_princess;
		}
		return info;
	}

	/// <summary>
	/// AP の回復計算に要る値を用意する。Server calls this on every /users/info response.
	/// </summary>
	public void PrepareStaminaCalc()
	{
		m_staminaRecoveredAt = string.IsNullOrEmpty(stamina_recovered_at) ? ServerDate.Now : DateUtil.Parse(stamina_recovered_at);
	}

	/// <summary>
	/// 今日のログインボーナスを受け取ったか。The day changes at ClientInfo.DATE_CHANGE_OFFSET, so a
	/// bonus received at 3:00 belongs to the day before.
	/// </summary>
	public static bool TodaysLoginBonusReceived
	{
		get
		{
			// Today began at the last date change; a bonus received at or after it is today's.
			DateTime todayStart = (ServerDate.Now - ClientInfo.DATE_CHANGE_OFFSET).Date + ClientInfo.DATE_CHANGE_OFFSET;
			return ClientInfo.LoginBonusReceivedAt.Value >= todayStart;
		}
	}

	public int UserId { get { return user_id; } }

	public string Name { get { return name; } }

	public string Comment { get { return comment; } }

	public string KnightsId { get { return knights_id; } }

	public int Lv { get { return lv; } }

	public int LvMax { get { return lv_max; } }

	public int Crystal { get { return crystal; } }

	public int Gold { get { return gold; } }

	public int FriendPoint { get { return friend_point; } }

	/// <summary>
	/// 今の AP。Below the maximum it rises by one every StaminaRecoverInterval seconds since the
	/// recovery time, up to the maximum; above the maximum (after an item) it stays as it is.
	/// For example 10 of 50 recovered 12 minutes ago with a 5-minute interval reads 12.
	/// Setting it makes the value the base from now on, as the server does after a change.
	/// </summary>
	public int Stamina
	{
		get
		{
			if (stamina >= max_stamina)
			{
				return stamina;
			}
			int recovered = (int)((ServerDate.Now - m_staminaRecoveredAt).TotalSeconds / StaminaRecoverInterval);
			if (recovered < 0)
			{
				recovered = 0;
			}
			return Math.Min(stamina + recovered, max_stamina);
		}
		set
		{
			stamina = value;
		}
	}

	public int MaxStamina { get { return max_stamina; } }

	/// <summary>
	/// AP の回復起点 (ISO8601)。Setting it also sets the base time of the recovery.
	/// </summary>
	public string StaminaRecoveredAt
	{
		get { return stamina_recovered_at; }
		set
		{
			stamina_recovered_at = value;
			PrepareStaminaCalc();
		}
	}

	/// <summary>
	/// 次に AP が1回復する時刻。The next multiple of StaminaRecoverInterval after the recovery
	/// time that is still ahead of now.
	/// </summary>
	public DateTime NextRecoverTime
	{
		get
		{
			double elapsed = (ServerDate.Now - m_staminaRecoveredAt).TotalSeconds;
			int recovered = (elapsed < 0) ? 0 : (int)(elapsed / StaminaRecoverInterval);
			return m_staminaRecoveredAt.AddSeconds((recovered + 1) * (double)StaminaRecoverInterval);
		}
	}

	public int DeckCost { get { return deck_cost; } }

	public int MaxFriends { get { return max_friends; } }

	public int MaxUnits { get { return max_units; } }

	public int MaxWeapons { get { return max_weapons; } }

	public int PresentBoxCount { get { return present_box_count; } }

	public int ReinforcementUnitId { get { return reinforcement_unit_id; } }

	public int RestInviteCount { get { return rest_invite_count; } }

	public int? InviterUserId { get { return inviter_user_id; } }

	public bool PushRequire
	{
		get { return push_require; }
		set { push_require = value; }
	}

	/// <summary>
	/// ランキングイベントの成績。Zero points and no rank when the server sent none.
	/// </summary>
	public RankingStatus Ranking
	{
		get
		{
			if (ranking == null)
			{
				ranking = new RankingStatus();
			}
			return ranking;
		}
	}

	/// <summary>
	/// 共同戦闘の状態。No rescue requested when the server sent none.
	/// </summary>
	public RaidStatus Raid
	{
		get
		{
			if (raid == null)
			{
				raid = new RaidStatus();
			}
			return raid;
		}
	}

	/// <summary>
	/// 姫さま。
	/// </summary>
	public Princess Princess
	{
		get { return m_princess; }
		set { m_princess = value; }
	}

	/// <summary>
	/// そのガチャの1日1回無料を今日もう使ったか
	/// </summary>
	public bool GetGachaFreeOnceDay(string mstGachaCode)
	{
		return gacha_free_once_day != null && Array.IndexOf(gacha_free_once_day, mstGachaCode) >= 0;
	}

	/// <summary>
	/// ユーザーレベルの計算機（累計経験値から）
	/// </summary>
	public LevelCalc GetLevelCalc()
	{
		return new LevelCalc(UserGrowthCode, exp);
	}

	public override string ToString()
	{
		return string.Format("[User: user_id={0}, name={1}, lv={2}, exp={3}, crystal={4}, gold={5}, stamina={6}/{7}, stamina_recovered_at={8}, princess={9}]",
			user_id, name, lv, exp, crystal, gold, stamina, max_stamina, stamina_recovered_at, m_princess);
	}
}
