using UnityEngine;
using System;


public class BattleData : MonoBehaviour{

	/// <summary>
	/// One ResultData object is created when the class is first used and kept for the program's
	/// lifetime; SetSData and RestartSetData refill it through SetData instead of replacing it, so
	/// every reference handed out by GetResultData sees the latest battle.
	/// </summary>
	private static ResultData m_ResultData = new ResultData();
	private static float m_FrameSecond;
	private static bool m_Restart;
	private static Stage   m_Stage;
	/// <summary>
	/// Always three slots once SetSData or RestartSetData has run, with null for empty party
	/// positions; it stays null before either call, so the getters throw until one of them has run.
	/// </summary>
	private static Unit[]  m_CharacterUnit;
	private static Unit    m_HelperUnit;
	private static Unit[]  m_AssistCharacterUnit;
	private static Unit[]  m_Enemy;
	private static Princess m_Princess;
	private static BattleInfo m_BattleInfo;
	public static bool DebugMode;

	public const int ENEMY_MAX = 30;
	public const int SEACH_OBJECT_MAX = 10;
	public const float BATTLE_SPEED_UP = 3.0f;
	public const float HIT_BIND_TIME = 0.5f;
	public const float HIT_BIND_START = 0.05f;
	public const float BIND_TIME = 0.5f;
	public const int HIT_SAME_MAX = 5;
	public const float SP_GAUGE_MAX = 100.0f;
	public const int SP_GAUGE_STOCK_MAX = 3;
	public const float SP_GAUGE_TIME_ADD = 0.03f;
	public const float BLESS_GAUGE_TIME_ADD = 0.02f;
	public const float GARD_SKILL_TIME_ADD = 0.04f;
	public const float BLESS_GAUGE_MAX = 100.0f;
	public const float BLESS_GAUGE_DAMEGE_ADD = 1.0f;
	public const float LONG_ATTACK_LIFETIME = 3.0f;
	public const float TIME_FIXED = 3.0f;
	public const float AI_WAIT_TIME = 5.0f;
	public const int ENEMY_DISP_MAX = 5;
	public const int SPECIAL_MAX = 5;


	public const float RUN_ATTACK_WAIT = 1.5f;
	public const int CAVE_COUNT = 32;
	public const float REVIAL_INVINCIBLE_TIME = 3.0f;
	public const float SP_CHAIN_RES_TIME = 3.0f;

	public const float GARD_SKILL_ADD = 1.0f;
	public const float GARD_SKILL_MAX = 300.0f;

	public static float FrameSecond {
		get {
			return m_FrameSecond;
		}
		set {
			m_FrameSecond = value;
		}
	}

	public static bool Restart {
		get {
			return m_Restart;
		}
		set {
			m_Restart = value;
		}
	}

	/// <summary>
	/// Indexed by status-change number, with each entry lined up by position with the name in its
	/// comment; two positions have no name. There are 54 entries (0 to 53), and StatusChangeMin has
	/// the same layout, so an entry added here needs its partner there.
	/// </summary>
	private static float[] StatusChangeMax = {
				0.0f,	//sc_none = 0,
				10.0f,	//sc_atk_u,
				10.0f,	//sc_def_u,
				10.0f,	//sc_cri_u,
				2.5f,	//sc_cri_d,
				2.5f,	//sc_speed_u,
				2.0f,	//sc_speed_d,
				2.5f,	//sc_recast_u,
				2.5f,	//sc_recast_d,
				2.5f,	//sc_rariry_u,
				2.5f,	//sc_rariry_d,
				100.0f,	//sc_invincible,
				2.5f,	//sc_sp_up,
				5.0f,	//sc_stan_up,
				50.0f,	//sc_body_up
				10.0f,	//sc_con_u
				5.0f,	//sc_fix_damage
				100.0f,	//sc_drain
				50.0f,	//sc_poison
				50.0f,	//sc_burn
				50.0f,	//sc_blind
				50.0f,	//sc_paralysis
				50.0f,	//sc_silent
				50.0f,
				999.0f,	//sc_bless_pl
				2.5f,	//sc_bless_mul
				2.5f,	//sc_gard_add
				2.0f,	//sc_hit_u
				10.0f,	//sc_bless_sp_p
				0.2f,	//sc_hp_heal
				0.2f,	//sc_short_a_dec
				0.2f,	//sc_long_a_dec
				100.0f,	//sc_counter
				0.3f,	//sc_counter_enm_dec
				0.2f,	//sc_fury_enm_dec
				0.2f,	//sc_atk_law_up
				1.0f,	//sc_self_heal
				20.0f,	//sc_damage_kill_value,
				10000.0f,//sc_enemy_dropitem_mul,
				80.0f,	//sc_sp_heal,
				0.2f,	//sc_change_selftarget,
				0.2f,	//sc_run_chg_short
				0.2f, 	//sc_tokkou
				2.5f,	//sc_resiste_poison
				2.5f,	//sc_resiste_burn
				2.5f,	//sc_resiste_blind
				2.5f,	//sc_resiste_paralysis
				2.5f,	//sc_resiste_silent
				2.5f,	//sc_dmg_cut
				2.5f,
				5.0f,	//sc_iai_cut
				50.0f,	//sc_stan_res
				5.0f,	//sc_dmg_def_ignore
				50.0f	//sc_stan_def_ignore
	};

	/// <summary>
	/// Paired by index with StatusChangeMax, e.g. index 12 (sc_sp_up) reads 1.0 here and 2.5 there.
	/// </summary>
	private static float[] StatusChangeMin = {
				0.0f,	//sc_none = 0,
				0.25f,	//sc_atk_u,
				0.25f,	//sc_def_u,
				0.25f,	//sc_cri_u,
				0.25f,	//sc_cri_d,
				0.0f,	//sc_speed_u,
				0.25f,	//sc_speed_d,
				0.25f,	//sc_recast_u,
				0.25f,	//sc_recast_d,
				0.25f,	//sc_rariry_u,
				0.25f,	//sc_rariry_d,
				0.0f,	//sc_invincible,
				1.0f,	//sc_sp_up,
				0.25f,	//sc_stan_up,
				0.25f,	//sc_body_up
				0.25f,	//sc_con_u
				0.25f,	//sc_fix_damage
				0.0f,	//sc_drain
				0.0f,	//sc_poison
				0.0f,	//sc_burn
				0.0f,	//sc_blind
				0.0f,	//sc_paralysis
				0.0f,	//sc_silent
				0.0f,
				0.0f,	//sc_bless_pl
				0.25f,	//sc_bless_mul
				0.25f,	//sc_gard_add
				0.0f,	//sc_hit_u
				0.25f,	//sc_bless_sp_p
				0.0f,	//sc_hp_heal
				0.0f,	//sc_short_a_dec
				0.0f,	//sc_long_a_dec
				0.0f,	//sc_counter
				0.0f,	//sc_counter_enm_dec
				0.0f,	//sc_fury_enm_dec
				0.0f,	//sc_atk_law_up
				0.0f,	//sc_self_heal
				0.0f,	//sc_damage_kill_value
				0.0f,	//sc_enemy_dropitem_mul
				0.0f,	//sc_sp_heal
				0.0f,	//sc_change_selftarget
				0.0f,	//sc_run_chg_short
				0.0f, 	//sc_tokkou
				0.25f,	//sc_resiste_poison
				0.25f,	//sc_resiste_burn
				0.25f,	//sc_resiste_blind
				0.25f,	//sc_resiste_paralysis
				0.25f,	//sc_resiste_silent
				0.25f,	//sc_dmg_cut
				0.25f,
				0.25f,	//sc_iai_cut
				0.25f,	//sc_stan_res
				0.25f,	//sc_dmg_def_ignore
				0.25f	//sc_stan_def_ignore
	};

	/// <summary>
	/// Sixteen multipliers for chain counts 0 to 15, read through GetChainNumber.
	/// </summary>
	public static float[] CHAIN_POWER = { 1.00f, 1.05f, 1.10f, 1.20f, 1.30f, 1.40f, 1.50f, 1.55f, 1.60f, 1.65f,
        1.67f, 1.69f, 1.71f, 1.72f, 1.73f, 1.75f
    };

	/// <summary>
	/// Counts past the table reuse its last entry, e.g. num 3 gives 1.20 and num 20 gives 1.75; a
	/// negative num throws IndexOutOfRangeException.
	/// </summary>
	public static float GetChainNumber(int num) {

		if(num >= CHAIN_POWER.Length) {
			return CHAIN_POWER[CHAIN_POWER.Length - 1];
		}
		else {
			return CHAIN_POWER[num];
		}
	}


	/// <summary>
	/// No range check, so no outside 0 to 53 throws IndexOutOfRangeException.
	/// </summary>
	public static float GetStatusChangeMax(int no){
		return StatusChangeMax[no];
	}
	public static float GetStatusChangeMin(int no){
		return StatusChangeMin[no];
	}


	/// <summary>
	/// Starts a battle: it stores every reference, prepares the party, helper, assist and enemy
	/// units through SetParam, and then refills the shared ResultData. chara must not be null,
	/// helper must not be null, and any assist entry within assist.Length must not be null, since
	/// each of them is dereferenced.
	/// </summary>
	public static void SetSData(
		Stage stage
		, Unit[] chara
		, Unit helper
		, Unit[] assist
		, Unit[] enemy
		, Princess princess
		, BattleInfo info
	) {
		m_Stage = stage;
		m_HelperUnit = helper;
		m_Enemy = enemy;
		m_Princess = princess;
		m_BattleInfo = info;

		//キャラクターニットの位置をNULLに初期化
		m_CharacterUnit = new Unit[3];

		// Slots 0 to 2 mirror the party slots and slot 3 holds the helper; this is the list handed
		// to ResultData.
		Unit[] characters = new Unit[4] ;

		int i = 0;
		// Entries of chara past the third are ignored, and a shorter chara leaves null in the
		// missing slots.
		for( int e = 0; e < 3; e++) {
			
			//位置が足りないならNULLを代入
			if(e >= chara.Length)
			{
				m_CharacterUnit[e] = null;
			}
			else
			{
				//パーティ編成に従い代入
				m_CharacterUnit[e] = chara[e];
			}
		}
		
		//キャラのステータスを格納する
		foreach(var unit in m_CharacterUnit) { 
			if (unit != null) {
				//キャラ　味方1
				unit.SetParam(0);
				characters[i] = unit;
			}
			// i advances even for empty slots, so a unit in party slot 2 stays at characters[2]
			// and is not moved down.
			i++;
		}
		
		//ヘルパのステータスを格納する
		m_HelperUnit.SetParam(0);
		
		//ヘルパのステータスをセットする　味方2
		characters[3] = m_HelperUnit;


		//キャラクターステータスの配列を初期化
		m_AssistCharacterUnit = new Unit[3];
		// With assist null, all three assist slots stay null.
		if(assist!=null ) {
			//助っ人開始
			for (int e = 0; e < 3; e++) {
			
				//もし助っ人の数が足りないなら
				if(e >= assist.Length){
					//NULLを設定
					m_AssistCharacterUnit[e] = null;
				}else{
					//代入
					m_AssistCharacterUnit[e] = assist[e];
					m_AssistCharacterUnit[e].SetParam(0);
				}
			}
		}

		//交代無効
		m_BattleInfo.IsAssistChange = false;

		//敵キャラ配置
		//敵キャラステータスを格納する
		for(int e = 0; e < m_Enemy.Length; e++) {
			if (m_Enemy[e] != null) {
				// Kind 9 units get SetParam(2) and all other enemies get SetParam(1).
				if (m_Enemy[e].Attribute.Kind == 9 ) {
					//守護獣　味方1
					m_Enemy[e].SetParam(2);
				} else {
					//敵　味方1
					m_Enemy[e].SetParam(1);
				}

				// For the raid boss, matched by placement code, the stored remaining HP is written
				// after SetParam, so whatever SetParam leaves in HitPoint is replaced for that
				// unit.
				if (info.HasRaidInfo && m_Enemy[e].placementCode == info.RaidBattleInfo.BossPlacementCode) {
					m_Enemy[e].NowStatus.HitPoint = info.RaidBattleInfo.RemainHp;
				}
			}
		}

		// The enemy count passed is the array length, so null slots in the enemy array are counted
		// too.
		m_ResultData.SetData(m_BattleInfo.ID, characters, m_Enemy.Length, m_BattleInfo.QuestName);
		DebugMode = false;
	}
	
	/// <summary>
	/// Same slot layout as SetSData, but no unit gets SetParam, IsAssistChange is left as it is,
	/// and the enemy loop with the raid HP override is skipped, so every unit keeps the parameters
	/// it already carries. Unlike SetSData, a null helper goes into characters[3] without an error
	/// here.
	/// </summary>
	public static void RestartSetData(
		Stage stage
		, Unit[] chara
		, Unit helper
		, Unit[] assist
		, Unit[] enemy
		, Princess princess
		, BattleInfo info
	) {
		m_Stage = stage;
		m_HelperUnit = helper;
		m_Enemy = enemy;
		m_Princess = princess;
		m_BattleInfo = info;

		//キャラクターニットの位置をNULLに初期化
		m_CharacterUnit = new Unit[3];
		
		Unit[] characters = new Unit[4] ;

		int i = 0;
		for( int e = 0; e < 3; e++) {
			
			//位置が足りないならNULLを代入
			if(e >= chara.Length)
			{
				m_CharacterUnit[e] = null;
			}
			else
			{
				//パーティ編成に従い代入
				m_CharacterUnit[e] = chara[e];
			}
		}
		
		//キャラのステータスを格納する
		foreach(var unit in m_CharacterUnit) { 
			if (unit != null ) {
				characters[i] = unit;
			}
			i++;
		}
		
		//ヘルパのステータスをセットする　味方2
		characters[3] = m_HelperUnit;
		
		//キャラクターステータスの配列を初期化
		m_AssistCharacterUnit = new Unit[3];
		if(assist!=null ) {
			//助っ人開始
			for (int e = 0; e < 3; e++) {
				//もし助っ人の数が足りないなら
				if(e >= assist.Length){
					//NULLを設定
					m_AssistCharacterUnit[e] = null;
				}else{
					//代入
					m_AssistCharacterUnit[e] = assist[e];
				}
			}
		}

		m_ResultData.SetData(m_BattleInfo.ID, characters, m_Enemy.Length, m_BattleInfo.QuestName);
		DebugMode = false;
	}

	public static Stage GetStageData() {
		return m_Stage;	
	}
	
	/// <summary>
	/// num is a party slot from 0 to 2; empty slots return null.
	/// </summary>
	public static Unit GetCharacterUnitData(int num) {
		return m_CharacterUnit[num];	
	}

	public static Unit[] GetCharacterUnitData() {
		return m_CharacterUnit;	
	}

	public static Unit GetHelperUnitData() {
		return m_HelperUnit;
	}
	/// <summary>
	/// Slots past assist.Length, or all three slots when assist was null, return null.
	/// </summary>
	public static Unit GetAssistCharacterUnitData(int num) {
		return m_AssistCharacterUnit[num];	
	}

	public static Unit[] GetAssistCharacterUnitData( ) {
		return m_AssistCharacterUnit;	
	}

	//AIパターンを調べる AIのリストから単独で抽出するため
	public static AIPatten GetAIPattenData(string code) {

		// Only forwards to MstBattleAI; no battle state is read.
		return MstBattleAI.GetAIPattern( code );

	}

	public static Unit GetEnemyDataUnit(int num) {
		return m_Enemy[num];	
	}

	public static Unit GetEnemyDataByPlacementCode(string placementCode) {
		// Returns the first non-null enemy with the matching code, or null when none matches;
		// before setup m_Enemy is null and Array.Find throws ArgumentNullException.
		return Array.Find(m_Enemy, e => e != null && e.placementCode == placementCode);
	}

	public static Unit[] GetEnemyData() {
		return m_Enemy;	
	}

	public static BattleInfo GetBattleInfo() {
		return m_BattleInfo;	
	}

	public static Skill GetSkillData(string code) {


		// Both empty and null codes give null without a master lookup.
		if(string.Empty == code) {
			return null;
		}

		if(code == null ) {
			return null;
		}

		var sk = MstSkill.FindByCode(code);
		
		// Whatever FindByCode returns goes to the overload below, which turns a null record into
		// null.
		return GetSkillData( sk );

	}
	
	public static Skill GetSkillData(MstSkill sk) {
		
		if(sk == null) {
			return null;
		}
		
		// Entries 0 to 5 are passed to the Skill constructor, so PARAM_MAX must be at least 6.
		float[]	param = new float[Skill.PARAM_MAX];
		int[]	type = new int[Skill.PARAM_MAX];
		
		string[]	str = null;
		string	pm = null;
		for(int i = 0;  i < Skill.PARAM_MAX; i ++) {
			if(i == 0){
				pm = sk.ParamValue1;
			}else if(i == 1){
				pm = sk.ParamValue2;
			}else if(i == 2){
				pm = sk.ParamValue3;
			}else if(i == 3){
				pm = sk.ParamValue4;
			}else if(i == 4){
				pm = sk.ParamValue5;
			}else if(i == 5){
				pm = sk.ParamValue6;
			}
			
			param[i] = 0;
			type[i] = 0;
			if(pm == null) {
				continue;
			}
			// The first mark found, checked in the order '#', '%', '&', sets the type and only the
			// text before it is parsed; e.g. "25%" gives type 1 and 25, "1.5#3" gives type 0 and
			// 1.5, "5%&" gives type 1 and 5, and "10" gives type 0 and 10.
			if(pm.IndexOf('#') >= 0) {
				type[i] = 0;
				str = pm.Split('#');
				
			}else if(pm.IndexOf('%') >= 0) {
				type[i] = 1;
				str = pm.Split('%');
				
			}else if(pm.IndexOf('&') >= 0) {
				type[i] = 2;
				str = pm.Split('&');
			}else{
				// A value with none of the three marks is a plain number of type 0.
				str = new string[]{ pm };
			}
			
			// Master values use '.' as the decimal separator whatever the machine's locale.
			param[i] = float.Parse(str[0], System.Globalization.CultureInfo.InvariantCulture);		
		}
		Skill sksk = new Skill( sk.Name, sk.Code, sk.Description,
		                       sk.Level, (EffectType)sk.EffectType, (AddEffectType)sk.AddEffectType, sk.MstSkillSpecialCode,
		                       (float)sk.Duration, (float)sk.Probability,
		                       sk.Target, (TargetType)sk.CondWho,
		                       sk.CondWhat, (float) sk.CondValue, sk.CondCompare, 0,

		                       sk.ParamType1, param[0], type[0],
		                       sk.ParamType2, param[1], type[1],
		                       sk.ParamType3, param[2], type[2],
		                       sk.ParamType4, param[3], type[3],
		                       sk.ParamType5, param[4], type[4],
		                       sk.ParamType6, param[5], type[5]
		);
		return sksk;
	}



	/*
	 * Special
	 * */
	public static Special GetSpecialData(string code) {

		
		if(string.Empty == code) {
			return null;
		}
		
		if(code == null ) {
			return null;
		}
		
		// A missing code yields a null record, which GetSkillSpecialData dereferences at once.
		var sk = MstSkillSpecial.FindByCode(code);

		return GetSkillSpecialData( sk );
		
	}

	
	public static Special GetSkillSpecialData(MstSkillSpecial sk) {
		
		// Entries 0 to 5 go to the Special constructor, so Special.PARAM_MAX must be at least 6.
		float[]	param = new float[Special.PARAM_MAX];
		int[]	type = new int[Special.PARAM_MAX];
		
		string[]	str = null;
		string	pm = null;
		for(int i = 0;  i < Special.PARAM_MAX; i ++) {
			if(i == 0){
				pm = sk.ParamValue1;
			}else if(i == 1){
				pm = sk.ParamValue2;
			}else if(i == 2){
				pm = sk.ParamValue3;
			}else if(i == 3){
				pm = sk.ParamValue4;
			}else if(i == 4){
				pm = sk.ParamValue5;
			}else if(i == 5){
				pm = sk.ParamValue6;
			}
			
			param[i] = 0;
			type[i] = 0;
			if(pm == null) {
				continue;
			}
			// This is the same parsing as for skills.
			if(pm.IndexOf('#') >= 0) {
				type[i] = 0;
				str = pm.Split('#');
				
			}else if(pm.IndexOf('%') >= 0) {
				type[i] = 1;
				str = pm.Split('%');
				
			}else if(pm.IndexOf('&') >= 0) {
				type[i] = 2;
				str = pm.Split('&');
			}else{
				str = new string[]{ pm };
			}

			param[i] = float.Parse(str[0], System.Globalization.CultureInfo.InvariantCulture);		
		}
		Special spsk = new Special(
			sk.Name,
			sk.Code, 
			sk.Description,
  			sk.AddEffectType, 
			sk.InvokeStartAt, 
			sk.InvokeEndAt,
			sk.TargetTimelineType, 
			sk.TargetEnemyCode,
			sk.TargetQuestCodes, 
			sk.TargetEnemyFamily,
			sk.TargetEnemySpecies, 
			sk.TargetElementType,
			sk.TargetEffectType,

		    sk.ParamType1, 
			
			param[0], 
			type[0],
	        sk.ParamType2, 
			param[1], 
			type[1],
	        sk.ParamType3, 
			param[2], 
			type[2],
	        sk.ParamType4, 
			param[3], 
			type[3],
	        sk.ParamType5, 
			param[4], 
			type[4],
	        sk.ParamType6, 
			param[5], 
			type[5]
		);
		return spsk;
	}
	/*
	 * Special
	 * */

	public static Princess GetPrincess(
	) {
		// m_Princess is set only by SetSData or RestartSetData, and the princess getters below
		// dereference it, so they throw before one of those calls has run.
		return m_Princess;
	}
	
	public static string GetPrincessBlessUrl() {
		return m_Princess.BlessAssetBundleUrl;

	}
	
	public static Skill GetPrincessSkill() {
		// Goes through GetSkillData, so a missing bless gives null rather than a Skill; the same
		// holds for the support skill below.
		return GetSkillData( m_Princess.Bless);
	}
	
	public static Skill GetPrincessSupportSkill() {
		return GetSkillData( m_Princess.BlessSupport);

	}
	
	public static string GetPtincessText() {
		return m_Princess.MstPrincess.BattleText;	
	}
	
	public static int GetPtincessNumber() {
		return m_Princess.GetPrincessNumber();
	}

	//いわゆるアクセスゲッター
	public static ResultData GetResultData() {

		// The same instance is returned before and after every battle setup, and only its contents
		// change.
		return m_ResultData;

	}
}
