// サーバー同期処理で使用するソースにしたがい、列挙体にはType値は指定していないので、
//
// !!一切の追記、変更不可!!
//


using Belrador.System.API;
using Belrador.System.Exception;

/// <summary>
/// Shared enums; values are implicit and must line up with server data, so order must not change.
/// </summary>
internal struct DefineList
{
	public enum ACTION_TYPE
	{
		Attack = 0,
		Defense,
		StatusUp,
		StatusDown,
		GoodState,
		BadState,

		/// <summary>
		/// Heal and Medical follow the state kinds; All and MAX are counts or markers, not actions.
		/// </summary>
		Heal,		//回復
		Medical,    //症状

		All,
		/// <summary>
		/// MAX in each enum is the element count, useful as a loop bound or array size.
		/// </summary>
		MAX,
	};

	public enum AI_ATTACK_LIST
	{
		NOT = 0,
		ATTACK,			//攻撃 AI 使用
		EVASION,		//回避 AI 使用
		GARD,			//間合い管理 AI 使用
		/// <summary>
		/// The numbers in the COMBO names match the percentages in their comments.
		/// </summary>
		COMBO25,		//連続攻撃2 25％ AI使用
		COMBO50,		//連続攻撃3 50％ AI使用
		COMBO75,		//連続攻撃4 75％ AI使用
		COMBO,			//強連続攻撃 AI 使用
		ATTACK2,		//攻撃2 AI 使用
		RUN_ATTACK,		//走り攻撃 AI 使用
		FALL_ATTACK,	//浮き攻撃 AI 使用
		RANDOM_ATTACK,	//乱数強攻撃　AI 使用
		RANDOM_ATTACK2,	//乱数弱攻撃　AI 使用
		MAX
	};

	public enum AI_DEFENSE_LIST
	{
		NOT = 0,
		HP_DOWN,		//自分のHPが半分以下 AI使用
		INFERIORITY,	//自分が劣勢 AI 使用
		DYING,			//自分が瀕死 AI 使用
		MAX
	};

	public enum AI_EVASION_LIST
	{
		NOT = 0,
		HP_DOWN,		//自分のHPが半分以下 AI使用
		INFERIORITY,	//自分が劣勢 AI 使用
		DYING,			//自分が瀕死 AI 使用
		COUNTER,		//カウンター可能 AI使用 
		MAX
	};

	/// <summary>
	/// Condition names ending in 2 test the whole party; _ONE variants test any single member.
	/// </summary>
	public enum AI_HEAL_LIST
	{
		NOT = 0,
		HP_DOWN,		//自分のHPが半分以下 AI使用
		INFERIORITY,	//自分が劣勢 AI 使用
		DYING,			//自分が瀕死 AI 使用
		HP_DOWN2,		//パーティのHPが半分以下 AI使用
		INFERIORITY2,	//パーティが劣勢 AI 使用
		DYING2,			//パーティが瀕死 AI 使用
		HP_DOWN2_ONE,	//パーティの誰かのHPが半分以下 AI使用
		INFERIORITY2_ONE,//パーティの誰かが劣勢 AI 使用
		DYING2_ONE,		//パーティの誰かが劣勢 AI 使用
		MAX
	};

	public enum AI_HELP_LIST
	{
		NOT = 0,
		HP_DOWN,		//自分のHPが半分以下 AI使用
		INFERIORITY,	//自分が劣勢 AI 使用
		DYING,			//自分が瀕死 AI 使用
		MAX
	};

	public enum AI_NOMAL_LIST
	{
		NOT = 0,
		STRAIGHT,		//直進 AI 使用
		ZIGZAG,			//ジグザグ AI 使用
		RANDOM,			//ランダム AI 使用
		MAX
	};

	public enum AI_PATTEN_LIST
	{
		NOMAL = 0,		//通常
		SEACH,			//索敵
		ATTACK,			//攻撃
		HELP,			//救援
		DEFENSE,		//防御
		EVASION,		//回避
		HEAL,			//回復
		SPSKILL,		//必殺技
		MAX
	};

	public enum AI_SEACH_LIST
	{
		NOT = 0,
		WALK,			//徒歩 AI 使用
		RUN,			//走行 AI 使用
		EVASION,		//回避移動 AI 使用
		ATTACK,			//攻撃移動 AI 使用
		ATTACK2,		//攻撃移動2 AI 使用
		RUN_ATTACK,		//ダッシュ攻撃移動
		RUN_OR_ATTACK,	//攻撃か走行移動
		RUN_OR_ATTACK2,	//攻撃か走行移動2
		RUN_OR_RUNATTACK,//攻撃か走行走り移動
		MAX
	};

	public enum AI_SPSKILL_LIST
	{
		NOT = 0,
		HP_DOWN_25,		//自分のHPが25％以下 AI使用
		INFERIORITY,	//自分が劣勢 AI 使用
		DYING,			//自分が瀕死 AI 使用
		HP_DOWM_RANDOM_25,//確率でHPが25％以下なら　AI使用
		HP_DOWM_RANDOM_20,//確率でHPが20％以下なら　AI使用
		TIME_30,		//時間が30以上　AI使用
		TIME_15,		//時間が15以上　AI使用
		TIME_30_RANDOM,		//時間が30以上　確率で　AI使用
		TIME_15_RANDOM,		//時間が15以上　確率で　AI使用
		MAX
	};

	/// <summary>
	/// Order matches the first sixteen entries of SUPPORT_LIST, so casting between them keeps the
	/// same names.
	/// </summary>
	public enum BAD_STATE_LIST
	{
		None = 0,
		Poizon,    //緑毒
		Stun,       // スタン
		Paralysis,  // 麻痺
		Sleep,      // 睡眠
		Stop,       // 時間停止
		Freez,      // 冷凍
		Carnival,   //混乱
		Float,      //浮き
		KnockOut,   //ノックアウト
		Hate,       // 標的

		Delay,      // スピード低下
		Vague,      //気絶
		Dark,       // 暗闇
		Blind,      //盲目
		Heat,       //火傷
		Curse,      //呪い

		MAX,
	};

	public enum CONDITION_COMP_LIST
	{
		None = 0,
		NotMore,    // ～未満
		AndOver,    // ～以上
		Under,      // ～以下
		Over,       // ～超え
		Equals,     // ～等しい
		NotEquals,  // ～等しくない
		MAX,
	}

	public enum CONDITION_WHO_LIST
	{
		None = 0,
		Self,       // 自分
		Enemy,      // 敵
		Party,      // パーティー
		MAX,
	}

	public enum ELEMENT_LIST
	{
		NON = 0,
		FIRE,	//火
		WATER,	//水
		THUNDER,//雷
		LIGHT,	//光
		DARK,	//闇
		MAX
	};

	public enum ENEMY_DISP_ON_TYPE
	{
		DISTANCE,//距離
		TIME,	//時間
		DOWN,	//撃破時
		MAX,
	}

	/// <summary>
	/// Starts at 1, so 0 is not a valid kind and a default value maps to nothing.
	/// </summary>
	public enum ENEMY_KIND_LIST
	{
		Slime = 1,         //スライム
		Undead,         //アンデッド
		DemiHuman,         //亜人		
		Beast,         //ビースト
		Dragon,         //ドラゴン
		MagicWeapon,         //魔導兵器
		Elemental,         //エレメンタル
		Human,         //人間
		Weapon,         //兵器
		Plant,         //植物
		MAX,
	}

	/// <summary>
	/// Starts at 1 like ENEMY_KIND_LIST; races are separate from kinds and some share names.
	/// </summary>
	public enum ENEMY_RACE_LIST
	{
		Bucket = 1,     //スライム
		Frill,		//フリル
		Harpy,      //ハーピー
		Kobold,		//コボルト
		Skeleton,	//スケルトン
		Wolf,		//ウルフ
		Dragon,     //ドラゴン
		Elemental,	//エレメンタル
		Golem,      //ゴーレム
		Human,      //人間
		Trap,       //兵器
		Mushroom,		//ネジコ
		Ghost,      //ﾎﾞﾑ(戦利品ぽかったから
		Slimecat,	//のり太
		Lappy,      //モコ
		Rabits,		//ラビィ
		MAX
	}

	public enum ENTRY_SKILL_LIST
	{
		ATTACK,        //１撃必殺攻撃
		COMBO_ATTACK,  //連撃必殺攻撃
		RUN_ATTACK,    //ダッシュ攻撃
		GARD,          //間合い管理
		HEAL,          //治療＆防御
		SPECIAL,       //必殺技
		LEADER,        //隊長技
		BIG_SPECIAL,   //超必殺技
		MAX
	}

	public enum GOOD_STATE_LIST
	{
		None = 0,
		Regen,      // リジェネ
		Ries,       // リジスト
		Gain,       // ゲイン
		Berserk,    //バーサーク
		Holy,       //ホーリー
		Happiness,  // ハピネス
		Revenge,    // リベンジ
		Aegis,      // イージス
		Cover,      // カバー
		Pierce,     //ピアース
		Revival,    //リバイバル
		Fall,       //堕天
		Blood,      //血力
		Iron,       //鉄壁
		Barrier,    // バリア
		Wind,       // 風
		MAX,
	};

	/// <summary>
	/// Starts at 1; MAX is 7, one past the last job, not the count of jobs.
	/// </summary>
	public enum JOB_LIST
	{
		FIGHTER = 1,		//ファイター
		KNIGHT,				//ナイト
		CLERIC,				//クレリック
		MAGICIAN,			//マジシャン
		ARCHER,				//アーチャー
		MARSHALLARTIST,		//武道家
		MAX,
	}

	public enum PARAMETER_LIST
	{
		None = 0,

		Attack,            //攻撃力＋～％アップ
		Defense,           // 防御力
		HitPoint,          // HP
		SpGauge,           // SPゲージ
		MoveSpeed,         // 移動速度
		ActionSpeed,       // 行動速度
		Flip,              // 吹き飛ばし
		FlipDirecttion,    // 吹き飛ばし方向
		Float,             // 宙に浮かせる
		Heal,              // 回復力
		Critical,          // クリティカル発動率
		CriticalDamage,    // クリティカルダメージ
		SpGaugeCharge,     // SPゲージ増加アップ
		SpGaugeAutoCharge, // SPゲージ回復量アップ
		SpDamage,          // SP技ダメージ
		Damage,            // ダメージＵＰ
		DamageCut,         // ダメージダウン
		Fire,              // 火属性攻撃力（防御力不変）
		Water,             // 水属性攻撃力（防御力不変）
		Thunder,           // 雷属性攻撃力（防御力不変）
		Light,             // 光属性攻撃力（防御力不変）
		Dark,              // 闇属性攻撃力（防御力不変）
		ElementAll,        // 全属性攻撃力（防御力不変）
		Resistance,        // 耐性
		Size,              // 大きさ
		Piece,             // 分裂数
		RevengeDamage,     // リベンジダメージ量
		Attack_Add,        // 攻撃力固定加算値
		PoizonDamage,      //緑毒のダメージ量
		HeatDamage,        //火傷のダメージ量
		CurseDamage,       //呪いのダメージ量
		BlindPara,		   //盲目の命中率
		RegenHeal,			//リジェネの回復量
		HolyHeal,			//ホーリーの回復量
		HappinessHeal,		//ハピネスの回復量
		RiesAbso,			//リジストの軽減率
		GainAbso,			//ゲインの軽減率
		BarrierPower,		//バリアの精度
		WindPara,			//風の風量補正
		PoizonDamageUp,		//毒の自然ダメージの率
		HeatDamageUp,		//火傷の自然ダメージの率
		CurseDamageUp,		//呪いの自然ダメージの率
		Gold,				//金貨獲得量
		ClearGold,			//排泄コイン
		ItemDrop,			//戦利品獲得確率
		Time,	//経過時間(ループ処理用)
		GimmckDamage,	//ギミックダメージ
		GimmckTime,	//ギミックの経過時間
		BlessGauge,		//A特技ゲージ
		BlessGaugeCharge,	//A特技ゲージ増加アップ
		BlessGaugeAutoCharge,	//A特技ゲージ回復量アップ
		GardGaugeCharge,	//間合いゲージ増加アップ
		GardGaugeAutoCharge,	//間合いゲージ回復量アップ
		MAX
	};

	/// <summary>
	/// Says how a PARAMETER_LIST value is applied: added, as a percentage, or unchanged.
	/// </summary>
	public enum PARAMETER_PATTEN_LIST
	{
		Add,
		Percent,
		Normal,
		MAX
	}

	public enum PUSH_LIST
	{
		None = 0,
		Push,		//押す
		Pull,		//引く
		Up,			//打ち上げ
		Down,		//叩きつけ
		Top,		//対象の後ろに移動
		Bottom,		//対象の手前に移動
		MAX
	}

	public enum QUEST_TYPE_LIST
	{
		NOT = 0,	//通常
		RUMOR,		//噂
		DAILY,		//掲示
		EVENT,		//特別
		RANKING,	//ランキング
		RAID,		//レイド
		MAX,
	}

	/// <summary>
	/// Starts at 1, so NORMAL is 1 and LEGEND is 7.
	/// </summary>
	public enum RARE_LIST
	{
		NORMAL = 1,//ノーマル
		RARE,//レア
		HIGHT_RARE,//ハイレア
		SUPER_RARE,//スーパーレア
		SPECIAL_SUPER_RARE,//超スーパーレア
		ULTRA_RATE,//超ウルトラレア
		LEGEND,//伝説
		MAX
	};

	public enum SUPPORT_LIST
	{
		None = 0,
		// 状態異常
		Poizon,     // 毒
		Stun,       // スタン
		Paralysis,  // 麻痺
		Sleep,      // 睡眠
		Stop,       // 時間停止
		Freez,      // 冷凍
		Carnival,   // 混乱
		Float,      // 浮き
		KnockOut,   // ノックダウン
		Hate,       // 標的
		Delay,      // スピード低下
		Vague,      // 気絶
		Dark,       // 暗闇
		Blind,      // 盲目
		Heat,       // 火傷
		Curse,      // 呪い
		/// <summary>
		/// Gap at 100 splits bad states from good ones: bad ones are 1 to 16 and Regen is 101.
		/// </summary>
		BadMax = 100,
		// 良い状態
		Regen,      // リジェネ
		Ries,       // リジスト
		Gain,       // ゲイン
		Berserk,    // バーサーク
		Holy,       // ホーリー
		Happiness,  // ハピネス
		Revenge,    // リベンジ
		Aegis,      // イージス
		Cover,      // カバー
		Pierce,     // ピアース
		Revival,    // リバイバル
		Fall,       // 堕天
		Blood,      // 血力
		Iron,       // 鉄壁
		Barrier,    // バリア
		Wind,       // 風
		MAX,
	};

	/// <summary>
	/// Starts at 0 with Self, so a default value targets the user.
	/// </summary>
	public enum TARGET_LIST
	{
		Self,		//対象が自分のみ
		Enemy,		//対象が敵1体
		PartyErea,	//対象が味方範囲
		EnemyErea,	//対象が敵範囲
		PartyAll,	//対象が味方全員
		EnemyAll,	//対象が敵全体
		TargetEnemyErea,	//対象に当たった敵範囲
		NotSelfPartyErea,	//対象が自分以外味方範囲
		All,		//対象が敵味方全員
		AllErea,	//対象が敵味方範囲
		PartyElement,	//対象が味方の自分と同属性
		EnemyEreaToSelf,	//対象は自分を中心とした敵の範囲
		EnemyEreaToPartyErea,	//対象は自分に当たった味方の範囲を中心に敵の範囲
		MAX
	}
};
