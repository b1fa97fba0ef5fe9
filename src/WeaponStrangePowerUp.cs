/*
 * Plays the result sequence after a weapon enhancement. SetData fills the labels from the
 * pre-enhancement weapon and the server response, picks the result motion and stores a LevelCalc.
 * Update then runs whichever state method m_state points to: Success, optionally Rebirth, then
 * AddExpUpdate, which feeds the gained experience into the LevelCalc in steps each frame. Last
 * comes OnNext, which waits for the right button before calling back and destroying the object.
 * BGM is muted on entry and restored on exit.
 */
using System;
using System.Collections.Concurrent;
using UnityEngine;
using Belrador.System;
using Belrador.System.API;

/// <summary>
/// 武器側の御業処理
/// </summary>
public class WeaponStrangePowerUp : MonoBehaviour
{
	#region Constants
    /// <summary>
    /// Number of AddExpUpdate frames over which the gained experience is spread, in equal steps.
    /// </summary>
    private const int COUNT_ADD_EXP = 90;
	#endregion

	#region SerializeFields
    [SerializeField] private UILabel m_BaseLv;
    [SerializeField] private UILabel m_BaseAttack;
    [SerializeField] private UILabel m_BaseNextLv;
    [SerializeField] private UILabel m_BaseRebirthLv;
    [SerializeField] private UISprite m_ExpBar;
    [SerializeField] private GameObject m_WeaponFlame;

    [SerializeField] private GameObject m_Success;
    [SerializeField] private GameObject m_SuperSuccess;
    [SerializeField] private GameObject m_GreatSuccess;
    [SerializeField] private GameObject m_Rebirithup;
    [SerializeField] private GameObject m_LevelUp;

    [SerializeField] private UITexture m_WeaponTex;
    [SerializeField] private Motion m_Motion;
	#endregion

	#region Fields
    private LevelCalc m_Calc;
    private float m_AddExp;
    /// <summary>
    /// Steps left in AddExpUpdate; it counts down from COUNT_ADD_EXP, and the sequence ends once it
    /// drops below zero.
    /// </summary>
    private int m_ExpCount;
    /// <summary>
    /// Level seen on the previous frame, used to detect each level gained during the count-up.
    /// </summary>
    private int m_BuckUpLevel;
    /// <summary>
    /// Cumulative experience the weapon should end at (current plus gained), used to correct the
    /// final step.
    /// </summary>
    private int m_TotalExp;
    private float m_FillAmount;
    private Weapon m_BaseWeapon;
    private WeaponsEnhanceResponse m_Response;
    /// <summary>
    /// State method that Update runs every frame; it stays null until SetData sets it.
    /// </summary>
    private Action m_state;
    private Action m_EndFunc;
    #endregion

	#region Properties
	#endregion

    private void Update()
    {
        if (m_state != null)
        {
            m_state();
        }
    }

    /// <summary>
    /// Nothing animates until this sets m_state; the callback is kept and only invoked from OnNext.
    /// </summary>
    public void SetData(Weapon baseweapon, WeaponsEnhanceResponse res, Action callback)
    {

        m_WeaponTex.mainTexture = baseweapon.MstItem.Image;
        GameObject weaponicon = ItemIcon.CreateInstance(baseweapon, this.gameObject, IconBase.DISP_TYPE.LV);
        weaponicon.GetComponent<ItemIcon>().DisableTouch = true;
        weaponicon.GetComponent<ItemIcon>().LevelDisp = false;
        weaponicon.transform.parent = m_WeaponFlame.transform;
        weaponicon.transform.localPosition = new Vector3(-144f, 15f, 0f);
        weaponicon.transform.localScale = Vector3.one;

        m_BaseLv.text = string.Format("{0}/{1}", baseweapon.Level, baseweapon.MaxLevel);
        m_BaseAttack.text = baseweapon.Attack.ToString();
        m_BaseRebirthLv.text = baseweapon.RebirthLevel.ToString();

        m_Calc = baseweapon.GetLevelCalc();
        m_BaseWeapon = baseweapon;
        m_Response = res;
        m_ExpCount = COUNT_ADD_EXP;
        // The weapon is already at the response's real max level, so there is nothing to count up
        // and the step gain and target stay zero.
        if (m_Calc.CurrentLevel >= m_Response.Data.Weapon.Real_max_lv)
        {
            m_BaseNextLv.text = "0";
            m_ExpBar.fillAmount = 0f;
            m_AddExp = 0f;
            m_TotalExp = 0;
            m_FillAmount = 0f;
        }
        else
        {
            int NextExp = (int)m_Calc.NextTotalExp - (int)m_Calc.CurrentExp;
            m_BaseNextLv.text = NextExp.ToString();
            m_ExpBar.fillAmount = m_Calc.ExpRatio;
            // Per-step gain: for example, a TotalExp of 900 gives 900 / 90 = 10 per frame.
            m_AddExp = res.Data.TotalExp / (float)COUNT_ADD_EXP;
            m_TotalExp = (int)m_Calc.CurrentExp + m_Response.Data.TotalExp;
            m_FillAmount = m_Calc.ExpRatio;
        }

        // Success values 0, 1 and 2 pick the normal, great and super motions, using the _CONTINUE
        // variants when the response carries LimitBreaks; any other value plays no motion here.
        if (res.Data.Success == 0)
        {
			if (m_Response.Data.LimitBreaks != null)
			{
                m_Motion.MotionPlay((int)MOTION.SUCCESS_CONTINUE);
			}
			else
			{
                m_Motion.MotionPlay((int)MOTION.SUCCESS);
			}
        }
        else if (res.Data.Success == 1)
        {
            if (m_Response.Data.LimitBreaks != null)
            {
                m_Motion.MotionPlay((int)MOTION.GREATE_SUCCESS_CONTINUE);
            }
            else
            {
                m_Motion.MotionPlay((int)MOTION.GREATE_SUCCESS);
            }
        }
        else if (res.Data.Success == 2)
        {
            if (m_Response.Data.LimitBreaks != null)
            {
                m_Motion.MotionPlay((int)MOTION.SUPER_SUCCESS_CONTINUE);
            }
            else
            {
                m_Motion.MotionPlay((int)MOTION.SUPER_SUCCESS);
            }
        }
        // With LimitBreaks, the rebirth label switches to the response's Ext_lv_count, shown in
        // red.
        if (m_Response.Data.LimitBreaks != null)
        {
            m_BaseRebirthLv.text = m_Response.Data.Weapon.Ext_lv_count.ToString();
            m_BaseRebirthLv.color = Color.red;
        }
        m_BuckUpLevel = m_BaseWeapon.Level;
        m_EndFunc = callback;
        m_state = Success;
        // SE_11 keeps playing with BGM at zero until OnNext stops it and restores the volume.
        SoundManager.Instance.PlaySE(SoundManager.SE_11, true);
        SoundManager.Instance.VolumeBGM(0f);

    }

	#region State
    private void Success()
    {
		// Once m_Motion reports IsPlaying as true, the sequence moves on: to the rebirth motion
		// when LimitBreaks exist, otherwise straight to the count-up with SE_13.
		if (m_Motion.IsPlaying())
		{
			if (m_Response.Data.LimitBreaks != null)
			{
				m_Motion.MotionPlay((int)MOTION.REBIRITHUP);
				m_state = Rebirth;
			}
			else
			{
                SoundManager.Instance.PlaySE(SoundManager.SE_13, true);
                m_state = AddExpUpdate;
			}
		}
        else if (GameTouch.GetTouch(GameTouch.BUTTON.RIGHT))
        {
            m_Motion.MotionPlay((int)MOTION.SKIP);
            SoundManager.Instance.PlaySE(SoundManager.SE_13, true);
            m_state = AddExpUpdate;
        }
        // Reapplied every frame so the bar holds the starting ratio while the motion runs.
        m_ExpBar.fillAmount = m_FillAmount;
    }
    /// <summary>
    /// 御業
    /// </summary>
    private void Rebirth()
    {
        if (m_Motion.IsPlaying())
        {
            SoundManager.Instance.PlaySE(SoundManager.SE_13, true);
            m_state = AddExpUpdate;
        }
    }
    /// <summary>
    /// 武器の強化経験値加算
    /// </summary>
    private void AddExpUpdate()
    {
        // A skip folds all remaining steps into this frame. For example, 10 per step with 60 steps
        // left adds 600 at once; the count then drops to -1 below and the state ends.
        if (GameTouch.GetTouch(GameTouch.BUTTON.RIGHT))
        {
            m_AddExp = m_AddExp * (m_ExpCount);
            m_ExpCount = 0;
        }
        m_Calc.AddExp(m_AddExp);
        int NextExp;
		// Reaching the real max level ends the count-up even with steps left. The labels are
		// pinned to the max, and attack is taken from the LevelUpParams entry for that level.
		if (m_Calc.CurrentLevel >= m_Response.Data.Weapon.Real_max_lv)
        {
            int lv = m_Response.Data.Weapon.Real_max_lv;
            m_BaseNextLv.text = "0";
            m_ExpBar.fillAmount = 0f;
            m_BaseLv.text = string.Format("{0}/{1}", lv, m_Response.Data.Weapon.Real_max_lv);
            if (m_Response.Data.LevelUps.LevelUpParams != null)
            {
                foreach (var param in m_Response.Data.LevelUps.LevelUpParams)
                {
                    if (param.Lv == lv)
                    {
                        m_BaseAttack.text = (int)param.Attack + "";
                        break;
                    }
                }
            }
            SoundManager.Instance.StopSE(SoundManager.SE_13);

            m_state = OnNext;
            return;
        }
        else
        {
            m_ExpBar.fillAmount = m_Calc.ExpRatio;
            NextExp = (int)m_Calc.NextTotalExp - (int)m_Calc.CurrentExp;
            m_BaseNextLv.text = (NextExp).ToString();
            m_BaseLv.text = string.Format("{0}/{1}", m_Calc.CurrentLevel, m_Response.Data.Weapon.Real_max_lv);
        }
        // Each frame that crosses into a higher level spawns a level-up effect, destroyed when its
        // TweenScale finishes, and shows the attack listed for the new level.
        if (m_Calc.CurrentLevel > m_BuckUpLevel)
        {
            GameObject obj = Instantiate(m_LevelUp) as GameObject;
            obj.SetActive(true);
            obj.transform.parent = this.transform;
            obj.transform.localPosition = new Vector3(0f, -62f, 0f);
            obj.GetComponentInParent<TweenScale>().SetOnFinished(() =>
            {
                Destroy(obj);
			});
            foreach (var param in m_Response.Data.LevelUps.LevelUpParams)
            {
                if (param.Lv == m_Calc.CurrentLevel)
                {
                    m_BaseAttack.text = (int)param.Attack + "";
                    break;
                }
            }
            SoundManager.Instance.PlaySE(SoundManager.SE_14, false);
        }
        
        m_ExpCount--;
        // After the last regular step, the next gain becomes the exact difference to m_TotalExp,
        // so the float steps end on the target. The following frame adds it and the count reaches
        // -1.
        if (m_ExpCount == 0)
        {
            m_AddExp = (float)(m_TotalExp - m_Calc.CurrentExp);
        }
        else if (0 > m_ExpCount)
        {
            SoundManager.Instance.StopSE(SoundManager.SE_13);
            m_state = OnNext;
        }
        // Updated after the check so each level is announced only once.
        m_BuckUpLevel = m_Calc.CurrentLevel;
    }
    /// <summary>
    /// 終了してもいいか？
    /// </summary>
	private void OnNext()
	{
		// m_EndFunc runs before Destroy; Unity defers Destroy to the end of the frame, so the
		// sound lines below still run. BGM comes back at one tenth of the stored option value.
		if (GameTouch.GetTouch(GameTouch.BUTTON.RIGHT))
		{
			m_EndFunc();
			Destroy(this.gameObject);
            SoundManager.Instance.StopSE(SoundManager.SE_11);
            SoundManager.Instance.VolumeBGM(Options.BGM.Volume.Value * 0.1f);
		}
	}
	#endregion

	#region Onclick/Press Methods
	private void OnIconPressRelease()
	{
	}
	#endregion

    /// <summary>
    /// Implicit members follow their predecessor: GREATE_SUCCESS 2, SUPER_SUCCESS 3, REBIRITHUP 4,
    /// and the continue variants 11 to 13. MotionPlay receives these as int.
    /// </summary>
    private enum MOTION
    {
        SUCCESS = 1,
        GREATE_SUCCESS,
        SUPER_SUCCESS,
        REBIRITHUP,
        SKIP = 6,
        SUCCESS_CONTINUE = 11,
        GREATE_SUCCESS_CONTINUE,
        SUPER_SUCCESS_CONTINUE,
    }
}
