/*
 * Shows a boss's name, HP bar and, for bosses with an SP gauge, an SP bar. SetData stores the unit
 * and draws the first values, and Update then refreshes the bars every frame from the unit's
 * current status.
 */
using UnityEngine;

public class BossDataDisp : MonoBehaviour
{
    [SerializeField] private GameObject m_Face;
    [SerializeField] private UILabel m_Name;
    [SerializeField] private UISprite m_HpBar;
    [SerializeField] private UISprite m_SpBar;
    [SerializeField] private GameObject m_SpObj;
    private Unit m_BossUnit;

    void Update()
    {
        if (null != m_BossUnit)
        {
            //Hpゲージ増減
            m_HpBar.fillAmount = (float)m_BossUnit.NowStatus.HitPoint / (float)m_BossUnit.NowStatus.MaxHitPoint;
            if (m_SpObj.activeSelf)
            {
                //spゲージ増減
                m_SpBar.fillAmount = m_BossUnit.NowStatus.SpGauge / 100;
            }
        }
    }

    /// <summary>
    /// セットデータ
    /// </summary>
    public void SetData(Unit boss)
    {
        m_BossUnit = boss;
        m_Name.text = boss.FirstName;
        m_HpBar.fillAmount = (float)boss.NowStatus.HitPoint / (float)boss.NowStatus.MaxHitPoint;
        // The SP bar is shown only for bosses whose parameters have a positive SP gauge; Update
        // refreshes it only while it is active.
        if (0 < boss.Parameter.SpGauge)
        {
            m_SpObj.SetActive(true);
            m_SpBar.fillAmount = boss.NowStatus.SpGauge / 100;
        }
        else {
            m_SpObj.SetActive(false);
        }
    }
}
