/*
 * Fills one party member panel with a unit's level, total cost, skill level, HP, attack and leader
 * skill, and can move a selection object onto itself. Awake waits for the tutorial controller,
 * hands it the selection frame when one is set, and then reports readiness through IsInitialized.
 */
using UnityEngine;

public class PartyMemberInfo : MonoBehaviour
{
    [SerializeField]
    private GameObject m_SelectObj;

    [SerializeField]
    private UIButton m_SelectionFrame;

    private Unit m_Unit;

    // 編成のレベル
    [SerializeField]
    private UILabel m_Lv;

    // 編成のコスト
    [SerializeField]
    private UILabel m_Cost;

    [SerializeField]
    private UILabel m_SkillLv;

    // 編成の体力
    [SerializeField]
    private UILabel m_Hp;

    // 編成の攻撃力
    [SerializeField]
    private UILabel m_Attack;

    [SerializeField]
    private UILabel m_LaaderSkillName;

    [SerializeField]
    private UILabel m_LaaderSkillDescription;

    private bool m_init;

	void Awake()
	{
		TutorialPhaseController.GetInstanceAsync(
			this,
			(ctl) => 
			{
                if(null != m_SelectionFrame)
                {
                    ctl.OverrideEvent<PartyMemberInfo>(this, m_SelectionFrame);
                }
				m_init = true;
			}
		);
	}

    public bool IsInitialized { get { return m_init; } }

    public Unit GetUnit()
    {
        return m_Unit;
    }


    public void SetUnit(Unit unit)
    {
        m_Unit = unit;

        // A null unit returns before the panel is activated or any label is touched, so earlier
        // values stay shown.
        if (m_Unit == null)
        {
            return;
        }

        gameObject.SetActive(true);

        m_Lv.text = unit.Parameter.Level.ToString();

        // The shown cost adds the weapon's cost when a weapon is equipped, so 12 + 5 shows 17.
        int cost = unit.Parameter.Cost;
        if(unit.Weapon != null)
        {
            cost += unit.Weapon.Cost;
        }
        m_Cost.text = cost.ToString();

        //武器経験値を反映した体力
        m_Hp.text = unit.Parameter.MaxHitPoint.ToString();
        //武器経験値を反映した攻撃力
        m_Attack.text = unit.Parameter.Attack.ToString();

        //スキル情報
        string skillName = unit.EntrySkill.GetEntrySkill(5);
        // The skill name from entry slot 5 is looked up in the battle data to get its level.
        Skill skill = BattleData.GetSkillData(skillName);
        m_SkillLv.text = string.Format("{0}", skill.Level);

		//リーダースキル情報
		if(null != m_LaaderSkillName)
		{
			var leaderSkill = unit.EntrySkill.GetEntrySkill(6);
			// Both labels are cleared first, so a unit with no leader skill, or with a code
			// MstSkill does not find, shows none; the description label must exist whenever the
			// name label does.
			m_LaaderSkillName.text = null;
            m_LaaderSkillDescription.text = null;
			if(null != leaderSkill)
			{
				var mstSkill = MstSkill.FindByCode(leaderSkill);
				if(null != mstSkill)
				{
					m_LaaderSkillName.text = mstSkill.Name;
                    m_LaaderSkillDescription.text = mstSkill.Description;
				}
			}
		}
	}

    public void SetSelect()
    {
        if(null == m_SelectObj)
        {
            return;
        }
		
        m_SelectObj.SetActive(true);
        // The selection object is reparented under this panel at its local origin.
        m_SelectObj.transform.parent = transform;
        m_SelectObj.transform.localPosition = new Vector3(0, 0, 0);
    }
}
