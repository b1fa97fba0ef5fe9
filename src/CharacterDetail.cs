/*
 * Shows the details of one unit in a popup: rarity badges, illustration, element level, level,
 * stats, leader and job skills, weapon, lock state and job name. Setting UnitData only marks the
 * view dirty, and the next Update redraws everything through DrawUnitDetail. The lock and unlock
 * handlers ask the server to change the unit's protection and update the lock sprites once the
 * confirmation dialog is closed. The equip, strengthen and evolution handlers open other scenes
 * and pass the unit along. While any of these actions runs, the buttons in m_ButtonObj stay
 * hidden, and ShowBackButton brings them back when the action ends or fails.
 */
using UnityEngine;
using System.Collections.Generic;
using RSG;
using Belrador.System.API;

public class CharacterDetail : BelradorUIPopup {

    #region inspector

    /// <summary>
    /// Each badge array holds one sprite per rarity rank: sprite i is shown for rank i + 1, and
    /// only in the array that matches the unit's element (see SetBadge).
    /// </summary>
    [SerializeField]
    private UISprite[] m_badgeFire;

    [SerializeField]
    private UISprite[] m_badgeWater;

    [SerializeField]
    private UISprite[] m_badgeThunder;

    [SerializeField]
    private UITexture m_characterIllust;

    [SerializeField]
    private GameObject m_elementFire;

    [SerializeField]
    private GameObject m_elementWater;

    [SerializeField]
    private GameObject m_elementThunder;

    [SerializeField]
    private UILabel m_elementFireNumber;

    [SerializeField]
    private UILabel m_elementWaterNumber;

    [SerializeField]
    private UILabel m_elementThunderNumber;

    [SerializeField]
    private UILabel m_unitLevel;

    [SerializeField]
    private UILabel m_extLevelCount;

    [SerializeField]
    private UILabel m_cost;

    [SerializeField]
    private UILabel m_hp;

    [SerializeField]
    private UILabel m_attack;

    [SerializeField]
    private UILabel m_weaponattack;

    [SerializeField]
    private UILabel m_leaderSkillName;

    [SerializeField]
    private UILabel m_leaderSkillDescription;

    [SerializeField]
    private UILabel m_unitName;

    [SerializeField]
    private UILabel m_unitProfile;

    [SerializeField]
    private UILabel m_jobSkillName;

    [SerializeField]
    private UILabel m_jobSkillLevel;

    [SerializeField]
    private UILabel m_jobSkillDescription;
    [SerializeField]
    private ItemIcon m_weapon;
    [SerializeField]
    private SDUnit m_sdUnit;

    [SerializeField]
    private UISprite m_locked;

    [SerializeField]
    private UISprite m_unlocked;

    [SerializeField]
    private UILabel m_JobName;

    [SerializeField]
    private UnityEngine.Camera m_sdCamera;

    /// <summary>
    /// All of these are hidden while an action is in progress (HideBackButton) and shown again by
    /// ShowBackButton.
    /// </summary>
    [SerializeField]
    private GameObject[] m_ButtonObj;

    /// <summary>
    /// These are hidden whenever ButtonDisp is false, both on redraw and each time ShowBackButton
    /// runs.
    /// </summary>
    [SerializeField]
    private GameObject[] m_HideButtonObj;

    //進化ボタン
    [SerializeField]
    private GameObject m_EvolutionButton;
    #endregion

    #region privates

    /// <summary>
    /// Dirty flag. The UnitData setter raises it and Update clears it after a redraw, so several
    /// assignments in one frame cause only one redraw.
    /// </summary>
    private bool m_invalidate = false;

    private Unit m_unit;

    /// <summary>
    /// These flags are read only while drawing, so they must be set before the redraw runs. If they
    /// are set after it, they take effect only at the next UnitData assignment.
    /// </summary>
    private bool m_LockButtonDisp = true;
    private bool m_ButtonDisp = true;
    private bool m_EvolutionDisp = true;

    #endregion

    public bool LockButtonDisp
    {
        set
        {
            m_LockButtonDisp = value;
        }
    }

    public bool ButtonDisp
    {
        set
        {
            m_ButtonDisp = value;
        }
    }

    public bool EvolutionDisp
    {
        set
        {
            m_EvolutionDisp = value;
        }
    }

    protected override void Awake()
    {
        base.Awake();
    }

    private void Start()
    {
        // Plays the opening sound once, when the popup starts.
        SoundManager.Instance.PlaySE("SE_004");
    }
    /// <summary>
    /// True as soon as any camera on the "BackGround" layer is not m_sdCamera. It is false when the
    /// layer has no cameras or only that one.
    /// </summary>
    private bool HasSDCamera
    {
        get
        {
            var cameras = GameObjectUtil.GetCamerasForLayer("BackGround");
            foreach (var cam in cameras)
            {
                if (cam != m_sdCamera)
                {
                    return true;
                }
            }
            return false;
        }
    }
    /// <summary>
    /// Redraws at most once per frame, and only after UnitData has changed.
    /// </summary>
    private void Update()
    {
        if (m_invalidate == false) return;
        DrawUnitDetail();
        m_invalidate = false;
    }

    public Unit UnitData
    {
        get
        {
            return m_unit;
        }
        // Assigning the unit does not draw at once. It raises m_invalidate so that Update draws on
        // the next frame.
        set
        {
            m_unit = value;
            m_invalidate = true;
        }
    }

    /// <summary>
    /// Rebuilds every label, sprite and child view from m_unit, so m_unit must already be assigned.
    /// Toggles that are only ever switched off here (weapon icon, hidden buttons) are not switched
    /// back on by a later redraw.
    /// </summary>
    public void DrawUnitDetail()
    {
        // The element numbers 1, 2 and 3 are compared with the unit's element. For example,
        // element 2 with rare rank 3 shows only the third water badge and hides every fire and
        // thunder badge.
        SetBadge(m_badgeFire, 1, m_unit.Attribute.Element, m_unit.Attribute.RareRank);
        SetBadge(m_badgeWater, 2, m_unit.Attribute.Element, m_unit.Attribute.RareRank);
        SetBadge(m_badgeThunder, 3, m_unit.Attribute.Element, m_unit.Attribute.RareRank);

        m_characterIllust.mainTexture = m_unit.MstUnit.Image;

        DispElementLevel(m_unit.Attribute.Element, m_unit.Attribute.ElementLevel);

        // The label shows the current level over the cap, for example "35/60".
        m_unitLevel.text = string.Format("{0}/{1}", m_unit.Parameter.Level, m_unit.LevelMax);
        m_extLevelCount.text = m_unit.ExtLevelCount.ToString();
        m_cost.text = m_unit.Parameter.Cost.ToString();
        m_hp.text = m_unit.Parameter.MaxHitPoint.ToString();
        m_attack.text = m_unit.Parameter.Attack.ToString();

        // The leader skill code comes from the Special category. If there is no code, or the
        // master lookup throws MasterRecordNotFoundError, the skill falls back to MstSkill.NULL.
        var leaderSkillCode = m_unit.EntrySkill.GetEntrySkill(FLDEntrySkill.JobCode_SkillCategory.Special);
        var leaderSkill = MstSkill.NULL;
        try
        {
            if (leaderSkillCode != null)
            {
                leaderSkill = MstSkill.FindByCode(leaderSkillCode);
            }
        }
        catch (Belrador.System.Exception.MasterRecordNotFoundError)
        {
            leaderSkill = MstSkill.NULL;
        }
        if (leaderSkill != null)
        {
            m_leaderSkillName.text = leaderSkill.Name;
        }
        else
        {
            m_leaderSkillName.text = null;
        }
        m_leaderSkillDescription.text = leaderSkill.Description;
        m_unitName.text = m_unit.GetName();
        m_unitProfile.text = m_unit.MstUnit.Profile;
        // The job skill comes from the Normal category and is resolved through BattleData, not the
        // skill master table.
        var jobSkillKey = m_unit.EntrySkill.GetEntrySkill(FLDEntrySkill.JobCode_SkillCategory.Normal);
        var jobSkill = BattleData.GetSkillData(jobSkillKey);
        m_jobSkillName.text = jobSkill.Name;
        m_jobSkillDescription.text = jobSkill.Explanation;
        m_jobSkillLevel.text = string.Format("Lv.{0}", jobSkill.Level);

        // With a weapon, the icon gets the weapon and the current ButtonDisp flag, and the attack
        // label is filled in. Without one, the icon object is deactivated and the weapon attack
        // label is left as it was.
        if (m_unit.Weapon != null)
        {
            m_weapon.IconSource = m_unit.Weapon;
            m_weapon.ButtonDisp = m_ButtonDisp;
            m_weaponattack.text = m_unit.Weapon.Attack.ToString();
        }
        else
        {
            // 未装備の場合
            NGUITools.SetActive(m_weapon.gameObject, false);
        }

        // Hands the same unit to the SD character view.
        m_sdUnit.UnitData = m_unit;

        // If LockButtonDisp is false, both lock sprites are hidden. Otherwise exactly one of them
        // is shown, matching m_unit.Locked.
        if (m_LockButtonDisp == false)
        {
            NGUITools.SetActive(m_locked.gameObject, false);
            NGUITools.SetActive(m_unlocked.gameObject, false);
        }
        else
        {
            if (m_unit.Locked == true)
            {
                NGUITools.SetActive(m_locked.gameObject, true);
                NGUITools.SetActive(m_unlocked.gameObject, false);
            }
            else
            {
                NGUITools.SetActive(m_locked.gameObject, false);
                NGUITools.SetActive(m_unlocked.gameObject, true);
            }
        }
        // EvolutionDisp is checked only when ButtonDisp is true. If ButtonDisp is false, the whole
        // hideable group is hidden, and the evolution button is not touched separately.
        if (m_ButtonDisp == false)
        {
            foreach (GameObject target in m_HideButtonObj)
            {
                target.SetActive(false);
            }
            
        }
        else if (m_EvolutionDisp == false)
        {
            //進化ボタンのみ消す
            m_EvolutionButton.SetActive(false);
        }
       
        m_JobName.text = m_unit.MstUnit.MstJob.Name;
    }

    /// <summary>
    /// Going back is left to the common UI's back handling.
    /// </summary>
    public void OnBackButton()
    {
        CommonUIMain.Instance.ExecuteBack();
    }

    /// <summary>
    /// Shows every action button again, then hides the hideable group again if ButtonDisp is false,
    /// so that this group stays hidden after an action ends.
    /// </summary>
    private void ShowBackButton()
    {
        foreach (GameObject target in m_ButtonObj)
        {
            target.SetActive(true);
        }
        if (m_ButtonDisp == false)
        {
            foreach (GameObject target in m_HideButtonObj)
            {
                target.SetActive(false);
            }

        }

    }

    private void HideBackButton()
    {
        foreach (GameObject target in m_ButtonObj)
        {
            target.SetActive(false);
        }
    }

    /// <summary>
    /// Hides the whole array when targetElementType differs from the unit's element. Otherwise it
    /// shows only the sprite at index rareRank - 1. A rank outside 1..Length leaves every sprite
    /// hidden.
    /// </summary>
    private void SetBadge(UISprite[] sprites, int targetElementType, int elementType, int rareRank)
    {
        if (targetElementType != elementType)
        {
            for (int i = 0; i < sprites.Length; i++)
            {
                NGUITools.SetActive(sprites[i].gameObject, false);
            }
            return;
        }
        for (int i = 0; i < sprites.Length; i++)
        {
            // Logs each badge's name together with whether it is about to be shown.
            DebugCommon.Trace(sprites[i].gameObject.name + " : " + (rareRank == i + 1));
            NGUITools.SetActive(sprites[i].gameObject, rareRank == (i + 1));
        }
    }

    /// <summary>
    /// The branch is chosen from m_unit's element. Only the matching element object is switched on,
    /// and the others are left as they are. Any element other than fire, water or thunder throws
    /// ApplicationError, which stops the rest of DrawUnitDetail.
    /// </summary>
    private void DispElementLevel(int elementType, int num)
    {
        if (m_unit.Attribute.Element == FLDAttribute.Element.FIRE)
        {
            m_elementFire.SetActive(true);
            m_elementFireNumber.text = num.ToString();
        }
        else if (m_unit.Attribute.Element == FLDAttribute.Element.WATER)
        {
            m_elementWater.SetActive(true);
            m_elementWaterNumber.text = num.ToString();
        }
        else if (m_unit.Attribute.Element == FLDAttribute.Element.THUNDER)
        {
            m_elementThunder.SetActive(true);
            m_elementThunderNumber.text = num.ToString();
        }
        else
        {
            throw new Belrador.System.Exception.ApplicationError("未定義の属性:" + m_unit.Attribute.Element);
        }
    }

    /// <summary>
    /// Hides the buttons, then asks the server to protect the unit. On success the dialog confirms
    /// it, and closing the dialog shows the locked sprite and restores the buttons. On failure only
    /// the buttons are restored.
    /// </summary>
    public void OnUnitLock()
    {
        HideBackButton();
        Server.Instance.UnitProtect(m_unit.ID, true,
            (UnitProtectResponse res) => {
                // The stored lock state is taken from the first entry of the server's response.
                m_unit.Locked = res.Data[0].Protect;
                // The SD character is hidden while the dialog is open and switched back on in the
                // dialog's OK callback.
                m_sdUnit.gameObject.SetActive(false);
                OkDialog.Open(
                    gameObject,
                    "団員保護",
                    string.Format("{0}\nを保護設定にしました。\n強化素材や売却が出来なくなります。", m_unit.GetName()),
                    () =>
                    {
                        NGUITools.SetActive(m_locked.gameObject, true);
                        NGUITools.SetActive(m_unlocked.gameObject, false);
                        m_sdUnit.gameObject.SetActive(true);
                        ShowBackButton();
                    });
            },
            () =>
            {
                // The failure callback restores the buttons so that the popup stays usable.
                ShowBackButton();
            });
    }

    /// <summary>
    /// The mirror of OnUnitLock: it sends false and, after the dialog, shows the unlocked sprite.
    /// </summary>
    public void OnUnitUnLock()
    {
        HideBackButton();
        Server.Instance.UnitProtect(
            m_unit.ID,
            false,
            (UnitProtectResponse res) => {
                m_unit.Locked = res.Data[0].Protect;
                m_sdUnit.gameObject.SetActive(false);
                OkDialog.Open(
                    gameObject,
                    "団員保護解除",
                    string.Format("{0}\nの保護を解除しました。", m_unit.GetName()),
                    () =>
                    {
                        NGUITools.SetActive(m_locked.gameObject, false);
                        NGUITools.SetActive(m_unlocked.gameObject, true);
                        m_sdUnit.gameObject.SetActive(true);
                        ShowBackButton();
                    });
            },
            () =>
            {
                ShowBackButton();
            });
    }

    /// <summary>
    /// Resets the back-button stack before moving to the equipment scene with this unit.
    /// </summary>
    public void OnEquip()
    {
        SoundManager.Instance.PlaySE(SoundManager.SE_02);
        HideBackButton();
        CommonUIMain.Instance.InitBackButtonStack();
        CommonUIMain.GotoNextScene("Equipchange", true, m_unit);
    }

    /// <summary>
    /// Refuses piece strengthening when the unit's level has reached its cap. For example, Level 60
    /// with LevelMax 60 opens the dialog, and the dialog's callback restores the buttons instead of
    /// changing scene.
    /// </summary>
    public void OnPieceStrange()
    {
        SoundManager.Instance.PlaySE(SoundManager.SE_02);
        HideBackButton();
        if (m_unit.Level >= m_unit.LevelMax)
        {
            OkDialog.Open(gameObject,
                          "かけら強化",
                          "レベルが上限のキャラクターには\nかけら強化は出来ません。",
                          () =>
                          {
                              ShowBackButton();
                          });
            return;
        }
        CommonUIMain.Instance.InitBackButtonStack();
        CommonUIMain.GotoNextScene("MemberPieceStrange", true, m_unit);
    }

    public void OnMemberStarnge()
    {
        SoundManager.Instance.PlaySE(SoundManager.SE_02);
        HideBackButton();
        CommonUIMain.Instance.InitBackButtonStack();
        CommonUIMain.GotoNextScene("MemberStrange", true, m_unit);
    }

    /// <summary>
    /// Evolution runs two checks: there must be an evolve recipe for the unit's code, and the unit
    /// must not be a member of any party. Each refusal opens a dialog that restores the buttons.
    /// </summary>
    public void OnEvolution()
    {
        SoundManager.Instance.PlaySE(SoundManager.SE_02);
        HideBackButton();
        // A null recipe is treated as the unit being at its evolution limit.
        var recipe = MstEvolveRecipe.FindByUnitCode(m_unit.Code);
        if (recipe == null)
        {
            OkDialog.Open(gameObject,
                          "エラー",
                          "進化の上限です。\nこれ以上進化出来ない団員です。",
                          () =>
                          {
                              ShowBackButton();
                          });
            return;
        }

        // The party list is loaded asynchronously, so the buttons stay hidden until this callback
        // decides. Empty party slots come back as null and are skipped.
        DataManager.Instance.GetPartyListAndUpdateUnitCache().Then((parties)=> {
            for(var i=0; i<parties.Length; i++)
            {
                List<Unit> cacheMemberList = parties[i].GetMember();

                foreach(var unit in cacheMemberList)
                {
                    if (unit == null)
                    {
                        continue;
                    }

                    // The return leaves the whole promise callback, not only the loop, so the
                    // scene change below is skipped.
                    if (m_unit.ID == unit.ID)
                    {
                        OkDialog.Open(gameObject,
                            "エラー",
                            "パーティに編成している団員は\n進化させる事ができません",
                            () =>
                            {
                                ShowBackButton();
                            });
                        return;
                    }
                }
            }
            CommonUIMain.Instance.InitBackButtonStack();
            CommonUIMain.GotoNextScene("MemberEvolution", true, m_unit);
        });
    }
}
