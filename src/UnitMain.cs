/*
 * Runs one battle unit (a player character, an enemy or a gimmick) frame by frame. Update first
 * waits until outside code has set the Unit and AIPatten data, then does one-time setup, waits in
 * INIT for a start signal and then runs the battle loop in a fixed order: AI, hit resolution, the
 * current action, gauges, status timers, screen clamping and highlight. Other units deliver
 * attacks through HitReceive, which queues each one into one of five HitInfo slots; HitUpdate
 * resolves those slots on the next battle frame through SetHitUnit and SetHitWeapon. Every
 * movement, attack, guard, flinch and down goes through SetAction, whose gate rules decide whether
 * the current action may be replaced, and ActionUpdate then steps that action's m_ActionFlow
 * stages until it calls ResetAction. A command from outside marks m_ActionInstruct through
 * CommonReturn, and that keeps the AI idle until the next ResetAction.
 */
using UnityEngine;

/// <summary>
/// Start looks up these objects by name: a MainData child holding HPGauge, Seach, AttackSeach,
/// GimmickSeach, AttackLine, Touch and Weapon; FaceIcon/CutIn, which only characters use; a
/// Rigidbody; a UnitMotion somewhere in the children; and the scene objects BattleMain and
/// BattleCommon. If any of them is renamed, setup no longer finds it.
/// </summary>
public class UnitMain : MonoBehaviour
{
    // 行動種類
    public enum ACTION_KIND
    {
        /// <summary>
        /// Action ids. ActionUpdate maps each id to the step method that plays it, and m_ActionFlow
        /// records how far that method has got. ATTACK3 plays the run-attack skill in place, while
        /// RUN_ATTACK first chases the target and then plays the same skill.
        /// </summary>
        STADY		= 0,	// 待機
        STADY2      = 1,    // 待機2
        WALK		= 2,	// 移動
        APOINT_WALK = 3,    // 移動（座標指定
        TARGET_WALK = 4,    // 移動（ターゲット指定）
        RUN			= 5,	// 前移動
        TARGET_RUN  = 6,    // 移動（ターゲット指定）
        VIEW_RUN    = 7,    // 移動（画面外からの指定）
        ATTACK		= 8,	// 攻撃
        ATTACK2		= 9,	// コンボ攻撃
        ATTACK3		= 10,	// 走り攻撃
        COMBO_ATTACK= 11,   // コンボ攻撃
        RUN_ATTACK  = 12,   // 走り攻撃
        DOWN        = 13,   // 敵　：　ダウン
        SPECIALSKILL= 14,   // 特殊技
        REVIVAL     = 15,   // ダウンから復帰
        GARD        = 16,   // ガード
        BEND_BACKWARD=17,   // のけぞり
        VICTORY     = 18,   // 勝利のポーズ
        RUN_WAIT    = 19,   // 移動完了待ち
        RUN_COMPLE  = 20,   // 前移動To引数
        APOINT_RUN_WAIT = 21,// 移動（ポジション指定）
        FIND        = 22,   // 目的地設定時の動作
        HEAL        = 23,   // プレイヤー　：　回復
        HEAL_SKILL  = 24,   // プレイヤー　：　回復魔法
        HELP_RUN    = 25,   // プレイヤー　：　移動（ターゲット指定/回復用）
        BAD         = 26,   // 状態異常　：　無力化
        MOTION_WALK = 27,   // モーション専用、歩く
        MOTION_RUN  = 28,   // モーション専用、走る
        /// <summary>
        /// MAX only counts the entries, and ActionUpdate has no case for it.
        /// </summary>
        MAX,
    }

    // シーケンス
    private enum SEQUENCE
    {
        /// <summary>
        /// NEXT_SCENE advances by adding one to the value, so the numeric order here is the order
        /// the unit passes through: INIT moves to GAME, GAME to GOAL, and so on up to END. Update
        /// has no case for VIEW.
        /// </summary>
        NONE      = 0,
        INIT	  = 1,
        GAME	  = 2,
        GOAL	  = 3,
        END		  = 4,
        RESET	  = 5,
        VIEW      = 6, // 画面内に表示されるまで
    };

    // AIステータス
    private enum AI_STATUS
    {
        /// <summary>
        /// NON lets every AI routine run. PLAY_CUT marks that one routine has acted but still lets
        /// the other routines try; each of them skips only when m_AINowNo names itself. PLAY blocks
        /// every routine except AISPSkill, and it lasts until ResetAction sets NON again.
        /// </summary>
        NON,
        PLAY_CUT,
        PLAY,
    }

    /// <summary>
    /// Direction requests for SetMotinMove. FRONT and BACK depend on the unit's facing, UP and DOWN
    /// move along z, and the OR and RANDOM entries pick one direction at random each call.
    /// </summary>
    public enum MOTION_MOVE_TYPE
    {
        FRONT = 0, // 前進
        BACK,      // 後退
        UP,        // 上移動
        DOWN,      // 下移動
        FORNT_OR_BACK, // 前進　or　後退
        UP_OR_DOWN,    // 上移動　or　下移動
        RANDOM,
        STOP,     // 移動停止
    };

    // シーケンス
    private SEQUENCE m_Sequence = SEQUENCE.NONE;

    // 開始フラグ
    private bool m_StartBattle		= false;
    /// <summary>
    /// StartBattle and ReStartBattle set these flags. Update's INIT case checks m_StartBattle
    /// first, and only the restart path also grants three seconds of invincibility.
    /// </summary>
    private bool m_ReStartBattle    = false;

    // アクション時使われる変数
    private int m_ActionFlow		   = 0;
    /// <summary>
    /// Current action. SetAction and ResetAction also reset m_ActionFlow (declared just above) and
    /// the guard flag, so code that changes actions should go through them. In every step method,
    /// flow 0 means the action has not started yet, and the method advances the counter itself as
    /// the action plays.
    /// </summary>
    private ACTION_KIND m_ActionNowNo  = ACTION_KIND.STADY;
    /// <summary>
    /// Shared timer of the current action, in battle seconds. Its meaning depends on the action: a
    /// countdown for walks, runs, STADY2 and the flinch; a hold-until-released signal for GARD when
    /// negative; and a short grace period in the special-skill approach. SetAction never changes
    /// it, so callers assign it after a successful SetAction, or just before the call, as RunWait
    /// does.
    /// </summary>
    private float m_ActionTime		   = 0.0f;
    /// <summary>
    /// When true, SpecialSkill uses the run-attack skill and the ATTACK3 motion in place of the
    /// unit's own special skill. AISPSkill patterns 4, 5, 8 and 9 draw this value at random.
    /// </summary>
    private bool m_ActionRunAttackChangeSpSkill = false;
    /// <summary>
    /// CommonReturn sets this whenever it lets a command through, and SetRun(bool) sets it
    /// unconditionally. While it is true, AIUpdate does nothing. Only ResetAction and the
    /// stun/sleep branch of BadStatusReset clear it.
    /// </summary>
    private bool m_ActionInstruct      = false;
    /// <summary>
    /// Cooldown started by SetRunAttack: 1.5 seconds, counted down at the top of ActionUpdate.
    /// SetRunAttack refuses while it is positive, and the cooldown starts when the run attack
    /// starts, not when it ends.
    /// </summary>
    private float m_ActionRunAttackWait= 0.0f;
    /// <summary>
    /// Becomes true when Down reaches its last stage, or when Restart restores a downed unit. It
    /// becomes false again on revival. Outside code reads it through ActionDownEnd.
    /// </summary>
    private bool m_ActionDownEnd       = false;

    // AI時使われる変数
    private AIPatten m_AIPatten       = null;
    /// <summary>
    /// See AI_STATUS for what each state allows. ResetAction returns it to NON.
    /// </summary>
    private AI_STATUS m_AIStatus      = AI_STATUS.NON;
    /// <summary>
    /// The AIPatten.TYPE index of the routine that last issued an action, which keeps that routine
    /// from firing twice in a row. ResetAction and AINormal set it back to 0.
    /// </summary>
    private int m_AINowNo             = 0;
    /// <summary>
    /// Per-routine cooldowns in battle seconds, indexed by AIPatten.TYPE. The start of AIUpdate
    /// counts them down to zero, and a routine is skipped while its entry is positive.
    /// </summary>
    private float[] m_AIWaitTime      = new float[(int)AIPatten.TYPE.MAX];
    /// <summary>
    /// One-shot flags for the HP-threshold patterns of AISPSkill. Pattern 5 uses all four (80, 60,
    /// 40 and 20 percent) and the others use fewer. Nothing in this class clears them, so each
    /// threshold fires at most once per unit.
    /// </summary>
    private bool[]  m_AISpSkillOk     = new bool[4];
    /// <summary>
    /// Accumulated seconds for the timed patterns 6 to 9 of AISPSkill. SetSpecialSkill sets it to 5
    /// after a commanded special skill, so a 30-second pattern then fires 25 seconds later.
    /// </summary>
    private float m_AISpSkillTime     = 0.0f;
    /// <summary>
    /// The last object that landed an attack on this unit, recorded in SetHitUnit. AIEvasion
    /// pattern 4 attacks it back and then clears it.
    /// </summary>
    private GameObject m_AICounterObject= null;
    /// <summary>
    /// Latch for AIHeal patterns 7 to 9, so that their self heal is attempted only once per unit.
    /// </summary>
    private bool m_AIHealSkillOk      = false;

    // ユニットデータ
    private Unit m_Unit					= null;

    // 画面管理
    private BattleMain	m_BattleMain		= null;

    // スクリプト
    private UnitMotion			m_Motion			= null;
    /// <summary>
    /// Components on named children of MainData, found in Start. The three search components each
    /// have a trigger Collider, kept in the fields below, which the AI switches on while it looks
    /// for a target and off once it has one.
    /// </summary>
    private HitPointGauge		m_HitPointGauge		= null;
    private UnitSeachCollsion   m_SeachCollsion		= null;
    private UnitAttackSeachCollsion m_AttackSeachCollsion = null;
    private UnitGimmickSeachCollsion m_GimmickSeachCollsion = null;
    /// <summary>
    /// Attack hit boxes. The array is serialized so a prefab can list several. When it is left at
    /// the default single null entry, Start fills slot 0 with MainData/AttackLine. Every attack
    /// action passes its skill to all of the hit boxes.
    /// </summary>
    [SerializeField]
    private UnitAttackCollsion[]m_AttackCollsion		= new UnitAttackCollsion[1];

    // コライダー
    private Collider m_SeachCollider		= null;
    /// <summary>
    /// Search triggers, all disabled during the NONE setup. AISeach and AIAttack enable theirs on
    /// each call until they take a target. ComboAttack and RunAttack use the attack trigger to
    /// sense reach. TRAP enables the gimmick trigger.
    /// </summary>
    private Collider m_AttackSeachCollider	= null;
    private Collider m_GimmickSeachCollider = null;
    /// <summary>
    /// The first BoxCollider in the children. Its size sets the heights at which damage numbers,
    /// effects, drain beams and the lock-on arrow are placed.
    /// </summary>
    private BoxCollider m_BoxCollider	    = null;

    // 衝突時に使う
    private HitInfo[] m_HitInfo				= new HitInfo[5];
    /// <summary>
    /// m_HitInfo above holds up to five pending hits; HitReceive fills them and HitUpdate resolves
    /// them. The flag arrays here are cleared and rebuilt by HitUpdate every frame. They record
    /// which hit kinds landed this frame, from skills and from weapons separately, and which good
    /// and bad states were newly applied, so the effects and speech run once per application.
    /// </summary>
    private bool[] m_HitFlag				= new bool[(int)HitInfo.HIT_INDEX.MAX];
    private bool[] m_WeaponHitFlag			= new bool[(int)HitInfo.HIT_INDEX.MAX];
    private bool[] m_GoodStatusFlag         = new bool[(int)Status.GOOD_STATE.MAX];
    private bool[] m_BadStatusFlag          = new bool[(int)Status.BAD_STATE.MAX];

    // ステータス変化のアイコン表示用
    private int[] m_StatusUp                = new int[54];
    /// <summary>
    /// Per-frame counts of active stat raises and cuts, indexed by the change-pattern value kept in
    /// the status. StatusUpdate rebuilds them and then shows or hides one balloon icon per index,
    /// for all 54 indices.
    /// </summary>
    private int[] m_StatusDown              = new int[54];

    // SE
    private UnitSe m_UnitSe					= null;

    // 無敵時間
    private float m_Invincible				= 0.0f;

    // ポーズフラグ
    private bool m_Pause					= false;

    // ターゲットに指定したオブジェクトが当たったか
    private bool m_ApointHit                = false;
    /// <summary>
    /// m_ApointHit above is set in OnCollisionStay while this unit touches m_ApointObject, and
    /// cleared in LateUpdate, so the target actions see contact from the latest physics step only.
    /// The point here is the destination for APOINT_WALK and APOINT_RUN_WAIT.
    /// </summary>
    private Vector3 m_ApointPos				= new Vector3();		// 移動指定された座標
    /// <summary>
    /// The target for walks, runs, attacks, heals and the special-skill approach. The AI routines
    /// assign it after SetAction has accepted their action.
    /// </summary>
    private GameObject m_ApointObject		= null;					// 移動指定されたオブジェクト
    /// <summary>
    /// The object this unit must chase after bad-status support pattern 10 lands. It is cleared
    /// when HATE_RATING ends, and Restart looks it up again by id.
    /// </summary>
    private GameObject m_HateTegetObject    = null;                 // 標的に設定された情報
    /// <summary>
    /// When set, attacks and bad statuses aimed at this unit go to that unit's HitReceive instead.
    /// </summary>
    private GameObject m_CoverObject        = null;                 // 自身をカバーするユニット
    private GameObject m_TouchObject        = null;                 // タッチ処理をするコリジョン
    /// <summary>
    /// The marker created by the LockOn methods. Each new lock-on destroys the previous marker, so
    /// there is at most one.
    /// </summary>
    private GameObject m_LockOnObj          = null;                 // ロックオンマーク

    // 回復量
    private int m_RevialHeal				= 0;
    // 吹き飛び量
    private Vector3 m_HitMove               = new Vector3();

    // 移動による回復作用
    private float m_MoveAddTime             = 0.0f;

    // バトル用
    private BalloonMotion m_BallonMotion    = null;
    /// <summary>
    /// Scene object that supplies the damage-number prefab, effect prefabs, status balloons and
    /// item drops used throughout this class.
    /// </summary>
    private BattleCommon m_BattleCommon     = null;

    // シェーダー
    private Color[] m_SpriteColor           = null;
    /// <summary>
    /// Original material colours, captured in Start in the same order as the renderers.
    /// UnitShineUpdate restores them when the highlight times out.
    /// </summary>
    private SpriteRenderer[] m_SpriteRender = null;

    // 発光
    private float m_ShineTime               = 0.0f;
    /// <summary>
    /// Highlight state: m_ShineTime counts down from 2 seconds, and m_ShineAdd is the per-frame
    /// brightness step, whose sign reverses at the brightness bounds.
    /// </summary>
    private float m_ShineAdd                = 0f;

    /// <summary>
    /// Rigidbody drag captured in Start. Bad-status support pattern 8 doubles the drag, and
    /// BadStatusReset for ABYSS restores this value.
    /// </summary>
    private float m_RigidDrag               = 0.0f;

    // 衝突
    private bool m_CollsionNearHit          = false; //奥との接触
    /// <summary>
    /// Set in OnCollisionStay on contact with colliders named coli_near or coli_far, and cleared in
    /// LateUpdate. CollisonHitMove reads them on the next move.
    /// </summary>
    private bool m_CollsionFarHit           = false; //手前との接触
    /// <summary>
    /// Ground contact with a TerrainCollider. BendBackWard needs it before a flinch can finish.
    /// Gimmicks start with it true, and OnCollisionExit never clears it for them.
    /// </summary>
    private bool m_CollsionGroundHit        = false; //地面との接触

    // 認識
    private bool m_OperationMove            = false; //走りか歩き命令があるか
    /// <summary>
    /// The run setters raise these after a successful command; SetAction and ResetAction clear
    /// them. m_OperationMove above makes GetCameraViewMove stop a move at the left screen edge. The
    /// two run flags are read from outside through OperationFrontRun and OperationBuckRun.
    /// </summary>
    private bool m_OperationFrontRun        = false; //奥へ走る命令があるか
    private bool m_OperationBuckRun         = false; //手前へ走る命令があるか

    // ライン手前にユニットが移動された場合の対処
    private bool m_ViewLeftUnit             = false; // 画面左に追い出された
    /// <summary>
    /// The per-FrameSecond step used by the timed walk and run actions and by the two motion-only
    /// moves. The setter methods and AINormal fill it, and each action scales it by frame time
    /// before calling Move.
    /// </summary>
    private Vector3 m_VecterMove            = new Vector3(); // 指定された移動指定

    /// <summary>
    /// Set by AIAttack pattern 10. Once it is true, GetFallCheck downs this unit at the end of each
    /// attack instead of returning it to standby.
    /// </summary>
    private bool m_FallFalg                 = false;

    // ガード中か
    private bool m_GardFlag                 = false;

    /// <summary>
    /// 現在地から引数の地点から移動させる
    /// </summary>
    /// <param name="v"></param>
    private void Move( Vector3 v )
	{
        // The wall push-back and the facing change both use the unscaled step, before battle speed
        // is applied.
        CollisonHitMove(v);
        ChangeLook(v);

        // Battle speed scales the step: a step of 0.1 at speed 2 moves 0.2.
        v *= m_BattleMain.GetBattleSpeed;

        // Translate defaults to the object's own space, so the step follows the unit's rotation.
        transform.Translate( v );

        // 移動による回復作用
        if( true == m_Unit.NowStatus.GetGoodState((int)Status.GOOD_STATE.HAPPINESS) )
        {
            // While HAPPINESS is active, each full second spent actually moving heals HappinessHp
            // once. Frames with a zero step do not advance the timer.
            if( 0.0f < v.magnitude )
            {
                m_MoveAddTime += m_BattleMain.DeltaTime();
                // Example: with 0.4-second frames, the heal fires on the third moving frame (1.2 >
                // 1.0). The counter then restarts at zero, dropping the extra 0.2.
                if( 1.0f < m_MoveAddTime )
                {
                    HappinessProcess( m_Unit.NowStatus.HappinessHp );
                    m_MoveAddTime = 0.0f;
                }
            }
        }
	}

    /// <summary>
    /// シーケンスを進める
    /// </summary>
    private void NEXT_SCENE()
	{
        // Stops at END. In any earlier state the call moves to the next enum value, so RESET can
        // only be reached through SetReset.
        if( SEQUENCE.END == m_Sequence )
        {
            return;
        }

        // 現在のシーケンスを 1 進める
        m_Sequence = (SEQUENCE)( (int)m_Sequence + 1 );
    }

    /// <summary>
    /// 一番最初のシーケンスに戻す
    /// </summary>
	private void RESET_SCENE()
	{
        // Sends the unit back to INIT, where Update waits for another StartBattle or
        // ReStartBattle.
        m_Sequence = SEQUENCE.INIT;
	}

    public bool ActionDownEnd { get { return m_ActionDownEnd; } }

    /// <summary>
    /// Write-only. Update stays in NONE until both this and Unit have been set.
    /// </summary>
    public AIPatten AIPatten { set { m_AIPatten = value; } }

    public float AISpSkillTime
    {
        get { return m_AISpSkillTime; }
        set { m_AISpSkillTime = value; }
    }

    public Unit Unit
    {
        get { return m_Unit; }
        set { m_Unit = value; }
    }

    public BattleMain BattleMain { get { return m_BattleMain; } }

    public UnitSe UnitSe { get { return m_UnitSe; } }

    public bool PauseFlag { get { return m_Pause; } }

    public GameObject ApointObject { get { return m_ApointObject; } }

    public GameObject HateTegetObject { get { return m_HateTegetObject; } }

    /// <summary>
    /// Outside code sets this to redirect hits to a covering unit; see HitReceive.
    /// </summary>
    public GameObject CoverObject
    {
        get { return m_CoverObject; }
        set { m_CoverObject = value; }
    }

    public GameObject TouchObject { get { return m_TouchObject; } }

    /// <summary>
    /// バトルスピード
    /// </summary>
    public float BattleSpeed
    {
        // Falls back to 1 when Start found no BattleMain, so these readers also work outside a
        // battle scene.
        get
        {
            if( null == m_BattleMain )
            {
                return 1.0f;
            }
            return m_BattleMain.GetBattleSpeed;
        }
    }

    /// <summary>
    /// 経過時間
    /// </summary>
    public float DeltaTime()
    {
        // Without a BattleMain, Unity's plain frame time is used.
        if( null == m_BattleMain )
        {
            return Time.deltaTime;
        }
        return m_BattleMain.DeltaTime();
    }

    private void Start()
    {
        // Runs once before the first Update. The later methods assume that everything looked up
        // here exists.
        m_Sequence = SEQUENCE.NONE;

        // Registers this unit with BattleMain by message. When no object named BattleMain exists,
        // m_BattleMain stays null; only BattleSpeed, DeltaTime and PostionOffset check for that
        // case.
        GameObject obj = GameObject.Find( "BattleMain" );
        if( obj )
        {
            m_BattleMain = obj.GetComponentInParent<BattleMain>();
            // GetComponentInChildren checks this object first, so this normally passes this same
            // component.
            UnitMain unit = GetComponentInChildren<UnitMain>();
            m_BattleMain.gameObject.SendMessage( "SetUnit", unit );
        }
        m_Motion = GetComponentInChildren<UnitMotion>();

        m_Pause = false;
        m_StartBattle = false;
        m_ReStartBattle = false;

        obj = transform.FindChild( "MainData" ).gameObject;
        // GetComponentInParent starts at the named child itself before walking up, so it returns
        // the child's own component when the child has one.
        m_HitPointGauge = obj.transform.FindChild( "HPGauge" ).GetComponentInParent<HitPointGauge>();
        m_SeachCollsion = obj.transform.FindChild( "Seach" ).GetComponentInParent<UnitSeachCollsion>();
        m_AttackSeachCollsion = obj.transform.FindChild( "AttackSeach" ).GetComponentInParent<UnitAttackSeachCollsion>();
        m_GimmickSeachCollsion = obj.transform.FindChild( "GimmickSeach" ).GetComponentInParent<UnitGimmickSeachCollsion>();
        m_SeachCollider = obj.transform.FindChild( "Seach" ).GetComponentInParent<Collider>();
        m_AttackSeachCollider = obj.transform.FindChild( "AttackSeach" ).GetComponentInParent<Collider>();
        m_GimmickSeachCollider = obj.transform.FindChild( "GimmickSeach" ).GetComponentInParent<Collider>();
        m_BoxCollider = GetComponentInChildren<BoxCollider>();

        // 攻撃判定が未設定なら標準のものを使う
        if( 1 == m_AttackCollsion.Length && null == m_AttackCollsion[0] )
        {
            // Only the default single empty slot is filled. A prefab that lists its own hit boxes
            // keeps them.
            m_AttackCollsion[0] = obj.transform.FindChild( "AttackLine" ).GetComponentInParent<UnitAttackCollsion>();
        }

        m_RigidDrag = rigidbody.drag;

        // Five slots, the same fixed count that HitReceive, HitUpdate and Down loop over.
        for( int i = 0; i < 5; i++ )
        {
            m_HitInfo[i] = new HitInfo();
            m_HitInfo[i].Reset();
        }

        m_AINowNo = 0;
        m_AIStatus = AI_STATUS.NON;
        for( int i = 0; i < m_AIWaitTime.Length; i++ )
        {
            m_AIWaitTime[i] = 0.0f;
        }
        m_AICounterObject = null;

        obj = GameObject.Find( "BattleCommon" );
        if( obj )
        {
            m_BattleCommon = obj.GetComponent<BattleCommon>();
        }

        m_UnitSe = new UnitSe( gameObject );

        // The touch collider is exposed to outside code through TouchObject.
        m_TouchObject = transform.FindChild( "MainData/Touch" ).gameObject;

        m_Invincible = 0.0f;

        m_SpriteRender = GetComponentsInChildren<SpriteRenderer>();
        m_SpriteColor = new Color[m_SpriteRender.Length];
        for( int i = 0; i < m_SpriteRender.Length; i++ )
        {
            // Colours are read through .material, which gives each renderer its own material
            // instance, so highlight changes affect only this unit.
            m_SpriteColor[i] = m_SpriteRender[i].material.color;
        }
    }

    private void Update()
    {
        // NONE does one-time setup once the data arrives, INIT waits for a start signal, GAME runs
        // the battle loop, GOAL only keeps the current action stepping, and END and RESET do
        // nothing.
        switch( m_Sequence )
        {
        case SEQUENCE.NONE:
            // Both m_AIPatten and m_Unit are assigned from outside after Start, so setup waits
            // here until both exist.
            if( null == m_AIPatten )
            {
                break;
            }
            if( null == m_Unit )
            {
                break;
            }

            if( Status.TYPE.GIMMICK == m_Unit.NowStatus.Type )
            {
                // Gimmicks and enemies both put the Enemy tag on the root and on MainData.
                // Characters keep the tag from their prefab.
                tag = "Enemy";
                transform.Find( "MainData" ).tag = "Enemy";
            }
            else if( Status.TYPE.ENEMY == m_Unit.NowStatus.Type )
            {
                tag = "Enemy";
                transform.Find( "MainData" ).tag = "Enemy";
            }
            else if( Status.TYPE.CHARACTER == m_Unit.NowStatus.Type )
            {
                // 必殺技の演出を有効にする
                string[] skill = m_Unit.EntrySkill.GetEntrySkill( (int)EntrySkill.PATTERN.SP ).Split( '_' );
                // The last '_'-separated part of the SP entry-skill id selects the
                // MainData/SP/SP_<part> child to enable. For example, an id ending in _002 enables
                // SP_002, and a missing child is simply skipped. SpecialSkill later matches the
                // same part against 001 to 005 to choose its motion.
                string no = skill[skill.Length - 1];
                string path = string.Format( "MainData/SP/SP_{0}", no );
                Transform sp = transform.Find( path );
                if( null != sp )
                {
                    sp.gameObject.SetActive( true );
                }

                // カットイン画像
                if( m_Unit.Leader )
                {
                    // These cut-in textures are static on BattleMain. A unit that is both leader
                    // and helper sets both of them.
                    BattleMain.LeaderCutinTex = transform.Find( "FaceIcon/CutIn" ).GetComponent<UITexture>().mainTexture;
                }
                if( m_Unit.Helper )
                {
                    BattleMain.HelperCutinTex = transform.Find( "FaceIcon/CutIn" ).GetComponent<UITexture>().mainTexture;
                }
            }

            // Each search component learns the unit's type before its trigger is switched off.
            m_SeachCollsion.SetType( m_Unit.NowStatus.Type );
            m_AttackSeachCollsion.SetType( m_Unit.NowStatus.Type );
            m_GimmickSeachCollsion.SetType( m_Unit.NowStatus.Type );
            m_SeachCollider.enabled = false;
            m_AttackSeachCollider.enabled = false;
            m_GimmickSeachCollider.enabled = false;

            // Each attack hit box learns its owner and side by message before any skill is
            // assigned to it.
            foreach( var collsion in m_AttackCollsion )
            {
                collsion.SendMessage( "SetDamageInfo", GetComponent<UnitMain>() );
                collsion.SendMessage( "SetType", m_Unit.NowStatus.Type );
            }

            // HPゲージ
            if( Status.TYPE.CHARACTER == m_Unit.NowStatus.Type )
            {
                // HP bar style: characters use bar 0 (HPBar1), enemies with attribute type 1 use
                // bar 1, and types 2 and 3 share bar 2. Other enemy attribute types and all
                // gimmicks keep the gauge as it is.
                SetHitPointGauge( 0 );
            }
            else if( Status.TYPE.ENEMY == m_Unit.NowStatus.Type )
            {
                if( 1 == m_Unit.Attribute.Type )
                {
                    SetHitPointGauge( 1 );
                }
                else if( 2 == m_Unit.Attribute.Type )
                {
                    SetHitPointGauge( 2 );
                }
                else if( 3 == m_Unit.Attribute.Type )
                {
                    SetHitPointGauge( 2 );
                }
            }
            else if( Status.TYPE.GIMMICK == m_Unit.NowStatus.Type )
            {
                // Gimmicks count as grounded from the start.
                m_CollsionGroundHit = true;
            }

            // Plays the standby motion straight away; no action is set yet, so the next
            // ActionUpdate runs Stady's first stage and plays it again.
            m_Motion.SendMotionPlay( (int)MOTION.STADY );

            // Creates this unit's status balloon. Every icon call later in the class goes through
            // it.
            m_BallonMotion = m_BattleCommon.StatusIcon.CreateStatusIcon( gameObject );
            m_BallonMotion.SetData( gameObject );

            // Records the current scale and capsule size in the status. UnitSize is the value the
            // size-changing statuses reset the scale to.
            m_Unit.NowStatus.UnitSize = transform.localScale.x;
            m_Unit.NowStatus.ColliderRadius = m_Motion.GetComponent<CapsuleCollider>().radius;
            m_Unit.NowStatus.ColliderHeight = m_Motion.GetComponent<CapsuleCollider>().height;

            // On a restart, the states carried in the Unit data are applied again to this
            // component; see Restart.
            if( BattleData.Restart )
            {
                Restart();
            }

            // Setup runs once; INIT now waits for StartBattle or ReStartBattle.
            m_Sequence = SEQUENCE.INIT;
            break;

        case SEQUENCE.INIT:
            if( m_StartBattle )
            {
                NEXT_SCENE();
            }
            else if( m_ReStartBattle )
            {
                // Invincibility blocks HitReceive and counts down in HitUpdate.
                m_Invincible = 3.0f;
                NEXT_SCENE();
            }
            break;

        case SEQUENCE.GAME:
            // While paused, the whole battle loop is skipped, so no timers advance.
            if( m_Pause )
            {
                return;
            }
            // The order matters. The AI issues commands first, then hits are resolved (and may
            // force a flinch or a down), then the chosen action takes its step, then gauges and
            // timed statuses update, and finally the position is clamped to the screen and the
            // highlight pulses.
            AIUpdate();
            HitUpdate();
            ActionUpdate();
            GaugeUpdate();
            StatusUpdate();
            CameraViewInMove();
            UnitShineUpdate();
            break;

        // After SetGoal only the current action keeps stepping, so a victory or standby motion can
        // play out.
        case SEQUENCE.GOAL:
            ActionUpdate();
            break;

        case SEQUENCE.END:
            break;

        case SEQUENCE.RESET:
            break;
        }
    }

    private void LateUpdate()
    {
        // These flags are set during the physics callbacks and cleared here, after Update has read
        // them, so each flag reflects only the latest contacts.
        m_CollsionNearHit = false;
        m_CollsionFarHit = false;
        m_ApointHit = false;

        // The out-of-stage correction runs after all movement for the frame.
        PostionOffset();
    }

    private void OnCollisionStay( Collision other )
    {
        // Walls are recognised only by these two collider names.
        if( other.collider.name.Equals( "coli_near" ) )
        {
            m_CollsionNearHit = true;
        }
        if( other.collider.name.Equals( "coli_far" ) )
        {
            m_CollsionFarHit = true;
        }
        // Instance ids are compared so that only contact with the exact target object counts.
        if( null != m_ApointObject && other.collider.gameObject.GetInstanceID() == m_ApointObject.GetInstanceID() )
        {
            m_ApointHit = true;
        }
    }

    private void OnCollisionEnter( Collision other )
    {
        // Only objects carrying a TerrainCollider count as ground.
        if( null != other.gameObject.GetComponent<TerrainCollider>() )
        {
            m_CollsionGroundHit = true;
        }
    }

    private void OnCollisionExit( Collision other )
    {
        if( null == m_Unit )
        {
            return;
        }
        // Gimmicks never lose ground contact; see the NONE setup.
        if( Status.TYPE.GIMMICK == m_Unit.NowStatus.Type )
        {
            return;
        }
        if( null != other.gameObject.GetComponent<TerrainCollider>() )
        {
            m_CollsionGroundHit = false;
        }
    }

    /// <summary>
    /// 奥・手前に接触していたら押し戻す
    /// </summary>
    private void CollisonHitMove( Vector3 v )
    {
        // v is a struct copy, so replacing z here does not change the step used by Move. The
        // impulse keeps v's x and y and sets z to +500 when touching coli_near or -500 when
        // touching coli_far. Touching both in one frame applies both impulses, and their z parts
        // cancel.
        if( m_CollsionNearHit )
        {
            v.z = 500.0f;
            rigidbody.AddForce( v, ForceMode.Impulse );
        }
        if( m_CollsionFarHit )
        {
            v.z = -500.0f;
            rigidbody.AddForce( v, ForceMode.Impulse );
        }
    }

    /// <summary>
    /// ステージ外に出た場合の位置補正
    /// </summary>
    private void PostionOffset()
    {
        if( null == m_BattleMain )
        {
            return;
        }

        // Below y = -5 the unit is lifted to y = 1, keeping x and z. Otherwise a z outside the
        // stage's NearPosZ..FarPosZ range snaps to 0. At most one correction is applied per frame,
        // and both read GetPos, which may be the motion child's position.
        if( -5.0f > GetPos().y )
        {
            SetPos( new Vector3( GetPos().x, 1.0f, GetPos().z ) );
        }
        else if( m_BattleMain.GetStage.NearPosZ > GetPos().z || m_BattleMain.GetStage.FarPosZ < GetPos().z )
        {
            SetPos( new Vector3( GetPos().x, GetPos().y, 0.0f ) );
        }
    }

    /// <summary>
    /// ターゲットの位置へワープ
    /// </summary>
    public void UnitTargetWarp()
    {
        // Moves the root to the target's world position; nothing is done without a target.
        if( null == m_ApointObject )
        {
            return;
        }
        SetPos( m_ApointObject.transform.position );
    }

    /// <summary>
    /// 振る舞い時、挙動を変えるのに使用する
    /// </summary>
    /// <param name="v"></param>
    private void ChangeLook( Vector3 v )
    {
        // Units of attribute kind 9 never change facing in any of the three overloads.
        if( 9 == m_Unit.Attribute.Kind )
        {
            return;
        }

        // Facing is stored in the sign of scale.x: positive for LEFT, negative for RIGHT. Only the
        // x part of the step can turn the unit, so a step with x = 0 keeps the current facing.
        Vector3 s = transform.localScale;

        if( Status.LOOK.LEFT == m_Unit.NowStatus.Look )
        {
            if( v.x > 0.0f )
            {
                if( 0.0f < s.x )
                {
                    s.x *= -1.0f;
                    transform.localScale = s;
                }
                // Look is updated even when the scale already had the new sign, which brings the
                // two back into agreement.
                m_Unit.NowStatus.Look = Status.LOOK.RIGHT;
            }
        }
        else if( Status.LOOK.RIGHT == m_Unit.NowStatus.Look )
        {
            if( v.x < 0.0f )
            {
                if( 0.0f > s.x )
                {
                    s.x *= -1.0f;
                    transform.localScale = s;
                }
                m_Unit.NowStatus.Look = Status.LOOK.LEFT;
            }
        }
    }
    /// <summary>
    /// Same rule as above, but based on positions: a target x greater than the unit's own x turns
    /// it RIGHT, and equal x changes nothing.
    /// </summary>
    private void ChangeLook( Vector3 v, Vector3 v2 )
    {
        if( 9 == m_Unit.Attribute.Kind )
        {
            return;
        }

        Vector3 s = transform.localScale;

        if( Status.LOOK.LEFT == m_Unit.NowStatus.Look )
        {
            // This flips only when the target is right of the unit.
            if( v2.x > v.x )
            {
                if( 0.0f < s.x )
                {
                    s.x *= -1.0f;
                    transform.localScale = s;
                }
                m_Unit.NowStatus.Look = Status.LOOK.RIGHT;
            }
        }
        else if( Status.LOOK.RIGHT == m_Unit.NowStatus.Look )
        {
            if( v2.x < v.x )
            {
                if( 0.0f > s.x )
                {
                    s.x *= -1.0f;
                    transform.localScale = s;
                }
                m_Unit.NowStatus.Look = Status.LOOK.LEFT;
            }
        }
    }
    /// <summary>
    /// Unlike the vector overloads, Look changes only when the scale actually had to be flipped. If
    /// scale and Look disagree, neither is changed.
    /// </summary>
    public void ChangeLook( Status.LOOK look )
    {
        if( 9 == m_Unit.Attribute.Kind )
        {
            return;
        }

        if( Status.LOOK.LEFT == m_Unit.NowStatus.Look )
        {
            if( Status.LOOK.RIGHT == look )
            {
                if( 0.0f < transform.localScale.x )
                {
                    float x = transform.localScale.x * -1.0f;
                    transform.localScale = new Vector3( x, transform.localScale.y, transform.localScale.z );
                    m_Unit.NowStatus.Look = Status.LOOK.RIGHT;
                }
            }
        }
        else if( Status.LOOK.RIGHT == m_Unit.NowStatus.Look )
        {
            if( Status.LOOK.LEFT == look )
            {
                if( 0.0f > transform.localScale.x )
                {
                    float x = transform.localScale.x * -1.0f;
                    transform.localScale = new Vector3( x, transform.localScale.y, transform.localScale.z );
                    m_Unit.NowStatus.Look = Status.LOOK.LEFT;
                }
            }
        }
    }


    /// <summary>
    /// アクティブ：オフ
    /// </summary>
    private void ActiveOff()
    {
        // Used when the unit goes down: gravity, the body collider, all search and attack objects
        // and the HP gauge are switched off. ActiveOn below turns the same list back on when the
        // unit revives.
        rigidbody.useGravity = false;
        m_Motion.MainCollider.enabled = false;
        m_SeachCollsion.gameObject.SetActive( false );
        m_AttackSeachCollsion.gameObject.SetActive( false );
        m_GimmickSeachCollsion.gameObject.SetActive( false );
        m_HitPointGauge.gameObject.SetActive( false );

        foreach( var collsion in m_AttackCollsion )
        {
            collsion.gameObject.SetActive( false );
        }
    }
    private void ActiveOn()
    {
        rigidbody.useGravity = true;
        m_Motion.MainCollider.enabled = true;
        m_SeachCollsion.gameObject.SetActive( true );
        m_AttackSeachCollsion.gameObject.SetActive( true );
        m_GimmickSeachCollsion.gameObject.SetActive( true );
        m_HitPointGauge.gameObject.SetActive( true );

        foreach( var collsion in m_AttackCollsion )
        {
            collsion.gameObject.SetActive( true );
        }
    }
	
    // 画面外にオブジェクトが出たかどうか
	private bool ViewOutside( GameObject obj )
	{
        // Returns true for null, or when obj's viewport x lies strictly between 0.1 and 1.0.
        // AISeach and AIAttack continue only when this is true for their own unit.
        if( null == obj )
        {
            return true;
        }
		Vector3 v = Camera.main.WorldToViewportPoint( obj.transform.position );
		if( 0.1f < v.x && 1.0f > v.x )
		{
			return true;
		}
		return false;
	}
	/// <summary>
	/// True for null, or when the viewport x is above 0.3. ViewRun stops running right once this
	/// reports true.
	/// </summary>
	private bool LeftViewOutside( GameObject obj )
	{
        if( null == obj )
        {
            return true;
        }
		Vector3 v = Camera.main.WorldToViewportPoint( obj.transform.position );
		if( 0.3f < v.x )
		{
			return true;
		}
		return false;
	}

    /// <summary>
    /// False only while obj's viewport x is strictly inside -0.3 to 1.3, that is, within a margin
    /// of 30 percent of the screen width on either side. Null gives true.
    /// </summary>
    private bool SeachViewOutside( GameObject obj )
    {
        if( null == obj )
        {
            return true;
        }
        Vector3 v = Camera.main.WorldToViewportPoint( obj.transform.position );
        if( -0.3f < v.x && 1.3f > v.x )
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// カメラのビュー内に移動をさせる
    /// </summary>
    private void CameraViewInMove()
    {
        // Gimmicks and downed units are never clamped.
        if( Status.TYPE.GIMMICK == m_Unit.NowStatus.Type )
        {
            return;
        }

        if( true == m_Unit.NowStatus.GetBadState( (int)Status.BAD_STATE.DOWN ) )
        {
            return;
        }

        if( null == Camera.main )
        {
            return;
        }
        // Viewport x is 0 at the left screen edge and 1 at the right edge.
        var view = Camera.main.WorldToViewportPoint( transform.position );
        Vector3 w;
        // Characters may stand up to 10 percent of the screen width past the left edge before
        // being pulled back; enemies may go 30 percent (offset -0.3).
        float offset = -0.1f;
        if( Status.TYPE.ENEMY == m_Unit.NowStatus.Type )
        {
            offset *= 3.0f;
        }
        // Any position left of the screen edge, even inside that allowance, raises m_ViewLeftUnit,
        // and AILeftView then runs the unit back in.
        if( view.x < 0.0f )
        {
            m_ViewLeftUnit = true;
        }
        if( view.x < offset )
        {
            view.x = offset;
            // The clamped viewport point is converted back to world space, and only its x is used;
            // y and z stay as they were.
            w = Camera.main.ViewportToWorldPoint( view );
            transform.localPosition = new Vector3( w.x, transform.position.y, transform.position.z );
        }
        if( Status.TYPE.CHARACTER == m_Unit.NowStatus.Type )
        {
            // Characters are also kept left of 90 percent of the screen width, while enemies may
            // leave the right side freely.
            float offsetX = 0.9f;
            if( view.x > offsetX )
            {
                view.x = offsetX;
                w = Camera.main.ViewportToWorldPoint( view );
                transform.localPosition = new Vector3( w.x, transform.position.y, transform.position.z );
            }
        }
    }

    /// <summary>
    /// カメラのビュー内に移動をさせる
    /// </summary>
    private bool GetCameraViewMove()
    {
        // True only while a move command is active and the unit is left of the screen edge. The
        // walk and run steps use it to stop moving further off screen.
        if( false == m_OperationMove )
        {
            return false;
        }

        if( null == Camera.main )
        {
            return false;
        }
        var view = Camera.main.WorldToViewportPoint( transform.position );
        if( view.x < 0.0f )
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// バトル開始
    /// </summary>
    public void StartBattle()
    {
		// Read by Update's INIT case on the next frame; it has no effect during setup.
		m_StartBattle = true;
	}

    /// <summary>
    /// 武器生成ストーリー時エンジンを再起動させる
    /// </summary>
    public void ReStartBattle()
    {
        m_ReStartBattle = true;
    }

    /// <summary>
    /// 武器変更処理
    /// </summary>
    /// <param name="weapon"></param>
    public void ChangeWeapon( GameObject weapon )
    {
        if( null == weapon )
        {
            return;
        }

        // The new weapon replaces any WeaponDefault child under MainData/Weapon and is placed at
        // the mount's origin with no rotation.
        var Obj = transform.FindChild( "MainData" ).FindChild( "Weapon" ).gameObject;
        if( Obj == null )
        {
            return;
        }

        // 武器処理
        var WeaponDefault = Obj.transform.FindChild( "WeaponDefault" );
        if( null != WeaponDefault )
        {
            GameObject.DestroyObject( WeaponDefault.gameObject );
        }
        weapon.transform.parent = Obj.transform;
        weapon.transform.localPosition = new Vector3( 0, 0, 0 );
        weapon.transform.localEulerAngles = new Vector3( 0, 0, 0 );

        var AttackLine = transform.FindChild( "MainData" ).FindChild( "AttackLine" ).gameObject;
        // The AttackLine hit box takes over the weapon's BoxCollider centre and size. When
        // AttackLine is inactive it is switched on only for the copy and then off again, because
        // GetComponentInChildren skips inactive objects.
        if( true == AttackLine.activeSelf )
        {
            // 武器のコリジョン状態をキャラに合わせる
            AttackLine.GetComponentInChildren<BoxCollider>().center = weapon.GetComponentInChildren<BoxCollider>().center;
            AttackLine.GetComponentInChildren<BoxCollider>().size = weapon.GetComponentInChildren<BoxCollider>().size;
        }
        else
        {
            AttackLine.SetActive( true );

            // 武器のコリジョン状態をキャラに合わせる
            AttackLine.GetComponentInChildren<BoxCollider>().center = weapon.GetComponentInChildren<BoxCollider>().center;
            AttackLine.GetComponentInChildren<BoxCollider>().size = weapon.GetComponentInChildren<BoxCollider>().size;

            AttackLine.SetActive( false );
        }
    }

    public void LockOnAttachObject( GameObject obj )
    {
        if( null != m_LockOnObj )
        {
            GameObject.Destroy( m_LockOnObj );
        }

        // The previous marker is destroyed first. The new marker sits 0.1 above MainData and
        // starts the highlight pulse.
        m_LockOnObj = (GameObject)Instantiate( obj );

        var Obj = transform.FindChild( "MainData" ).gameObject;
        m_LockOnObj.transform.parent = Obj.transform;
        m_LockOnObj.transform.localPosition = new Vector3( 0.0f, 0.1f, 0.0f );
        m_LockOnObj.SetActive( true );

        UnitShineStart();
    }

    public void LockOnEnemyAttachObject( GameObject obj )
    {
        if( null != m_LockOnObj )
        {
            GameObject.Destroy( m_LockOnObj );
        }

        m_LockOnObj = (GameObject)Instantiate( obj );

        var Obj = transform.FindChild( "MainData" ).gameObject;
        m_LockOnObj.transform.parent = Obj.transform;
        m_LockOnObj.transform.localPosition = new Vector3( 0.0f, 0.1f, 0.0f );
        m_LockOnObj.SetActive( true );

        // The enemy marker's Arrow child moves along negative z by the box height plus 1. For
        // example, a box 2 tall puts the arrow at z = -3.
        float offset = m_BoxCollider.size.y + 1.0f;
        m_LockOnObj.transform.FindChild( "Arrow" ).localPosition = new Vector3( 0.0f, 0.0f, -offset );

        UnitShineStart();
    }

    /// <summary>
    /// Removes the marker and ends the highlight, leaving every sprite white.
    /// </summary>
    public void LockOnDetachObject()
    {
        GameObject.Destroy( m_LockOnObj );
        UnitShineend();
    }

    /// <summary>
    /// 当たり判定
    /// </summary>
    private void HitUpdate()
	{
        // Hitpoitn adds up the damage from every slot resolved this frame. hiteffectno keeps the
        // effect number of the last attack slot that set one.
        int Hitpoitn = 0;
        int hiteffectno = 0;

        // Invincibility counts down in battle seconds and stops at zero.
        if( 0.0f < m_Invincible )
        {
            m_Invincible -= m_BattleMain.DeltaTime();
            if( 0.0f > m_Invincible )
            {
                m_Invincible = 0.0f;
            }
        }

        // ヒットフラグ初期化
        for( int p = 0; p < (int)HitInfo.HIT_INDEX.MAX; p++ )
        {
            // Every per-frame result flag starts false; only the hits resolved below set them
            // again.
            m_HitFlag[p] = false;
            m_WeaponHitFlag[p] = false;
        }
        for( int p = 0; p < (int)Status.GOOD_STATE.MAX; p++ )
        {
            m_GoodStatusFlag[p] = false;
        }
        for( int p = 0; p < (int)Status.BAD_STATE.MAX; p++ )
        {
            m_BadStatusFlag[p] = false;
        }

        // ガードしてるかフラグ
        m_GardFlag = false;

        // A downed unit only looks for a revival hit (see the else branch); every other hit is
        // left unresolved.
        if( false == m_Unit.NowStatus.GetBadState( (int)Status.BAD_STATE.DOWN ) )
        {
            // Knock-back is rebuilt from the attacks resolved this frame.
            m_HitMove = Vector3.zero;
            // 当たってきたものの種類から、何をされたか切り分ける
            for( int i = 0; i < 5; i++ )
            {
                // hit時間から、ヒットしてる時間か算出
                if( 0.0f < m_HitInfo[i].BindTime )
                {
                    // Each slot's bind time counts down, so the same source can hit again after
                    // 0.5 seconds.
                    m_HitInfo[i].BindTime -= m_BattleMain.DeltaTime();
                    if( 0.0f > m_HitInfo[i].BindTime )
                    {
                        m_HitInfo[i].BindTime = 0.0f;
                    }
                }

                // 破壊状態だったらヒット判定しない
                if( true == m_Unit.NowStatus.GetBadState( (int)Status.BAD_STATE.DOWN ) )
                {
                    // DOWN is checked again for each slot, because an earlier slot's damage may
                    // have downed the unit inside this same loop. The remaining slots are then
                    // discarded.
                    m_HitInfo[i].ResetHitFlag();
                }
                else
                {
                    // 攻撃スキルか判定
                    Hitpoitn += SetHitUnit( m_HitInfo[i], ref m_HitFlag, ref m_GoodStatusFlag, ref m_BadStatusFlag, ref hiteffectno );
                    SetHitWeapon( m_HitInfo[i], ref m_WeaponHitFlag, ref m_GoodStatusFlag, ref m_BadStatusFlag );
                }
            }

            // ヒットエフェクトの生成
            if( true == m_HitFlag[(int)HitInfo.HIT_INDEX.ATTACK] )
            {
                // A guarding unit shows the guard effect, and the attack flag is cleared, so
                // GetAttackHitFlag reports false and GardFlag reports true. HP was already changed
                // in SetHitUnit.
                if( true == m_Unit.NowStatus.Gard )
                {
                    GardEffect();
                    m_HitFlag[(int)HitInfo.HIT_INDEX.ATTACK] = false;
                    m_GardFlag = true;
                }
                else
                {
                    HitEffect( hiteffectno );
                }
                // The gauge is refreshed after all the slots, once per frame.
                m_HitPointGauge.SetHp( BattleMath.GetNowHpPercent( m_Unit ) );

                // のけぞり
                float ratio = (float)Hitpoitn / (float)m_Unit.NowStatus.MaxHitPoint;
                // Flinch threshold: more than 5 percent of max HP lost this frame. Example: 60
                // damage on 1000 max HP gives 0.06, enough to flinch; 40 damage gives 0.04, which
                // causes a flinch only if HP reached zero.
                if( 0.05f < ratio )
                {
                    // STOP, ARMOR and gimmick type block the flinch and its knock-back. A unit at
                    // zero HP still enters BEND_BACKWARD, but without the impulse, so it can go
                    // down.
                    if( false == m_Unit.NowStatus.GetBadState( (int)Status.BAD_STATE.STOP ) &&
                        false == m_Unit.NowStatus.GetGoodState( (int)Status.GOOD_STATE.ARMOR ) &&
                        Status.TYPE.GIMMICK != m_Unit.NowStatus.Type )
                    {
                        if( true == SetAction( ACTION_KIND.BEND_BACKWARD ) )
                        {
                            // Knock-back is applied only when SetAction accepted the flinch.
                            rigidbody.AddForce( m_HitMove, ForceMode.Impulse );
                        }
                    }
                    else
                    {
                        if( 0 >= m_Unit.NowStatus.HitPoint )
                        {
                            SetAction( ACTION_KIND.BEND_BACKWARD );
                        }
                    }
                }
                else
                {
                    if( 0 >= m_Unit.NowStatus.HitPoint )
                    {
                        if( true == SetAction( ACTION_KIND.BEND_BACKWARD ) )
                        {
                            rigidbody.AddForce( m_HitMove, ForceMode.Impulse );
                        }
                    }
                }

                // A unit of attribute type 3 at zero HP switches the stage to front scroll.
                if( 3 == m_Unit.Attribute.Type )
                {
                    if( 0 >= m_Unit.NowStatus.HitPoint )
                    {
                        m_BattleMain.ScrollMode( StageMain.SCROLL_MODE.FRONT_SCROLL );
                    }
                }

                // 睡眠
                if( true == m_Unit.NowStatus.GetBadState( (int)Status.BAD_STATE.SLEEP ) )
                {
                    // A hit on a sleeping unit has a 10-in-100 chance (the integer Random.Range
                    // gives 0 to 99) of cutting the remaining sleep time to 0.1 seconds.
                    int rand = Random.Range( 0, 100 );
                    if( 10 > rand )
                    {
                        m_Unit.NowStatus.SetBadStateTime( (int)Status.BAD_STATE.SLEEP, 0.1f );
                    }
                }
            }

            // 回復時
            if( true == m_HitFlag[(int)HitInfo.HIT_INDEX.RECOVERY] )
            {
                // Heal and medical effects appear once per frame, no matter how many slots healed.
                HealEffect();
                m_HitPointGauge.SetHp( BattleMath.GetNowHpPercent( m_Unit ) );
            }

            // メディカル
            if( true == m_HitFlag[(int)HitInfo.HIT_INDEX.MEDICAL] )
            {
                MedicalEffect();
                m_HitPointGauge.SetHp( BattleMath.GetNowHpPercent( m_Unit ) );
            }

            // 状態異常
            if( true == m_HitFlag[(int)HitInfo.HIT_INDEX.BAD] )
            {
                // Only states newly applied this frame get an effect and a speech window. A state
                // without a case here still shows the speech, and sleep uses its own speech type.
                for( int p = 0; p < (int)Status.BAD_STATE.MAX; p++ )
                {
                    if( false == m_BadStatusFlag[p] )
                    {
                        continue;
                    }

                    switch( p )
                    {
                    case (int)Status.BAD_STATE.POIZON://ポイズン
                        PoizonEffect();
                        break;
                    case (int)Status.BAD_STATE.STUN://スタン
                        StunEffect();
                        break;
                    case (int)Status.BAD_STATE.SLEEP://睡眠
                        SleepEffect();
                        break;
                    case (int)Status.BAD_STATE.FREEZE://凍結
                        FreezEffect();
                        break;
                    case (int)Status.BAD_STATE.STOP://停止
                        StopEffect();
                        break;
                    case (int)Status.BAD_STATE.CARNIVAL://ｶｰﾆﾊﾞﾙ
                        CarnivalEffect();
                        break;
                    case (int)Status.BAD_STATE.BLIND://暗黒
                        BlindEffect();
                        break;
                    case (int)Status.BAD_STATE.HEAT://灼熱
                        HeatEffect();
                        break;
                    case (int)Status.BAD_STATE.CURSE://呪怨
                        CurseEffect();
                        break;
                    }

                    if( (int)Status.BAD_STATE.SLEEP == p )
                    {
                        m_BattleMain.SetWindowData( m_Unit, BattleSpeech.TYPE.SLEEP );
                    }
                    else
                    {
                        m_BattleMain.SetWindowData( m_Unit, BattleSpeech.TYPE.BAD_STATE );
                    }
                }
            }

            // 良い状態
            if( true == m_HitFlag[(int)HitInfo.HIT_INDEX.GOOD] )
            {
                // TRAP enables the gimmick search trigger until GoodStatusReset disables it again.
                // Only one GOOD_STATE speech is shown per frame, however many states were applied.
                for( int p = 0; p < (int)Status.GOOD_STATE.MAX; p++ )
                {
                    if( false == m_GoodStatusFlag[p] )
                    {
                        continue;
                    }

                    switch( p )
                    {
                    case (int)Status.GOOD_STATE.TRAP:   // トラップ
                        m_GimmickSeachCollider.enabled = true;
                        break;
                    case (int)Status.GOOD_STATE.BARRIER:// バリア
                        BarrierEffect();
                        break;
                    case (int)Status.GOOD_STATE.WIND:   // 風
                        WindEffect();
                        break;
                    }
                }
                m_BattleMain.SetWindowData( m_Unit, BattleSpeech.TYPE.GOOD_STATE );
            }

            // ダウン
            if( true == m_HitFlag[(int)HitInfo.HIT_INDEX.STATUS_DOWN] )
            {
                StatusDownEffect();
            }

            // アップ
            if( true == m_HitFlag[(int)HitInfo.HIT_INDEX.STATUS_UP] )
            {
                StatusUpEffect();
            }
        }
        else
        {
            // 復活スキルを受けたか判定
            for( int i = 0; i < 5; i++ )
            {
                // While down, the first slot holding a GOOD hit whose skill has support pattern
                // 111 revives the unit with the amount from BattleMath.Healing. The other slots
                // are left as they are, and their bind times do not count down here.
                if( true == m_HitInfo[i].GetHitFlag( (int)HitInfo.HIT_INDEX.GOOD ) &&
                    111 == m_HitInfo[i].DamageInfo.SkillData.SupportPattern ) // 復活
                {
                    m_RevialHeal = BattleMath.Healing( m_HitInfo[i].DamageInfo.Unit, m_Unit, m_HitInfo[i].DamageInfo.SkillData );
                    RevialEffect();

                    m_HitInfo[i].ResetHitFlag();

                    // SetAction accepts REVIVAL from DOWN; Revial's first stage then applies
                    // m_RevialHeal.
                    SetAction( ACTION_KIND.REVIVAL );
                    break;
                }
            }
        }
	}

    /// <summary>
    /// 当たり判定情報から武器の情報を適応させフラグを立てる
    /// </summary>
    /// <param name="hit"></param>
    private void SetHitWeapon( HitInfo info, ref bool[] hit, ref bool[] good, ref bool[] bad )
    {
        // 情報がない場合スルーする
        if( null == info.DamageInfo )
        {
            // Weapon effects need a resolved hit whose attacker has a weapon with a weapon skill.
            // Otherwise the weapon flags in the slot are left untouched.
            return;
        }
        if( null == info.DamageInfo.Unit.Weapon )
        {
            return;
        }

        // 武器スキル情報取得
        Skill skill = info.DamageInfo.Unit.NowStatus.WeaponSkill;

        // 危ない情報がない場合
        if( null == skill )
        {
            return;
        }

        // ヒットフラグがあるかを判別
        // ダメージ
        if( info.GetWeaponHitFlag( (int)HitInfo.HIT_INDEX.ATTACK ) )
        {
            // Weapon ATTACK only raises the frame's attack flag. A weapon hit therefore triggers
            // the hit effect and the flinch check, but adds no damage of its own here.
            info.SetWeaponHitFlag( (int)HitInfo.HIT_INDEX.ATTACK, false );
            hit[(int)HitInfo.HIT_INDEX.ATTACK] = true;
        }
        // 回復
        if( info.GetWeaponHitFlag( (int)HitInfo.HIT_INDEX.RECOVERY ) )
        {
            info.SetWeaponHitFlag( (int)HitInfo.HIT_INDEX.RECOVERY, false );
            hit[(int)HitInfo.HIT_INDEX.RECOVERY] = true;
        }
        // メディカル
        if( info.GetWeaponHitFlag( (int)HitInfo.HIT_INDEX.MEDICAL ) )
        {
            info.SetWeaponHitFlag( (int)HitInfo.HIT_INDEX.MEDICAL, false );
            hit[(int)HitInfo.HIT_INDEX.MEDICAL] = true;
        }
        // ステータスダウン
        if( info.GetWeaponHitFlag( (int)HitInfo.HIT_INDEX.STATUS_DOWN ) )
        {
            // Weapon stat changes use the attacker's weapon skill as it is; chain multipliers
            // apply only on the skill path in SetHitUnit.
            BattleMath.StatusDownChange( skill, info.DamageInfo.Unit, m_Unit );
            info.SetWeaponHitFlag( (int)HitInfo.HIT_INDEX.STATUS_DOWN, false );
            hit[(int)HitInfo.HIT_INDEX.STATUS_DOWN] = true;
        }
        // ステータスアップ
        if( info.GetWeaponHitFlag( (int)HitInfo.HIT_INDEX.STATUS_UP ) )
        {
            BattleMath.StatusUpChange( skill, info.DamageInfo.Unit, m_Unit );
            info.SetWeaponHitFlag( (int)HitInfo.HIT_INDEX.STATUS_UP, false );
            hit[(int)HitInfo.HIT_INDEX.STATUS_UP] = true;
        }
        // 良い
        if( info.GetWeaponHitFlag( (int)HitInfo.HIT_INDEX.GOOD ) )
        {
            info.SetHitFlag( (int)HitInfo.HIT_INDEX.GOOD, false );
            hit[(int)HitInfo.HIT_INDEX.GOOD] = true;
        }
        // 悪い
        if( info.GetWeaponHitFlag( (int)HitInfo.HIT_INDEX.BAD ) )
        {
            // BattleMath.BadStatus decides whether the state lands; only then does the support
            // pattern pick an immediate side effect. The same pattern number is then used as the
            // BAD_STATE index and as the balloon icon id.
            if( true == BattleMath.BadStatus( skill, info.DamageInfo.Unit, m_Unit ) )
            {
                int pattern = skill.SupportPattern;
                switch( pattern )
                {
                case 10: // 当たった相手を追撃
                    // Support pattern 10 retargets this unit onto the hitter: the AI state is
                    // cleared and FIND plays before TARGET_RUN. A repeated hit from the current
                    // target changes nothing.
                    if( info.DamageInfo.Object != m_HateTegetObject )
                    {
                        m_HateTegetObject = info.DamageInfo.Object;
                        m_Unit.NowStatus.HateTegetObjectID = info.DamageInfo.Unit.ID;
                        m_AIStatus = AI_STATUS.NON;
                        m_AINowNo = 0;
                        SetAction( ACTION_KIND.FIND );
                    }
                    break;

                case 11: // 動作速度低下
                    // Motion speed is recomputed as battle speed plus the status action speed
                    // minus 1; for example, 1 + 0.7 - 1 = 0.7.
                    m_Motion.SpeedChange( m_BattleMain.GetBattleSpeed + m_Unit.NowStatus.ActionSpeed -1.0f );
                    break;

                case 5: // モーション停止
                    m_Motion.Pause();
                    break;

                case 7: // ウォーリーフライ
                    // Support pattern 7 resets x and y of the scale to UnitSize with z = 1,
                    // keeping the sign of x so the facing survives.
                    if( 0.0f > transform.localScale.x)
                    {
                        transform.localScale = new Vector3( -m_Unit.NowStatus.UnitSize, m_Unit.NowStatus.UnitSize, 1 );
                    }
                    else
                    {
                        transform.localScale = new Vector3( m_Unit.NowStatus.UnitSize, m_Unit.NowStatus.UnitSize, 1 );
                    }
                    break;

                case 2: // 混乱
                // Support patterns 2 and 4 cancel the current action and AI state and then enter
                // BAD. ResetAction first puts the unit in STADY, so SetAction's gates cannot
                // refuse BAD because of a guard or another locked action.
                case 4: // 無力化
                {
                    // 行動停止
                    ResetAction();
                    {
                        SetAction( ACTION_KIND.BAD );
                    }
                }
                    break;

                // Support pattern 6 only cancels the current action and the AI state.
                case 6: // 心身停止
                    {
                        // 行動停止
                        ResetAction();
                    }
                    break;

                case 8: // 奈落
                    {
                        // Support pattern 8 doubles the drag; BadStatusReset for ABYSS restores
                        // m_RigidDrag.
                        base.rigidbody.drag = m_RigidDrag * 2.0f;
                    }
                    break;

                case 13:
                    {
                        // Support pattern 13 also shows the poison and paralysis icons, in
                        // addition to its own.
                        m_BallonMotion.SetBadIcon( (int)Status.BAD_STATE.POIZON );
                        m_BallonMotion.SetBadIcon( (int)Status.BAD_STATE.PARARYSIS );
                    }
                    break;

                }

                bad[pattern] = true;
                m_BallonMotion.SetBadIcon( pattern );

                hit[(int)HitInfo.HIT_INDEX.BAD] = true;
            }
            // The weapon BAD flag is cleared whether or not the state landed.
            info.SetWeaponHitFlag( (int)HitInfo.HIT_INDEX.BAD, false );
        }
    }

    /// <summary>
    /// 当たり判定情報からユニットの情報を適応させフラグを立てる
    /// </summary>
    /// <param name="hit"></param>
    /// <returns></returns>
    private int SetHitUnit( HitInfo info, ref bool[] hit, ref bool[] good, ref bool[] bad, ref int hiteffectno )
    {
        // Returns the damage dealt by this slot's attack, or 0 when there was no attack or the
        // attack showed as a miss. HitUpdate adds up these returns for the flinch check.
        int attackdamage = 0;

        // 攻撃と判定されたら特殊な処理を行う
        if( true == info.GetHitFlag( (int)HitInfo.HIT_INDEX.ATTACK ) )
        {
            // 報復の処置
            if( false == m_Unit.NowStatus.GetGoodState( (int)Status.GOOD_STATE.REVENGE ) )
            {
                // When REVENGE is not active but a stored revenge total remains, the revenge
                // effect plays on this hit.
                if( 0 < m_Unit.NowStatus.RevengeTatalHp )
                {
                    RevengeEffect();
                }
            }

            // A negative result from BattleMath.Damage skips the HP change and the gauge charge;
            // DamageDisp then shows it as a miss.
            attackdamage = BattleMath.Damage( info.DamageInfo.Unit, m_Unit, info.DamageInfo.SkillData );
            if( 0 <= attackdamage )
            {
                // コンボ数を計算
                if( ChainCheck( info.DamageInfo.Unit ) )
                {
                    // The chain multiplier applies only to a character's special skill while
                    // BattleMain's chain count is non-zero; see ChainCheck.
                    attackdamage = (int)(attackdamage * BattleData.GetChainNumber( m_BattleMain.ChainNumber ));
                }


                // SetHitPoint receives the negative damage, and attackdamage is replaced by the
                // negation of its return value.
                attackdamage = BattleMath.SetHitPoint( m_Unit, -attackdamage );
                attackdamage *= -1;
                // Any attack other than a special skill (skill type 5) charges the attacker's
                // special gauge by its SpGaugecharge.
                if( 5 != info.DamageInfo.Unit.NowStatus.NowSkill.SkillType ) // 必殺技以外
                {
                    BattleMath.SpecialSkillGaugeAdd( info.DamageInfo.Unit, info.DamageInfo.Unit.NowStatus.SpGaugecharge );
                }
            }

            // DamageDisp shows a negative value as a miss; the check below then ends this attack
            // with 0 and skips the counter, knock-back, speech, sound and drain handling.
            DamageDisp( attackdamage );

            // 回復だったら中断
            if( 0 > attackdamage )
            {
                info.SetHitFlag( (int)HitInfo.HIT_INDEX.ATTACK, false );
                return 0;
            }

            // Remembered for the counter pattern of AIEvasion.
            m_AICounterObject = info.DamageInfo.Object;

            info.SetHitFlag( (int)HitInfo.HIT_INDEX.ATTACK, false );

            // 【チュートリアル専用】
            // 編成メンバーの習得スキルの獲得の場合HP1で耐える設定にする
            if( 3 == TutorialProgress.CurrentPhaseNo.Value )
            {
                // Tutorial phases override the result. In phase 3, an enemy of attribute type 2
                // survives with 1 HP unless the hit is a special skill (type 5), which sets its HP
                // to 0, and every non-enemy survives with 1 HP. Phase 8 keeps players at no less
                // than 1 HP. Phase 17 keeps enemies alive unless the hit is skill type 8.
                if( Status.TYPE.ENEMY == m_Unit.NowStatus.Type )
                {
                    if( 2 == m_Unit.Attribute.Type )
                    {
                        if( 5 != info.DamageInfo.Unit.NowStatus.NowSkill.SkillType )
                        {
                            if( 0 >= m_Unit.NowStatus.HitPoint )
                            {
                                m_Unit.NowStatus.HitPoint = 1;
                            }
                        }
                        else
                        {
                            if( 5 == info.DamageInfo.Unit.NowStatus.NowSkill.SkillType )
                            {
                                m_Unit.NowStatus.HitPoint = 0;
                            }
                        }
                    }
                }
                else
                {
                    if( 0 >= m_Unit.NowStatus.HitPoint )
                    {
                        m_Unit.NowStatus.HitPoint = 1;
                    }
                }
            }
            // 【チュートリアル専用】
            // むずかしい敵で適応
            else if( 8 == TutorialProgress.CurrentPhaseNo.Value )
            {
                if( Status.TYPE.PLAYER == m_Unit.NowStatus.Type )
                {
                    if( 0 >= m_Unit.NowStatus.HitPoint )
                    {
                        m_Unit.NowStatus.HitPoint = 1;
                    }
                }
            }
            // 【チュートリアル専用】
            // ボスの通常攻撃は生存させる
            else if( 17 == TutorialProgress.CurrentPhaseNo.Value )
            {
                if( Status.TYPE.ENEMY == m_Unit.NowStatus.Type )
                {
                    if( 8 != info.DamageInfo.Unit.NowStatus.NowSkill.SkillType )
                    {
                        if( 0 >= m_Unit.NowStatus.HitPoint )
                        {
                            m_Unit.NowStatus.HitPoint = 1;
                        }
                    }
                }
            }


            // ダウン
            if( 0 >= m_Unit.NowStatus.HitPoint )
            {
                // A downing hit adds this hit's push and then scales the whole accumulated
                // knock-back by 1.5. For example, a push of (2,0,0) on an empty total gives
                // (3,0,0).
                m_HitMove += info.DamageInfo.PushVector;
                m_HitMove *= 1.5f;

                // The DOWN checks in HitUpdate see this flag for the remaining slots, and
                // BendBackWard sees it before requesting DOWN.
                m_Unit.NowStatus.SetBadState( (int)Status.BAD_STATE.DOWN, true );

                // 撃破数やクリア情報を作成
                if( Status.TYPE.GIMMICK == m_Unit.NowStatus.Type )
                {
                    // Gimmicks add to the cleared-gimmick count; enemies add to the cleared-enemy
                    // count and become BattleMain.ClearEnemy.
                    BattleData.GetBattleInfo().ClearGimmickCount += 1;
                }
                else
                if( Status.TYPE.ENEMY == m_Unit.NowStatus.Type )
                {
                    // 雑魚、ボスのセリフを表示
                    if( 1 == m_Unit.Attribute.Type )
                    {
                        m_BattleMain.SetWindowData( info.DamageInfo.Unit, BattleSpeech.TYPE.ENEMY_DOWN );
                    }
                    else
                    if( 2 == m_Unit.Attribute.Type )
                    {
                        m_BattleMain.SetWindowData( info.DamageInfo.Unit, BattleSpeech.TYPE.BOSS_DOWN );
                    }
                    else
                    if( 3 == m_Unit.Attribute.Type )
                    {
                        m_BattleMain.SetWindowData( info.DamageInfo.Unit, BattleSpeech.TYPE.BOSS_DOWN );
                    }

                    // ボーナスポイント贈与の時にスキルによるクリアか仲間を使ってのクリアかの判定
                    if( Status.TYPE.CHARACTER == info.DamageInfo.Unit.NowStatus.Type )
                    {
                        // Every enemy kill by a character overwrites BonusSkillFinish, so the last
                        // kill decides it: true for skill types 5 and 8, false otherwise.
                        if( info.DamageInfo.Unit.NowStatus.NowSkill.SkillType == 5 ||
                            info.DamageInfo.Unit.NowStatus.NowSkill.SkillType == 8 )
                        {
                            BattleData.GetBattleInfo().BonusSkillFinish = true;
                        }
                        else
                        {
                            BattleData.GetBattleInfo().BonusSkillFinish = false;
                        }
                    }

                    BattleData.GetBattleInfo().ClearEnemyCount += 1;
                    m_BattleMain.ClearEnemy = this;
                }
            }
            else
            {
                // A surviving unit keeps the push without the 1.5 scale.
                m_HitMove += info.DamageInfo.PushVector;

                // The speech depends on the attacker. Hits from enemies or gimmicks show this
                // unit's guard line or damage line, using the boss damage line for attacker
                // attribute types 2 and 3. Hits from a character show that character's hit line.
                if( info.DamageInfo.Unit.NowStatus.Type == Status.TYPE.ENEMY ||
                    info.DamageInfo.Unit.NowStatus.Type == Status.TYPE.GIMMICK)
                {
                    // 被ダメージ時のセリフを表示
                    if( true == m_Unit.NowStatus.Gard )
                    {
                        m_BattleMain.SetWindowData( m_Unit, BattleSpeech.TYPE.GARD_HIT );
                    }
                    else
                    {
                        if( 1 == info.DamageInfo.Unit.Attribute.Type )
                        {
                            m_BattleMain.SetWindowData( m_Unit, BattleSpeech.TYPE.DAMAGE );
                        }
                        else
                        if( 2 == info.DamageInfo.Unit.Attribute.Type )
                        {
                            m_BattleMain.SetWindowData( m_Unit, BattleSpeech.TYPE.BOSS_DAMAGE );
                        }
                        else
                        if( 3 == info.DamageInfo.Unit.Attribute.Type )
                        {
                            m_BattleMain.SetWindowData( m_Unit, BattleSpeech.TYPE.BOSS_DAMAGE );
                        }
                    }
                }
                else
                if( Status.TYPE.CHARACTER == info.DamageInfo.Unit.NowStatus.Type )
                {
                    // 攻撃ヒット時のセリフを表示
                    m_BattleMain.SetWindowData( info.DamageInfo.Unit, BattleSpeech.TYPE.ATTACK_HIT );
                }
            }

            // SE
            if( true == m_Unit.NowStatus.Gard )
            {
                // A guarded hit plays a fixed SE. Otherwise the attacker's UnitSe plays the
                // critical or normal hit sound, according to BattleMath.Critical.
                SoundManager.Instance.PlaySE( "SE_039", false );
            }
            else
            {
                if( true == BattleMath.Critical )
                {
                    info.DamageInfo.UnitSe.SePlay( UnitSe.SE_TYPE.CRITICAL );
                }
                else
                {
                    info.DamageInfo.UnitSe.SePlay( UnitSe.SE_TYPE.HIT );
                }
            }
            // Read by HitUpdate to choose the hit effect for this frame.
            hiteffectno = info.DamageInfo.SkillData.HitEffectNo;
            hit[(int)HitInfo.HIT_INDEX.ATTACK] = true;

            // のろい状態だったら報復する
            if( true == info.DamageInfo.Unit.NowStatus.GetGoodState( (int)Status.GOOD_STATE.RIVES ) )
            {
                // Drain back to the attacker: attack damage times the attacker's RiesHp, capped at
                // 10 percent of this unit's max HP. Example: 500 damage with RiesHp 0.5 gives 250;
                // if this unit's max HP is 1000, the cap lowers it to 100.
                int Rieshp = (int)( attackdamage * info.DamageInfo.Unit.NowStatus.RiesHp );
                float rifmaxhp = m_Unit.NowStatus.MaxHitPoint * 0.1f;
                if( Rieshp > rifmaxhp )
                {
                    Rieshp = (int)rifmaxhp;
                }
                // SendMessage reaches private methods by name, which is how the attacker's
                // RiesProcess, RiesEffect, GainProcess, GainEffect and HolyProcess are called.
                info.DamageInfo.Object.GetComponentInParent<UnitMain>().SendMessage( "RiesProcess", Rieshp );
                Vector3 eff = transform.position;
                eff += new Vector3( 0.0f, m_BoxCollider.size.y * 0.5f, 0.0f );
                info.DamageInfo.Object.GetComponentInParent<UnitMain>().SendMessage( "RiesEffect", eff );
            }
            if( true == info.DamageInfo.Unit.NowStatus.GetGoodState( (int)Status.GOOD_STATE.SPGAIN ) )
            {
                // SPGAIN gives the attacker GainSp special gauge on each hit; HOLY heals the
                // attacker a flat HolyHp.
                float gain = info.DamageInfo.Unit.NowStatus.GainSp;
                info.DamageInfo.Object.GetComponentInParent<UnitMain>().SendMessage( "GainProcess", gain );
                Vector3 eff = transform.position;
                eff += new Vector3( 0.0f, m_BoxCollider.size.y * 0.5f, 0.0f );
                info.DamageInfo.Object.GetComponentInParent<UnitMain>().SendMessage( "GainEffect", eff );
            }
            if( true == info.DamageInfo.Unit.NowStatus.GetGoodState( (int)Status.GOOD_STATE.HOLY ) )
            {
                info.DamageInfo.Object.GetComponentInParent<UnitMain>().SendMessage( "HolyProcess", info.DamageInfo.Unit.NowStatus.HolyHp );
            }
            if( true == m_Unit.NowStatus.GetGoodState( (int)Status.GOOD_STATE.REVENGE ) )
            {
                // While REVENGE is active, damage taken adds damage times RevengeDamage to the
                // total, capped at twice max HP. Example: 300 damage at 0.5 adds 150; with 1000
                // max HP the total stops at 2000.
                m_Unit.NowStatus.RevengeTatalHp += (int)( attackdamage * m_Unit.NowStatus.RevengeDamage );
                int max = m_Unit.NowStatus.MaxHitPoint * 2;
                if( max < m_Unit.NowStatus.RevengeTatalHp )
                {
                    m_Unit.NowStatus.RevengeTatalHp = max;
                }
            }
        }

        // 回復させる処理
        if( true == info.GetHitFlag( (int)HitInfo.HIT_INDEX.RECOVERY ) )
        {
            // NOHEAL cancels a recovery hit completely: the slot flag is cleared and the frame's
            // recovery flag is not raised.
            if( true == m_Unit.NowStatus.GetGoodState( (int)Status.GOOD_STATE.NOHEAL ) )
            {
                info.SetHitFlag( (int)HitInfo.HIT_INDEX.RECOVERY, false );
            }
            else
            {
                // The chained heal amount is shown as the number, and HitUpdate refreshes the
                // gauge afterwards.
                int Hitpoitn = BattleMath.Healing( info.DamageInfo.Unit, m_Unit, info.DamageInfo.SkillData );
                // コンボ数を計算
                if( ChainCheck( info.DamageInfo.Unit ) )
                {
                    Hitpoitn = (int)(Hitpoitn * BattleData.GetChainNumber( m_BattleMain.ChainNumber ));
                }
                BattleMath.SetHitPoint( m_Unit, Hitpoitn );
                HealDamageDisp( Hitpoitn );
                info.SetHitFlag( (int)HitInfo.HIT_INDEX.RECOVERY, false );
                hit[(int)HitInfo.HIT_INDEX.RECOVERY] = true;
            }
        }
        // メディカル
        if( true == info.GetHitFlag( (int)HitInfo.HIT_INDEX.MEDICAL ) )
        {
            // A medical hit heals only when NOHEAL is not active, but it always clears every bad
            // state and every status change.
            if( false == m_Unit.NowStatus.GetGoodState( (int)Status.GOOD_STATE.NOHEAL ) )
            {
                int Hitpoitn = BattleMath.Healing( info.DamageInfo.Unit, m_Unit, info.DamageInfo.SkillData );
                // コンボ数を計算
                if( ChainCheck( info.DamageInfo.Unit ) )
                {
                    Hitpoitn = (int)(Hitpoitn * BattleData.GetChainNumber( m_BattleMain.ChainNumber ));
                }
                BattleMath.SetHitPoint( m_Unit, Hitpoitn );
                HealDamageDisp( Hitpoitn );
            }
            info.SetHitFlag( (int)HitInfo.HIT_INDEX.MEDICAL, false );

            AllBadStatusReset();

            hit[(int)HitInfo.HIT_INDEX.MEDICAL] = true;
        }
        // ステータスダウン
        if( true == info.GetHitFlag( (int)HitInfo.HIT_INDEX.STATUS_DOWN ) )
        {
            // The hit skill is wrapped in a new Skill so that SetChain can apply the chain count
            // before the stat change.
            Skill skill = new Skill( info.DamageInfo.SkillData );
            if( ChainCheck( info.DamageInfo.Unit ) )
            {
                skill.SetChain( m_BattleMain.ChainNumber);
            }
            BattleMath.StatusDownChange( skill, info.DamageInfo.Unit, m_Unit );
            info.SetHitFlag( (int)HitInfo.HIT_INDEX.STATUS_DOWN, false );
            hit[(int)HitInfo.HIT_INDEX.STATUS_DOWN] = true;
        }
        // ステータスアップ
        if( true == info.GetHitFlag( (int)HitInfo.HIT_INDEX.STATUS_UP ) )
        {
            Skill skill = new Skill( info.DamageInfo.SkillData );
            if( ChainCheck( info.DamageInfo.Unit ) )
            {
                skill.SetChain( m_BattleMain.ChainNumber);
            }
            BattleMath.StatusUpChange( skill, info.DamageInfo.Unit, m_Unit );
            info.SetHitFlag( (int)HitInfo.HIT_INDEX.STATUS_UP, false );
            hit[(int)HitInfo.HIT_INDEX.STATUS_UP] = true;
        }
        // 良い
        if( true == info.GetHitFlag( (int)HitInfo.HIT_INDEX.GOOD ) )
        {
            // guard holds whether NOHEAL is active; it blocks only the heal in pattern 4.
            bool guard = m_Unit.NowStatus.GetGoodState( (int)Status.GOOD_STATE.NOHEAL );

            Skill skill = new Skill( info.DamageInfo.SkillData );
            if( ChainCheck( info.DamageInfo.Unit ) )
            {
                skill.SetChain( m_BattleMain.ChainNumber);
            }

            if( true == BattleMath.GoodStatus( skill, info.DamageInfo.Unit, m_Unit ) )
            {
                // Good support patterns start at 100, so 104 becomes index 4 here. The result
                // indexes both the GOOD_STATE flags and the balloon icon.
                int pattern = skill.SupportPattern - 100;//5=ｻｰｸﾙ、4＝再生、6＝ﾊﾟﾜｰｱｯﾌﾟ、1＝ｶﾞｰﾄﾞﾏｯｼｭ、10＝心技体超充実、11＝ヒール
                switch( pattern )
                {
                // Pattern 4 recomputes the motion speed and heals unless NOHEAL is active.
                case 4:
                    m_Motion.SpeedChange( m_BattleMain.GetBattleSpeed + m_Unit.NowStatus.ActionSpeed - 1.0f );
                    if( false == guard )
                    {
                        int Hitpoitn = BattleMath.Healing( info.DamageInfo.Unit, m_Unit, skill );
                        BattleMath.SetHitPoint( m_Unit, Hitpoitn );
                        HealDamageDisp( Hitpoitn );
                        hit[(int)HitInfo.HIT_INDEX.RECOVERY] = true;
                    }
                    break;
                // Pattern 1 only raises the recovery flag, so HitUpdate plays the heal effect
                // without any HP change.
                case 1:
                    hit[(int)HitInfo.HIT_INDEX.RECOVERY] = true;
                    break;
                // Pattern 11 heals without checking NOHEAL.
                case 11:
                    {
                        int Hitpoitn = BattleMath.Healing( info.DamageInfo.Unit, m_Unit, skill );
                        BattleMath.SetHitPoint( m_Unit, Hitpoitn );
                        HealDamageDisp( Hitpoitn );
                        hit[(int)HitInfo.HIT_INDEX.RECOVERY] = true;
                    }
                    break;
                }
                good[pattern] = true;
                hit[(int)HitInfo.HIT_INDEX.GOOD] = true;
                m_BallonMotion.SetGoodIcon( pattern );
            }
            info.SetHitFlag( (int)HitInfo.HIT_INDEX.GOOD, false );
        }
        // 悪い,魅了、挑発、睡眠・混乱、凍結、心眼停止、奈落、outOfBound、脱力、ポイズン、ストライク、パラライズ
        if( true == info.GetHitFlag( (int)HitInfo.HIT_INDEX.BAD ) )
        {
            // Same handling as the weapon path in SetHitWeapon, but using the hit skill with the
            // chain applied.
            Skill skill = new Skill( info.DamageInfo.SkillData );
            if( ChainCheck( info.DamageInfo.Unit ) )
            {
                skill.SetChain( m_BattleMain.ChainNumber);
            }
            if( true == BattleMath.BadStatus( skill, info.DamageInfo.Unit, m_Unit ) )
            {
                int pattern = skill.SupportPattern;
                switch( pattern )
                {
                case 10: // 当たった相手を追撃
                    if( info.DamageInfo.Object != m_HateTegetObject )
                    {
                        m_HateTegetObject = info.DamageInfo.Object;
                        m_Unit.NowStatus.HateTegetObjectID = info.DamageInfo.Unit.ID;
                        m_AIStatus = AI_STATUS.NON;
                        m_AINowNo = 0;
                        SetAction( ACTION_KIND.FIND );
                    }
                    break;

                case 11: // 動作速度低下
                    m_Motion.SpeedChange( m_BattleMain.GetBattleSpeed + m_Unit.NowStatus.ActionSpeed - 1.0f );
                    break;

                case 5: // モーション停止
                    m_Motion.Pause();
                    break;

                case 7: // ウォーリーフライ
                    if( 0.0f > transform.localScale.x)
                    {
                        transform.localScale = new Vector3( -m_Unit.NowStatus.UnitSize, m_Unit.NowStatus.UnitSize, 1 );
                    }
                    else
                    {
                        transform.localScale = new Vector3( m_Unit.NowStatus.UnitSize, m_Unit.NowStatus.UnitSize, 1 );
                    }
                    break;

                case 2: // 混乱
                case 4: // 無力化
                    {
                        // 行動停止
                        ResetAction();

                        SetAction( ACTION_KIND.BAD );
                    }
                    break;

                case 6: // 心身停止
                    {
                        // 行動停止
                        ResetAction();
                    }
                    break;

                case 8: // 奈落
                    {
                        base.rigidbody.drag = m_RigidDrag * 2.0f;
                    }
                    break;

                case 13:
                    {
                        m_BallonMotion.SetBadIcon( (int)Status.BAD_STATE.POIZON );
                        m_BallonMotion.SetBadIcon( (int)Status.BAD_STATE.PARARYSIS );
                    }
                    break;

                }

                bad[pattern] = true;
                hit[(int)HitInfo.HIT_INDEX.BAD] = true;

                m_BallonMotion.SetBadIcon( pattern );

            }
            info.SetHitFlag( (int)HitInfo.HIT_INDEX.BAD, false );

        }

        // Still 0 when this slot carried no attack.
        return attackdamage;
    }


    /// <summary>
    /// のろい状態だったら報復する	
    /// </summary>
    /// <param name="heal"></param>
    private void RiesProcess( int heal )
    {
        // Receives the drain amount by SendMessage from the unit this one hit; NOHEAL blocks it.
        if( true == m_Unit.NowStatus.GetGoodState( (int)Status.GOOD_STATE.NOHEAL ) )
        {
            return;
        }

        //報復する
        BattleMath.SetHitPoint( m_Unit, heal );
        HealDamageDisp( heal );
        m_HitPointGauge.SetHp( BattleMath.GetNowHpPercent( m_Unit ) );
    }

    /// <summary>
    /// ホーリー状態だったらHP回復する	
    /// </summary>
    /// <param name="heal"></param>
    private void HolyProcess( int heal )
    {
        if( true == m_Unit.NowStatus.GetGoodState( (int)Status.GOOD_STATE.NOHEAL ) )
        {
            return;
        }

        //HPを回復する
        BattleMath.SetHitPoint( m_Unit, heal );
        HealDamageDisp( heal );
        m_HitPointGauge.SetHp( BattleMath.GetNowHpPercent( m_Unit ) );
    }

    /// <summary>
    /// Called from Move once per second of movement while HAPPINESS is active.
    /// </summary>
    private void HappinessProcess( int heal )
    {
        if( true == m_Unit.NowStatus.GetGoodState( (int)Status.GOOD_STATE.NOHEAL ) )
        {
            return;
        }

        //HPを回復する
        BattleMath.SetHitPoint( m_Unit, heal );
        HealDamageDisp( heal );
        m_HitPointGauge.SetHp( BattleMath.GetNowHpPercent( m_Unit ) );
    }

    /// <summary>
    /// ギャイン状態だったらSP回復する
    /// </summary>
    /// <param name="gauge"></param>
    private void GainProcess( float gauge )
    {
        //SPを回復する
        BattleMath.SpecialSkillGaugeAdd( m_Unit, gauge );
    }

    private void GaugeUpdate()
    {
        // Auto-charges the special gauge every frame while the unit is not down. The rate is per
        // FrameSecond, so a frame twice that long adds twice SpGaugeAutoCharge.
        if( false == m_Unit.NowStatus.GetBadState( (int)Status.BAD_STATE.DOWN ) )
        {
            float offset = m_BattleMain.DeltaTime() / BattleData.FrameSecond;
            BattleMath.SpecialSkillGaugeAdd( m_Unit, BattleData.GetBattleInfo().BattleSkill.SpGaugeAutoCharge * offset );
        }
    }

    /// <summary>
    /// ステータスの状態を更新して表示させる
    /// </summary>
    private void StatusUpdate()
    {
        // ダウン中、ステアップの状態はスルーする
        if( true == m_Unit.NowStatus.GetBadState( (int)Status.BAD_STATE.DOWN ) )
        {
            return;
        }

        // バッドステータス
        {
            // Bad states: slip damage and paralysis act only on frames when BattleMain.TimeFixed
            // is true, stun and sleep keep the unit in BAD, and then each timed state counts down.
            float time;
            int Hitpoitn = 0;
            for( int i = 0; i < (int)Status.BAD_STATE.MAX; i++ )
            {
                // バッドスキルの影響を受けているかどうか
                if( false == m_Unit.NowStatus.GetBadState( i ) )
                {
                    continue;
                }

                // ポーズ中は判定させなくする
                if( true == m_BattleMain.TimeFixed )
                {
                    // 効果
                    switch( i )
                    {
                    case (int)Status.BAD_STATE.POIZON://ポイズン
                        {
                            // Poison, heat and curse each subtract their fixed HP per tick. A tick
                            // that empties HP downs the unit, counts the kill and returns at once,
                            // so the other timers skip this frame.
                            Hitpoitn = BattleMath.SetHitPoint( m_Unit, -m_Unit.NowStatus.PoizonHp );
                            SlipDamageDisp( Hitpoitn * -1 );
                            m_HitPointGauge.SetHp( BattleMath.GetNowHpPercent( m_Unit ) );
                            if( 0 >= m_Unit.NowStatus.HitPoint )
                            {
                                m_Unit.NowStatus.SetBadState( (int)Status.BAD_STATE.DOWN, true );

                                // 撃破数やクリア情報を作成
                                if( Status.TYPE.GIMMICK == m_Unit.NowStatus.Type )
                                {
                                    BattleData.GetBattleInfo().ClearGimmickCount += 1;
                                }
                                else
                                if( Status.TYPE.ENEMY == m_Unit.NowStatus.Type )
                                {
                                    BattleData.GetBattleInfo().ClearEnemyCount += 1;
                                    m_BattleMain.ClearEnemy = this;
                                }

                                SetAction( ACTION_KIND.BEND_BACKWARD );
                                return;
                            }
                        }
                        break;

                    case (int)Status.BAD_STATE.PARARYSIS://パラライズ
                        {
                            {
                                // Paralysis cancels the current action and starts the flinch again
                                // on every tick.
                                ResetAction();

                                SetAction( ACTION_KIND.BEND_BACKWARD );
                                ParalysisEffect();
                            }
                        }
                        break;

                    case (int)Status.BAD_STATE.HEAT://灼熱
                        {
                            Hitpoitn = BattleMath.SetHitPoint( m_Unit, -m_Unit.NowStatus.HeatHp );
                            SlipDamageDisp( Hitpoitn * -1 );
                            m_HitPointGauge.SetHp( BattleMath.GetNowHpPercent( m_Unit ) );
                            if( 0 >= m_Unit.NowStatus.HitPoint )
                            {
                                m_Unit.NowStatus.SetBadState( (int)Status.BAD_STATE.DOWN, true );

                                // 撃破数やクリア情報を作成
                                if( Status.TYPE.GIMMICK == m_Unit.NowStatus.Type )
                                {
                                    BattleData.GetBattleInfo().ClearGimmickCount += 1;
                                }
                                else
                                if( Status.TYPE.ENEMY == m_Unit.NowStatus.Type )
                                {
                                    BattleData.GetBattleInfo().ClearEnemyCount += 1;
                                    m_BattleMain.ClearEnemy = this;
                                }

                                SetAction( ACTION_KIND.BEND_BACKWARD );
                                return;
                            }
                        }
                        break;

                    case (int)Status.BAD_STATE.CURSE://呪怨
                        {
                            Hitpoitn = BattleMath.SetHitPoint( m_Unit, -m_Unit.NowStatus.CurseHp );
                            SlipDamageDisp( Hitpoitn * -1 );
                            m_HitPointGauge.SetHp( BattleMath.GetNowHpPercent( m_Unit ) );
                            if( 0 >= m_Unit.NowStatus.HitPoint )
                            {
                                m_Unit.NowStatus.SetBadState( (int)Status.BAD_STATE.DOWN, true );

                                // 撃破数やクリア情報を作成
                                if( Status.TYPE.GIMMICK == m_Unit.NowStatus.Type )
                                {
                                    BattleData.GetBattleInfo().ClearGimmickCount += 1;
                                }
                                else
                                if( Status.TYPE.ENEMY == m_Unit.NowStatus.Type )
                                {
                                    BattleData.GetBattleInfo().ClearEnemyCount += 1;
                                    m_BattleMain.ClearEnemy = this;
                                }

                                SetAction( ACTION_KIND.BEND_BACKWARD );
                                return;
                            }
                        }
                        break;
                    }
                }

                switch( i )
                {
                    case (int)Status.BAD_STATE.STUN://スタン
                    case (int)Status.BAD_STATE.SLEEP://睡眠
                        // Stun and sleep enter BAD again only if the unit has left it, so the
                        // motion is not restarted every frame.
                        if( ACTION_KIND.BAD != m_ActionNowNo )
                        {
                            ResetAction();
                            SetAction( ACTION_KIND.BAD );
                        }
                        break;
                }

                // 残り時間算出
                time = m_Unit.NowStatus.GetBadStateTime( i );
                // Only a positive time counts down; a zero or negative time never expires here.
                // When the time passes zero the flag is cleared first and then BadStatusReset
                // undoes the side effects.
                if( 0.0f < time )
                {
                    time -= m_BattleMain.DeltaTime();
                    if( 0.0f > time )
                    {
                        m_Unit.NowStatus.SetBadState( i, false );
                        BadStatusReset( (int)i );

                        time = 0.0f;
                    }
                    m_Unit.NowStatus.SetBadStateTime( i, time );
                }
            }
        }
        // 良い状態
        {
            float time;
            for( int i = 0; i < (int)Status.GOOD_STATE.MAX; i++ )
            {
                // 良いスキルの影響を受けているか
                if( false == m_Unit.NowStatus.GetGoodState( i ) )
                {
                    continue;
                }

                // 効果
                {
                    // ポーズ中は判定させなくする
                    if( true == m_BattleMain.TimeFixed )
                    {
                        // 効果
                        switch( i )
                        {
                        // Regeneration heals RegenHp per tick unless NOHEAL is active.
                        case (int)Status.GOOD_STATE.REGENERATION: // リジェネ、時間当たりのHP回復
                                if( false == m_Unit.NowStatus.GetGoodState( (int)Status.GOOD_STATE.NOHEAL ) )
                                {
                                    RegenDamageDisp( m_Unit.NowStatus.RegenHp );
                                    BattleMath.SetHitPoint( m_Unit, m_Unit.NowStatus.RegenHp );
                                    m_HitPointGauge.SetHp( BattleMath.GetNowHpPercent( m_Unit ) );
                                }
                            break;
                        }
                    }
                }

                switch( i )
                {
                case (int)Status.GOOD_STATE.BARRIER://バリア
                    // A barrier whose power has reached 0 ends immediately, skipping its timer.
                    if( 0 == m_Unit.NowStatus.BarrierPower )
                    {
                        m_Unit.NowStatus.SetGoodState( i, false );
                        GoodStatusReset( (int)i );
                        continue;
                    }
                    break;
                }

                // When a good state's time runs out, the state is cleared unless its paired status
                // change is marked permanent (RIVES with ATK_UP, SPGAIN with HIT_UP, HOLY with
                // FLEE_UP, REGENERATION with MP_UP, HAPPINESS with DEF_UP). In either case the
                // timer becomes 0 and GoodStatusReset removes the icon.
                time = m_Unit.NowStatus.GetGoodStateTime( i );
                if( 0.0f < time )
                {
                    time -= m_BattleMain.DeltaTime();
                    if( 0.0f > time )
                    {
                        // 永続ステータスの場合は対象としない
                        bool forever = false;
                        switch( i )
                        {
                        case (int)Status.GOOD_STATE.RIVES:
                            if( true == m_Unit.NowStatus.GetStatusChangeForever( 
                                (int)Status.CHANGE_PATTERN.ATK_UP, 
                                (int)Status.CONDITION_SKILL.ATK_UP ) )
                            {
                                forever = true;
                            }
                            break;
                        case (int)Status.GOOD_STATE.SPGAIN:
                            if( true == m_Unit.NowStatus.GetStatusChangeForever( 
                                (int)Status.CHANGE_PATTERN.HIT_UP, 
                                (int)Status.CONDITION_SKILL.HIT_UP ) )
                            {
                                forever = true;
                            }
                            break;
                        case (int)Status.GOOD_STATE.HOLY:
                            if( true == m_Unit.NowStatus.GetStatusChangeForever( 
                                (int)Status.CHANGE_PATTERN.FLEE_UP, 
                                (int)Status.CONDITION_SKILL.FLEE_UP ) )
                            {
                                forever = true;
                            }
                            break;
                        case (int)Status.GOOD_STATE.REGENERATION:
                            if( true == m_Unit.NowStatus.GetStatusChangeForever( 
                                (int)Status.CHANGE_PATTERN.MP_UP, 
                                (int)Status.CONDITION_SKILL.MP_UP ) )
                            {
                                forever = true;
                            }
                            break;
                        case (int)Status.GOOD_STATE.HAPPINESS:
                            if( true == m_Unit.NowStatus.GetStatusChangeForever( 
                                (int)Status.CHANGE_PATTERN.DEF_UP, 
                                (int)Status.CONDITION_SKILL.DEF_UP ) )
                            {
                                forever = true;
                            }
                            break;
                        }

                        if( false == forever )
                        {
                            m_Unit.NowStatus.SetGoodState( i, false );
                        }

                        time = 0.0f;
                        GoodStatusReset( (int)i );
                    }
                    m_Unit.NowStatus.SetGoodStateTime( i, time );
                }
            }
        }
        // フェーズ
        int max = 54;
        // Both icon counts are rebuilt from scratch every frame out of the 30 status-change slots.
        for( int n = 0; n < max; n++ )
        {
            // 上昇値の初期化
            m_StatusUp[n] = 0;
            // 減退値の初期化
            m_StatusDown[n] = 0;
        }
        // Each slot's timer counts down, and on expiry the change is undone by StatusChangeReset
        // and then cleared. A slot whose stored time is negative is not counted, so it shows no
        // icon.
        for( int n = 0; n < 30; n++ )
        {
            float time = m_Unit.NowStatus.GetStatusChangeTime( n );
            if( 0.0f < time )
            {
                time -= m_BattleMain.DeltaTime();
                if( 0.0f > time )
                {
                    StatusChangeReset( (int)n );
                    m_Unit.NowStatus.ResetStatusChange( n );
                    time = 0.0f;
                }
                m_Unit.NowStatus.SetStatusChangeTime( n, time );
            }

            int status = m_Unit.NowStatus.GetStatusChange( n );
            if( 0 == status )
            {
                continue;
            }

            if( 0.0f > time )
            {
                continue;
            }

            // A positive change value counts as a raise, anything else as a cut, both indexed by
            // the change pattern.
            if( 0.0f < m_Unit.NowStatus.GetStatusChangeValue( n ) )
            {
                m_StatusUp[status]++;
            }
            else
            {
                m_StatusDown[status]++;
            }
        }

        // Every index gets an explicit show or hide call each frame, so the icons follow the
        // counts without separate bookkeeping.
        for( int n = 0; n < max; n++ )
        {
            if( 0 < m_StatusUp[n] )
            {
                m_BallonMotion.SetStatusUpIcon( n );
            }
            else
            {
                m_BallonMotion.DelectStatusUpIcon( n );
            }

            if( 0 < m_StatusDown[n] )
            {
                m_BallonMotion.SetStatusDownIcon( n );
            }
            else
            {
                m_BallonMotion.DelectStatusDownIcon( n );
            }
        }
    }

    /// <summary>
    /// 状態異常をリセットして表示に戻す場合使用
    /// </summary>
    private void BadStatusReset( int no )
    {
        // 永続の場合は解除しない
        if( 0.0f > m_Unit.NowStatus.GetBadStateTime( no ) )
        {
            return;
        }

        // Undoes the side effects of one bad state and removes its icon. The caller clears the
        // state flag itself, before or after this call.
        switch( no )
        {
        case (int)Status.BAD_STATE.HATE_RATING://挑発
            // When taunt ends, the forced target is dropped.
            m_HateTegetObject = null;
            m_Unit.NowStatus.HateTegetObjectID = 0;
            break;

        case (int)Status.BAD_STATE.STOP://モーション停止
            m_Motion.PauseRelese();
            break;

        case (int)Status.BAD_STATE.STUN://スタン
        case (int)Status.BAD_STATE.SLEEP://睡眠

            // When stun or sleep ends, the unit and its AI return to standby and the command lock
            // is released. SetAction is used here, so its gate rules may still refuse STADY.
            m_AINowNo = 0;
            m_AIStatus = AI_STATUS.NON;
            SetAction( ACTION_KIND.STADY );

            m_ActionInstruct = false;
            break;

        case (int)Status.BAD_STATE.ABYSS://奈落
            // Restores the drag that support pattern 8 doubled.
            base.rigidbody.drag = m_RigidDrag;
            break;
        }

        m_BallonMotion.DelectBadIcon( no );
    }
    private void GoodStatusReset( int no )
    {
        // Like BadStatusReset: a negative time marks a permanent state, which is left untouched.
        if( 0.0f > m_Unit.NowStatus.GetGoodStateTime( no ) )
        {
            return;
        }

        switch( no )
        {
        case (int)Status.GOOD_STATE.TRAP://トラップ
            // Closes the trigger that the TRAP state opened.
            m_GimmickSeachCollider.enabled = false;
            break;
        case (int)Status.GOOD_STATE.BARRIER://バリア
            m_Unit.NowStatus.BarrierPower = 0;
            break;
        }

        m_BallonMotion.DelectGoodIcon( no );
    }

    /// <summary>
    /// ステータス変更のリセット
    /// </summary>
    /// <param name="no"></param>
    private void StatusChangeReset( int no )
    {
        // For a body-size change, the scale becomes UnitSize minus the change value on x and y,
        // flipped again when facing RIGHT; for example, UnitSize 1 and value 0.5 give 0.5. Every
        // reset also recomputes the motion speed, whatever kind of change it was.
        if( (int)Status.CHANGE_PATTERN.BODY_SIZE == m_Unit.NowStatus.GetStatusChange( no ) )
        {
            transform.localScale = new Vector3( m_Unit.NowStatus.UnitSize - m_Unit.NowStatus.GetStatusChangeValue( no ), m_Unit.NowStatus.UnitSize - m_Unit.NowStatus.GetStatusChangeValue( no ), 1.0f );
            if( Status.LOOK.RIGHT == m_Unit.NowStatus.Look )
            {
                transform.localScale = new Vector3( transform.localScale.x * -1.0f, transform.localScale.y, transform.localScale.z );
            }
        }

        m_Motion.SpeedChange( m_BattleMain.GetBattleSpeed + m_Unit.NowStatus.ActionSpeed - 1.0f );
    }

    /// <summary>
    /// バッドステータスすべてを解除
    /// </summary>
    private void AllBadStatusReset()
    {
        // Runs the undo for each bad state, resets all 30 status changes, and only then clears the
        // flags in the status.
        for( int i = 0; i < (int)Status.BAD_STATE.MAX; i++ )
        {
            BadStatusReset( i );
        }
        for( int i = 0; i < 30; i++ )
        {
            StatusChangeReset( i );
        }

        m_Unit.NowStatus.ResetBadStatus();
    }

    /// <summary>
    /// ステータスすべてを解除
    /// </summary>
    private void AllStatusReset()
    {
        // Same as AllBadStatusReset, but good states are undone too. Down calls this when the unit
        // goes down.
        for( int i = 0; i < (int)Status.BAD_STATE.MAX; i++ )
        {
            BadStatusReset( i );
        }
        for( int i = 0; i < (int)Status.GOOD_STATE.MAX; i++ )
        {
            GoodStatusReset( i );
        }
        for( int i = 0; i < 30; i++ )
        {
            StatusChangeReset( i );
        }
        m_Unit.NowStatus.ResetStatus();
    }

    private void SetHitPointGauge( int type )
    {
        // Clones one of BattleCommon's HPBar templates (type 0 uses HPBar1, 1 uses HPBar2, 2 uses
        // HPBar3) and hands the clone to the gauge. Any other type does nothing.
        GameObject obj = GameObject.Find( "BattleCommon" );
        GameObject type_obj;
        if( 0 == type )
        {
            type_obj = obj.transform.FindChild( "HPBar1" ).gameObject;
        }
        else if( 1 == type )
        {
            type_obj = obj.transform.FindChild( "HPBar2" ).gameObject;
        }
        else if( 2 == type )
        {
            type_obj = obj.transform.FindChild( "HPBar3" ).gameObject;
        }
        else
        {
            type_obj = null;
        }
        if( null != type_obj )
        {
            GameObject hpObj = (GameObject)Instantiate( type_obj );
            hpObj.transform.localPosition = new Vector3( 0.0f, 0.0f, 0.0f );
            hpObj.transform.localEulerAngles = new Vector3( 0.0f, 0.0f, 0.0f );
            hpObj.SetActive( true );

            m_HitPointGauge.SetHpBarType( type, hpObj );
        }
    }

    /// <summary>
    /// num must be 0 to 4.
    /// </summary>
    public HitInfo GetHitInfo( int num )
    {
        return m_HitInfo[num];
    }

    /// <summary>
    /// 攻撃をヒットしたことを取得する
    /// </summary>
    public bool GetAttackHitFlag()
    {
        // Reflects the current frame only, and is false for a guarded attack.
        return m_HitFlag[(int)HitInfo.HIT_INDEX.ATTACK];
    }

    public bool GardFlag { get { return m_GardFlag; } }

    /// <summary>
    /// 移動フラグを取得する
    /// </summary>
    public bool OperationFrontRun { get { return m_OperationFrontRun; } }

    /// <summary>
    /// 移動フラグを取得する
    /// </summary>
    public bool OperationBuckRun { get { return m_OperationBuckRun; } }

    /// <summary>
    /// 当たり判定
    /// </summary>
    /// <param name="info">ダメージの判定に必要な情報</param>
    /// <param name="cover">かばったユニットから渡されたか</param>
	public void HitReceive( DamageInfo info, bool cover = false )
	{
        // Hits during invincibility are dropped, not queued.
        if( 0.0f < m_Invincible )
        {
            return;
        }

        // 当たった情報が同じだったら省く
        for( int i = 0; i < 5; i++ )
        {
            // まだ作業ができない時間だったら作業しない
            if( 0.0f < m_HitInfo[i].BindTime )
            {
                // そのときに当たったものと同じかどうか確認する
                if( m_HitInfo[i].DamageInfo.ObjectID == info.ObjectID &&
                    m_HitInfo[i].DamageInfo.CollsionID == info.CollsionID )
                {
                    // The five slots are scanned in order. A slot still bound (bind time > 0) with
                    // the same object id and collision id means this hit was already taken, so it
                    // is dropped. The first unbound slot takes the hit; bound slots after it are
                    // not compared. When all five are bound by other sources, the hit is lost.
                    return;
                }
            }
            else
            {
                //先にリセットする
                m_HitInfo[i].ResetHitFlag();

                // 当たり判定を設定する
                m_HitInfo[i].SetHitFlag( info.SkillData.ActionPattern, true );
                // The free slot is cleared, the skill's ActionPattern selects the hit kind, and a
                // support pattern from 1 to 99 adds BAD while 100 or more adds GOOD.
                if( 0 < info.SkillData.SupportPattern )
                {
                    if( 100 > info.SkillData.SupportPattern )
                    {
                        m_HitInfo[i].SetHitFlag( (int)HitInfo.HIT_INDEX.BAD, true );
                    }
                    else
                    {
                        m_HitInfo[i].SetHitFlag( (int)HitInfo.HIT_INDEX.GOOD, true );
                    }
                }

                // 武器情報から相手に危ない情報があるかないか確認
                Skill skill = null;
                if( null != info.Unit.Weapon )
                {
                    skill = info.Unit.NowStatus.WeaponSkill;
                }

                if( null != skill )
                {
                    // The attacker's weapon adds a bad status only for weapon-skill targets 1, 3
                    // and 5, only against a unit of a different type, and only for support
                    // patterns 1 to 99.
                    if( 3 == skill.Target ||
                        1 == skill.Target ||
                        5 == skill.Target )
                    {
                        // 危ない情報を取得
                        if( info.Unit.NowStatus.Type != m_Unit.NowStatus.Type )
                        {
                            if( 0 < skill.SupportPattern )
                            {
                                if( 100 > skill.SupportPattern )
                                {
                                    m_HitInfo[i].SetWeaponHitFlag( (int)HitInfo.HIT_INDEX.BAD, true );
                                }
                            }
                        }
                    }
                }

                // かばうエネミーとのコネクト
                if( null != m_CoverObject && false == cover )
                {
                    // With a cover unit, attacks and bad statuses go to that unit with cover =
                    // true, so it will not pass them on again. This slot is cleared and left
                    // unbound, so this unit takes nothing.
                    if( true == m_HitInfo[i].GetHitFlag( (int)HitInfo.HIT_INDEX.ATTACK ) ||
                        true == m_HitInfo[i].GetHitFlag( (int)HitInfo.HIT_INDEX.BAD ) )
                    {
                        UnitMain unitmain = m_CoverObject.GetComponentInParent<UnitMain>();
                        unitmain.HitReceive( info, true );
                        m_HitInfo[i].ResetHitFlag();
                        break;
                    }
                }

                // 時間を設定する
                m_HitInfo[i].BindTime = 0.5f;
                // Binding for 0.5 seconds blocks repeats of this hit and keeps the slot from being
                // reused meanwhile; HitUpdate resolves it on its next run.
                m_HitInfo[i].DamageInfo = info;
                break;
            }
        }
	}

    /// <summary>
    /// 座標を指定場所に移動
    /// </summary>
    /// <param name="vec"></param>
    public void SetPos( Vector3 vec)
    {
		// Sets the root's world position directly, without physics.
		transform.position = vec;
	}
    public void SetRotateY( float y )
    {
        transform.eulerAngles = new Vector3( 0.0f, y, 0.0f );
    }

    /// <summary>
    /// 座標を返す
    /// </summary>
    /// <returns></returns>
    public Vector3 GetPos()
    {
        // When m_Motion.IsPlaying() is false, the motion child's position is used; otherwise the
        // root's. Every distance and direction check in this class goes through this method.
        if( false == m_Motion.IsPlaying() )
        {
            return m_Motion.transform.position;
        }
        return transform.position;
    }

	/// <summary>
	/// Adds to the local position, not the world position.
	/// </summary>
	public void AddMotionPos(Vector3 v)
	{
		transform.localPosition += v;
	}
    public void SetBattleSpeed(float sp)
	{
        // The motion speed adds the unit's action-speed offset: battle speed 2 with ActionSpeed
        // 0.8 gives 1.8. Particles and the lock-on marker use the battle speed alone.
        sp += m_Unit.NowStatus.ActionSpeed - 1.0f;

        // 動作速度を倍にしないとスキル
        m_Motion.SpeedChange(sp);

        ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>();
        foreach( var particle in particles )
        {
            particle.playbackSpeed = m_BattleMain.GetBattleSpeed;
        }

        // ロックオン時の動きスピード
        if( null != m_LockOnObj )
        {
            m_LockOnObj.GetComponentInChildren<Motion>().SpeedChange( m_BattleMain.GetBattleSpeed );
        }
    }

	/// <summary>
	/// ポーズ
	/// </summary>
	public void Pause()
	{
		// Sets the flag that freezes Update's GAME case, and also freezes the motion, the
		// rigidbody, every child particle system and the lock-on marker.
		m_Pause = true;
		m_Motion.Pause();
        rigidbody.Sleep();

        ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>();
        foreach( var particle in particles )
        {
            particle.Pause();
        }

        if( null != m_LockOnObj )
        {
            m_LockOnObj.GetComponentInChildren<Motion>().Pause();
        }
    }
	/// <summary>
	/// ポーズ解除
	/// </summary>
	public void PauseRelese()
	{
		m_Pause = false;
        // The motion stays frozen while STOP holds, so unpausing does not end a stop.
        if( false == m_Unit.NowStatus.GetBadState( (int)Status.BAD_STATE.STOP ) )
        {
            m_Motion.PauseRelese();
        }
        rigidbody.WakeUp();

        ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>();
        foreach( var particle in particles )
        {
            particle.Play();
        }

        if( null != m_LockOnObj )
        {
            m_LockOnObj.GetComponentInChildren<Motion>().PauseRelese();
        }
    }

    /// <summary>
    /// 待機状態指示
    /// </summary>
    public void SetStady()
    {
        // Every command setter starts with CommonReturn, which refuses while the unit is down,
        // stunned, asleep, stopped or frozen, outside GAME, or paused, and otherwise marks the
        // command as issued from outside.
        if( true == CommonReturn() )
        {
            return;
        }

        // 命令されていなかったら返す
        if( ACTION_KIND.STADY == m_ActionNowNo )
        {
            return;
        }

        SetAction( ACTION_KIND.STADY );
    }
    /// <summary>
    /// 待機状態指示
    /// </summary>
    public void SetStadyWait()
    {
        if( true == CommonReturn() )
        {
            return;
        }

        // STADY2 lasts 3 seconds, after which Stady2 calls ResetAction.
        if( true == SetAction( ACTION_KIND.STADY2 ) )
        {
            m_ActionTime = 3.0f;
        }
    }

    /// <summary>
    /// ガードモーション指示
    /// </summary>
    public void SetGard()
    {
        if( true == CommonReturn() )
        {
            return;
        }

        // 命令されていなかったら返す
        if( ACTION_KIND.GARD == m_ActionNowNo )
        {
            return;
        }

        // A negative time makes Gard hold until SetGardRelease clears the guard flag.
        if( true == SetAction( ACTION_KIND.GARD ) )
        {
            m_ActionTime = -1.0f;
        }
    }
    public void SetGardRelease()
    {
        // Only clears the flag. The GARD action sees it on its next step and resets.
        m_Unit.NowStatus.Gard = false;
    }

    public void SetRun( Vector3 v )
    {
        if( true == CommonReturn() )
        {
            return;
        }

        // 命令されていなかったら返す
        if( ACTION_KIND.RUN == m_ActionNowNo )
        {
            return;
        }

        // 命令されていなかったら返す
        if( true == SetAction( ACTION_KIND.RUN ) )
        {
            // The direction from the current position to v is normalized with y included and then
            // y is dropped, so a height difference shortens the step on the ground plane. Example:
            // a target 3 units right with MoveSpeed 0.05 gives (0.1, 0, 0) per FrameSecond, for 1
            // second.
            v -= GetPos();
            v.Normalize();
            v *= m_Unit.NowStatus.MoveSpeed * 2.0f;
            m_VecterMove.Set( v.x, 0, v.z );

            m_OperationMove = true;
            m_ActionTime = 1.0f;
        }
    }
    public void SetApointRun( Vector3 v )
    {
        if( true == CommonReturn() )
        {
            return;
        }

        // The run continues until the unit is within 0.5 of the point or off the left edge, then
        // it waits 1.5 seconds in STADY2.
        if( true == SetAction( ACTION_KIND.APOINT_RUN_WAIT ) )
        {
            m_ApointPos = v;

            m_OperationMove = true;
        }
    }
    public void SetRunWait( Vector3 v, Vector3 v2 )
    {
        if( true == CommonReturn() )
        {
            return;
        }

        // 命令されていなかったら返す
        if( true == SetAction( ACTION_KIND.RUN_WAIT ) )
        {
            // Direction from v2 to v, scaled as in SetRun. After 1 second RunWait switches to
            // STADY2 for 1 second.
            v -= v2;
            v.Normalize();
            v *= m_Unit.NowStatus.MoveSpeed * 2.0f;
            m_VecterMove.Set( v.x, 0, v.z );

            m_OperationMove = true;
            m_ActionTime = 1.0f;
        }
    }
    /// <summary>
    /// 走って移動させる
    /// </summary>
    public void SetFrontRun()
    {
        if( true == CommonReturn() )
        {
            return;
        }

        // 命令されていなかったら返す
        if( ACTION_KIND.RUN_COMPLE == m_ActionNowNo )
        {
            return;
        }

        // RUN_COMPLE refuses a second front or back run while one is in progress.
        SetRun( false );
    }
    public void SetBuckRun()
    {
        if( true == CommonReturn() )
        {
            return;
        }

        // 命令されていなかったら返す
        if( ACTION_KIND.RUN_COMPLE == m_ActionNowNo )
        {
            return;
        }

        SetRun( true );
    }

    /// <summary>
    /// 目標声指定で移動
    /// </summary>
    public void SetRun( bool type )
    {
        // CommonReturn is not called here. The vector is set even when SetAction refuses, and
        // m_ActionInstruct is set either way, which keeps the AI idle until the next ResetAction.
        // Front runs go +x and back runs -x, at twice MoveSpeed for 1 second.
        if( false == type ) // 奥に走る
        {
            m_VecterMove.Set( m_Unit.NowStatus.MoveSpeed * 2.0f, 0, 0 );
        }
        else // 手前に走る
        {
            m_VecterMove.Set( -m_Unit.NowStatus.MoveSpeed * 2.0f, 0, 0 );
        }

        // 命令されていなかったら返す
        if(  true == SetAction( ACTION_KIND.RUN_COMPLE ) )
        {
            m_OperationMove = true; //移動指示が来た

            if( false == type ) // 奥に走る
            {
                m_OperationFrontRun = true; //走りを入力しているか
            }
            else // 手前に走る
            {
                m_OperationBuckRun = true; //走りを入力しているか
            }


            m_ActionTime = 1.0f;
        }

        m_ActionInstruct = true;
    }

    /// <summary>
    /// 目標座標指定で移動
    /// </summary>
    public void SetWalk( Vector3 v )
    {
        if( true == CommonReturn() )
        {
            return;
        }

        // 命令されていなかったら返す
        if( true == SetAction( ACTION_KIND.APOINT_WALK ) )
        {
            // ApointWlak walks until the unit is within 0.2 of the point.
            m_OperationMove = true;
            m_ApointPos = v;
        }
    }

    /// <summary>
    /// 目標物指定で移動
    /// </summary>
    public void SetTargetWalk( GameObject obj )
    {
        if( true == CommonReturn() )
        {
            return;
        }

        // 命令されていなかったら返す
        if( true == SetAction( ACTION_KIND.TARGET_WALK ) )
        {
            // TargetWalk needs a CapsuleCollider on obj itself to measure its edge.
            m_ApointObject = obj;
            m_OperationMove = true;
        }
    }

    /// <summary>
    /// 目標物指定で移動（走り）
    /// </summary>
    public void SetTargetRun( GameObject obj )
    {
        if( true == CommonReturn() )
        {
            return;
        }

        // 命令されていなかったら返す
        if( true == SetAction( ACTION_KIND.TARGET_RUN ) )
        {
            // TargetRun needs a UnitMain above obj and a CapsuleCollider on it.
            m_ApointObject = obj;
            m_OperationMove = true;
        }
    }

    /// <summary>
    /// 渡されたオブジェクトへ向かって走り攻撃
    /// </summary>
    public void SetRunAttack( GameObject obj )
    {
        if( true == CommonReturn() )
        {
            return;
        }

        // 待ち時間中だったら返す
        if( 0.0f < m_ActionRunAttackWait )
        {
            return;
        }

        // 命令されていなかったら返す
        if( true == SetAction( ACTION_KIND.RUN_ATTACK ) )
        {
            // The target is stored after acceptance; RunAttack chases it from the next step.
            m_ActionRunAttackWait = 1.5f;
            m_ApointObject = obj;
        }
    }

    /// <summary>
    /// 特殊技モーション指示
    /// </summary>
    public void SetSpecialSkill()
    {
        if( true == CommonReturn() )
        {
            return;
        }

        // 命令されていなかったら返す
        if( ACTION_KIND.SPECIALSKILL == m_ActionNowNo )
        {
            return;
        }

        // 命令されていなかったら返す
        if( true == SetAction( ACTION_KIND.SPECIALSKILL ) )
        {
            // On success: BattleMain starts its concentrate effect, the speech and SE play, and
            // the concentrate effect appears on this unit.
            m_BattleMain.ConcentrateStart();
            m_BattleMain.SetWindowData( m_Unit, BattleSpeech.TYPE.SP_INVOKE );

            SoundManager.Instance.PlaySE( SoundManager.SE_25, false );

            ConcentrateEffect();

            // ストックを-1する
            BattleMath.SpecialSkillStockAdd( m_Unit,  -1 );

            // AI用の特殊技経過時間
            m_AISpSkillTime = 5.0f;
        }
    }
    public void SetSpecialSkill( int type )
    {
        // Runs only when type matches the action pattern of the unit's special skill.
        if( type != m_Unit.NowStatus.SpecialSkill.ActionPattern )
        {
            return;
        }
        SetSpecialSkill();
    }
    public void TutorialSpecialSkill()
    {
        // 命令されていなかったら返す
        if( true == SetAction( ACTION_KIND.SPECIALSKILL ) )
        {
            // Skips CommonReturn and the AI timer, so only SetAction's gate rules apply.
            m_BattleMain.TutorialConcentrateStart();
            m_BattleMain.SetWindowData( m_Unit, BattleSpeech.TYPE.SP_INVOKE );

            SoundManager.Instance.PlaySE( SoundManager.SE_25, false );

            ConcentrateEffect();

            // ストックを-1する
            BattleMath.SpecialSkillStockAdd( m_Unit, -1 );
        }
    }

    /// <summary>
    /// 復帰モーション指示
    /// </summary>
    public void SetRevial( bool sw = false )
    {
        // 命令されていなかったら返す
        if( true == SetAction( ACTION_KIND.REVIVAL ) )
        {
            // Revival heals up to max HP (m_RevialHeal = max HP). With sw true, the DOWN flag and
            // HP are set at once, before Revial's first step.
            m_ActionDownEnd = false;
            m_RevialHeal = m_Unit.NowStatus.MaxHitPoint;
            RevialEffect();

            // 強制復活する場合
            if( true == sw )
            {
                m_Unit.NowStatus.SetBadState( (int)Status.BAD_STATE.DOWN, false );
                m_Unit.NowStatus.HitPoint = m_Unit.NowStatus.MaxHitPoint;
            }
        }
    }

    /// <summary>
    /// モーション専用歩き
    /// </summary>
    public void StartMotinWalk()
    {
        // Once started, the motion-only actions accept only SPECIALSKILL or BEND_BACKWARD until
        // they end themselves.
        SetAction( ACTION_KIND.MOTION_WALK );
    }

    /// <summary>
    /// モーション専用走る
    /// </summary>
    public void StartMotinRun()
    {
        SetAction( ACTION_KIND.MOTION_RUN );
    }

    public void SetMotinMove( MOTION_MOVE_TYPE type, float sp = 1.0f )
    {
        // Builds the step for MOTION_WALK and MOTION_RUN at MoveSpeed times sp. FRONT is +x when
        // facing LEFT and -x when facing RIGHT; BACK is the opposite.
        float v = m_Unit.NowStatus.MoveSpeed * sp;

        switch( type )
        {
        case MOTION_MOVE_TYPE.FRONT: // 前
            if( Status.LOOK.LEFT == m_Unit.NowStatus.Look )
            {
                m_VecterMove.Set( v, 0.0f, 0.0f );
            }
            else
            {
                m_VecterMove.Set( -v, 0.0f, 0.0f );
            }
            break;

        case MOTION_MOVE_TYPE.BACK: // 後
            if( Status.LOOK.LEFT == m_Unit.NowStatus.Look )
            {
                m_VecterMove.Set( -v, 0.0f, 0.0f );
            }
            else
            {
                m_VecterMove.Set( v, 0.0f, 0.0f );
            }
            break;

        case MOTION_MOVE_TYPE.UP: // 左
            m_VecterMove.Set( 0.0f, 0.0f, -v );
            break;

        case MOTION_MOVE_TYPE.DOWN: // 右
            m_VecterMove.Set( 0.0f, 0.0f, v );
            break;

        case MOTION_MOVE_TYPE.FORNT_OR_BACK: // 前　か　後
            {
                int[] rand = { 50 };

                // The integer Random.Range excludes its upper bound, so num is 0 to 99 and values
                // below 50 choose the first direction: an even split.
                int num = Random.Range( 0, 100 );

                int p = 0;
                if( num < rand[p] )
                {
                    m_VecterMove.Set( v, 0.0f, 0.0f );
                }
                else
                {
                    m_VecterMove.Set( -v, 0.0f, 0.0f );
                }
            }
            break;

        case MOTION_MOVE_TYPE.UP_OR_DOWN: // 上　か　下
            {
                int[] rand = { 50 };

                int num = Random.Range( 0, 100 );

                int p = 0;
                if( num < rand[p] )
                {
                    m_VecterMove.Set( 0.0f, 0.0f, -v );
                }
                else
                {
                    m_VecterMove.Set( 0.0f, 0.0f, v );
                }
            }
            break;
        case MOTION_MOVE_TYPE.RANDOM: // ランダム
            {
                // Thresholds 25, 50 and 75 split 0 to 99 into four equal bands: 0-24 gives -z,
                // 25-49 +z, 50-74 +x, and 75-99 leaves the loop with p = 3, giving -x.
                int[] rand = { 25, 50, 75 };
                int patten = rand.Length + 1;

                int num = Random.Range( 0, 100 );

                int p = 0;
                for( p = 0; p < patten - 1; p++ )
                {
                    if( num < rand[p] )
                    {
                        break;
                    }
                }

                if( 0 == p )
                {
                    m_VecterMove.Set( 0.0f, 0.0f, -v );
                }
                else if( 1 == p )
                {
                    m_VecterMove.Set( 0.0f, 0.0f, v );
                }
                else if( 2 == p )
                {
                    m_VecterMove.Set( v, 0.0f, 0.0f );
                }
                else if( 3 == p )
                {
                    m_VecterMove.Set( -v, 0.0f, 0.0f );
                }
            }
            break;

        case MOTION_MOVE_TYPE.STOP: // 停止
            // STOP zeroes the step, but the motion-only action keeps running until its motion
            // ends.
            m_VecterMove.Set( 0.0f, 0.0f, 0.0f );
            break;
        }
    }

    // 共通行動
    private bool CommonReturn()
    {
        // ダウン状態では行動させない
        if( true == m_Unit.NowStatus.GetBadState( (int)Status.BAD_STATE.DOWN ) )
        {
            return true;
        }
        // スタン時は行動しない
        if( true == m_Unit.NowStatus.GetBadState( (int)Status.BAD_STATE.STUN ) )
        {
            return true;
        }
        // 睡眠時は行動しない
        if( true == m_Unit.NowStatus.GetBadState( (int)Status.BAD_STATE.SLEEP ) )
        {
            return true;
        }
        // 停止時は行動しない
        if( true == m_Unit.NowStatus.GetBadState( (int)Status.BAD_STATE.STOP ) )
        {
            return true;
        }

        // 凍結時は行動しない
        if( true == m_Unit.NowStatus.GetBadState( (int)Status.BAD_STATE.FREEZE ) )
        {
            return true;
        }

        // ゲーム中でなかったらかえす
        if( SEQUENCE.GAME != m_Sequence )
        {
            return true;
        }

        // ポーズフラグ確認
        if( true == PauseFlag )
        {
            return true;
        }

        // All blocking states give the same answer, so their order does not matter. Only when
        // nothing blocks is m_ActionInstruct set, even before the caller has tried SetAction.
        m_ActionInstruct = true;

        return false;
    }


    /// <summary>
    /// モーションがちがう行動していたら、ｔｒｕｅ
    /// </summary>
    /// <param name="no"></param>
    /// <returns></returns>
    public bool GetActionEnd( ACTION_KIND no )
    {
        // True when the unit is no longer in action no, including when it never was.
        if( no != m_ActionNowNo )
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// True when the current action is none of the listed ones; an empty list gives true.
    /// </summary>
    public bool GetActionEnd( ACTION_KIND[] no )
    {
        foreach( var kind in no )
        {
            if( kind == m_ActionNowNo )
            {
                return false;
            }
        }
        return true;
    }

    public bool GetAttack()
    {
        // ATTACK3 is not counted as an attack here.
        if( ACTION_KIND.ATTACK == m_ActionNowNo ||
            ACTION_KIND.ATTACK2 == m_ActionNowNo ||
            ACTION_KIND.COMBO_ATTACK == m_ActionNowNo ||
            ACTION_KIND.RUN_ATTACK == m_ActionNowNo )
        {
            return true;
        }
        return false;
    }

    // 行動管理
    private void ActionUpdate()
	{
        // ランアタックを連続で発動させないように制限
        if( 0.0f < m_ActionRunAttackWait )
        {
            // The run-attack cooldown ticks here, so it pauses with the battle loop.
            m_ActionRunAttackWait -= m_BattleMain.DeltaTime();
            if( 0.0f > m_ActionRunAttackWait )
            {
                m_ActionRunAttackWait = 0.0f;
            }
        }

		// Dispatches to the current action's step method. Each method starts its motion when
		// m_ActionFlow is 0 and advances the counter itself.
		switch( m_ActionNowNo )
		{
        case ACTION_KIND.STADY:
            Stady();
            break;
        case ACTION_KIND.STADY2:
            Stady2();
            break;
        case ACTION_KIND.WALK:
            Walk();
            break;
        case ACTION_KIND.APOINT_WALK:
            ApointWlak();
            break;
        case ACTION_KIND.TARGET_WALK:
            TargetWalk();
            break;
        case ACTION_KIND.RUN:
            Run();
            break;
        case ACTION_KIND.RUN_WAIT:
            RunWait();
            break;
        case ACTION_KIND.RUN_COMPLE:
            RunCompel();
            break;
        case ACTION_KIND.TARGET_RUN:
            TargetRun();
            break;
        case ACTION_KIND.VIEW_RUN:
            ViewRun();
            break;
        case ACTION_KIND.APOINT_RUN_WAIT:
            ApointRunWait();
            break;
        case ACTION_KIND.ATTACK:
            Attack();
            break;
        case ACTION_KIND.ATTACK2:
            Attack2();
            break;
        case ACTION_KIND.ATTACK3:
            Attack3();
            break;
        case ACTION_KIND.COMBO_ATTACK:
            ComboAttack();
            break;
        case ACTION_KIND.RUN_ATTACK:
            RunAttack();
            break;
        case ACTION_KIND.DOWN:
            Down();
            break;
        case ACTION_KIND.SPECIALSKILL:
            SpecialSkill();
            break;
        case ACTION_KIND.REVIVAL:
            Revial();
            break;
        case ACTION_KIND.GARD:
            Gard();
            break;
        case ACTION_KIND.BEND_BACKWARD:
            BendBackWard();
            break;
        case ACTION_KIND.VICTORY:
            Victory();
            break;
        case ACTION_KIND.FIND:
            Find();
            break;
        case ACTION_KIND.HEAL:
            Heal();
            break;
        case ACTION_KIND.HEAL_SKILL:
            HealSkill();
            break;
        case ACTION_KIND.HELP_RUN:
            HelpRun();
            break;
        case ACTION_KIND.BAD:
            Bad();
            break;
        case ACTION_KIND.MOTION_WALK:
            MotionWalk();
            break;
        case ACTION_KIND.MOTION_RUN:
            MotionRun();
            break;
		}
	}

    /// <summary>
    /// Returns to STADY with flow 0, bypassing every SetAction gate, and releases the AI and
    /// command locks. This is how most actions end, including ones SetAction would refuse to leave,
    /// such as BEND_BACKWARD.
    /// </summary>
    private void ResetAction()
    {
        m_ActionFlow = 0;
        m_ActionNowNo = ACTION_KIND.STADY;
        m_ActionTime = 0.0f;
        m_Unit.NowStatus.Gard = false;

        m_AINowNo = 0;
        m_AIStatus = AI_STATUS.NON;

        m_ActionInstruct = false;
        m_OperationMove = false;
        m_OperationFrontRun = false;
        m_OperationBuckRun = false;
    }

    // 行動
    private bool SetAction( ACTION_KIND no )
    {
        // 復帰中に何かしようとした場合はスルーする
        if( ACTION_KIND.REVIVAL == m_ActionNowNo )
        {
            // Gate rules here and below, checked against the current action. REVIVAL refuses
            // everything. DOWN accepts only REVIVAL. SPECIALSKILL refuses unless the unit is down.
            // BEND_BACKWARD accepts only DOWN when the unit is down and only SPECIALSKILL
            // otherwise. GARD accepts SPECIALSKILL, or anything when the unit is down. HEAL,
            // HELP_RUN and the two motion-only actions accept SPECIALSKILL or BEND_BACKWARD.
            // RUN_ATTACK refuses only GARD.
            return false;
        }

        // ダウン時に復帰以外の行動発動したらはスルーする
        if( ACTION_KIND.DOWN == m_ActionNowNo )
        {
            if( ACTION_KIND.REVIVAL != no )
            {
                return false;
            }
        }

        // 必殺技中はダウン以外では切り替えない
        if( ACTION_KIND.SPECIALSKILL == m_ActionNowNo )
        {
            if( false == m_Unit.NowStatus.GetBadState( (int)Status.BAD_STATE.DOWN ) )
            {
                return false;
            }
        }

        // のけぞり中に行動を切り替えないように下処理
        if( ACTION_KIND.BEND_BACKWARD == m_ActionNowNo )
        {
            if( m_Unit.NowStatus.GetBadState( (int)Status.BAD_STATE.DOWN ) )
            {
                if( no != ACTION_KIND.DOWN )
                {
                    return false;
                }
            }
            else
            {
                if( no != ACTION_KIND.SPECIALSKILL )
                {
                    return false;
                }
            }
        }

        //ガード中に行動を切り替えないように下処理
        if( ACTION_KIND.GARD == m_ActionNowNo )
        {
            if( ACTION_KIND.SPECIALSKILL != no )
            {
                if( false == m_Unit.NowStatus.GetBadState( (int)Status.BAD_STATE.DOWN ) )
                {
                    return false;
                }
            }
        }

        //回復中に行動を切り替えないように下処理
        if( ACTION_KIND.HEAL == m_ActionNowNo )
        {
            if( ACTION_KIND.SPECIALSKILL != no &&
                ACTION_KIND.BEND_BACKWARD != no )
            {
                return false;
            }
        }

        // 救援移動中
        if( ACTION_KIND.HELP_RUN == m_ActionNowNo )
        {
            if( ACTION_KIND.SPECIALSKILL != no &&
                ACTION_KIND.BEND_BACKWARD != no )
            {
                return false;
            }
        }

        if( ACTION_KIND.RUN_ATTACK == m_ActionNowNo )
        {
            if( ACTION_KIND.GARD == no )
            {
                return false;
            }
        }


        // モーション専用歩き
        if( ACTION_KIND.MOTION_WALK == m_ActionNowNo )
        {
            if( ACTION_KIND.SPECIALSKILL != no &&
                ACTION_KIND.BEND_BACKWARD != no )
            {
                return false;
            }
        }

        // モーション専用走る
        if( ACTION_KIND.MOTION_RUN == m_ActionNowNo )
        {
            if( ACTION_KIND.SPECIALSKILL != no &&
                ACTION_KIND.BEND_BACKWARD != no )
            {
                return false;
            }
        }

        // On success the flow restarts at 0 even when no equals the current action, so setting the
        // same action again replays its motion. m_ActionTime is kept, which is why callers set it
        // around this call.
        m_ActionFlow = 0;
        m_ActionNowNo = no;
        m_Unit.NowStatus.Gard = false;
        // The guard flag is true exactly while GARD is current, until SetGardRelease clears it.
        if( ACTION_KIND.GARD == m_ActionNowNo )
        {
            m_Unit.NowStatus.Gard = true;
        }
        // The movement flags are cleared; the run setters raise them again after a successful
        // call.
        m_OperationMove = false;
        m_OperationFrontRun = false;
        m_OperationBuckRun = false;

        return true;
    }










    // 待機状態
    private void Stady()
    {
        // 流れが最初だったら有効
        if( 0 == m_ActionFlow )
        {
            // Plays the standby motion once and then idles until another action is set. AINormal
            // acts only from this state.
            m_Motion.SendMotionPlay( (int)MOTION.STADY );
            m_ActionFlow = 1;
        }
    }

    // 待機状態2
    private void Stady2()
    {
        // 流れが最初だったら有効
        if( 0 == m_ActionFlow )
        {
            m_Motion.SendMotionPlay( (int)MOTION.STADY );
            m_ActionFlow = 1;
        }
        else if( 1 == m_ActionFlow )
        {
            // Counts down the time the caller set (3 seconds from SetStadyWait, 1 from RunWait,
            // 1.5 from ApointRunWait), then returns to STADY.
            m_ActionTime -= m_BattleMain.DeltaTime();
            if( 0.0f > m_ActionTime )
            {
                ResetAction();
            }
        }
    }

    // 歩き
    private void Walk()
    {
        // 流れが最初だったら有効
        if( 0 == m_ActionFlow )
        {
            // The timed walk uses m_VecterMove and the m_ActionTime that the caller set.
            m_Motion.SendMotionPlay( (int)MOTION.WALK );
            m_ActionFlow = 1;
        }
        else if( 1 == m_ActionFlow )
        {
            // 等速加算に補正値を加算
            float pow = Time.deltaTime / BattleData.FrameSecond;

            // m_VecterMove is given per FrameSecond and is scaled here by Unity's frame time, not
            // by BattleMain.DeltaTime; Move then multiplies by battle speed. A frame twice
            // FrameSecond long moves two steps.
            Vector3 move = m_VecterMove;
            move *= pow;

            Move( move );

            // The step uses Unity time, but the time limit uses battle time.
            m_ActionTime -= m_BattleMain.DeltaTime();
            if( 0.0f > m_ActionTime )
            {
                ResetAction();
            }

            // カメラの外に出て、且つ走って移動させていたら止める
            if( true == GetCameraViewMove() )
            {
                // Leaving the left screen edge while moving stops the walk at once.
                ResetAction();
            }
        }
    }

    // 歩き（座標指定）
    private void ApointWlak()
    {
        // 流れが最初だったら有効
        if( 0 == m_ActionFlow )
        {
            m_Motion.SendMotionPlay( (int)MOTION.WALK );
            m_ActionFlow = 1;
        }
        else if( 1 == m_ActionFlow )
        {
            // 座標の方向をベクトルから算出
            float x0 = m_ApointPos.x - GetPos().x;
            // Atan2(x, z), with sin giving x and cos giving z, yields a unit direction to the
            // point. Example: a point 3 units right and 4 ahead gives (0.6, 0, 0.8) times
            // MoveSpeed.
            float z0 = m_ApointPos.z - GetPos().z;
            float atan = Mathf.Atan2( x0, z0 );

            // This step is MoveSpeed per frame, not scaled by frame time.
            float x1 = Mathf.Sin( atan ) * m_Unit.NowStatus.MoveSpeed;
            float z1 = Mathf.Cos( atan ) * m_Unit.NowStatus.MoveSpeed;

            // The distance checked below is the one from before this step, so the unit takes one
            // more step on the frame it starts within 0.2 of the point.
            Move( new Vector3( x1, 0, z1 ) );

            // 座標の方向と自分の位置が限界突破行為内なら終了
            if( 0.2f > Mathf.Sqrt( x0 * x0 + z0 * z0 ) )
            {
                ResetAction();
                return;
            }

            // カメラの外に出て、且つ走って移動させていたら止める
            if( true == GetCameraViewMove() )
            {
                ResetAction();
                return;
            }
        }
    }

    // 歩き（目標物指定）
    private void TargetWalk()
    {
        // 流れが最初だったら有効
        if( 0 == m_ActionFlow )
        {
            m_Motion.SendMotionPlay( (int)MOTION.WALK );
            m_ActionFlow = 1;
            // Walks at MoveSpeed for 2 seconds (stage 1), then chases at twice MoveSpeed (stage 2)
            // until contact, until the target goes down, or until the target object is gone.
            m_ActionTime = 2.0f;
        }
        else if( 1 == m_ActionFlow )
        {
            if( null != m_ApointObject)
            {
                // アポイントした対象が行動不明だったら終了
                Vector3 ApointPos;
                // A target with a UnitMain above it is tracked through GetPos and ends the walk
                // when it goes down; any other object is tracked by its transform.
                UnitMain unit = m_ApointObject.GetComponentInParent<UnitMain>();
                if( null != unit )
                {
                    if( true == unit.Unit.NowStatus.GetBadState( (int)Status.BAD_STATE.DOWN ) )
                    {
                        ResetAction();
                        return;
                    }

                    ApointPos = unit.GetPos();
                }
                else
                {
                    ApointPos = m_ApointObject.transform.position;
                }

                // 座標の方向をベクトルから算出
                float x0 = ApointPos.x - GetPos().x;
                float z0 = ApointPos.z - GetPos().z;
                float atan = Mathf.Atan2( x0, z0 );

                float x1 = Mathf.Sin( atan ) * m_Unit.NowStatus.MoveSpeed;
                float z1 = Mathf.Cos( atan ) * m_Unit.NowStatus.MoveSpeed;
                // Tests where this step would land against the target's centre on the x/z plane.
                Vector2 apointMoveVecotr = new Vector2( GetPos().x + x1, GetPos().z + z1 );
                float leng = Vector2.Distance( apointMoveVecotr, new Vector2( ApointPos.x, ApointPos.z ) );

                // そのオブジェクトのラジアンより出ていなかったら移動する
                if( leng > m_ApointObject.GetComponent<CapsuleCollider>().radius )
                {
                    // The step is skipped when it would land inside the target's capsule radius,
                    // so the unit stops at the edge. Ending the walk still needs contact or a
                    // downed target.
                    Move( new Vector3( x1, 0, z1 ) );
                }


                // 指定オブジェクトにヒットしたら終了
                if( true == m_ApointHit )
                {
                    ResetAction();
                    return;
                }

                // 時間になるまで処理を終了させない
                if( 0.0f < m_ActionTime )
                {
                    m_ActionTime -= m_BattleMain.DeltaTime();
                    if( 0.0f > m_ActionTime )
                    {
                        m_ActionTime = 0.0f;
                        // Moving to stage 2 doubles the chase speed.
                        m_ActionFlow = 2;
                    }
                }
            }
            else
            {
                ResetAction();
            }
        }
        else if( 2 == m_ActionFlow )
        {
            if( null != m_ApointObject )
            {
                // アポイントした対象が行動不明だったら終了
                Vector3 ApointPos;
                UnitMain unit = m_ApointObject.GetComponentInParent<UnitMain>();
                if( null != unit )
                {
                    if( true == unit.Unit.NowStatus.GetBadState( (int)Status.BAD_STATE.DOWN ) )
                    {
                        ResetAction();
                        return;
                    }

                    ApointPos = unit.GetPos();
                }
                else
                {
                    ApointPos = m_ApointObject.transform.position;
                }

                // 座標の方向をベクトルから算出
                float x0 = ApointPos.x - GetPos().x;
                float z0 = ApointPos.z - GetPos().z;
                float atan = Mathf.Atan2( x0, z0 );

                float range = m_Unit.NowStatus.MoveSpeed * 2.0f;
                float x1 = Mathf.Sin( atan ) * range;
                float z1 = Mathf.Cos( atan ) * range;
                Vector2 apointMoveVecotr = new Vector2( GetPos().x + x1, GetPos().z + z1 );
                float leng = Vector2.Distance( apointMoveVecotr, new Vector2( ApointPos.x, ApointPos.z ) );

                // そのオブジェクトのラジアンより出ていなかったら移動する
                if( leng > m_ApointObject.GetComponent<CapsuleCollider>().radius )
                {
                    Move( new Vector3( x1, 0, z1 ) );
                }

                // 指定オブジェクトにヒットしたら終了
                if( true == m_ApointHit )
                {
                    ResetAction();
                    return;
                }
            }
            else
            {
                ResetAction();
            }
        }
    }

    // 専用モーション歩き
    private void MotionWalk()
    {
        // 流れが最初だったら有効
        if( 0 == m_ActionFlow )
        {
            m_Motion.SendMotionPlay( (int)MOTION.MOTION_WALK );
            m_ActionFlow = 1;
        }
        else if( 1 == m_ActionFlow )
        {
            // 等速加算に補正値を加算
            float pow = Time.deltaTime / BattleData.FrameSecond;

            Vector3 move = m_VecterMove;
            move *= pow;

            Move( move );

            // Ends once m_Motion.IsPlaying() reports true, the same check that ends the attacks,
            // heals and FIND.
            if( true == m_Motion.IsPlaying() )
            {
                ResetAction();
            }
        }
    }

    // 走り
    private void Run()
    {
        // 流れが最初だったら有効
        if( 0 == m_ActionFlow )
        {
            // Same stages as Walk, started by SetRun and AINormal.
            m_Motion.SendMotionPlay( (int)MOTION.RUN );
            m_ActionFlow = 1;
        }
        else if( 1 == m_ActionFlow )
        {
            // 等速加算に補正値を加算
            float pow = Time.deltaTime / BattleData.FrameSecond;

            Vector3 move = m_VecterMove;
            move *= pow;

            Move( move );

            m_ActionTime -= m_BattleMain.DeltaTime();
            if( 0.0f > m_ActionTime )
            {
                ResetAction();
            }

            // カメラの外に出て、且つ走って移動させていたら止める
            if( true == GetCameraViewMove() )
            {
                ResetAction();
            }
        }
    }

    // 走り最後まで実行
    private void RunCompel()
    {
        // 流れが最初だったら有効
        if( 0 == m_ActionFlow )
        {
            // Same steps as Run. The separate id lets SetFrontRun and SetBuckRun refuse while a
            // commanded run is in progress.
            m_Motion.SendMotionPlay( (int)MOTION.RUN );
            m_ActionFlow = 1;
        }
        else if( 1 == m_ActionFlow )
        {
            // 等速加算に補正値を加算
            float pow = Time.deltaTime / BattleData.FrameSecond;

            Vector3 move = m_VecterMove;
            move *= pow;

            Move( move );

            m_ActionTime -= m_BattleMain.DeltaTime();
            if( 0.0f > m_ActionTime )
            {
                ResetAction();
            }

            // カメラの外に出て、且つ走って移動させていたら止める
            if( true == GetCameraViewMove() )
            {
                ResetAction();
            }
        }
    }

    // 走り
    private void RunWait()
    {
        // 流れが最初だったら有効
        if( 0 == m_ActionFlow )
        {
            m_Motion.SendMotionPlay( (int)MOTION.RUN );
            m_ActionFlow = 1;
        }
        else if( 1 == m_ActionFlow )
        {
            // 等速加算に補正値を加算
            float pow = Time.deltaTime / BattleData.FrameSecond;

            Vector3 move = m_VecterMove;
            move *= pow;

            Move( move );

            m_ActionTime -= m_BattleMain.DeltaTime();
            if( 0.0f > m_ActionTime )
            {
                // The 1 second is set before SetAction because SetAction keeps m_ActionTime;
                // STADY2 then waits that long.
                m_ActionTime = 1.0f;
                SetAction( ACTION_KIND.STADY2 );
            }

            // カメラの外に出て、且つ走って移動させていたら止める
            if( true == GetCameraViewMove() )
            {
                ResetAction();
            }
        }
    }

    // 走り（目標点指定）
    private void TargetRun()
    {
        // 流れが最初だったら有効
        if( 0 == m_ActionFlow )
        {
            m_Motion.SendMotionPlay( (int)MOTION.RUN );
            m_ActionFlow = 1;
        }
        else if( 1 == m_ActionFlow )
        {
            if( null != m_ApointObject )
            {
                // The target must have a UnitMain above it. Otherwise, or once the target is down,
                // the run ends.
                if( null == m_ApointObject.GetComponentInParent<UnitMain>() )
                {
                    ResetAction();
                    return;
                }
                if( true == m_ApointObject.GetComponentInParent<UnitMain>().Unit.NowStatus.GetBadState( (int)Status.BAD_STATE.DOWN ) )
                {
                    ResetAction();
                    return;
                }

                // 座標の方向をベクトルから算出
                Vector3 v = m_ApointObject.GetComponentInParent<UnitMain>().GetPos();
                float x0 = v.x - GetPos().x;
                float z0 = v.z - GetPos().z;
                float atan = Mathf.Atan2( x0, z0 );

                // Same chase as TargetWalk stage 2, at twice MoveSpeed per frame, but with no time
                // limit.
                float x1 = Mathf.Sin( atan ) * ( m_Unit.NowStatus.MoveSpeed * 2.0f );
                float z1 = Mathf.Cos( atan ) * ( m_Unit.NowStatus.MoveSpeed * 2.0f );
                Vector2 apointMoveVecotr = new Vector2( GetPos().x + x1, GetPos().z + z1 );
                float leng = Vector2.Distance( apointMoveVecotr, new Vector2( v.x, v.z ) );

                // そのオブジェクトのラジアンより出ていなかったら移動する
                if( leng > m_ApointObject.GetComponent<CapsuleCollider>().radius )
                {
                    Move( new Vector3( x1, 0, z1 ) );
                }

                // 指定オブジェクトにヒットしたら終了
                if( true == m_ApointHit )
                {
                    ResetAction();
                    return;
                }
            }
            else
            {
                ResetAction();
            }
        }
    }

    // 画面外走り
    private void ViewRun()
    {
        // 流れが最初だったら有効
        if( 0 == m_ActionFlow )
        {
            m_Motion.SendMotionPlay( (int)MOTION.RUN );
            m_ActionFlow = 1;
        }
        else if( 1 == m_ActionFlow )
        {
            // 等速加算に補正値を加算
            float pow = Time.deltaTime / BattleData.FrameSecond;

            Vector3 move = m_VecterMove;
            move *= pow;

            Move( move );

            // 画像内に存在したら移動を終了させる
            if( true == LeftViewOutside( gameObject ) )
            {
                // Once the unit is past 30 percent of the screen width, the left-edge flag is
                // cleared so AILeftView stops triggering.
                m_ViewLeftUnit = false;
                ResetAction();
            }
        }
    }

    // 走り（ポイント指定）
    private void ApointRunWait()
    {
        // 流れが最初だったら有効
        if( 0 == m_ActionFlow )
        {
            m_Motion.SendMotionPlay( (int)MOTION.RUN );
            m_ActionFlow = 1;
        }
        else if( 1 == m_ActionFlow )
        {
            // 座標の方向をベクトルから算出
            float x0 = m_ApointPos.x - GetPos().x;
            float z0 = m_ApointPos.z - GetPos().z;
            float atan = Mathf.Atan2( x0, z0 );

            // Chases the point at twice MoveSpeed per frame.
            float x1 = Mathf.Sin( atan ) * ( m_Unit.NowStatus.MoveSpeed * 2.0f );
            float z1 = Mathf.Cos( atan ) * ( m_Unit.NowStatus.MoveSpeed * 2.0f );

            Move( new Vector3( x1, 0, z1 ) );

            // 座標の方向と自分の位置が限界突破行為内なら終了
            if( 0.5f > Mathf.Sqrt( x0 * x0 + z0 * z0 ) )
            {
                // Arrival (within 0.5, measured before the step) or reaching the left edge both
                // end in 1.5 seconds of STADY2.
                m_ActionTime = 1.5f;
                SetAction( ACTION_KIND.STADY2 );
                return;
            }

            // カメラの外に出て、且つ走って移動させていたら止める
            if( true == GetCameraViewMove() )
            {
                m_ActionTime = 1.5f;
                SetAction( ACTION_KIND.STADY2 );
            }
        }
    }

    // 専用モーション走る
    private void MotionRun()
    {
        // 流れが最初だったら有効
        if( 0 == m_ActionFlow )
        {
            m_Motion.SendMotionPlay( (int)MOTION.MOTION_RUN );
            m_ActionFlow = 1;
        }
        else if( 1 == m_ActionFlow )
        {
            // 等速加算に補正値を加算
            float pow = Time.deltaTime / BattleData.FrameSecond;

            Vector3 move = m_VecterMove;
            move *= pow;

            Move( move );

            // Same as MotionWalk, with the run motion.
            if( true == m_Motion.IsPlaying() )
            {
                ResetAction();
            }
        }
    }

    // 近接攻撃
    private void Attack()
    {
        // 流れが最初だったら有効
        if( 0 == m_ActionFlow )
        {
            // スキルデータを渡す
            m_Unit.NowStatus.NowSkill = m_Unit.NowStatus.AttackSkill;
            // Every attack writes HitEffectNo on the skill it is about to hand to the hit boxes;
            // SetHitUnit on the target later reads it for the hit effect.
            m_Unit.NowStatus.NowSkill.HitEffectNo = 0;
            foreach( var collsion in m_AttackCollsion )
            {
                collsion.SetDamageSkill( m_Unit.NowStatus.NowSkill );
            }

            m_Motion.SendMotionPlay( (int)MOTION.ATTACK );
            // Faces the target once at the start; the attack itself does not move the unit.
            if( null != m_ApointObject )
            {
                ChangeLook( GetPos(), m_ApointObject.transform.position );
            }
            m_ActionFlow = 1;
        }
        else if( 1 == m_ActionFlow )
        {
            if( true == m_Motion.IsPlaying() )
            {
                // At the end of the motion, GetFallCheck returns the unit to standby or, for a
                // unit flagged by AIAttack pattern 10, downs it.
                GetFallCheck();
            }
        }
    }

    // 近接攻撃２
    private void Attack2()
    {
        // 流れが最初だったら有効
        if( 0 == m_ActionFlow )
        {
            // スキルデータを渡す
            m_Unit.NowStatus.NowSkill = m_Unit.NowStatus.ComboSkill;
            // Same stages as Attack, with the combo skill and the ATTACK2 motion.
            m_Unit.NowStatus.NowSkill.HitEffectNo = 0;
            foreach( var collsion in m_AttackCollsion )
            {
                collsion.SetDamageSkill( m_Unit.NowStatus.NowSkill );
            }

            m_Motion.SendMotionPlay( (int)MOTION.ATTACK2 );
            if( null != m_ApointObject )
            {
                ChangeLook( GetPos(), m_ApointObject.transform.position );
            }
            m_ActionFlow = 1;
        }
        else if( 1 == m_ActionFlow )
        {
            if( true == m_Motion.IsPlaying() )
            {
                GetFallCheck();
            }
        }
    }

    // 近接攻撃３
    private void Attack3()
    {
        // 流れが最初だったら有効
        if( 0 == m_ActionFlow )
        {
            // スキルデータを渡す
            m_Unit.NowStatus.NowSkill = m_Unit.NowStatus.RunAttackSkill;
            // Same stages as Attack, with the run-attack skill and the ATTACK3 motion, played in
            // place.
            m_Unit.NowStatus.NowSkill.HitEffectNo = 0;
            foreach( var collsion in m_AttackCollsion )
            {
                collsion.SetDamageSkill( m_Unit.NowStatus.NowSkill );
            }

            m_Motion.SendMotionPlay( (int)MOTION.ATTACK3 );
            if( null != m_ApointObject )
            {
                ChangeLook( GetPos(), m_ApointObject.transform.position );
            }
            m_ActionFlow = 1;
        }
        else if( 1 == m_ActionFlow )
        {
            if( true == m_Motion.IsPlaying() )
            {
                GetFallCheck();
            }
        }
    }

    // コンボ
    private void ComboAttack()
    {
        // 流れが最初だったら有効
        if( 0 == m_ActionFlow )
        {
            // スキルデータを渡す
            m_Unit.NowStatus.NowSkill = m_Unit.NowStatus.AttackSkill;
            m_Unit.NowStatus.NowSkill.HitEffectNo = 0;
            foreach( var collsion in m_AttackCollsion )
            {
                collsion.SetDamageSkill( m_Unit.NowStatus.NowSkill );
            }

            m_Motion.SendMotionPlay( (int)MOTION.ATTACK );
            if( null != m_ApointObject )
            {
                ChangeLook( GetPos(), m_ApointObject.transform.position );
            }

            m_ActionFlow = 1;
        }
        else if( 1 == m_ActionFlow )
        {
            if( true == m_Motion.IsPlaying() )
            {
                // After the first hit, the attack search trigger opens for 0.1 seconds to see
                // whether the target is still in reach.
                m_AttackSeachCollider.enabled = true;
                m_ActionTime = 0.1f;
                m_ActionFlow = 2;
            }
        }
        else if( 2 == m_ActionFlow )
        {
            // This wait uses this class's DeltaTime wrapper.
            m_ActionTime -= DeltaTime();
            if( 0.0f > m_ActionTime )
            {
                m_ActionTime = 0.0f;
                m_ActionFlow = 3;
            }
        }
        // This is not an else-if, so stage 3 runs in the same frame that the 0.1-second wait ends.
        if( 3 == m_ActionFlow )
        {
            if( null != m_ApointObject )
            {
                // The second hit (combo skill, ATTACK2) follows only if the target still has a
                // UnitMain, is not down and is inside the attack search. Otherwise the combo ends
                // through GetFallCheck.
                if( null == m_ApointObject.GetComponentInParent<UnitMain>() )
                {
                    GetFallCheck();
                    return;
                }
                if( true == m_ApointObject.GetComponentInParent<UnitMain>().Unit.NowStatus.GetBadState( (int)Status.BAD_STATE.DOWN ) )
                {
                    GetFallCheck();
                    return;
                }
                if( false == m_AttackSeachCollsion.CheckSeachObject( m_ApointObject ) )
                {
                    GetFallCheck();
                    return;
                }

                // 座標の方向をベクトルから算出
                Vector3 v = m_ApointObject.GetComponentInParent<UnitMain>().GetPos();
                float x0 = v.x - GetPos().x;
                float z0 = v.z - GetPos().z;
                float atan = Mathf.Atan2( x0, z0 );

                float x1 = Mathf.Sin( atan );
                float z1 = Mathf.Cos( atan );
                // The unit turns toward the target twice, first by direction and then by position
                // below; both use the same facing rule.
                ChangeLook( new Vector3( x1, 0, z1 ) );

                // スキルデータを渡す
                m_Unit.NowStatus.NowSkill = m_Unit.NowStatus.ComboSkill;
                m_Unit.NowStatus.NowSkill.HitEffectNo = 0;
                foreach( var collsion in m_AttackCollsion )
                {
                    collsion.SetDamageSkill( m_Unit.NowStatus.NowSkill );
                }

                m_Motion.SendMotionPlay( (int)MOTION.ATTACK2 );
                if( null != m_ApointObject )
                {
                    ChangeLook( GetPos(), m_ApointObject.transform.position );
                }
                // The trigger closes once the second hit is committed.
                m_AttackSeachCollider.enabled = false;

                m_ActionFlow = 4;
            }
            else
            {
                GetFallCheck();
            }
        }
        else if( 4 == m_ActionFlow )
        {
            // Stage 4 ends the combo the same way a single attack ends.
            if( true == m_Motion.IsPlaying() )
            {
                GetFallCheck();
            }
        }
    }

    /// <summary>
    /// 走り攻撃
    /// </summary>
    private void RunAttack()
    {
        // 流れが最初だったら有効
        if( 0 == m_ActionFlow )
        {
            m_Motion.SendMotionPlay( (int)MOTION.RUN );
            m_ActionFlow = 1;
            // The attack search trigger stays open during the chase and signals when to strike.
            m_AttackSeachCollider.enabled = true;
        }
        else if( 1 == m_ActionFlow )
        {
            if( null != m_ApointObject )
            {
                // 座標指定で移動が出来なかったら終了
                if( null == m_ApointObject.GetComponentInParent<UnitMain>() )
                {
                    GetFallCheck();
                    return;
                }
                if( true == m_ApointObject.GetComponentInParent<UnitMain>().Unit.NowStatus.GetBadState( (int)Status.BAD_STATE.DOWN ) )
                {
                    GetFallCheck();
                    return;
                }

                // 座標の方向をベクトルから算出
                Vector3 v = m_ApointObject.GetComponentInParent<UnitMain>().GetPos();
                float x0 = v.x - GetPos().x;
                float z0 = v.z - GetPos().z;
                float atan = Mathf.Atan2( x0, z0 );

                // Chases at twice MoveSpeed per frame, not scaled by frame time.
                float x1 = Mathf.Sin( atan ) * ( m_Unit.NowStatus.MoveSpeed * 2.0f );
                float z1 = Mathf.Cos( atan ) * ( m_Unit.NowStatus.MoveSpeed * 2.0f );

                Move( new Vector3( x1, 0, z1 ) );

                // 指定オブジェクトにヒットしたら終了
                if( m_AttackSeachCollsion.CheckSeachObject( m_ApointObject ) )
                {
                    // On reaching the target, the trigger closes and the strike starts with the
                    // run-attack skill and the ATTACK3 motion.
                    m_AttackSeachCollider.enabled = false;
                    m_AttackSeachCollsion.SetSeachObject( m_ApointObject );
                    // スキルデータを渡す
                    m_Unit.NowStatus.NowSkill = m_Unit.NowStatus.RunAttackSkill;
                    m_Unit.NowStatus.NowSkill.HitEffectNo = 0;
                    foreach( var collsion in m_AttackCollsion )
                    {
                        collsion.SetDamageSkill( m_Unit.NowStatus.NowSkill );
                    }

                    m_Motion.SendMotionPlay( (int)MOTION.ATTACK3 );

                    // The last chase step is kept in m_VecterMove. During the 1-second strike the
                    // unit slides by that step times the remaining fraction of the second; at 0.25
                    // seconds left it moves a quarter step, and the slide reaches zero at the end.
                    m_ActionTime = 1.0f;
                    m_ActionFlow = 2;
                    m_VecterMove.Set( x1, 0, z1 );
                }
            }
            else
            {
                GetFallCheck();
            }
        }
        else if( 2 == m_ActionFlow )
        {
            // 時間が０になるまで減少
            if( 0.0f < m_ActionTime )
            {
                m_ActionTime -= m_BattleMain.DeltaTime();
                if( 0.0f >= m_ActionTime )
                {
                    m_ActionTime = 0.0f;
                }

                // 攻撃のモーションだったら移動する
                if( true == m_Motion.MoveFlag )
                {
                    // The unit slides only while the motion reports MoveFlag.
                    float p = m_ActionTime / 1.0f;
                    float x = m_VecterMove.x * p;
                    float z = m_VecterMove.z * p;

                    Move( new Vector3( x, 0, z ) );
                }
            }
            else if( true == m_Motion.IsPlaying() )
            {
                // After the slide time, the action ends like a normal attack.
                GetFallCheck();
            }
        }
    }

    // ダウン
    private void Down()
    {
        // 流れが最初だったら有効
        if( 0 == m_ActionFlow )
        {
            // 強制解除
            if( true == m_Unit.NowStatus.GetBadState( (int)Status.BAD_STATE.STOP ) )
            {
                // Stage 0 runs once. A STOP freeze is lifted so the down motion can play, all
                // states are undone, colliders and the gauge are switched off, and all five hit
                // slots are cleared so no queued hit resolves on the downed unit.
                m_Motion.PauseRelese();
            }

            AllStatusReset();

            m_BattleMain.SetWindowData( m_Unit, BattleSpeech.TYPE.DOWN );

            m_Motion.SendMotionPlay( (int)MOTION.DOWN );
            m_ActionFlow = 1;
            ActiveOff();

            // ヒット中にダウン時、処理がおかしくなるので、ヒット中に動作停止にしたら処理を行わないようにする
            foreach( var info in m_HitInfo )
            {
                info.Reset();
            }

            // Non-player units of any kind other than 9 lower BattleMain's enemy count once, never
            // below 0.
            if( Status.TYPE.PLAYER != m_Unit.NowStatus.Type )
            {
                if( 9 != m_Unit.Attribute.Kind )
                {
                    if( 0 < m_BattleMain.EnemyCount )
                    {
                        m_BattleMain.EnemyCount--;
                    }
                }
            }

        }
        else if( 1 == m_ActionFlow )
        {
            // Players move to stage 2 at once and stay down; other units wait for their motion.
            if( true == m_Motion.IsPlaying() )
            {
                m_ActionFlow = 2;
            }
            else if( Status.TYPE.PLAYER == m_Unit.NowStatus.Type )
            {
                m_ActionFlow = 2; //自キャラの場合　ダウン状態になる（消えない）
            }
        }
        else if( 2 == m_ActionFlow )
        {
            // Stage 2 repeats every frame. A non-player keeps returning until no child
            // LongRangeAttack is still moving, then records the kill, spawns drops, plays the SE
            // and destroys its object.
            m_ActionDownEnd = true;

            if( Status.TYPE.PLAYER != m_Unit.NowStatus.Type )
            {
                //飛翔タイプは落ち切る前にオブジェクトが消えてしまう
                LongRangeAttack[] attack = GetComponentsInChildren<LongRangeAttack>();
                foreach( var aval in attack )
                {
                    if( true == aval.GetActiveMove() )
                    {
                        return;//飛翔オブジェクトが残っているうちは消えない
                    }
                }
                //撃破情報を登録
                BattleData.GetBattleInfo().AddEnemyCode( m_Unit.placementCode );

                //ドロップカウント
                int[] droppData = new int[ 3 ];
                // droppData[0] is the drop kind, with 0 meaning no drop; [1] goes with it to
                // DropCopyCreate. Kind 5 shows droppData[2] as gold, and kinds 1, 2 and 3 each add
                // one to a different BoxCount argument.
                BattleData.GetBattleInfo().GetDropItem( m_Unit.placementCode, ref droppData );
                if( 0 < droppData[0] )
                {
                    m_BattleCommon.DropCopyCreate( droppData[0], droppData[1], GetPos() );
                }

                //ジャンル別に処置を切り分けるように変えた
                if( 5 == droppData[0] ) //ゴールド
                {
                    m_BattleMain.DispGoldLabel( droppData[2] );
                }
                else if( 1 == droppData[0] )
                {
                    m_BattleMain.BoxCount( 1, 0, 0 );
                }
                else if( 2 == droppData[0] )
                {
                    m_BattleMain.BoxCount( 0, 1, 0 );
                }
                else if( 3 == droppData[0] )
                {
                    m_BattleMain.BoxCount( 0, 0, 1 );
                }

                //消す前に敵撃破ＳＥを再生しておく
                SoundManager.Instance.PlaySE( SoundManager.SE_08, false );

                //死亡させる
                Destroy( gameObject );
            }
        }
    }

    /// <summary>
    /// ガード
    /// </summary>
    private void Gard()
    {
        if( 0 == m_ActionFlow )
        {
            m_Motion.SendMotionPlay( (int)MOTION.GARD );
            m_ActionFlow = 1;

            // A negative time (from SetGard) holds the guard in stage 2 until the guard flag is
            // released. A positive time, such as the 2 seconds the AI sets, counts down in stage
            // 1.
            if( 0.0f > m_ActionTime )
            {
                m_ActionFlow = 2;
            }
        }
        else if( 1 == m_ActionFlow )
        {
            if( 0.0f < m_ActionTime )
            {
                m_ActionTime -= m_BattleMain.DeltaTime();
                if( 0.0f >= m_ActionTime )
                {
                    ResetAction();
                    m_ActionTime = 0.0f;
                }
            }
        }
        else if( 2 == m_ActionFlow )
        {
            // SetGardRelease clears the flag; stage 2 then ends the guard.
            if( false == m_Unit.NowStatus.Gard )
            {
                ResetAction();
            }
        }
    }

    /// <summary>
    /// のけぞり
    /// </summary>
    private void BendBackWard()
    {
        if( 0 == m_ActionFlow )
        {
            m_Motion.SendMotionPlay( (int)MOTION.BEND_BACK );
            m_ActionFlow = 1;
            m_ActionTime = 0.5f;

            // 衝撃をくらったら、すり抜ける処置を停止させる
            rigidbody.collisionDetectionMode = CollisionDetectionMode.Continuous;
        }
        else if( 1 == m_ActionFlow )
        {
            //ダウンモーションに移行する前に一瞬空中に飛ぶ問題の解消用
            if( 0.0f < m_ActionTime )
            {
                // Waits at least 0.5 seconds and then until the unit touches ground, so a unit
                // knocked into the air lands before it goes down or stands up.
                m_ActionTime -= m_BattleMain.DeltaTime();
            }

            //一瞬空中に浮くのに対応
            if( 0.0f >= m_ActionTime && m_CollsionGroundHit )
            {
                // Zero HP leads to DOWN, which SetAction accepts from BEND_BACKWARD only when the
                // DOWN flag is set. Otherwise ResetAction ends the flinch.
                if( 0 >= m_Unit.NowStatus.HitPoint )
                {
                    SetAction( ACTION_KIND.DOWN );
                }
                else
                {
                    ResetAction();

                    m_ActionTime = 0.0f;
                }

                // 衝撃を受けた後、すり抜ける処置に変更
                rigidbody.collisionDetectionMode = CollisionDetectionMode.Discrete;
            }
        }
    }

    /// <summary>
    /// 復帰
    /// </summary>
    private void Revial()
    {
        // No motion is played. Stage 0 makes the unit invincible for 3 seconds, clears DOWN and
        // adds m_RevialHeal. After 1 second the heal number, the gauge and the colliders come back
        // and the unit returns to standby.
        if( 0 == m_ActionFlow )
        {
            m_ActionFlow = 1;
            m_ActionTime = 1.0f;
            m_Invincible = 3.0f;
            m_Unit.NowStatus.SetBadState( (int)Status.BAD_STATE.DOWN, false );
            // The HP is added now, but the number is shown only when the second has passed.
            BattleMath.SetHitPoint( m_Unit, m_RevialHeal );
        }
        else
        {
            if( 0.0f < m_ActionTime )
            {
                m_ActionTime -= m_BattleMain.DeltaTime();
                if( 0 > m_ActionTime )
                {
                    HealDamageDisp( m_RevialHeal );
                    m_HitPointGauge.SetHp( BattleMath.GetNowHpPercent( m_Unit ) );
                    m_ActionDownEnd = false;
                    // ActiveOn undoes what ActiveOff did when the unit went down.
                    ActiveOn();
                    ResetAction();

                    m_ActionTime = 0.0f;
                }
            }
        }
    }

    /// <summary>
    /// 特殊技（必殺技）
    /// </summary>
    private void SpecialSkill()
    {
        if( 0 == m_ActionFlow )
        {
            // m_ActionRunAttackChangeSpSkill, set by AISPSkill, swaps in the run-attack skill and
            // the ATTACK3 motion.
            if( true == m_ActionRunAttackChangeSpSkill )
            {
                // スキルデータを渡す
                m_Unit.NowStatus.NowSkill = m_Unit.NowStatus.RunAttackSkill;
            }
            else
            {
                // スキルデータを渡す
                m_Unit.NowStatus.NowSkill = m_Unit.NowStatus.SpecialSkill;
            }
            m_Unit.NowStatus.NowSkill.HitEffectNo = 1;
            // Skill type 5 marks the skill as special; ChainCheck and SetHitUnit read it on the
            // target side.
            m_Unit.NowStatus.NowSkill.SkillType = 5; // 必殺技
            foreach( var collsion in m_AttackCollsion )
            {
                collsion.SetDamageSkill( m_Unit.NowStatus.NowSkill );
            }

            // Attribute type 3 units notify BattleMain by message.
            if( 3 == m_Unit.Attribute.Type )
            {
                m_BattleMain.SendMessage( "SetWordBossSkill" );
            }

            if( Status.TYPE.CHARACTER == m_Unit.NowStatus.Type )
            {
                // Only characters start a chain, which multiplies their special-skill results
                // while BattleMain's chain count is non-zero.
                m_BattleMain.ChainStart();
            }

            // A skill with target type 6 and a known target first runs at the target (stages 3 and
            // 4) before the motion plays.
            if( 6 == m_Unit.NowStatus.NowSkill.Target && null != m_ApointObject )
            {
                m_ActionFlow = 3;
            }
            else
            {
                m_ActionFlow = 1;
            }
        }
        else if( 1 == m_ActionFlow )
        {
            if( true == m_ActionRunAttackChangeSpSkill )
            {
                m_Motion.SendMotionPlay( (int)MOTION.ATTACK3 );
                m_ActionFlow = 2;
            }
            else
            {
                // The motion is chosen from the part after the last '_' of the SP entry-skill id,
                // the same part that enabled the SP child during setup. A part other than 001 to
                // 005 plays no new motion but still moves on to stage 2.
                string[] skill = m_Unit.EntrySkill.GetEntrySkill( (int)EntrySkill.PATTERN.SP ).Split( '_' );
                string no = skill[skill.Length - 1];
                if( no.Equals( "001" ) )
                {
                    m_Motion.SendMotionPlay( (int)MOTION.SP_SKILL_01 );
                }
                else if( no.Equals( "002" ) )
                {
                    m_Motion.SendMotionPlay( (int)MOTION.SP_SKILL_02 );
                }
                else if( no.Equals( "003" ) )
                {
                    // Job 5 with the 003 special uses hit effect 3.
                    if( 5 == m_Unit.Attribute.Job )
                    {
                        m_Unit.NowStatus.NowSkill.HitEffectNo = 3;
                    }
                    m_Motion.SendMotionPlay( (int)MOTION.SP_SKILL_03 );
                }
                else if( no.Equals( "004" ) )
                {
                    m_Motion.SendMotionPlay( (int)MOTION.SP_SKILL_04 );
                }
                else if( no.Equals( "005" ) )
                {
                    m_Motion.SendMotionPlay( (int)MOTION.SP_SKILL_05 );
                }
                m_ActionFlow = 2;
            }
        }
        else if( 2 == m_ActionFlow )
        {
            if( true == m_Motion.IsPlaying() )
            {
                GetFallCheck();
            }
        }
        else if( 3 == m_ActionFlow )
        {
            // Stage 3 only starts the run motion and the 0.5-second grace period.
            m_Motion.SendMotionPlay( (int)MOTION.RUN );
            m_ActionFlow = 4;
            m_ActionTime = 0.5f;
        }
        else if( 4 == m_ActionFlow )
        {
            // Chases at twice MoveSpeed. Once within 3 units, the unit gets 0.5 seconds more.
            // Contact, a lost target or a downed target starts the motion at once.
            if( null != m_ApointObject )
            {
                if( null == m_ApointObject.GetComponentInParent<UnitMain>() )
                {
                    m_ActionFlow = 1;
                    return;
                }
                if( true == m_ApointObject.GetComponentInParent<UnitMain>().Unit.NowStatus.GetBadState( (int)Status.BAD_STATE.DOWN ) )
                {
                    m_ActionFlow = 1;
                    return;
                }

                // 座標の方向をベクトルから算出
                Vector3 v = m_ApointObject.GetComponentInParent<UnitMain>().GetPos();
                float x0 = v.x - GetPos().x;
                float z0 = v.z - GetPos().z;
                float atan = Mathf.Atan2( x0, z0 );

                float x1 = Mathf.Sin( atan ) * ( m_Unit.NowStatus.MoveSpeed * 2.0f );
                float z1 = Mathf.Cos( atan ) * ( m_Unit.NowStatus.MoveSpeed * 2.0f );

                Move( new Vector3( x1, 0, z1 ) );

                float dis = Vector3.Distance( transform.localPosition, v );
                if( 3.0f > dis )
                {
                    m_ActionTime -= m_BattleMain.DeltaTime();
                    if( 0.0f > m_ActionTime )
                    {
                        m_ActionFlow = 1;
                    }
                }

                // 指定オブジェクトにヒットしたら終了
                if( true == m_ApointHit )
                {
                    m_ActionFlow = 1;
                }
            }
            else
            {
                m_ActionFlow = 1;
            }
        }
    }

    /// <summary>
    /// 勝利
    /// </summary>
    private void Victory()
    {
        // 流れが最初だったら有効
        if( 0 == m_ActionFlow )
        {
            // Plays once and then holds; nothing in this class ends VICTORY.
            m_Motion.SendMotionPlay( (int)MOTION.VICTORY );
            m_ActionFlow = 1;
        }
    }

    // 再度ターゲットを選択する時
    private void Find()
    {
        // 流れが最初だったら有効
        if( 0 == m_ActionFlow )
        {
            m_Motion.SendMotionPlay( (int)MOTION.FIND );
            m_ActionFlow = 1;
        }
        else if( 1 == m_ActionFlow )
        {
            // After the find motion, the unit switches to TARGET_RUN on m_ApointObject.
            if( true == m_Motion.IsPlaying() )
            {
                SetAction( ACTION_KIND.TARGET_RUN );
                return;
            }
        }
    }

    // 回復魔法
    private void Heal()
    {
        // 流れが最初だったら有効
        if( 0 == m_ActionFlow )
        {
            // Runs toward the ally for up to 1.5 seconds or until contact, then casts the heal
            // skill through the hit boxes. It ends when the motion reports playing. A missing or
            // downed ally cancels it.
            m_Motion.SendMotionPlay( (int)MOTION.RUN );
            m_ActionFlow = 1;
            m_ActionTime = 1.5f;
        }
        else if( 1 == m_ActionFlow )
        {
            // アポイントした対象が行動不明だったら終了
            if( null == m_ApointObject )
            {
                ResetAction();
                return;
            }
            if( null == m_ApointObject.GetComponentInParent<UnitMain>() )
            {
                ResetAction();
                return;
            }
            if( true == m_ApointObject.GetComponentInParent<UnitMain>().Unit.NowStatus.GetBadState( (int)Status.BAD_STATE.DOWN ) )
            {
                ResetAction();
                return;
            }

            // 座標の方向をベクトルから算出
            Vector3 v = m_ApointObject.GetComponentInParent<UnitMain>().GetPos();
            float x0 = v.x - GetPos().x;
            float z0 = v.z - GetPos().z;
            float atan = Mathf.Atan2( x0, z0 );

            float x1 = Mathf.Sin( atan ) * ( m_Unit.NowStatus.MoveSpeed * 2.0f );
            float z1 = Mathf.Cos( atan ) * ( m_Unit.NowStatus.MoveSpeed * 2.0f );

            Move( new Vector3( x1, 0, z1 ) );

            // 時間を加算
            m_ActionTime -= m_BattleMain.DeltaTime();
            // The heal is cast when time runs out even if the ally was not reached.
            if( 0.0f > m_ActionTime )
            {
                // スキルデータを渡す
                m_Unit.NowStatus.NowSkill = m_Unit.NowStatus.HealSkill;
                foreach( var collsion in m_AttackCollsion )
                {
                    collsion.SetDamageSkill( m_Unit.NowStatus.NowSkill );
                }

                m_Motion.SendMotionPlay( (int)MOTION.HEAL );
                m_ActionFlow = 2;
            }
            else
            {
                // 指定オブジェクトにヒットしたら終了
                if( true == m_ApointHit )
                {
                    // スキルデータを渡す
                    m_Unit.NowStatus.NowSkill = m_Unit.NowStatus.HealSkill;
                    foreach( var collsion in m_AttackCollsion )
                    {
                        collsion.SetDamageSkill( m_Unit.NowStatus.NowSkill );
                    }

                    m_Motion.SendMotionPlay( (int)MOTION.HEAL );
                    m_ActionFlow = 2;
                }
            }
        }
        else if( 2 == m_ActionFlow )
        {
            if( true == m_Motion.IsPlaying() )
            {
                ResetAction();
            }
        }
    }

    // 回復魔法
    private void HealSkill()
    {
        // Casts the heal skill at once, without moving.
        if( 0 == m_ActionFlow )
        {
            m_ActionFlow = 1;
            // スキルデータを渡す
            m_Unit.NowStatus.NowSkill = m_Unit.NowStatus.HealSkill;
            foreach( var collsion in m_AttackCollsion )
            {
                collsion.SetDamageSkill( m_Unit.NowStatus.NowSkill );
            }

            m_Motion.SendMotionPlay( (int)MOTION.HEAL );
        }
        else
        {
            if( true == m_Motion.IsPlaying() )
            {
                ResetAction();
            }
        }
    }

    private void HelpRun()
    {
        // 流れが最初だったら有効
        if( 0 == m_ActionFlow )
        {
            m_Motion.SendMotionPlay( (int)MOTION.RUN );
            m_ActionFlow = 1;
        }
        else if( 1 == m_ActionFlow )
        {
            // アポイントした対象が行動不明だったら終了
            if( null == m_ApointObject )
            {
                ResetAction();
                return;
            }
            if( null == m_ApointObject.GetComponentInParent<UnitMain>() )
            {
                ResetAction();
                return;
            }
            if( true == m_ApointObject.GetComponentInParent<UnitMain>().Unit.NowStatus.GetBadState( (int)Status.BAD_STATE.DOWN ) )
            {
                ResetAction();
                return;
            }

            // 座標の方向をベクトルから算出
            Vector3 v = m_ApointObject.GetComponentInParent<UnitMain>().GetPos();
            float x0 = v.x - GetPos().x;
            float z0 = v.z - GetPos().z;
            float atan = Mathf.Atan2( x0, z0 );

            float x1 = Mathf.Sin( atan ) * ( m_Unit.NowStatus.MoveSpeed * 2.0f );
            float z1 = Mathf.Cos( atan ) * ( m_Unit.NowStatus.MoveSpeed * 2.0f );

            // The distance checked below is measured before this step. The run ends within 2
            // units, the same distance below which AIHelp does not start it.
            Move( new Vector3( x1, 0, z1 ) );

            // 座標の方向と自分の位置が限界突破行為内なら終了
            if( 2.0f > Mathf.Sqrt( x0 * x0 + z0 * z0 ) )
            {
                ResetAction();
            }
        }
    }

    // 通常時行動阻害状態
    private void Bad()
    {
        // 流れが最初だったら有効
        if( 0 == m_ActionFlow )
        {
            // Characters lie in the down motion and other units stand. BAD has no exit of its own;
            // BadStatusReset or another forced change replaces it.
            if( Status.TYPE.CHARACTER == m_Unit.NowStatus.Type )
            {
                m_Motion.SendMotionPlay( (int)MOTION.DOWN );
            }
            else
            {
                m_Motion.SendMotionPlay( (int)MOTION.STADY );
            }
            m_ActionFlow = 1;
        }
    }

    // 強制回復
    public void CompelHeal()
    {
        // 自分の状態が危険だったら返す
        if( true == m_Unit.NowStatus.GetBadState( (int)Status.BAD_STATE.DOWN ) )
        {
            return;
        }
        // 回復を阻害する状態だったら返す
        if( true == m_Unit.NowStatus.GetGoodState( (int)Status.GOOD_STATE.NOHEAL ) )
        {
            return;
        }

	    // Heals 20 percent of max HP, truncated: 1234 max HP gives 246.
	    int heal = (int)(m_Unit.NowStatus.MaxHitPoint * 0.2f);
        BattleMath.SetHitPoint( m_Unit, heal );
        HealDamageDisp( heal );
        HealEffect();
        m_HitPointGauge.SetHp( BattleMath.GetNowHpPercent( m_Unit ) );
    }

    // 強制状態異常回復
    public void CompelMedical()
    {
        // 自分の状態が危険だったら返す
        if( true == m_Unit.NowStatus.GetBadState( (int)Status.BAD_STATE.DOWN ) )
        {
            return;
        }

        // Clears bad states even under NOHEAL; only a downed unit is refused.
        AllBadStatusReset();
        MedicalEffect();
    }

    // 体力を最大まで回復
    public void SetMaxGaugeHp()
    {
        // 自分の状態が危険だったら返す
        if( true == m_Unit.NowStatus.GetBadState( (int)Status.BAD_STATE.DOWN ) )
        {
            return;
        }

        // 回復を阻害する状態だったら返す
        if( true == m_Unit.NowStatus.GetGoodState( (int)Status.GOOD_STATE.NOHEAL ) )
        {
            return;
        }

        // 最大HPと同じ数値を入れて最大状態にする
        int heal = m_Unit.NowStatus.MaxHitPoint;
        BattleMath.SetHitPoint( m_Unit, heal );
        m_HitPointGauge.SetHp( BattleMath.GetNowHpPercent( m_Unit ) );
    }

    // リスタート時に状態を処理させる
    private void Restart()
    {
        // Reapplies the side effects of states stored in the Unit data that live on this component
        // rather than in the status: the taunt target (looked up by id), motion speed, motion
        // pause, size and the down pose.
        for( int i = 0; i < (int)Status.BAD_STATE.MAX; i++ )
        {
            if( false == m_Unit.NowStatus.GetBadState( i ) )
            {
                continue;
            }

            // 他にも色々状態異常で変更になる
            switch( i )
            {
            case (int)Status.BAD_STATE.HATE_RATING:// 挑発
                // The taunt target is found again by its stored id, and the chase restarts through
                // FIND.
                m_HateTegetObject = m_BattleMain.GetSeachObject( m_Unit.NowStatus.HateTegetObjectID );
                m_AIStatus = AI_STATUS.NON;
                m_AINowNo = 0;
                SetAction( ACTION_KIND.FIND );
                break;

            case (int)Status.BAD_STATE.MOVESPEED_DOWN:// 移動遅延
                m_Motion.SpeedChange( m_BattleMain.GetBattleSpeed + m_Unit.NowStatus.ActionSpeed - 1.0f );
                break;

            case (int)Status.BAD_STATE.STOP:// モーション停止
                m_Motion.Pause();
                break;

            case (int)Status.BAD_STATE.CARNIVAL:// サイズを戻す
                if( 0.0f > transform.localScale.x )
                {
                    transform.localScale = new Vector3( -m_Unit.NowStatus.UnitSize, m_Unit.NowStatus.UnitSize, 1 );
                }
                else
                {
                    transform.localScale = new Vector3( m_Unit.NowStatus.UnitSize, m_Unit.NowStatus.UnitSize, 1 );
                }
                break;

            case (int)Status.BAD_STATE.DOWN:// ダウン
                // A down state is restored directly, bypassing SetAction, with the colliders off
                // and the down end already reached.
                m_Motion.SendMotionPlay( (int)MOTION.DOWN );
                m_ActionNowNo = ACTION_KIND.DOWN;
                ActiveOff();
                m_ActionDownEnd = true;
                break;
            }

            // Only states with a positive remaining time get their icon back.
            float time = m_Unit.NowStatus.GetBadStateTime( i );
            if( 0.0f < time )
            {
                m_BallonMotion.SetBadIcon( i );
            }
        }

        for( int i = 0; i < (int)Status.GOOD_STATE.MAX; i++ )
        {
            if( false == m_Unit.NowStatus.GetGoodState( i ) )
            {
                continue;
            }

            switch( i )
            {
            // NOHEAL also recomputes the motion speed here.
            case (int)Status.GOOD_STATE.NOHEAL:
                m_Motion.SpeedChange( m_BattleMain.GetBattleSpeed + m_Unit.NowStatus.ActionSpeed - 1.0f );
                break;
            case (int)Status.GOOD_STATE.TRAP: // トラップ
                m_GimmickSeachCollider.enabled = true;
                break;
            }

            float time = m_Unit.NowStatus.GetGoodStateTime( i );
            if( 0.0f < time )
            {
                m_BallonMotion.SetGoodIcon( i );
            }
        }

        // Refreshes the gauge from the restored HP.
        m_HitPointGauge.SetHp( BattleMath.GetNowHpPercent( m_Unit ) );
    }

    private void GetFallCheck()
    {
        // Once m_FallFalg is set, the end of each attack downs the unit, counts it as cleared and
        // starts the flinch. Otherwise the unit returns to standby.
        if( m_FallFalg )
        {
            m_Unit.NowStatus.SetBadState( (int)Status.BAD_STATE.DOWN, true );

            // 撃破数やクリア情報を作成
            if( Status.TYPE.GIMMICK == m_Unit.NowStatus.Type )
            {
                BattleData.GetBattleInfo().ClearGimmickCount++;
            }
            else if( Status.TYPE.ENEMY == m_Unit.NowStatus.Type )
            {
                BattleData.GetBattleInfo().ClearEnemyCount++;
                m_BattleMain.ClearEnemy = this;
            }
            SetAction( ACTION_KIND.BEND_BACKWARD );
        }
        else
        {
            ResetAction();
        }
    }

    public void InitAfterShortStory()
    {
        // 怯みから通常モーションへ戻し操作可能に
        m_Motion.SendMotionPlay((int)MOTION.STADY);

        // ゲージ削除
        if (null != m_HitPointGauge)
        {
            // The HP gauge object is destroyed, not hidden.
            GameObject.Destroy(m_HitPointGauge.gameObject);
        }

        // 向きを強制
        ChangeLook(Status.LOOK.LEFT);

        // ﾊﾞﾙｰﾝ
        m_BallonMotion.DeleteIconAll();

        // ロックオンを外す
        LockOnDetachObject();
    }

    /// <summary>
    /// コンボ状態か確認
    /// </summary>
    /// <param name="unit"></param>
    /// <returns></returns>
    private bool ChainCheck( Unit unit )
    {
        // キャラクターじゃなかったらはじく
        if( Status.TYPE.CHARACTER != unit.NowStatus.Type )
        {
            // Chains apply only to characters using a special skill (type 5) while BattleMain's
            // chain count is non-zero. BattleData.GetChainNumber supplies the multiplier.
            return false;
        }
        // 必殺技じゃなかったらはじく
        if( 5 != unit.NowStatus.NowSkill.SkillType )
        {
            return false;
        }
        if( 0 == m_BattleMain.ChainNumber )
        {
            return false;
        }
        return true;
    }

    // ガードスキル（みかわし）
    public void GardSkill( int lv )
    {
        // Level 3 or higher revives a downed unit at full HP, and otherwise clears bad states and
        // heals to full. Lower levels skip downed or NOHEAL units and heal 20 percent (level 1) or
        // 50 percent (level 2, which also clears bad states). Example: level 2 on 800 max HP heals
        // 400.
        if( 3 <= lv )
        {
            // 戦闘不能状態から復活
            if( true == m_Unit.NowStatus.GetBadState( (int)Status.BAD_STATE.DOWN ) )
            {
                SetRevial( true );
            }
            // 初期状態
            else
            {
                AllBadStatusReset();
                BattleMath.SetHitPoint( m_Unit, m_Unit.NowStatus.MaxHitPoint );
                HealDamageDisp( m_Unit.NowStatus.MaxHitPoint );
                HealEffect();
                m_HitPointGauge.SetHp( BattleMath.GetNowHpPercent( m_Unit ) );
            }
        }
        else
        {
            // 戦闘不能状態なら回復させない
            if( true == m_Unit.NowStatus.GetBadState( (int)Status.BAD_STATE.DOWN ) )
            {
                return;
            }

            // 回復を阻害する状態だったら返す
            if( true == m_Unit.NowStatus.GetGoodState( (int)Status.GOOD_STATE.NOHEAL ) )
            {
                return;
            }

            // レベルが上がるごとに変動値が増加
            float value = 0.0f;
            if( 1 == lv )
            {
                value = 0.2f;
            }
            else if( 2 == lv )
            {
                value = 0.5f;
            }

	        // The fraction is truncated; level 1 on 999 max HP heals 199.
	        int heal = (int)(m_Unit.NowStatus.MaxHitPoint * value);
            BattleMath.SetHitPoint( m_Unit, heal );
            HealDamageDisp( heal );
            HealEffect();
            m_HitPointGauge.SetHp( BattleMath.GetNowHpPercent( m_Unit ) );

            if( 2 <= lv )
            {
                // Lv2はすべてのバットステータス回復
                AllBadStatusReset();
            }
        }
    }

    /******************/
    /*   エフェクト   */
    /******************/

    /// <summary>
    /// ダメージオブジェクト作成
    /// </summary>
    /// <param name="num"></param>
    private void DamageDisp( int num )
    {
        // Every popup is placed at half the box height above the motion transform.
        GameObject obj = (GameObject)Instantiate( m_BattleCommon.DamageObj );
        Color color;
        Vector3 boxSize = m_BoxCollider.size;
        // A negative number shows MISS.
        if( 0 > num )
        {
            obj.GetComponentInChildren<DamageFont>().MissStart( GetComponentInChildren<UnitMain>(), m_Motion.transform, boxSize.y * 0.5f );
        }
        else
        {
            if( BattleMath.Critical )
            {
                // Colour: damage to players is grey whatever the hit. Otherwise BattleMath.Attr
                // picks the red tone, and the rest are yellow for criticals and pale cyan for
                // normal hits.
                if( Status.TYPE.PLAYER == m_Unit.NowStatus.Type )
                {
                    color = new Color( 0.6f, 0.6f, 0.6f );
                }
                else if( BattleMath.Attr )
                {
                    color = new Color( 0.8f, 0.23f, 0.42f );
                }
                else
                {
                    color = new Color( 0.85f, 0.81f, 0.18f );
                }
                obj.GetComponentInChildren<DamageFont>().CriticalStart( GetComponentInChildren<UnitMain>(), m_Motion.transform, num, color, boxSize.y * 0.5f );
            }
            else
            {
                if( Status.TYPE.PLAYER == m_Unit.NowStatus.Type )
                {
                    color = new Color( 0.6f, 0.6f, 0.6f );
                }
                else if( BattleMath.Attr )
                {
                    color = new Color( 0.8f, 0.23f, 0.42f );
                }
                else
                {
                    color = new Color( 0.84f, 1.0f, 1.0f );
                }
                obj.GetComponentInChildren<DamageFont>().Start( GetComponentInChildren<UnitMain>(), m_Motion.transform, num, color, boxSize.y * 0.5f );
            }
        }
    }

    /// <summary>
    /// 回復オブジェクト作成
    /// </summary>
    /// <param name="num"></param>
    private void HealDamageDisp( int num )
    {
        // Heal and regeneration numbers share the green tone but use different DamageFont starts.
        GameObject obj = (GameObject)Instantiate( m_BattleCommon.DamageObj );
        Color color = new Color( 0.52f, 0.90f, 0.40f );
        Vector3 boxSize = m_BoxCollider.size;
        obj.GetComponentInChildren<DamageFont>().HealStart( GetComponentInChildren<UnitMain>(), m_Motion.transform, num, color, boxSize.y * 0.5f );
    }

    /// <summary>
    /// 回復オブジェクト作成
    /// </summary>
    /// <param name="num"></param>
    private void RegenDamageDisp( int num )
    {
        GameObject obj = (GameObject)Instantiate( m_BattleCommon.DamageObj );
        Color color = new Color( 0.52f, 0.90f, 0.40f );
        Vector3 boxSize = m_BoxCollider.size;
        obj.GetComponentInChildren<DamageFont>().RegenStart( GetComponentInChildren<UnitMain>(), m_Motion.transform, num, color, boxSize.y * 0.5f );
    }

    /// <summary>
    /// スリップダメージオブジェクト作成
    /// </summary>
    /// <param name="num"></param>
    private void SlipDamageDisp( int num )
    {
        // Slip damage from poison, heat and curse uses its own purple popup.
        GameObject obj = (GameObject)Instantiate( m_BattleCommon.DamageObj );
        Color color = new Color( 0.258f, 0.113f, 0.529f );
        Vector3 boxSize = m_BoxCollider.size;
        obj.GetComponentInChildren<DamageFont>().SlipStart( GetComponentInChildren<UnitMain>(), m_Motion.transform, num, color, boxSize.y * 0.5f );
    }

    /// <summary>
    /// ヒットエフェクト
    /// </summary>
    private void HitEffect( int no )
    {
        // Effect prefabs are cloned from BattleCommon, activated and then played at the unit.
        GameObject obj = (GameObject)Instantiate( m_BattleCommon.HitEffect( no ) );
        obj.SetActive( true );

        Vector3 pos = transform.position;
        Vector3 boxSize = m_BoxCollider.size;
        // Adds a random vertical offset of -0.3 to 0.2 around half the box height; the float
        // Random.Range includes both ends.
        pos.y += Random.Range( -0.3f, 0.2f ) + boxSize.y * 0.5f;

        obj.GetComponentInChildren<BattleParticle>().Play( GetComponentInChildren<UnitMain>(), pos, false );
    }

    /// <summary>
    /// ガードエフェクト
    /// </summary>
    private void GardEffect()
    {
        GameObject obj = (GameObject)Instantiate( m_BattleCommon.GardEffect );
        obj.SetActive( true );

        Vector3 pos = transform.position;
        Vector3 boxSize = m_BoxCollider.size;

        pos.y += boxSize.y * 0.5f; // Y軸位置を少し上
        // The effect is placed half a box width ahead according to facing, and facing RIGHT also
        // turns it -90 degrees about y.
        if( Status.LOOK.RIGHT == m_Unit.NowStatus.Look )
        {
            pos.x += boxSize.x * 0.5f; // X軸位置を前方へ
            obj.transform.eulerAngles = new Vector3( 0, -90.0f, 0 );
        }
        else if( Status.LOOK.LEFT == m_Unit.NowStatus.Look )
        {
            pos.x -= boxSize.x * 0.5f; // X軸位置を前方へ
        }

        obj.GetComponentInChildren<BattleParticle>().Play( GetComponentInChildren<UnitMain>(), pos, false );
    }

    /// <summary>
    /// 回復エフェクト
    /// </summary>
    private void HealEffect()
    {
        // Follows the motion transform at zero offset.
        GameObject obj = (GameObject)Instantiate( m_BattleCommon.HealEffect );
        obj.SetActive( true );
        obj.GetComponentInChildren<BattleParticle>().PlayFollow( GetComponentInChildren<UnitMain>(), m_Motion.transform, new Vector3(), false );
    }

    /// <summary>
    /// メディカルエフェクト
    /// </summary>
    private void MedicalEffect()
    {
        GameObject obj = (GameObject)Instantiate( m_BattleCommon.MedicalEffect );
        obj.SetActive( true );
        obj.GetComponentInChildren<BattleParticle>().PlayFollow( GetComponentInChildren<UnitMain>(), m_Motion.transform, new Vector3(), false );
    }

    /// <summary>
    /// ステータスアップエフェクト
    /// </summary>
    private void StatusUpEffect()
    {
        GameObject obj = (GameObject)Instantiate( m_BattleCommon.StatusUpEffect );
        obj.SetActive( true );
        obj.GetComponentInChildren<BattleParticle>().PlayFollow( GetComponentInChildren<UnitMain>(), m_Motion.transform, new Vector3(), false );
    }

    /// <summary>
    /// ステータスダウンエフェクト
    /// </summary>
    private void StatusDownEffect()
    {
        GameObject obj = (GameObject)Instantiate( m_BattleCommon.StatusDownEffect );
        obj.SetActive( true );
        obj.GetComponentInChildren<BattleParticle>().PlayFollow( GetComponentInChildren<UnitMain>(), m_Motion.transform, new Vector3(), false );
    }

    #region バトルステータス系

    /// <summary>
    /// ポイズンエフェクト
    /// </summary>
    private void PoizonEffect()
    {
        // Status effects follow the motion transform at full box height. Paralysis and blind use
        // half height, and stop and revival use the BattleParticleMotion player.
        GameObject obj = (GameObject)Instantiate( m_BattleCommon.GetBadStatusEffect( (int)Status.BAD_STATE.POIZON ) );
        Vector3 offset = new Vector3( 0.0f, m_BoxCollider.size.y, 0.0f );
        obj.SetActive( true );
        obj.GetComponentInChildren<BattleParticle>().PlayFollow( GetComponentInChildren<UnitMain>(), m_Motion.transform, offset, false );
    }

    /// <summary>
    /// スタンエフェクト
    /// </summary>
    private void StunEffect()
    {
        GameObject obj = (GameObject)Instantiate( m_BattleCommon.GetBadStatusEffect( (int)Status.BAD_STATE.STUN ) );
        Vector3 offset = new Vector3( 0.0f, m_BoxCollider.size.y, 0.0f );
        obj.SetActive( true );
        obj.GetComponentInChildren<BattleParticle>().PlayFollow( GetComponentInChildren<UnitMain>(), m_Motion.transform, offset, false );
    }

    /// <summary>
    /// スリープエフェクト
    /// </summary>
    private void SleepEffect()
    {
        GameObject obj = (GameObject)Instantiate( m_BattleCommon.GetBadStatusEffect( (int)Status.BAD_STATE.SLEEP ) );
        Vector3 offset = new Vector3( 0.0f, m_BoxCollider.size.y, 0.0f );
        obj.SetActive( true );
        obj.GetComponentInChildren<BattleParticle>().PlayFollow( GetComponentInChildren<UnitMain>(), m_Motion.transform, offset, false );
    }

    /// <summary>
    /// ストップエフェクト
    /// </summary>
    private void StopEffect()
    {
        GameObject obj = (GameObject)Instantiate( m_BattleCommon.GetBadStatusEffect( (int)Status.BAD_STATE.STOP ) );
        Vector3 offset = new Vector3( 0.0f, m_BoxCollider.size.y, 0.0f );
        obj.SetActive( true );
        // The BattleParticleMotion player takes 1 as its last argument here and in RevialEffect.
        obj.GetComponentInChildren<BattleParticleMotion>().PlayFollow( GetComponentInChildren<UnitMain>(), m_Motion.transform, offset, 1 );
    }

    /// <summary>
    /// フリーズエフェクト
    /// </summary>
    private void FreezEffect()
    {
        GameObject obj = (GameObject)Instantiate( m_BattleCommon.GetBadStatusEffect( (int)Status.BAD_STATE.FREEZE ) );
        Vector3 offset = new Vector3( 0.0f, m_BoxCollider.size.y, 0.0f );
        obj.SetActive( true );
        obj.GetComponentInChildren<BattleParticle>().PlayFollow( GetComponentInChildren<UnitMain>(), m_Motion.transform, offset, false );
    }

    /// <summary>
    /// カーニバルエフェクト
    /// </summary>
    private void CarnivalEffect()
    {
        GameObject obj = (GameObject)Instantiate( m_BattleCommon.GetBadStatusEffect( (int)Status.BAD_STATE.CARNIVAL ) );
        Vector3 offset = new Vector3( 0.0f, m_BoxCollider.size.y, 0.0f );
        obj.SetActive( true );
        obj.GetComponentInChildren<BattleParticle>().PlayFollow( GetComponentInChildren<UnitMain>(), m_Motion.transform, offset, false );
    }

    /// <summary>
    /// パラライズエフェクト
    /// </summary>
    private void ParalysisEffect()
    {
        GameObject obj = (GameObject)Instantiate( m_BattleCommon.GetBadStatusEffect( (int)Status.BAD_STATE.PARARYSIS ) );
        Vector3 offset = new Vector3( 0.0f, m_BoxCollider.size.y*0.5f, 0.0f );
        obj.SetActive( true );
        obj.GetComponentInChildren<BattleParticle>().PlayFollow( GetComponentInChildren<UnitMain>(), m_Motion.transform, offset, false );
    }

    /// <summary>
    /// 暗黒エフェクト
    /// </summary>
    private void BlindEffect()
    {
        GameObject obj = (GameObject)Instantiate( m_BattleCommon.GetBadStatusEffect( (int)Status.BAD_STATE.BLIND ) );
        Vector3 offset = new Vector3( 0.0f, m_BoxCollider.size.y*0.5f, 0.0f );
        obj.SetActive( true );
        obj.GetComponentInChildren<BattleParticle>().PlayFollow( GetComponentInChildren<UnitMain>(), m_Motion.transform, offset, false );
    }

    /// <summary>
    /// 灼熱エフェクト
    /// </summary>
    private void HeatEffect()
    {
        GameObject obj = (GameObject)Instantiate( m_BattleCommon.GetBadStatusEffect( (int)Status.BAD_STATE.HEAT ) );
        Vector3 offset = new Vector3( 0.0f, m_BoxCollider.size.y, 0.0f );
        obj.SetActive( true );
        obj.GetComponentInChildren<BattleParticle>().PlayFollow( GetComponentInChildren<UnitMain>(), m_Motion.transform, offset, false );
    }

    /// <summary>
    /// 呪怨
    /// </summary>
    private void CurseEffect()
    {
        GameObject obj = (GameObject)Instantiate( m_BattleCommon.GetBadStatusEffect( (int)Status.BAD_STATE.CURSE ) );
        Vector3 offset = new Vector3( 0.0f, m_BoxCollider.size.y, 0.0f );
        obj.SetActive( true );
        obj.GetComponentInChildren<BattleParticle>().PlayFollow( GetComponentInChildren<UnitMain>(), m_Motion.transform, offset, false );
    }

    #endregion

    #region 良いステータス系

    /// <summary>
    /// 報復エフェクト
    /// </summary>
    /// <param name="v2"></param>
    private void RiesEffect( Vector3 v2 )
    {
        // 回復を阻害する状態だったら返す
        if( true == m_Unit.NowStatus.GetGoodState( (int)Status.GOOD_STATE.NOHEAL ) )
        {
            return;
        }

        // Runs on the attacker via SendMessage. It travels between v2, the struck unit's centre,
        // and this unit's centre over 0.5 seconds, and NOHEAL suppresses it like the drain itself.
        GameObject obj = (GameObject)Instantiate( m_BattleCommon.GetGoodStatusEffect( (int)Status.GOOD_STATE.RIVES ) );
        Vector3 pos = transform.position;
        Vector3 boxSize = m_BoxCollider.size;
        pos += new Vector3( 0.0f, boxSize.y*0.5f, 0.0f );
        obj.SetActive( true );
        obj.GetComponentInChildren<BattleParticle>().PlayMove( GetComponentInChildren<UnitMain>(), v2, pos, 0.5f );
    }

    /// <summary>
    /// 恵みエフェクト
    /// </summary>
    /// <param name="v2"></param>
    private void GainEffect( Vector3 v2 )
    {
        // Same travel as RiesEffect, but without a NOHEAL check.
        GameObject obj = (GameObject)Instantiate( m_BattleCommon.GetGoodStatusEffect( (int)Status.GOOD_STATE.SPGAIN ) );
        Vector3 pos = transform.position;
        Vector3 boxSize = m_BoxCollider.size;
        pos += new Vector3( 0.0f, boxSize.y*0.5f, 0.0f );
        obj.SetActive( true );
        obj.GetComponentInChildren<BattleParticle>().PlayMove( GetComponentInChildren<UnitMain>(), v2, pos, 0.5f );
    }

    /// <summary>
    /// リバイバルエフェクト
    /// </summary>
    private void RevialEffect()
    {
        // Played both for revival hits and for SetRevial.
        GameObject obj = (GameObject)Instantiate( m_BattleCommon.GetGoodStatusEffect( (int)Status.GOOD_STATE.REVIVAL ) );
        Vector3 offset = new Vector3( 0.0f, m_BoxCollider.size.y, 0.0f );
        obj.SetActive( true );
        obj.GetComponentInChildren<BattleParticleMotion>().PlayFollow( GetComponentInChildren<UnitMain>(), m_Motion.transform, offset, 1 );
    }

    /// <summary>
    /// 報復エフェクト
    /// </summary>
    private void RevengeEffect()
    {
        GameObject obj = (GameObject)Instantiate( m_BattleCommon.GetGoodStatusEffect( (int)Status.GOOD_STATE.REVENGE ) );
        Vector3 offset = new Vector3( 0.0f, m_BoxCollider.size.y, 0.0f );
        obj.SetActive( true );
        obj.GetComponentInChildren<BattleParticle>().PlayFollow( GetComponentInChildren<UnitMain>(), m_Motion.transform, offset, false );
    }

    /// <summary>
    /// バリアエフェクト
    /// </summary>
    private void BarrierEffect()
    {
        GameObject obj = (GameObject)Instantiate( m_BattleCommon.GetGoodStatusEffect( (int)Status.GOOD_STATE.BARRIER ) );
        Vector3 offset = new Vector3( 0.0f, m_BoxCollider.size.y, 0.0f );
        obj.SetActive( true );
        obj.GetComponentInChildren<BattleParticle>().PlayFollow( GetComponentInChildren<UnitMain>(), m_Motion.transform, offset, false );
    }

    /// <summary>
    /// 風エフェクト
    /// </summary>
    private void WindEffect()
    {
        GameObject obj = (GameObject)Instantiate( m_BattleCommon.GetGoodStatusEffect( (int)Status.GOOD_STATE.WIND ) );
        Vector3 offset = new Vector3( 0.0f, m_BoxCollider.size.y, 0.0f );
        obj.SetActive( true );
        obj.GetComponentInChildren<BattleParticle>().PlayFollow( GetComponentInChildren<UnitMain>(), m_Motion.transform, offset, false );
    }

    /// <summary>
    /// 集中エフェクト
    /// </summary>
    private void ConcentrateEffect()
    {
        // Follows at half the box height and is the only effect here that passes true as the last
        // argument.
        GameObject obj = (GameObject)Instantiate( m_BattleCommon.ConcentrateEffect );
        Vector3 offset = new Vector3( 0.0f, m_BoxCollider.size.y*0.5f, 0.0f );
        obj.SetActive( true );
        obj.GetComponentInChildren<BattleParticle>().PlayFollow( GetComponentInChildren<UnitMain>(), m_Motion.transform, offset, true );
    }

    #endregion

    // ゴールを設定
    public void SetGoal()
    {
        // Switches Update to GOAL, where only the current action continues. Players also show the
        // clear speech.
        m_Sequence = SEQUENCE.GOAL;
        if( Status.TYPE.PLAYER == m_Unit.NowStatus.Type )
        {
            m_BattleMain.SetWindowData( m_Unit, BattleSpeech.TYPE.CLAER );
        }
    }

    public void SetClearMotion()
    {
        // Players try VICTORY, and enemies and gimmicks that are still standing return to standby.
        // SetAction's rules still apply, so a unit in a locked action keeps it.
        if( Status.TYPE.PLAYER == m_Unit.NowStatus.Type )
        {
            SetAction( ACTION_KIND.VICTORY );
        }
        else if( Status.TYPE.ENEMY == m_Unit.NowStatus.Type )
        {
            if( false == m_Unit.NowStatus.GetBadState( (int)Status.BAD_STATE.DOWN ) )
            {
                SetAction( ACTION_KIND.STADY );
            }

        }
        else if( Status.TYPE.GIMMICK == m_Unit.NowStatus.Type )
        {
            if( false == m_Unit.NowStatus.GetBadState( (int)Status.BAD_STATE.DOWN ) )
            {
                SetAction( ACTION_KIND.STADY );
            }
        }
    }

    /// <summary>
    /// Update does nothing in RESET, so the unit stops updating.
    /// </summary>
    public void SetReset()
    {
        m_Sequence = SEQUENCE.RESET;
    }

    /// <summary>
    /// Two seconds of pulsing, with brightness rising 0.05 per frame at first.
    /// </summary>
    private void UnitShineStart()
    {
        m_ShineTime = 2.0f;
        m_ShineAdd = 0.05f;
    }

    private void UnitShineend()
    {
        foreach( var sprite in m_SpriteRender )
        {
            if( null == sprite )
            {
                continue;
            }

            // Every sprite is set to white, not to the colours saved in Start.
            sprite.material.color = new Color( 1.0f, 1.0f, 1.0f );
        }

        m_ShineTime = 0.0f;
        m_ShineAdd = 0.0f;
    }

    private void UnitShineUpdate()
    {
        // The timer counts down in battle seconds and is clamped at zero, so the frame that
        // reaches zero restores the saved colours.
        if( 0.0f < m_ShineTime)
        {
            m_ShineTime -= m_BattleMain.DeltaTime();
            if( 0.0f > m_ShineTime )
            {
                m_ShineTime = 0.0f;
            }

            for(int i = 0; i < m_SpriteRender.Length; i++ )
            {
                var sprite = m_SpriteRender[i];
                if( null == sprite )
                {
                    continue;
                }
                if( m_ShineTime == 0.0f )
                {
                    sprite.material.color = m_SpriteColor[i];
                }
                else
                {
                    // Adds m_ShineAdd to all three channels. The step is shared by all sprites and
                    // changes sign when a sprite's red channel passes 3.0 or falls below 1.0.
                    // Starting from 1.0, a full rise takes 40 frames.
                    sprite.material.color = new Color( sprite.material.color.r + m_ShineAdd, sprite.material.color.g + m_ShineAdd, sprite.material.color.b + m_ShineAdd );

                    if( 3.0f < sprite.material.color.r )
                    {
                        sprite.material.color = new Color( 3.0f, 3.0f, 3.0f );
                        m_ShineAdd *= -1.0f;
                    }

                    if( 1.0f > sprite.material.color.r )
                    {
                        sprite.material.color = new Color( 1.0f, 1.0f, 1.0f );
                        m_ShineAdd *= -1.0f;
                    }
                }
            }
        }
    }

    // AI
    private void AIUpdate()
    {
        // The cooldowns tick even on frames when the AI is blocked below. The AI does nothing
        // during FIND, while the unit is down, stunned, asleep, stopped or frozen, or while a
        // command is active.
        float dt = m_BattleMain.DeltaTime();
        for( int i = 0; i < m_AIWaitTime.Length; i++ )
        {
            if( 0.0f < m_AIWaitTime[i] )
            {
                m_AIWaitTime[i] -= dt;
                if( 0.0f > m_AIWaitTime[i] )
                {
                    m_AIWaitTime[i] = 0.0f;
                }
            }
        }


        // 行動が目標を探す時だったら待機
        if( ACTION_KIND.FIND == m_ActionNowNo )
        {
            return;
        }

        // 状態異常中はAIを発動させない
        if( true == m_Unit.NowStatus.GetBadState( (int)Status.BAD_STATE.DOWN ) )
        {
            return;
        }
        // 状態異常中はAIを発動させない
        if( true == m_Unit.NowStatus.GetBadState( (int)Status.BAD_STATE.STUN ) )
        {
            return;
        }
        // 状態異常中はAIを発動させない
        if( true == m_Unit.NowStatus.GetBadState( (int)Status.BAD_STATE.SLEEP ) )
        {
            return;
        }
        // 状態異常中はAIを発動させない
        if( true == m_Unit.NowStatus.GetBadState( (int)Status.BAD_STATE.STOP ) )
        {
            return;
        }
        // 状態異常中はAIを発動させない
        if( true == m_Unit.NowStatus.GetBadState( (int)Status.BAD_STATE.FREEZE ) )
        {
            return;
        }

        // プレイヤーの操作が入っていたら待機
        if( true == m_ActionInstruct )
        {
            // A command issued from outside blocks the AI until the commanded action ends through
            // ResetAction. The routines below then run in priority order; each returns at once
            // when an earlier one set PLAY, except AISPSkill, which ignores PLAY.
            return;
        }

        // 画面左に追い出されたら戻る
        AILeftView();
        // 特殊技
        AISPSkill();
        // 回復
        AIHeal();
        // サポート
        AIHelp();
        // 回避行動
        AIEvasion();
        // 防御
        AIDefense();
        // 攻撃
        AIAttack();
        // 索敵
        AISeach();
        // 通常
        AINormal();
    }

    // 左に視界から追い出された場合動作
    private void AILeftView()
    {
        // フラグが立っていたら実行させる
        if( false == m_ViewLeftUnit )
        {
            // Runs back right at three times MoveSpeed until ViewRun sees the unit past 30 percent
            // of the screen width.
            return;
        }
        if( AI_STATUS.PLAY == m_AIStatus )
        {
            return;
        }
        if( true == SetAction( ACTION_KIND.VIEW_RUN ) )
        {
            m_VecterMove.Set( m_Unit.NowStatus.MoveSpeed * 3.0f, 0, 0 );
            m_AIStatus = AI_STATUS.PLAY;
        }
    }


    // 通常	
    private void AINormal()
    {
        if( AI_STATUS.PLAY == m_AIStatus )
        {
            return;
        }
        // Acts only from plain standby with its cooldown at zero.
        if( 0.0f < m_AIWaitTime[(int)AIPatten.TYPE.NORMAL] )
        {
            return;
        }
        if( ACTION_KIND.STADY != m_ActionNowNo )
        {
            return;
        }

        // Pattern 0 stays put. Pattern 1 steps +x for characters and -x for others. Patterns 2 and
        // 3 pick a random direction at MoveSpeed. The vector is used by the WALK branches below
        // and, doubled, by the off-screen RUN; the other RUN branches replace it.
        switch( m_AIPatten.Normal )
        {
        case 0: // 止まる
            return;

        case 1: // その場で向く回る
            if( Status.TYPE.CHARACTER == m_Unit.NowStatus.Type )
            {
                m_VecterMove.Set( m_Unit.NowStatus.MoveSpeed, 0, 0 );
            }
            else
            {
                m_VecterMove.Set( -m_Unit.NowStatus.MoveSpeed, 0, 0 );
            }
            break;

        case 2: // 敵方向を向きながら円運動
            {
                float radian;
                if( Status.TYPE.CHARACTER == m_Unit.NowStatus.Type )
                {
                    // The integer Random.Range gives whole degrees: 30 to 149 for characters
                    // (always some +x) and 210 to 329 for others (always some -x). Example: 90
                    // degrees gives (MoveSpeed, 0, 0).
                    radian = Random.Range( 30, 150 );
                }
                else
                {
                    radian = Random.Range( 210, 330 );
                }
                radian *= Mathf.Deg2Rad;
                float x = Mathf.Sin( radian ) * m_Unit.NowStatus.MoveSpeed;
                float z = Mathf.Cos( radian ) * m_Unit.NowStatus.MoveSpeed;

                m_VecterMove.Set( x, 0, z );
            }
            break;

        case 3: // 全方位向きながら円運動
            {
                float radian = Random.Range( 0, 360 );
                radian *= Mathf.Deg2Rad;
                float x = Mathf.Sin( radian ) * m_Unit.NowStatus.MoveSpeed;
                float z = Mathf.Cos( radian ) * m_Unit.NowStatus.MoveSpeed;

                m_VecterMove.Set( x, 0, z );
            }
            break;
        }

        // Characters advance only when the clear type is not 8, 9 or 10 and enemies remain.
        // Returning early here leaves the AI state as it was, so the routine tries again next
        // frame.
        if( Status.TYPE.CHARACTER == m_Unit.NowStatus.Type )
        {
            // 撤退戦闘の場合は進む行動をさせない
            if( 8 == BattleData.GetBattleInfo().ClearType ||
                9 == BattleData.GetBattleInfo().ClearType ||
                10 == BattleData.GetBattleInfo().ClearType )
            {
                return;
            }

            // 進む物がいないと意味がない
            if( 0 == m_BattleMain.EnemyCount )
            {
                return;
            }

            // If an enemy is to the left of this unit, it runs left at twice MoveSpeed for 1
            // second.
            if( true == m_BattleMain.GetEnemyLeft( transform.localPosition.x ) )
            {
                if( true == SetAction( ACTION_KIND.RUN ) )
                {
                    m_ActionTime = 1.0f;
                    m_VecterMove.Set( -m_Unit.NowStatus.MoveSpeed * 2.0f, 0, 0 );
                }
            }
            else
            {
                // The time is set before SetAction, which keeps it; the walk or run then lasts 1
                // second.
                m_ActionTime = 1.0f;

                //敵が画面外にいるかで歩きか走りを切り替える
                if( false == m_BattleMain.EnemyViewOutside() )
                {
                    SetAction( ACTION_KIND.WALK );
                }
                else
                {
                    // When BattleMain reports enemies off screen, the chosen vector is doubled and
                    // run instead of walked.
                    m_VecterMove *= 2.0f; //歩いていると遅いので少し加速

                    SetAction( ACTION_KIND.RUN ); //走り状態をする
                }
            }
        }
        else
        {
            if( false == m_BattleMain.GetCharacterUnitAlive() )
            {
                return;
            }
            // Enemies run right, toward characters on their right, at twice MoveSpeed for 1
            // second; otherwise they walk their chosen vector for 2 seconds.
            if( true == m_BattleMain.GetCharacterUnitRight( transform.localPosition.x ) )
            {
                if( true == SetAction( ACTION_KIND.RUN ) )
                {
                    m_ActionTime = 1.0f;
                    m_VecterMove.Set( m_Unit.NowStatus.MoveSpeed * 2.0f, 0, 0 );
                }
            }
            else
            {
                m_ActionTime = 2.0f;
                SetAction( ACTION_KIND.WALK );
            }
        }
        // AINormal leaves m_AINowNo at 0 and the state at PLAY_CUT even when SetAction refused, so
        // other routines can still act.
        m_AINowNo = 0;
        m_AIStatus = AI_STATUS.PLAY_CUT;
    }

    // 索敵
    private void AISeach()
    {
        if( AI_STATUS.PLAY == m_AIStatus )
        {
            return;
        }
        if( (int)AIPatten.TYPE.SEACH == m_AINowNo )
        {
            return;
        }
        if( 0.0f < m_AIWaitTime[(int)AIPatten.TYPE.SEACH] )
        {
            return;
        }

        // The search trigger opens on every call until a target is taken, and the search
        // component's SeachObj is read below.
        m_SeachCollider.enabled = true;

        //索敵範囲にある索敵対象が空だったら返す
        if( null == m_SeachCollsion.SeachObj )
        {
            return;
        }

        //対象が映っていない場合スルー
        if( true == SeachViewOutside( m_SeachCollsion.SeachObj ) )
        {
            return;
        }

        //自分が映っていない場合適応
        if( false == ViewOutside( gameObject ) )
        {
            return;
        }

        // Continues only when the found object is within the screen margin and this unit's
        // viewport x is between 0.1 and 1.0. Patterns 1 and 2 follow the target with PLAY_CUT, so
        // the attack routine can still fire. Patterns 4 to 6 attack at once with PLAY. Patterns 7
        // to 9 split 50/50 between these two.
        switch( m_AIPatten.Seach )
        {
        case 2: // 狩猟者（指定ユニット走行　生存ユニットを見失うとそこで待機）
            if( true == SetAction( ACTION_KIND.TARGET_RUN ) )
            {
                m_ApointObject = m_SeachCollsion.SeachObj;
                m_AINowNo = (int)AIPatten.TYPE.SEACH;
                m_AIStatus = AI_STATUS.PLAY_CUT;
                // The same object is also passed to the attack search component.
                m_AttackSeachCollsion.SetSeachObject( m_SeachCollsion.SeachObj );
                m_SeachCollider.enabled = false;
            }
            break;
        case 1: // 見張り（指定ユニット歩行　生存ユニットを見失うとそこで待機）
            if( true == SetAction( ACTION_KIND.TARGET_WALK ) )
            {
                m_ApointObject = m_SeachCollsion.SeachObj;
                m_AINowNo = (int)AIPatten.TYPE.SEACH;
                m_AIStatus = AI_STATUS.PLAY_CUT;
                m_AttackSeachCollsion.SetSeachObject( m_SeachCollsion.SeachObj );
                m_SeachCollider.enabled = false;
            }
            break;

        case 3: // 強襲（１　指定ユニットから一定の位置で通常攻撃　失うと停止状態へ）未対応
            // Pattern 3 only logs an error and issues nothing.
            Debug.LogError( "未対応のAIです" );
            break;

        case 4: // 敏腕兵（２　指定ユニットに向かい通常攻撃）
            if( true == SetAction( ACTION_KIND.ATTACK ) )
            {
                m_ApointObject = m_SeachCollsion.SeachObj;
                m_AINowNo = (int)AIPatten.TYPE.SEACH;
                m_AIStatus = AI_STATUS.PLAY;
                m_SeachCollider.enabled = false;
                m_AttackSeachCollider.enabled = false;
            }
            break;
        case 5: // 猛攻撃兵（２　指定ユニットに向かい通常攻撃２）
            if( true == SetAction( ACTION_KIND.ATTACK2 ) )
            {
                m_ApointObject = m_SeachCollsion.SeachObj;
                m_AINowNo = (int)AIPatten.TYPE.SEACH;
                m_AIStatus = AI_STATUS.PLAY;
                m_SeachCollider.enabled = false;
                m_AttackSeachCollider.enabled = false;
            }
            break;
        case 6: // 強襲兵（２　指定ユニットに向かい通常攻撃３）
            if( true == SetAction( ACTION_KIND.ATTACK3 ) )
            {
                m_ApointObject = m_SeachCollsion.SeachObj;
                m_AINowNo = (int)AIPatten.TYPE.SEACH;
                m_AIStatus = AI_STATUS.PLAY;
                m_SeachCollider.enabled = false;
                m_AttackSeachCollider.enabled = false;
            }
            break;
        case 7: // 屠剣兵（２　指定ユニットに向かい走りながら通常攻撃）
            {
                // A num of 0 to 49 attacks at once; 50 to 99 chases first.
                int[] rand = { 50 };
                int patten = rand.Length + 1;

                int num = Random.Range( 0, 100 );

                int n = 0;
                for( n = 0; n < patten - 1; n++ )
                {
                    if( num < rand[n] )
                    {
                        break;
                    }
                }

                if( n == 0 )
                {
                    if( true == SetAction( ACTION_KIND.ATTACK ) )
                    {
                        m_ApointObject = m_SeachCollsion.SeachObj;
                        m_AINowNo = (int)AIPatten.TYPE.SEACH;
                        m_AIStatus = AI_STATUS.PLAY;
                        m_SeachCollider.enabled = false;
                        m_AttackSeachCollider.enabled = false;
                    }
                }
                else
                {
                    if( true == SetAction( ACTION_KIND.TARGET_RUN ) )
                    {
                        m_ApointObject = m_SeachCollsion.SeachObj;
                        m_AINowNo = (int)AIPatten.TYPE.SEACH;
                        m_AIStatus = AI_STATUS.PLAY_CUT;
                        m_AttackSeachCollsion.SetSeachObject( m_SeachCollsion.SeachObj );
                        m_SeachCollider.enabled = false;
                    }
                }
            }
            break;
        case 8: // 双剣兵（２　指定ユニットに向かい走りながら通常攻撃２）
            {
                int[] rand = { 50 };
                int patten = rand.Length + 1;

                int num = Random.Range( 0, 100 );

                int n = 0;
                for( n = 0; n < patten - 1; n++ )
                {
                    if( num < rand[n] )
                    {
                        break;
                    }
                }

                if( n == 0 )
                {
                    if( true == SetAction( ACTION_KIND.ATTACK2 ) )
                    {
                        m_ApointObject = m_SeachCollsion.SeachObj;
                        m_AINowNo = (int)AIPatten.TYPE.SEACH;
                        m_AIStatus = AI_STATUS.PLAY;
                        m_SeachCollider.enabled = false;
                        m_AttackSeachCollider.enabled = false;
                    }
                }
                else
                {
                    if( true == SetAction( ACTION_KIND.TARGET_RUN ) )
                    {
                        m_ApointObject = m_SeachCollsion.SeachObj;
                        m_AINowNo = (int)AIPatten.TYPE.SEACH;
                        m_AIStatus = AI_STATUS.PLAY_CUT;
                        m_AttackSeachCollsion.SetSeachObject( m_SeachCollsion.SeachObj );
                        m_SeachCollider.enabled = false;
                    }
                }
            }
            break;
        case 9: // 聖剣兵（２　指定ユニットに向かい走りながら通常攻撃３）
            {
                int[] rand = { 50 };
                int patten = rand.Length + 1;

                int num = Random.Range( 0, 100 );

                int n = 0;
                for( n = 0; n < patten - 1; n++ )
                {
                    if( num < rand[n] )
                    {
                        break;
                    }
                }

                if( n == 0 )
                {
                    if( true == SetAction( ACTION_KIND.ATTACK3 ) )
                    {
                        m_ApointObject = m_SeachCollsion.SeachObj;
                        m_AINowNo = (int)AIPatten.TYPE.SEACH;
                        m_AIStatus = AI_STATUS.PLAY;
                        m_SeachCollider.enabled = false;
                        m_AttackSeachCollider.enabled = false;
                    }
                }
                else
                {
                    if( true == SetAction( ACTION_KIND.TARGET_RUN ) )
                    {
                        m_ApointObject = m_SeachCollsion.SeachObj;
                        m_AINowNo = (int)AIPatten.TYPE.SEACH;
                        m_AIStatus = AI_STATUS.PLAY_CUT;
                        m_AttackSeachCollsion.SetSeachObject( m_SeachCollsion.SeachObj );
                        m_SeachCollider.enabled = false;
                    }
                }
            }
            break;
        }
    }

    // 攻撃
    private void AIAttack()
    {
        if( AI_STATUS.PLAY == m_AIStatus )
        {
            return;
        }
        if( (int)AIPatten.TYPE.ATTACK == m_AINowNo )
        {
            return;
        }
        if( 0.0f < m_AIWaitTime[(int)AIPatten.TYPE.ATTACK] )
        {
            return;
        }

        // The attack trigger opens on every call until an attack is issued.
        m_AttackSeachCollider.enabled = true;

        //索敵範囲にある索敵対象が空だったら返す
        if( null == m_AttackSeachCollsion.SeachObj )
        {
            return;
        }

        //対象が映っていない場合スルー
        if( true == SeachViewOutside( m_AttackSeachCollsion.SeachObj ) )
        {
            return;
        }

        //自分が映っていない場合適応
        if( false == ViewOutside( gameObject ) )
        {
            return;
        }

        // Pattern 1 attacks. Pattern 3 guards for 2 seconds with a 5-second cooldown. Pattern 7
        // always combos. Patterns 4, 5 and 6 combo with a 25, 50 or 75 percent chance and
        // otherwise attack. Patterns 8 and 9 use ATTACK2 and ATTACK3. Pattern 10 attacks and flags
        // the unit to go down at the end. Patterns 11 and 12 pick among the three attacks by
        // bands.
        switch( m_AIPatten.Attack )
        {
        case 1: // 通常攻撃指示
            if( true == SetAction( ACTION_KIND.ATTACK ) )
            {
                m_ApointObject = m_AttackSeachCollsion.SeachObj;
                m_AINowNo = (int)AIPatten.TYPE.ATTACK;
                m_AIStatus = AI_STATUS.PLAY;
                m_SeachCollider.enabled = false;
                m_AttackSeachCollider.enabled = false;
            }
            break;
        case 3: // 防御構え
            if( true == SetAction( ACTION_KIND.GARD ) )
            {
                m_ActionTime = 2.0f;
                m_AINowNo = (int)AIPatten.TYPE.ATTACK;
                m_AIStatus = AI_STATUS.PLAY;
                m_AIWaitTime[(int)AIPatten.TYPE.ATTACK] = 5.0f;
                m_SeachCollider.enabled = false;
                m_AttackSeachCollider.enabled = false;
            }
            break;
        case 2: // すてみ（３　指定ユニットから一定の位置に目掛け、ひたすら通常攻撃でぶっとんでいく）未対応
            Debug.LogError( "未対応のAIです" );
            break;
        //以上は汎用攻撃AI
        //以下が固有攻撃AI
        case 7: // 光剣士（３　指定ユニットに対して、２回のコンボ攻撃指示）
            if( true == SetAction( ACTION_KIND.COMBO_ATTACK ) )
            {
                m_ApointObject = m_AttackSeachCollsion.SeachObj;
                m_AINowNo = (int)AIPatten.TYPE.ATTACK;
                m_AIStatus = AI_STATUS.PLAY;
                m_SeachCollider.enabled = false;
                m_AttackSeachCollider.enabled = false;
            }
            break;

        case 4: // 剣士（４　指定ユニットから一定の位置に目掛け、近づきながら回数が多い行動パターンをチョイス）
            {
                // A num of 0 to 24, 25 values out of 100, picks the combo.
                int[] rand = { 25 };
                int patten = rand.Length + 1;

                int num = Random.Range( 0, 100 );

                int n = 0;
                for( n = 0; n < patten - 1; n++ )
                {
                    if( num < rand[n] )
                    {
                        break;
                    }
                }

                if( n == 0 )
                {
                    if( true == SetAction( ACTION_KIND.COMBO_ATTACK ) )
                    {
                        m_ApointObject = m_AttackSeachCollsion.SeachObj;
                        m_AINowNo = (int)AIPatten.TYPE.ATTACK;
                        m_AIStatus = AI_STATUS.PLAY;
                        m_SeachCollider.enabled = false;
                        m_AttackSeachCollider.enabled = false;
                    }
                }
                else
                {
                    if( true == SetAction( ACTION_KIND.ATTACK ) )
                    {
                        m_ApointObject = m_AttackSeachCollsion.SeachObj;
                        m_AINowNo = (int)AIPatten.TYPE.ATTACK;
                        m_AIStatus = AI_STATUS.PLAY;
                        m_SeachCollider.enabled = false;
                        m_AttackSeachCollider.enabled = false;
                    }
                }
            }
            break;
        case 5: // 勇兵（５　指定ユニットから一定の位置に目掛け、同じ確率で攻撃指示）
            {
                int[] rand = { 50 };
                int patten = rand.Length + 1;

                int num = Random.Range( 0, 100 );

                int n = 0;
                for( n = 0; n < patten - 1; n++ )
                {
                    if( num < rand[n] )
                    {
                        break;
                    }
                }

                if( n == 0 )
                {
                    if( true == SetAction( ACTION_KIND.COMBO_ATTACK ) )
                    {
                        m_ApointObject = m_AttackSeachCollsion.SeachObj;
                        m_AINowNo = (int)AIPatten.TYPE.ATTACK;
                        m_AIStatus = AI_STATUS.PLAY;
                        m_SeachCollider.enabled = false;
                        m_AttackSeachCollider.enabled = false;
                    }
                }
                else
                {
                    if( true == SetAction( ACTION_KIND.ATTACK ) )
                    {
                        m_ApointObject = m_AttackSeachCollsion.SeachObj;
                        m_AINowNo = (int)AIPatten.TYPE.ATTACK;
                        m_AIStatus = AI_STATUS.PLAY;
                        m_SeachCollider.enabled = false;
                        m_AttackSeachCollider.enabled = false;
                    }
                }
            }
            break;

        case 6: // 勇者（６　指定ユニットから一定の位置に目掛け、より回数が多い行動パターンをチョイス）
            {
                int[] rand = { 75 };
                int patten = rand.Length + 1;

                int num = Random.Range( 0, 100 );

                int n = 0;
                for( n = 0; n < patten - 1; n++ )
                {
                    if( num < rand[n] )
                    {
                        break;
                    }
                }

                if( n == 0 )
                {
                    if( true == SetAction( ACTION_KIND.COMBO_ATTACK ) )
                    {
                        m_ApointObject = m_AttackSeachCollsion.SeachObj;
                        m_AINowNo = (int)AIPatten.TYPE.ATTACK;
                        m_AIStatus = AI_STATUS.PLAY;
                        m_SeachCollider.enabled = false;
                        m_AttackSeachCollider.enabled = false;
                    }
                }
                else
                {
                    if( true == SetAction( ACTION_KIND.ATTACK ) )
                    {
                        m_ApointObject = m_AttackSeachCollsion.SeachObj;
                        m_AINowNo = (int)AIPatten.TYPE.ATTACK;
                        m_AIStatus = AI_STATUS.PLAY;
                        m_SeachCollider.enabled = false;
                        m_AttackSeachCollider.enabled = false;
                    }
                }
            }
            break;

        case 8: // 疾風剣士（２　指定ユニットに向かい走りながら通常攻撃２指示）
            if( true == SetAction( ACTION_KIND.ATTACK2 ) )
            {
                m_ApointObject = m_AttackSeachCollsion.SeachObj;
                m_AINowNo = (int)AIPatten.TYPE.ATTACK;
                m_AIStatus = AI_STATUS.PLAY;
                m_SeachCollider.enabled = false;
                m_AttackSeachCollider.enabled = false;
            }
            break;
        case 9: // 聖剣者（２　指定ユニットに向かい走りながら通常攻撃３指示）
            if( true == SetAction( ACTION_KIND.ATTACK3 ) )
            {
                m_ApointObject = m_AttackSeachCollsion.SeachObj;
                m_AINowNo = (int)AIPatten.TYPE.ATTACK;
                m_AIStatus = AI_STATUS.PLAY;
                m_SeachCollider.enabled = false;
                m_AttackSeachCollider.enabled = false;
            }
            break;
        case 10: // 広剣士（２　ターゲット指定の対象に落下前提の攻撃前進で迫ってくる、対象がいなくなったら通常攻撃に切り替わる、ドロップはしない）
            if( true == SetAction( ACTION_KIND.ATTACK ) )
            {
                m_ApointObject = m_AttackSeachCollsion.SeachObj;
                m_AINowNo = (int)AIPatten.TYPE.ATTACK;
                m_AIStatus = AI_STATUS.PLAY;
                // m_FallFalg makes GetFallCheck down this unit when the attack ends.
                m_FallFalg = true;
                m_SeachCollider.enabled = false;
                m_AttackSeachCollider.enabled = false;
            }
            break;

        case 11: // 疾風勇兵（５　指定ユニットから一定の位置に目掛け、同じ確率で攻撃指示）
            {
                // The bands 0-32, 33-65 and 66-99 give 33, 33 and 34 percent.
                int[] rand = { 33, 66 };
                int patten = rand.Length + 1;

                int num = Random.Range( 0, 100 );

                int n = 0;
                for( n = 0; n < patten - 1; n++ )
                {
                    if( num < rand[n] )
                    {
                        break;
                    }
                }

                if( n == 0 )
                {
                    if( true == SetAction( ACTION_KIND.ATTACK ) )
                    {
                        m_ApointObject = m_AttackSeachCollsion.SeachObj;
                        m_AINowNo = (int)AIPatten.TYPE.ATTACK;
                        m_AIStatus = AI_STATUS.PLAY;
                        m_SeachCollider.enabled = false;
                        m_AttackSeachCollider.enabled = false;
                    }
                }
                else if( n == 1 )
                {
                    if( true == SetAction( ACTION_KIND.ATTACK2 ) )
                    {
                        m_ApointObject = m_AttackSeachCollsion.SeachObj;
                        m_AINowNo = (int)AIPatten.TYPE.ATTACK;
                        m_AIStatus = AI_STATUS.PLAY;
                        m_SeachCollider.enabled = false;
                        m_AttackSeachCollider.enabled = false;
                    }
                }
                else
                {
                    if( true == SetAction( ACTION_KIND.ATTACK3 ) )
                    {
                        m_ApointObject = m_AttackSeachCollsion.SeachObj;
                        m_AINowNo = (int)AIPatten.TYPE.ATTACK;
                        m_AIStatus = AI_STATUS.PLAY;
                        m_SeachCollider.enabled = false;
                        m_AttackSeachCollider.enabled = false;
                    }
                }
            }
            break;

        case 12: // 疾風剣勇兵（５　指定ユニットから一定の位置に目掛け、同じ確率で攻撃指示）
            {
                // The bands 0-44, 45-89 and 90-99 give 45, 45 and 10 percent.
                int[] rand = { 45, 90 };
                int patten = rand.Length + 1;

                int num = Random.Range( 0, 100 );

                int n = 0;
                for( n = 0; n < patten - 1; n++ )
                {
                    if( num < rand[n] )
                    {
                        break;
                    }
                }

                if( n == 0 )
                {
                    if( true == SetAction( ACTION_KIND.ATTACK ) )
                    {
                        m_ApointObject = m_AttackSeachCollsion.SeachObj;
                        m_AINowNo = (int)AIPatten.TYPE.ATTACK;
                        m_AIStatus = AI_STATUS.PLAY;
                        m_SeachCollider.enabled = false;
                        m_AttackSeachCollider.enabled = false;
                    }
                }
                else if( n == 1 )
                {
                    if( true == SetAction( ACTION_KIND.ATTACK2 ) )
                    {
                        m_ApointObject = m_AttackSeachCollsion.SeachObj;
                        m_AINowNo = (int)AIPatten.TYPE.ATTACK;
                        m_AIStatus = AI_STATUS.PLAY;
                        m_SeachCollider.enabled = false;
                        m_AttackSeachCollider.enabled = false;
                    }
                }
                else
                {
                    if( true == SetAction( ACTION_KIND.ATTACK3 ) )
                    {
                        m_ApointObject = m_AttackSeachCollsion.SeachObj;
                        m_AINowNo = (int)AIPatten.TYPE.ATTACK;
                        m_AIStatus = AI_STATUS.PLAY;
                        m_SeachCollider.enabled = false;
                        m_AttackSeachCollider.enabled = false;
                    }
                }
            }
            break;
        }

        // 敵は攻撃指示の後に対象をなくす
        if( Status.TYPE.ENEMY == m_Unit.NowStatus.Type )
        {
            // Enemies forget the attack target after every call that got this far, whether or not
            // an attack was issued, so they must sense it again.
            m_AttackSeachCollsion.SeachObj = null;
        }
    }


    // サポート
    private void AIHelp()
    {
        if( AI_STATUS.PLAY == m_AIStatus )
        {
            return;
        }
        if( (int)AIPatten.TYPE.HELP == m_AINowNo )
        {
            return;
        }

        if( 0.0f < m_AIWaitTime[(int)AIPatten.TYPE.HELP] )
        {
            return;
        }

        // HPが減っているキャラクターを探す
        GameObject obj = null;
        // Asks BattleMain for a character below the HP ratio (99, 50 or 20 percent of max),
        // passing this unit. Any other pattern finds nothing.
        switch( m_AIPatten.Help )
        {
        case 1: // solo(最大HPの99%未満のキャラクターがいるか)
            obj = m_BattleMain.GetCharacterUnitHitPoint( 0.99f, GetComponent<UnitMain>( ) );
            break;

        case 2: // normal(最大HPの50%未満のキャラクターがいるか)
            obj = m_BattleMain.GetCharacterUnitHitPoint( 0.5f, GetComponent<UnitMain>() );

            break;

        case 3: // healer(最大HPの20%未満のキャラクターがいるか)
            obj = m_BattleMain.GetCharacterUnitHitPoint( 0.2f, GetComponent<UnitMain>() );
            break;
        }

        //ヘルパー指定がされた場合
        if( null != obj )
        {
            //対象との距離を算出
            Vector3 v = obj.GetComponentInParent<UnitMain>().GetPos();
            // Only x and z count toward the distance.
            float x = v.x - GetPos().x;
            float z = v.z - GetPos().z;

            // 離れていたら対象へ向かう
            if( 2.0f < Mathf.Sqrt(x*x+z*z) )
            {
                if( true == SetAction( ACTION_KIND.HELP_RUN ) )
                {
                    // The target is the ally's MainData child, and a 5-second cooldown starts.
                    m_ApointObject = obj.transform.FindChild( "MainData" ).gameObject;
                    m_AINowNo = (int)AIPatten.TYPE.HELP;
                    m_AIStatus = AI_STATUS.PLAY;

                    m_AIWaitTime[(int)AIPatten.TYPE.HELP] = 5.0f;
                }
            }
        }

    }

    // 防御
    private void AIDefense()
    {
        if( AI_STATUS.PLAY == m_AIStatus )
        {
            return;
        }
        if( (int)AIPatten.TYPE.DEFENCE == m_AINowNo )
        {
            return;
        }

        if( 0.0f < m_AIWaitTime[(int)AIPatten.TYPE.DEFENCE] )
        {
            return;
        }

        //ガードの判断
        bool ok = false;
        // Guards for 2 seconds when this unit's own HP is below 99, 50 or 20 percent of max, then
        // waits 5 seconds before guarding again.
        switch( m_AIPatten.Defence )
        {
        case 1: // solo（最大HPの99％の項目以下状態なら行動）
            if( true == GetHitPointRatio( 0.99f ) )
            {
                ok = true;
            }
            break;
        case 2: // normal（最大HPの50％の項目以下状態なら行動）
            if( true == GetHitPointRatio( 0.5f ) )
            {
                ok = true;
            }
            break;
        case 3: // healer（最大HPの20％の項目以下状態なら行動）
            if( true == GetHitPointRatio( 0.2f ) )
            {
                ok = true;
            }
            break;
        }
        if( true == ok )
        {
            if( true == SetAction( ACTION_KIND.GARD ) )
            {
                m_ActionTime = 2.0f;
                m_AINowNo = (int)AIPatten.TYPE.DEFENCE;
                m_AIStatus = AI_STATUS.PLAY;

                m_AIWaitTime[(int)AIPatten.TYPE.DEFENCE] = 5.0f;
            }
        }
    }

    // 回避
    private void AIEvasion()
    {
        if( AI_STATUS.PLAY == m_AIStatus )
        {
            return;
        }
        if( (int)AIPatten.TYPE.EVASION == m_AINowNo )
        {
            return;
        }

        if( 0.0f < m_AIWaitTime[(int)AIPatten.TYPE.EVASION] )
        {
            return;
        }

        //回避の判断
        bool ok = false;
        // Patterns 1 to 3 only mark the AI as busy with evasion; they issue no action and start no
        // cooldown, so the mark lasts until something calls ResetAction. Pattern 4 attacks the
        // last attacker and leaves the AI state unchanged.
        switch( m_AIPatten.Evasionl )
        {
        case 1: // solo（最大HPの99％の項目以下状態なら行動）
            if( true == GetHitPointRatio( 0.99f ) )
            {
                ok = true;
            }
            break;
        case 2: // normal（最大HPの50％の項目以下状態なら行動）
            if( true == GetHitPointRatio( 0.5f ) )
            {
                ok = true;
            }
            break;
        case 3: // healer（最大HPの20％の項目以下状態なら行動）
            if( true == GetHitPointRatio( 0.2f ) )
            {
                ok = true;
            }
            break;
        case 4: // カウンター（ダメージを受けたら相手に攻撃）
            if( null != m_AICounterObject )
            {
                if( ACTION_KIND.ATTACK != m_ActionNowNo )
                {
                    if( true == SetAction( ACTION_KIND.ATTACK ) )
                    {
                        m_ApointObject = m_AICounterObject;
                        m_AICounterObject = null;
                    }
                }
            }
            break;
        }

        if( true == ok )
        {
            m_AINowNo = (int)AIPatten.TYPE.EVASION;
            m_AIStatus = AI_STATUS.PLAY;
        }
    }

    // 回復魔法
    private void AIHeal()
    {
        if( AI_STATUS.PLAY == m_AIStatus )
        {
            return;
        }
        if( (int)AIPatten.TYPE.HEAL == m_AINowNo )
        {
            return;
        }

        if( 0.0f < m_AIWaitTime[(int)AIPatten.TYPE.HEAL] )
        {
            return;
        }

        //回復判断ＨＰの減少具合で判断
        GameObject obj = null;
        bool ok = false;
        // Patterns 1 to 3 heal an ally below 99, 50 or 20 percent (HEAL, 5-second cooldown).
        // Patterns 4 to 6 heal this unit below those ratios (HEAL_SKILL, 15-second cooldown).
        // Patterns 7 to 9 do the same self heal once per unit.
        switch( m_AIPatten.Heal )
        {
        // 対象を回復
        case 1: // solo(最大HPの99%未満のキャラクターがいたら指示)
            obj = m_BattleMain.GetCharacterUnitHitPoint( 0.99f, GetComponent<UnitMain>() );
            break;
        case 2: // normal(最大HPの50%未満のキャラクターがいたら指示)
            obj = m_BattleMain.GetCharacterUnitHitPoint( 0.5f, GetComponent<UnitMain>() );
            break;
        case 3: // healer(最大HPの20%未満のキャラクターがいたら指示)
            obj = m_BattleMain.GetCharacterUnitHitPoint( 0.2f, GetComponent<UnitMain>() );
            break;

        // スキル回復
        case 4: // solo(自身が最大HPの99%未満なら行動)
            if( true == GetHitPointRatio( 0.99f ) )
            {
                ok = true;
            }
            break;

        case 5: // normal(自身が最大HPの50%未満なら行動)
            if( true == GetHitPointRatio( 0.5f ) )
            {
                ok = true;
            }
            break;

        case 6: // healer(自身が最大HPの20%未満なら行動)
            if( true == GetHitPointRatio( 0.2f ) )
            {
                ok = true;
            }
            break;

        // スキル回復（1回のみ)
        case 7: // solo(自身が最大HPの99%未満なら行動)
            // The once-only latch is set before SetAction, so a refused attempt still uses it up.
            if( true == GetHitPointRatio( 0.99f ) && false == m_AIHealSkillOk )
            {
                ok = true;
                m_AIHealSkillOk = true;
            }
            break;

        case 8: // normal(自身が最大HPの50%未満なら行動)
            if( true == GetHitPointRatio( 0.5f ) && false == m_AIHealSkillOk )
            {
                ok = true;
                m_AIHealSkillOk = true;
            }
            break;

        case 9: // healer(自身が最大HPの20%未満なら行動)
            if( true == GetHitPointRatio( 0.2f ) && false == m_AIHealSkillOk )
            {
                ok = true;
                m_AIHealSkillOk = true;
            }
            break;
        }

        //回復指定がされた場合
        if( null != obj )
        {
            {
                // HEAL runs to the ally's MainData child before casting.
                if( true == SetAction( ACTION_KIND.HEAL ) )
                {
                    m_ApointObject = obj.transform.FindChild( "MainData" ).gameObject;
                    m_AINowNo = (int)AIPatten.TYPE.HEAL;
                    m_AIStatus = AI_STATUS.PLAY;

                    m_AIWaitTime[(int)AIPatten.TYPE.HEAL] = 5.0f;
                }
            }
        }
        //フリー回復だった場合
        else
        {
            if(true == ok )
            {
                // HEAL_SKILL casts at once on the spot.
                if( true == SetAction( ACTION_KIND.HEAL_SKILL ) )
                {
                    m_AINowNo = (int)AIPatten.TYPE.HEAL;
                    m_AIStatus = AI_STATUS.PLAY;

                    m_AIWaitTime[(int)AIPatten.TYPE.HEAL] = 15.0f;
                }
            }
        }
    }

    // 特殊技
    private void AISPSkill()
    {
        // Unlike the other routines, this one does not check for PLAY, so it can try to interrupt
        // an AI action; SetAction's rules decide.
        if( ( int )AIPatten.TYPE.SPECIAL == m_AINowNo )
        {
            return;
        }
        if( 0.0f < m_AIWaitTime[(int)AIPatten.TYPE.SPECIAL] )
        {
            return;
        }

        bool ok = false;
        switch( m_AIPatten.SpSkill )
        {

        // Each threshold fires once. Example: if HP falls from 80 to 40 percent in one hit, the
        // same call sets both the 75 and the 50 percent flags, but only one special skill starts.
        case 1: // solo(最大HPの75%/50%/25%を下回るたびに発動)
            {
                float ratio = ( float )m_Unit.NowStatus.HitPoint / ( float )m_Unit.NowStatus.MaxHitPoint;
                if( false == m_AISpSkillOk[0] && 0.75f > ratio )
                {
                    m_AISpSkillOk[0] = true;
                    ok = true;
                }
                if( false == m_AISpSkillOk[1] && 0.5f > ratio )
                {
                    m_AISpSkillOk[1] = true;
                    ok = true;
                }
                if( false == m_AISpSkillOk[2] && 0.25f > ratio )
                {
                    m_AISpSkillOk[2] = true;
                    ok = true;
                }
            }
            break;

        case 2: // normal(最大HPの50%の項目以下状態があったら)
            {
                if( false == m_AISpSkillOk[0] && true == GetHitPointRatio( 0.5f ) )
                {
                    m_AISpSkillOk[0] = true;
                    ok = true;
                }
            }
            break;

        case 3: // healer(最大HPの20%の項目以下状態があったら)
            {
                if( false == m_AISpSkillOk[0] && true == GetHitPointRatio( 0.2f ) )
                {
                    m_AISpSkillOk[0] = true;
                    ok = true;
                }
            }
            break;

        case 4: // 最大HPの75%/50%/25%で発動、同時に走り攻撃への切り替えを抽選
            {
                float ratio = ( float )m_Unit.NowStatus.HitPoint / ( float )m_Unit.NowStatus.MaxHitPoint;
                if( false == m_AISpSkillOk[0] && 0.75f > ratio )
                {
                    m_AISpSkillOk[0] = true;
                    ok = true;
                }
                if( false == m_AISpSkillOk[1] && 0.5f > ratio )
                {
                    m_AISpSkillOk[1] = true;
                    ok = true;
                }
                if( false == m_AISpSkillOk[2] && 0.25f > ratio )
                {
                    m_AISpSkillOk[2] = true;
                    ok = true;
                }

                // 走り攻撃のスキルに切り替えるか抽選
                int[] rand = { 50 };
                int patten = rand.Length + 1;

                // The 50/50 draw for the run-attack swap is repeated on every call, so the swap
                // that applies is whatever the firing call drew.
                int num = Random.Range( 0, 100 );

                m_ActionRunAttackChangeSpSkill = false;
                int n = 0;
                for( n = 0; n < patten - 1; n++ )
                {
                    if( num < rand[n] )
                    {
                        break;
                    }
                }

                if( n == 0 )
                {
                    m_ActionRunAttackChangeSpSkill = true;
                }
            }
            break;

        case 5: // 最大HPの80/60/40/20%で発動、同時に走り攻撃への切り替えを抽選
            {
                float ratio = ( float )m_Unit.NowStatus.HitPoint / ( float )m_Unit.NowStatus.MaxHitPoint;
                if( false == m_AISpSkillOk[0] && 0.8f > ratio )
                {
                    m_AISpSkillOk[0] = true;
                    ok = true;
                }
                if( false == m_AISpSkillOk[1] && 0.6f > ratio )
                {
                    m_AISpSkillOk[1] = true;
                    ok = true;
                }
                if( false == m_AISpSkillOk[2] && 0.4f > ratio )
                {
                    m_AISpSkillOk[2] = true;
                    ok = true;
                }
                if( false == m_AISpSkillOk[3] && 0.2f > ratio )
                {
                    m_AISpSkillOk[3] = true;
                    ok = true;
                }

                // 走り攻撃のスキルに切り替えるか抽選
                int[] rand = { 50 };
                int patten = rand.Length + 1;

                int num = Random.Range( 0, 100 );

                m_ActionRunAttackChangeSpSkill = false;
                int n = 0;
                for( n = 0; n < patten - 1; n++ )
                {
                    if( num < rand[n] )
                    {
                        break;
                    }
                }

                if( n == 0 )
                {
                    m_ActionRunAttackChangeSpSkill = true;
                }
            }
            break;

        case 6: // solo(１回のコンバットで30秒に１回発動)
            {
                // Time adds up only on frames when this routine runs. It fires once the total
                // passes 30 seconds and then restarts from 0.
                m_AISpSkillTime += m_BattleMain.DeltaTime();

                if( 30.0f < m_AISpSkillTime )
                {
                    m_AISpSkillTime = 0.0f;
                    ok = true;
                }
            }
            break;
        case 7: // normal(１回のコンバットで15秒に１回発動)
            {
                m_AISpSkillTime += m_BattleMain.DeltaTime();
                if( 15.0f < m_AISpSkillTime )
                {
                    m_AISpSkillTime = 0.0f;
                    ok = true;
                }
            }
            break;

        case 8: // 30秒に１回発動、同時に走り攻撃への切り替えを抽選
            {
                m_AISpSkillTime += m_BattleMain.DeltaTime();
                if( 30.0f < m_AISpSkillTime )
                {
                    m_AISpSkillTime = 0.0f;
                    ok = true;

                    // Here the swap is drawn only when the timer fires: num below 50, half of 0 to
                    // 99, swaps in the run attack.
                    int num = Random.Range( 0, 100 );

                    m_ActionRunAttackChangeSpSkill = false;
                    if( 50 > num )
                    {
                        m_ActionRunAttackChangeSpSkill = true;
                    }
                }
            }
            break;

        case 9: // 15秒に１回発動、同時に走り攻撃への切り替えを抽選
            {
                m_AISpSkillTime += m_BattleMain.DeltaTime();
                if( 15.0f < m_AISpSkillTime )
                {
                    m_AISpSkillTime = 0.0f;
                    ok = true;

                    int num = Random.Range( 0, 100 );

                    m_ActionRunAttackChangeSpSkill = false;
                    if( 50 > num )
                    {
                        m_ActionRunAttackChangeSpSkill = true;
                    }
                }
            }
            break;

        }

        // A refused SetAction still uses up the threshold flag or the timer reset above.
        if( true == ok )
        {
            if( true == SetAction( ACTION_KIND.SPECIALSKILL ) )
            {
                m_AINowNo = (int)AIPatten.TYPE.SPECIAL;
                m_AIStatus = AI_STATUS.PLAY;
            }
        }
    }

    // 目的を決める
    private bool SetApointObject( GameObject obj )
    {
        // 挑発されている場合はターゲットを決めない
        if( true == m_Unit.NowStatus.GetBadState( (int)Status.BAD_STATE.HATE_RATING ) )
        {
            return false;
        }

        // Without taunt, obj becomes the move and attack target.
        m_ApointObject = obj;
        return true;
    }



    /// <summary>
    /// 残りHPの割合が指定値未満か
    /// </summary>
    /// <param name="hp"></param>
    /// <returns></returns>
    private bool GetHitPointRatio( float hp )
    {
        // Strictly below: with 1000 max HP and a 0.5 threshold, 499 HP gives true and 500 gives
        // false.
        float ratio = ( float )m_Unit.NowStatus.HitPoint / ( float )m_Unit.NowStatus.MaxHitPoint;
        if( hp > ratio )
        {
            return true;
        }
        return false;
    }
}
