using System;

/// <summary>
/// バトル情報クラス
/// クエストに参加するユーザの情報
/// クエストの報酬情報
/// クエストに出現するモンスターの情報
/// を保持するクラス
/// </summary>
[Serializable]
public class BattleInfo {

	/// <summary>
	/// ボーナス支援発動状態
	/// </summary>
	public enum ORDER_TYPE
	{
		NORMAL = 0,			/// 通常
		NONE = NORMAL,		/// 指示なし（通常と同じ）
		ALL,				/// ALL発動
		ATTACK,				/// 攻撃指示でのALL発動
		SUPPORT,			/// 支援指示でのALL発動
		HEAL,				/// 回復指示でのALL発動
		/// <summary>
		/// MAX counts the states and is not a state itself; keeping it last makes it equal 5, the
		/// number of real values.
		/// </summary>
		MAX					/// 最大数
	}

    [Serializable]
    public class EnemyInfo
    {
        [Serializable]
        public class Drop
        {
            private int m_DropType = 0;			//ドロップタイプ
            private int m_DropStatusItem = 0;	//落とすアイテム
            private int m_DropGold = 0;			//落とす金貨
            /// <summary>
            /// ドロップタイプを取得・設定
            /// </summary>
            /// <value>
            /// ドロップタイプ(crt.DROP_TYPE)
            /// </value>
            public int DropType { get { return m_DropType; } set { m_DropType = value; } }
            /// <summary>
            /// ドロップアイテムを取得・設定
            /// </summary>
            /// <value>
            /// アイテム(int)
            /// </value>
            public int DropStatusItem { get { return m_DropStatusItem; } set { m_DropStatusItem = value; } }
            /// <summary>
            /// ドロップ金貨を取得・設定
            /// </summary>
            /// <value>
            /// 金額(int)
            /// </value>
            public int DropGold { get { return m_DropGold; } set { m_DropGold = value; } }
        }

        [Serializable]
        public class AppearanceData
        {
            private int appearance_pattern = 0;         //演出パターン
            private string appearance_pattern_parameter = null;    //演出パターンのパラメーター
            /// <summary>
            /// 演出パターンの取得・設定
            /// </summary>
            public int Appearance_pattern { get { return appearance_pattern; } set { appearance_pattern = value; } }
            /// <summary>
            /// 演出パターンのパラメーターの取得
            /// </summary>
            public string Appearance_pattern_parameter { get { return appearance_pattern_parameter; } set { appearance_pattern_parameter = value; } }
        }

        private string m_PlacementCode = null;  //配置するモンスターのコード
        /// <summary>
        /// Drop and Appearance are created with the object, so they are non-null until a setter
        /// assigns null.
        /// </summary>
        private Drop m_DropItem = new Drop();   //ドロップ（クエストで倒した場合に所得できる）
        private AppearanceData m_Appearance = new AppearanceData(); // 配置するモンスターの演出

        /// <summary>
        /// モンスター配置情報のコード
        /// </summary>
        /// <value>
        /// コード(string)
        /// </value>
        public string PlacementCode { get { return m_PlacementCode; } set { m_PlacementCode = value; } }

        /// <summary>
        /// モンスター配置情報のドロップ
        /// </summary>
        /// <value>
        /// ドロップ(Drop)
        /// </value>
        public Drop DropItem { get { return m_DropItem; } set { m_DropItem = value; } }

        /// <summary>
        /// モンスター配置情報の演出
        /// </summary>
        /// <value>The appearance.</value>
        public AppearanceData Appearance { get { return m_Appearance; } set { m_Appearance = value; } }
    }

	private int m_Id = 0;						/// ユーザのクエストＩＤ
    private float m_Time = 0;					/// クエスト時間
	private float m_BattleTime = 0;				/// 戦闘時間
	private float m_CourseTime = 0;				/// 走行時間
	private int m_ClearType = 0;				/// クリア条件
	private float m_ClearValue = 0;				/// クリア条件パラメータ
	private int m_QuestType = 0;				/// クエストタイプ
	private string m_QuestCode = null;			/// クエストコード
	private int m_ClearGimmickCount = 0;		/// ギミッククリア数
	private int m_ClearEnemyCount = 0;			/// 敵討伐数
	private string m_QuestName = null;			/// クエスト名
    private string m_BattleShortStoryCode = null;	//クエスト開始ショートストーリーコード（タイトル）
    private string m_ShortStoryCode = null;		//クエスト開始ショートストーリーコード
    private string m_AfterBattleShortStoryCode = null;	//クエストクリアショートストーリーコード（タイトル）
    private string m_AfterShortStoryCode = null;		//クエストクリアショートストーリーコード
	private string m_ClearLabel = null;			/// クリア報酬情報
	private int m_HelperUserID = 0;				/// 支援者のID
	private string m_HelperUserName = null;		/// 支援者の名前
	private int m_HelperUserLV = 0;				/// 支援者のレベル
	private float m_BlessGauge = 0.0f;			/// 恵みゲージの最大値
	private float m_GardSkillGauge = 0.0f;      /// ガードスキルゲージの加算値
	private int m_GoldBoxCount = 0;				/// 金宝箱の数
	private int m_SilverBoxCount = 0;			/// 銀宝箱の数
	private int m_CopperBoxCount = 0;			/// 銅宝箱の数
	private int m_GoldCount = 0;				/// 取得金貨
	private bool m_BonusSpeed = false;			/// タイムアタック
	private bool m_BonusNoDie = false;			/// ノーダメージ
	private bool m_BonusMassDefeat = false;		/// 大量討伐
	private bool m_BonusSkillFinish = false;	/// スキルフィニッシュ
	/// <summary>
	/// No array is created here; it must be assigned, sized for the expected kills, before
	/// AddEnemyCode is called.
	/// </summary>
	private string[] m_DefeatedEnemies;			/// 討伐した敵の配置情報のコード
	private bool m_IsSandTime = false;					//砂時計の効果発動
	private bool m_IsContinue = false;					//コンティニューオブジェクトの発動
	private bool m_IsDangerDirection = false;			//デンジャー演出の発動
	private bool m_IsAssistChange = false;				//アシストチェンジゲージ増加の発動
	private bool m_Played = false;						//プレイデータの演出発動
	private bool m_Cleared = false;						//クリアデータの演出発動
	private ORDER_TYPE m_Order = ORDER_TYPE.NORMAL;		/// ボーナス支援発動状態
	private BattleSkill	m_BattleSkill = null;			/// スキル
	/// <summary>
	/// GetDropItem and GetAppearancePattern iterate this, so it must be assigned before either is
	/// called.
	/// </summary>
	private EnemyInfo[] m_EnemyInfo;			//出現モンスターの情報（クエストで倒した場合に所得できる）
	/// <summary>
	/// These three arrays start null and are only stored and handed back here; nothing in this
	/// class reads their contents.
	/// </summary>
	private int[] m_MainHpBonus;				//主人公ステータスバフ・防御無視値
	private int[] m_MainAtkBonus;				//
	private int[] m_MainDefBonus;				//

	/// <summary>
	/// Null means the battle has no raid data; HasRaidInfo reports exactly that.
	/// </summary>
	private Belrador.System.API.Common.RaidBattleShortInfo m_raidBattleInfo = null;

    /// <summary>
    /// ユーザのクエストＩＤを取得・設定
    /// </summary>
    public int ID { get { return m_Id; } set { m_Id = value; } }
    /// <summary>
    /// クエスト時間(ゲームが始まってから終了まで)を取得・設定
    /// </summary>
    public float Time { get { return m_Time; } set { m_Time = value; } }
	/// <summary>
	/// 戦闘時間を取得・設定
	/// </summary>
	public float BattleTime { get { return m_BattleTime; } set { m_BattleTime = value; } }
	/// <summary>
	/// 走行時間を取得・設定
	/// </summary>
	public float CourseTime { get { return m_CourseTime; } set { m_CourseTime = value; } }
	/// <summary>
	/// クエストのクリア条件を取得・設定
	/// </summary>
	public int ClearType { get { return m_ClearType; } set { m_ClearType = value; } }
	/// <summary>
	/// クエストのクリア条件値を取得・設定
	/// </summary>
	public float ClearValue { get { return m_ClearValue; } set { m_ClearValue = value; } }
	/// <summary>
	/// 撃破数を取得・設定
	/// </summary>
	public int ClearEnemyCount { get { return m_ClearEnemyCount; } set { m_ClearEnemyCount = value; } }
	/// <summary>
	/// ギミック進行数を取得・設定
	/// </summary>
	public int ClearGimmickCount { get { return m_ClearGimmickCount; } set { m_ClearGimmickCount = value; } }
	/// <summary>
	/// クエストのタイプを取得・設定
	/// </summary>
	public int QuestType { get { return m_QuestType; } set { m_QuestType = value; } }
	/// <summary>
	/// クエストのコードを取得・設定
	/// </summary>
	public string QuestCode { get { return m_QuestCode; } set { m_QuestCode = value; } }
	/// <summary>
	/// クエスト名を取得・設定
	/// </summary>
	public string QuestName { get { return m_QuestName; } set { m_QuestName = value; } }
    /// <summary>
    /// クエスト開始ショートストーリーコード（戦闘前タイトル）を取得・設定
    /// </summary>
    public string BattleShortStoryCode { get { return m_BattleShortStoryCode; } set { m_BattleShortStoryCode = value; } }
    /// <summary>
    /// クエスト開始ショートストーリーコードを取得・設定
    /// </summary>
    public string ShortStoryCode { get { return m_ShortStoryCode; } set { m_ShortStoryCode = value; } }
    /// <summary>
    /// クエスト終了ショートストーリーコード（クリア前タイトル）を取得・設定
    /// </summary>
    public string AfterBattleShortStoryCode { get { return m_AfterBattleShortStoryCode; } set { m_AfterBattleShortStoryCode = value; } }
    /// <summary>
    /// クエスト終了ショートストーリーコードを取得・設定
    /// </summary>
    public string AfterShortStoryCode { get { return m_AfterShortStoryCode; } set { m_AfterShortStoryCode = value; } }
	/// <summary>
	/// クエストクリア時の報酬情報を取得・設定
	/// </summary>
	public string ClearLabel { get { return m_ClearLabel; } set { m_ClearLabel = value; } }
	/// <summary>
	/// 支援者のユーザＩＤを取得・設定
	/// </summary>
	public int HelperUserID { get { return m_HelperUserID; } set { m_HelperUserID = value; } }
	/// <summary>
	/// 支援者のユーザ名を取得・設定
	/// </summary>
	public string HelperUserName { get { return m_HelperUserName; } set { m_HelperUserName = value; } }
	/// <summary>
	/// 支援者のレベルを取得・設定
	/// </summary>
	public int HelperUserLV { get { return m_HelperUserLV; } set { m_HelperUserLV = value; } }
	/// <summary>
	/// 恵みゲージの最大値を取得・設定
	/// </summary>
	public float BlessGauge { get { return m_BlessGauge; } set { m_BlessGauge = value; } }
	/// <summary>
	/// ガードスキルゲージの加算値を取得・設定
	/// </summary>
	public float GardSkillGauge { get { return m_GardSkillGauge; } set { m_GardSkillGauge = value; } }
	/// <summary>
	/// 金宝箱の数を取得・設定
	/// </summary>
	public int GoldBoxCount { get { return m_GoldBoxCount; } set { m_GoldBoxCount = value; } }
	/// <summary>
	/// 銀宝箱の数を取得・設定
	/// </summary>
	public int SilverBoxCount { get { return m_SilverBoxCount; } set { m_SilverBoxCount = value; } }
	/// <summary>
	/// 銅宝箱の数を取得・設定
	/// </summary>
	public int CopperBoxCount { get { return m_CopperBoxCount; } set { m_CopperBoxCount = value; } }
	/// <summary>
	/// 獲得金貨を取得・設定
	/// </summary>
	public int GoldCount { get { return m_GoldCount; } set { m_GoldCount = value; } }
	/// <summary>
	/// タイムアタックのボーナス発動フラグを取得・設定
	/// </summary>
	public bool BonusSpeed { get { return m_BonusSpeed; } set { m_BonusSpeed = value; } }
	/// <summary>
	/// ノーダメージのボーナス発動フラグを取得・設定
	/// </summary>
	public bool BonusNoDie { get { return m_BonusNoDie; } set { m_BonusNoDie = value; } }
	/// <summary>
	/// 大量討伐のボーナス発動フラグを取得・設定
	/// </summary>
	public bool BonusMassDefeat { get { return m_BonusMassDefeat; } set { m_BonusMassDefeat = value; } }
	/// <summary>
	/// スキルフィニッシュのボーナス発動フラグを取得・設定
	/// </summary>
	public bool BonusSkillFinish { get { return m_BonusSkillFinish; } set { m_BonusSkillFinish = value; } }
	/// <summary>
	/// 討伐した敵の配置情報のコードを取得・設定
	/// </summary>
	public string[] DefeatedEnemies { get { return m_DefeatedEnemies; } set { m_DefeatedEnemies = value; } }
	/// <summary>
	/// 砂時計の発動をトグルで設定
	/// </summary>
	public bool IsSandTime { get { return m_IsSandTime; } set { m_IsSandTime = value; } }
	/// <summary>
	/// コンティニューオブジェクトの発動をトグルで設定
	/// </summary>
	public bool IsContinue { get { return m_IsContinue; } set { m_IsContinue = value; } }
	/// <summary>
	/// デンジャー演出の発動をトグルで設定
	/// </summary>
	public bool IsDangerDirection { get { return m_IsDangerDirection; } set { m_IsDangerDirection = value; } }
	/// <summary>
	/// アシストチェンジゲージの発動をトグルで設定
	/// </summary>
	public bool IsAssistChange { get { return m_IsAssistChange; } set { m_IsAssistChange = value; } }
	/// <summary>
	/// プレイデータの演出発動をトグルで設定
	/// </summary>
	public bool Played { get { return m_Played; } set { m_Played = value; } }
	/// <summary>
	/// クリアデータの演出発動をトグルで設定
	/// </summary>
	public bool Cleared { get { return m_Cleared; } set { m_Cleared = value; } }
	/// <summary>
	/// ボーナスアシストタイプを設定
	/// </summary>
	public ORDER_TYPE Order { get { return m_Order; } set { m_Order = value; } }
	/// <summary>
	/// ボーナスアシストスキル情報を得る
	/// </summary>
	public BattleSkill BattleSkill {
		set { m_BattleSkill = value; }
		get { return m_BattleSkill; }
	}
    /// <summary>
    /// 出現モンスターの情報を取得・設定
    /// </summary>
    /// <value>
    /// All information enemy
    /// </value>
    public EnemyInfo[] EnemyInfoData { get { return m_EnemyInfo; } set { m_EnemyInfo = value; } }
	/// <summary>
	/// 主人公のHPボーナスを取得・設定
	/// </summary>
	public int[] MainHpBonus { 
		get { return m_MainHpBonus; }
		set { m_MainHpBonus = value; }
	}
	public int[] MainAtkBonus { 
		get { return m_MainAtkBonus; }
		set { m_MainAtkBonus = value; }
	}
	public int[] MainDefBonus { 
		get { return m_MainDefBonus; }
		set { m_MainDefBonus = value; }
	}

	/// <summary>
	/// Raid用のサーバからのバトル情報
	/// </summary>
	public Belrador.System.API.Common.RaidBattleShortInfo RaidBattleInfo { 
		get { return m_raidBattleInfo; }
		set { m_raidBattleInfo = value; }
	}

	/// <summary>
	/// Raid用情報の有無取得
	/// </summary>
	public bool HasRaidInfo { get { return null != m_raidBattleInfo; } }

    /// <summary>
    /// 出現モンスターのコードを追加(クリア時に実績報酬を表示するため)
    /// </summary>
    /// <param name="code">自(enemy).Code</param>
    public void AddEnemyCode(string code)
    {
        // 空いてる配列にモンスターコードをセットする
        for (int i = 0; i < m_DefeatedEnemies.Length; i ++)
        {
            // Fills the first null slot only. A null code leaves its slot null, so the next call
            // reuses it. Once every slot is taken the code is dropped without notice, and a
            // repeated code takes another slot.
            if (m_DefeatedEnemies[i] != null)
            {
                continue;
            }
            m_DefeatedEnemies[i] = code;
            break;
        }
    }

    /// <summary>
    /// ドロップアイテムを取得
    /// </summary>
    /// <param name="code">The code.</param>
    /// <returns>No[0] ドロップ品論理ＩＤ, No[1] ドロップ品の種類, No[2] ドロップ数</returns> 
    public void GetDropItem(string code, ref int[] no)
    {
        // The first placement with a matching code wins and later duplicates are ignored. When
        // nothing matches, no is left untouched, so callers should preset it. no needs at least
        // three elements.
        foreach (EnemyInfo einfo in m_EnemyInfo)
        {
            if (einfo.PlacementCode == code)
            {
                // Slots written: 0 the drop type, 1 the item, 2 the gold amount.
                no[0] = einfo.DropItem.DropType;
                no[1] = einfo.DropItem.DropStatusItem;
                no[2] = einfo.DropItem.DropGold;
                return;
            }
        }
        return;
    }

	/// <summary>
	/// 宝箱の総数を返す
	/// </summary>
	public int GetTreasureBox()
	{
		// Plain int sum: 1 gold, 2 silver and 3 copper boxes give 6.
		return (m_GoldBoxCount + m_SilverBoxCount + m_CopperBoxCount);
	}

	/// <summary>
	/// 登録済みの演出情報を取得する(敵生成で使用する想定)
	/// </summary>
	/// <returns>The appearance pattern.</returns>
	/// <param name="code">Code.</param>
	/// <param name="data">Data.</param>
	public int GetAppearancePattern(string code, ref string data)
	{
		// The first matching placement wins; data is written only on a match.
		foreach (EnemyInfo einfo in m_EnemyInfo)
		{
			if (einfo.PlacementCode == code)
			{
				data = einfo.Appearance.Appearance_pattern_parameter;
				return einfo.Appearance.Appearance_pattern;
			}
		}
		// -1 means no placement matched, and data keeps the value the caller passed in.
		return -1;
	}
}
