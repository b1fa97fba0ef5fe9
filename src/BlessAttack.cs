/*
 * Carries the bless skill's damage data and delivers it to the battle's units when the bless ends.
 * SetDamageInfo fills m_DamageInfo with the unit, skill and sound source. SendDamageInfo later
 * either requests a battle reset or passes the same DamageInfo to every character unit, every
 * active enemy or both, depending on the skill's target. PushVecter turns the skill's direction
 * and distance parameters into a push vector.
 */
using UnityEngine;

public class BlessAttack : MonoBehaviour {
    string m_Str;
    BattleMain m_BattleMain = null;
    DamageInfo m_DamageInfo = new DamageInfo();

    void Awake()
    {
        m_Str = "MainData";

        // Tags the damage with this component's instance ID.
        m_DamageInfo.ObjectID = this.GetInstanceID();

        GameObject obj = GameObject.Find("BattleMain");
        if (obj)
        {
            m_BattleMain = obj.GetComponent<BattleMain>();
        }
    }

	// Use this for initialization
	void Start () {
	}
	
    public void SendDamageInfo()
    {
        // Nothing is sent before SetDamageInfo has supplied a skill.
        if( m_DamageInfo.SkillData == null )
        {
            return;
        }

        if( m_DamageInfo.SkillData.ActionPattern == (int)Skill.SKILLTYPE.BLESS )
        {
            // Stops at the first BATTLE_RESET parameter, so the reset is requested at most once.
            for( int i = 0; i < Skill.PARAM_MAX; i++ )
            { 
                if( m_DamageInfo.SkillData.GetParamCase( i ) == (int)Skill.EFFICACY_TARGET.BATTLE_RESET )
                { 
                    m_BattleMain.SetBattleReset();
                    break;
                }
            }
        }
        else
        {
            // If BattleMain was not found in Awake, no target can be reached.
            if( null == m_BattleMain)
            {
                return;
            }

            if( m_DamageInfo.SkillData.Target == (int)Skill.TARGET.ALLY_SIDE ) 
            {
                // Computed once and shared by every receiver, since they all get the same
                // DamageInfo object.
                m_DamageInfo.PushVector = PushVecter(m_DamageInfo.Unit, m_DamageInfo.SkillData);
                foreach( UnitMain main in m_BattleMain.GetCharacterUnit() ) 
                {
                    //キャラ全員にダメージ
                    if( null == main )
                    {
                        continue;
                    }
                    main.HitReceive( m_DamageInfo );
                }
            }
            else if( m_DamageInfo.SkillData.Target == (int)Skill.TARGET.OPPONENT_SIDE ) 
            {
                m_DamageInfo.PushVector = PushVecter(m_DamageInfo.Unit, m_DamageInfo.SkillData);
                foreach( UnitMain enemyMain in m_BattleMain.GetEnemyUnit() ) 
                {
                    //エネミー全員にダメージ
                    if( null == enemyMain )
                    {
                        continue;
                    }
                    // Inactive enemies are skipped, while character units receive the hit whatever
                    // their active state.
                    if (!enemyMain.gameObject.activeSelf)
                    {
                        continue;
                    }
                    enemyMain.HitReceive( m_DamageInfo );
                }
            }
            else if( m_DamageInfo.SkillData.Target == (int)Skill.TARGET.ALL ) 
            {
                // Target ALL hits character units first, then active enemies; any other target
                // value sends nothing.
                m_DamageInfo.PushVector = PushVecter(m_DamageInfo.Unit, m_DamageInfo.SkillData);
                foreach( UnitMain main in m_BattleMain.GetCharacterUnit() ) 
                {
                    //キャラ全員にダメージ
                    if( null == main )
                    {
                        continue;
                    }
                    main.HitReceive( m_DamageInfo );
                }
                foreach( UnitMain enemyMain in m_BattleMain.GetEnemyUnit() ) 
                {
                    //エネミー全員にダメージ
                    if( null == enemyMain )
                    {
                        continue;
                    }
                    if (!enemyMain.gameObject.activeSelf)
                    {
                        continue;
                    }
                    enemyMain.HitReceive( m_DamageInfo );
                }
            }
        }
    }

    Vector3 PushVecter(Unit p, Skill sk)
    {
        float Direction = 0.0f;
        float Vector = 0.0f;

        // If several parameters share a case, the last one wins, because later indices overwrite
        // earlier ones.
        for (int i = 0; i < Skill.PARAM_MAX; i++)
        {
            if (sk.GetParamCase(i) == (int)Skill.EFFICACY_TARGET.SUBJECTIVITY)
            {
                Direction = sk.GetParam(i);
            }
            if (sk.GetParamCase(i) == (int)Skill.EFFICACY_TARGET.DESTINATION)
            {
                Vector = sk.GetParam(i);
            }
        }

        Vector3 PushVectorParam;
        PushVectorParam = new Vector3();
        // Direction codes 1 to 6 pick +x, -x, +z, -z, +y and -y. For example, direction 2 with
        // distance 3 gives (-3, 0, 0); any other code leaves a zero vector.
        if (Direction == 1)
        {
            PushVectorParam.Set(Vector, 0, 0);
        }
        else if (Direction == 2)
        {
            PushVectorParam.Set(-Vector, 0, 0);
        }
        else if (Direction == 3)
        {
            PushVectorParam.Set(0, 0, Vector);
        }
        else if (Direction == 4)
        {
            PushVectorParam.Set(0, 0, -Vector);
        }
        else if (Direction == 5)
        {
            PushVectorParam.Set(0, Vector, 0);
        }
        else if (Direction == 6)
        {
            PushVectorParam.Set(0, -Vector, 0);
        }

        return PushVectorParam;
    }

    public void SetDamageInfo( Unit unit, Skill sk )
    {
        m_DamageInfo.Unit = unit;
        m_DamageInfo.SkillData = sk;
        // GetComponentInParent also checks this object, so the Bless may sit on it or above it;
        // without one, this line throws.
        GameObject obj = transform.GetComponentInParent<Bless>().gameObject;
        m_DamageInfo.UnitSe = new UnitSe(obj);
    }
}
