/*
 * Entry screen for strengthening a weapon with pieces; it chooses which of two child panels
 * starts. Start waits for the base setup and then queues StateInitialize, which Update runs once
 * before clearing m_state. If CommonUIMain.CurrentParameter is set, it is cast to Weapon as the
 * base and piece selection starts directly. Otherwise the base-weapon list is activated and piece
 * selection is hidden. BaseWeapon is also written by that list when the player taps an icon.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 武器強化合成スクリプト.
/// </summary>
public class WeaponPiece : BelradorUIMain {

    [SerializeField] private WeaponPieceBase m_BaseSelect;      // 強化するベース武器選択.
    [SerializeField] private GameObject m_PieceSelect;          // かけら選択スクリプト.

    private Action m_state;                                     // 動作状況.
    private Weapon m_BaseWeapon;                                // 武器管理をするのに保存する場所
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

    //============================================================================
    //============================================================================
    protected override void Awake()
    {
        base.Awake();
    }

    void Update()
    {
        if (m_state != null) {
            m_state();
        }
    }


    protected override IEnumerator Start()
    {
        yield return StartCoroutine(base.Start());

        m_state = StateInitialize;
    }
    
    //============================================================================
    //============================================================================
    private void StateInitialize()
    {
        if(CommonUIMain.CurrentParameter != null) {
            m_BaseWeapon = CommonUIMain.CurrentParameter as Weapon;
            m_PieceSelect.SetActive(true);
            m_PieceSelect.GetComponent<WeaponPieceSelect>().StateInitialize(()=> {
                CommonUI.ShowCommonUI(true, true, true, false);      // 共通UI表示
            });
        }
        else {
            m_BaseSelect.StartActive(() => {
                CommonUI.ShowCommonUI(true, true, true, false);      // 共通UI表示
            });
            m_PieceSelect.SetActive(false);
        }

        m_state = null;
  
    }
}
