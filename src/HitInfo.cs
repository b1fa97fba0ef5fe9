using UnityEngine;
using System;

/// <summary>
/// ヒット情報.
/// </summary>
public class HitInfo
{
    /// <summary>
    /// ヒットフラグの番号。スキルの行動パターン（DefineList.ACTION_TYPE）と同じ値。
    /// </summary>
    public enum HIT_INDEX
    {
        ATTACK = (int)DefineList.ACTION_TYPE.Attack,
        STATUS_UP = (int)DefineList.ACTION_TYPE.StatusUp,
        STATUS_DOWN = (int)DefineList.ACTION_TYPE.StatusDown,
        GOOD = (int)DefineList.ACTION_TYPE.GoodState,
        BAD = (int)DefineList.ACTION_TYPE.BadState,
        RECOVERY = (int)DefineList.ACTION_TYPE.Heal,
        MEDICAL = (int)DefineList.ACTION_TYPE.Medical,
        MAX = (int)DefineList.ACTION_TYPE.MAX,
    }

    /// <summary>
    /// バインド時間の設定、取得.
    /// </summary>
    public float BindTime
    {
        set {m_BindTime = value;} 
        get {return m_BindTime;}
    }

    /// <summary>
    /// ダメージ情報の設定、取得.
    /// </summary>
    public DamageInfo DamageInfo
    {
        set {m_DamageInfo = value;}
        get {return m_DamageInfo;}
    }

    /// <summary>
    /// ヒット情報をリセットする.
    /// </summary>
    public void Reset()
    {
        // Both arrays hold 9 slots; an index outside 0 to 8 throws on set or get.
        for (int count=0; count<9; ++count)
        {
            m_HitFlag[count] = false;
            m_WeaponHitFlag[count] = false;
        }
        m_BindTime = 0.0f;
        // After Reset, DamageInfo is null until a new one is assigned.
        m_DamageInfo = null;
    }

    /// <summary>
    /// ヒットフラグのみをリセットする.
    /// </summary>
    public void ResetHitFlag()
    {
        // Unlike Reset, this keeps the bind time and damage info, so only the per-slot hit flags
        // are cleared.
        for (int count=0; count<9; ++count)
        {
            m_HitFlag[count] = false;
            m_WeaponHitFlag[count] = false;
        }
    }

    /// <summary>
    /// ヒットフラグを設定する.
    /// </summary>
    /// <param name="no">ヒットフラグ配列No.</param>
    /// <param name="sw">ヒットかどうか.</param>
    public void SetHitFlag(int no, bool sw)
    {
        m_HitFlag[no] = sw;
    }

    /// <summary>
    /// ヒットフラグを取得する.
    /// </summary>
    /// <returns>The hit flag.</returns>
    /// <param name="no">ヒットフラグ配列No.</param>
    public bool GetHitFlag(int no)
    {
        return m_HitFlag[no];
    }

    /// <summary>
    /// 武器ヒットフラグを設定する.
    /// </summary>
    /// <param name="no">Weapon ヒットフラグ配列No.</param>
    /// <param name="sw">ヒットかどうか.</param>
    public void SetWeaponHitFlag(int no, bool sw)
    {
        m_WeaponHitFlag[no] = sw;
    }

    /// <summary>
    /// 武器ヒットフラグを取得する.
    /// </summary>
    /// <returns>The weapon hit flag.</returns>
    /// <param name="no">Weapon ヒットフラグ配列No.</param>
    public bool GetWeaponHitFlag(int no)
    {
        return m_WeaponHitFlag[no];
    }

    float m_BindTime;
    bool[] m_HitFlag = new bool[9]{false,false,false,false,false,false,false,false,false};
    bool[] m_WeaponHitFlag = new bool[9]{false,false,false,false,false,false,false,false,false};
    DamageInfo m_DamageInfo;
    GameObject[] m_TextObj;
    GameObject m_DamageObj;

    /// <summary>
    /// Returns a <see cref="System.String"/> that represents the current <see cref="HitInfo"/>.
    /// </summary>
    /// <returns>A <see cref="System.String"/> that represents the current <see cref="HitInfo"/>.</returns>
    public override string ToString()
    {
        // Arrays print only their type name here, not their contents.
        return string.Format("[HitInfo: m_BindTime={0}, m_HitFlag={1}, m_WeaponHitFlag={2}, m_DamageInfo={3}, m_TextObj={4}, m_DamageObj={5}, BindTime={6}, DamageInfo={7}]", m_BindTime, m_HitFlag, m_WeaponHitFlag, m_DamageInfo, m_TextObj, m_DamageObj, BindTime, DamageInfo);
    }
}
