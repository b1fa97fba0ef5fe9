/*
 * Plays the princess bless sequence in battle and applies its effect when it ends. Start registers
 * this component with BattleMain, builds the placeholder unit that carries the bless skill, finds
 * the base, camera and princess motions and, if a window is set, creates the flame banner. The
 * expected order is SetData to hand the princess skill to the attack parts, StartMotion to load
 * the Live2D model and begin, IsMotion to poll, and EndMotion to apply damage and hide everything.
 * Update runs whatever m_state holds, which is MainUpdate only while the sequence plays.
 */
using UnityEngine;

public class Bless : MonoBehaviour {
    [SerializeField]
    GameObject m_Window;

    Motion m_BaseMotion;
    Motion m_CameraMotion;
    BlessPrinsessMotion m_PrinsessMotion;

    BlessAttack m_BlessAttack;
    Unit m_Unit;
    GameObject m_BlessFlame;
    bool m_Skip;
    /// <summary>
    /// Per-frame handler; null leaves Update idle.
    /// </summary>
    System.Action m_state;

    public Unit Unit
    {
        get{return m_Unit;}
    }

    // Use this for initialization
    void Start () {
        // プレイヤーデータ作成
        Bless bless = GetComponentInChildren<Bless>();

        // BattleMain receives this component through SetBless; if no BattleMain object exists,
        // nothing is sent.
        GameObject obj = GameObject.Find("BattleMain");
        if (obj)
        {
            obj.SendMessage("SetBless", bless);
        }

        int HP = 0;
        int HPMax = 0;
        if (DataManager.Instance.User != null)
        {
            // HP grows by 500 per user level above 1: level 5 gives 3000 + 4 × 500 = 5000. With no
            // user, HP stays 0.
            HP = 3000 + (DataManager.Instance.User.Lv - 1) * 500;
        }
        Parameter param = new Parameter(1, 1, HP, 0, 0, 0.0f, 0.0f,
                                        null, 0, null, 0.0f);
        AttributeData attribute = new AttributeData(-1, -1, -1, -1, HPMax, 1, 0);
        EntrySkill entrySkill = new EntrySkill(null, null, null, null, null, null, null, null);
        Unit initUnit = new Unit(null, null, null, null, null, null,
                                    entrySkill, param,
                                 attribute, 0, false, -1, -1);
        m_Unit = new Unit(initUnit, false);

        m_Unit.SetParam(0);

        //プリンセスモーション
        m_BaseMotion = transform.FindChild("Base").GetComponentInChildren<Motion>();
        m_CameraMotion = transform.FindChild("Camera").GetComponentInChildren<Motion>();
        m_PrinsessMotion = transform.FindChild("Princess/Base").GetComponentInChildren<BlessPrinsessMotion>();

        m_BlessAttack = transform.GetComponentInChildren<BlessAttack>();

        if ( null != m_Window )
        {
            // 炎作成
            Object old = Resources.Load("Battle/Bless/Bless_Flame");
            // The flame banner is made a child of m_Window, at its origin and at unit scale.
            m_BlessFlame = Instantiate(old) as GameObject;
            m_BlessFlame.transform.parent = m_Window.transform;
            m_BlessFlame.transform.localPosition = Vector3.zero;
            m_BlessFlame.transform.localScale = Vector3.one;
            m_BlessFlame.transform.FindChild("NameFrame/NameLabel").GetComponent<UILabel>().text = DataManager.Instance.User.Princess.Name;

            // The line text is set only when the battle has a princess and a bless word exists for
            // her skill code.
            if( BattleData.GetPrincess() != null)
            {
                MstPrincessWordDetail word = DataManager.Instance.User.Princess.GetBlessWord(BattleData.GetPrincessSkill().Code);
    
                if( word != null )
                {
                    m_BlessFlame.transform.FindChild("SerifLabel").GetComponent<UILabel>().text = word.Text;
                }
            }
        }
    }
	
    void Update()
    {
        if( null != m_state )
        {
            m_state();
        }
    }

    public void SetData()
    {
        // SetData must run before EndMotion; without a skill, SendDamageInfo returns early.
        m_Unit.NowStatus.NowSkill = BattleData.GetPrincessSkill();
        m_Unit.NowStatus.NowSkill.SkillType = (int)Skill.SKILLTYPE.BLESS;
        m_Unit.NowStatus.NowSkill.HitEffectNo = 2;
        BlessAttack[] attacks = this.gameObject.GetComponentsInChildren<BlessAttack>();
        // Every attack part below gets the same unit and skill.
        foreach( BlessAttack child in attacks )
        {
            child.SetDamageInfo( m_Unit, m_Unit.NowStatus.NowSkill );
        }
    }

    public void StartMotion()
    {
        gameObject.SetActive(true);

        // StartWait is passed as the load callback, so the motions begin there, not here.
        m_PrinsessMotion.PrincessLoad( StartWait );
    }

    /// <summary>
    /// True only while all three motions are playing; the first stopped one makes it false.
    /// </summary>
    public bool IsMotion()
    {
        if (!m_BaseMotion.IsPlaying())
        {
            return false;
        }
        if (!m_CameraMotion.IsPlaying())
        {
            return false;
        }
        if (!m_PrinsessMotion.IsPlaying())
        {
            return false;
        }
        return true;
    }

    public void EndMotion()
    {
        // Only the first BlessAttack found under this object sends damage; SetData gives each of
        // them the same data.
        m_BlessAttack.SendDamageInfo();

        m_BaseMotion.MotionPlay(0);
        m_CameraMotion.MotionPlay(0);
        m_PrinsessMotion.MotionPlay(0);

        m_PrinsessMotion.PrincessUnLoad();

        gameObject.SetActive(false);

        // Clearing the state stops MainUpdate from running until the next StartWait.
        m_state = null;
    }

    void MainUpdate()
    {
        // A skip happens once per sequence; StartWait resets the flag.
        if( m_Skip )
        {
            return;
        }

        // Skipping needs the base motion to allow it and a menu touch this frame. It speeds the
        // base motion up 30 times, stops the camera, hides the princess and her effects, and stops
        // all sound effects.
        if (m_BaseMotion.IsSkip && GameTouch.GetTouch(GameTouch.TYPE.MENU_TOUCH))
        {
            m_BaseMotion.SpeedChange(30.0f);
            m_CameraMotion.SkipMotionStop();
            m_PrinsessMotion.SkipMotion();
            m_Skip = true;

            SoundManager.Instance.StopAllSE();
        }
    }

    void StartWait()
    {
        Princess princess = BattleData.GetPrincess();

        if (princess != null)
        {
            MstPrincessWordDetail word = DataManager.Instance.User.Princess.GetBlessWord(BattleData.GetPrincessSkill().Code);

            if (word != null)
            {
                SoundManager.Instance.PlayVoice(word.Voice);
            }
        }

        m_BaseMotion.MotionPlay(1);
        m_CameraMotion.MotionPlay(1);
        m_PrinsessMotion.MotionPlay(1);

        m_Skip = false;
        m_state = MainUpdate;
    }
}
