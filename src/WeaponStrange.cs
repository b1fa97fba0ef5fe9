/*
 * Chooses the starting panel of a two-step weapon screen once the base Start has finished. If
 * CommonUIMain.CurrentParameter holds a value, it is cast to a Weapon, kept as the base, and the
 * weapon selection panel is initialized directly. Otherwise the base weapon list is activated and
 * the selection panel is hidden. Both paths show the common UI when their panel is ready.
 */
using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Weapon strange.
/// </summary>
public class WeaponStrange : BelradorUIMain
{
    // Fields
    [SerializeField]
    WeaponStrangeBaseSelect m_BaseSelect;
    [SerializeField]
    GameObject m_WeaponSelect;

    Action m_state;
    /// <summary>
    /// WeaponStrangeBaseSelect writes the picked weapon here through BaseWeapon.
    /// </summary>
    Weapon m_BaseWeapon;

    /// <summary>
    /// Gets or sets the base weapon.
    /// </summary>
    /// <value>The base weapon.</value>
    public Weapon BaseWeapon
    {
        get
        {
            return m_BaseWeapon;
        }
        set
        {
            m_BaseWeapon = value;
        }
    }

    protected override void Awake()
    {
        base.Awake();
    }

    private void Update()
    {
        if (m_state != null)
            m_state();
    }

    protected override IEnumerator Start()
    {
        yield return StartCoroutine(base.Start());
        m_state = StateInitialize;
    }

    void StateInitialize()
    {
        if (null != CommonUIMain.CurrentParameter)
        {
            m_BaseWeapon = CommonUIMain.CurrentParameter as Weapon;
            m_WeaponSelect.SetActive(true);
            m_WeaponSelect.GetComponent<WeaponStrangeSelect>().StateInitialize(
                () =>
                {
                    CommonUI.ShowCommonUI(true, true, true, false);
                });
        }
        else
        {
            m_BaseSelect.StartActive(
                () =>
                {
                    CommonUI.ShowCommonUI(true, true, true, false);
                });
            m_WeaponSelect.SetActive(false);
        }
        m_state = null;
    }

}
