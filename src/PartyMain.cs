/*
 * Drives the party menu hub. Two tab buttons switch between the member and weapon sub-menus, each
 * showing its pressed-state object and panel while the other tab's normal button returns. Every
 * menu button plays the same sound effect before loading the scene named by one of the string
 * constants. Start waits for the base setup, registers three member buttons with the tutorial
 * controller, then opens on the member tab.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using RSG;

public class PartyMain : BelradorUIMain
{
	/// <summary>
	/// Public so other code can refer to this scene by its name.
	/// </summary>
	public static readonly string SceneName = "PartyMenu";

	/// <summary>
	/// Each value is the scene name passed to CommonUIMain.GotoNextScene by the matching handler
	/// below, so changing a value changes which scene that button opens.
	/// </summary>
	private const string MEMBER_ORGANIZATION = "PartyOrganization";
	private const string MEMBER_LIST = "Memberlist";
	private const string MEMBER_LEAVE = "MemberLeave";
	private const string MEMBER_ITEM_USE = "MemberItemUse";
	public const string MEMBER_STRANGE = "MemberStrange";
	public const string MEMBER_PIECE_STRANGE = "MemberPieceStrange";
	public const string MEMBER_EVOLUTION = "MemberEvolution";
	private const string WEAPON_LIST = "Weaponlist";
	private const string WEAPON_SELL = "WeaponSell";
	public const string WEAPON_STRANGE = "WeaponStrange";
	public const string WEAPON_PIECE_STRANGE = "WeaponPieceStrange";
	public const string EQQUIP_CHANGE = "Equipchange";

	[SerializeField]
	private GameObject m_Member;

	[SerializeField]
	private GameObject m_MemberPress;

	[SerializeField]
	private GameObject m_Weapon;

	[SerializeField]
	private GameObject m_WeaponPress;

	[SerializeField]
	private GameObject m_Equip;

	[SerializeField]
	private GameObject m_MemberObj;

	[SerializeField]
	private GameObject m_WeaponObj;

	[SerializeField]
	private UIButton m_MemberOrganize;

	[SerializeField]
	private UIButton m_MemberPieceStrange;

	[SerializeField]
	private UIButton m_MemberStrange;

	protected override void Awake ()
	{
		base.Awake();
	}

	protected override IEnumerator Start ()
	{
		yield return StartCoroutine(base.Start());
		// Registers these three buttons with the tutorial controller from the base class, only
		// after base Start has completed.
		m_tutorialPhaseCtrl.OverrideEvent<PartyMain>(this, m_MemberOrganize);
		m_tutorialPhaseCtrl.OverrideEvent<PartyMain>(this, m_MemberPieceStrange);
		m_tutorialPhaseCtrl.OverrideEvent<PartyMain>(this, m_MemberStrange);
		// Opens on the member tab, like OnMemberButton, except that the weapon-tab objects keep
		// their scene defaults and no sound plays.
		m_Member.SetActive(false);
		m_MemberPress.SetActive(true);
		m_MemberObj.SetActive(true);
		yield break;
	}

	void Update ()
	{
	}

	/// <summary>
	/// m_Member and m_MemberPress are opposite states of the member tab button. Showing the pressed
	/// one and m_MemberObj while restoring the weapon button leaves exactly one tab active.
	/// </summary>
	public void OnMemberButton ()
	{
		m_Member.SetActive(false);
		m_MemberPress.SetActive(true);
		m_MemberObj.SetActive(true);
		m_Weapon.SetActive(true);
		m_WeaponPress.SetActive(false);
		m_WeaponObj.SetActive(false);
		SoundManager.Instance.PlaySE(SoundManager.SE_02);
	}

	/// <summary>
	/// Mirror of OnMemberButton: each of the six objects gets the opposite value.
	/// </summary>
	public void OnWeaponButton ()
	{
		m_Member.SetActive(true);
		m_MemberPress.SetActive(false);
		m_MemberObj.SetActive(false);
		m_Weapon.SetActive(false);
		m_WeaponPress.SetActive(true);
		m_WeaponObj.SetActive(true);
		SoundManager.Instance.PlaySE(SoundManager.SE_02);
	}

	/// <summary>
	/// Every navigation handler below has the same shape: play the common sound effect, then
	/// request the scene change.
	/// </summary>
	public void OnMemberOrganized ()
	{
		SoundManager.Instance.PlaySE (SoundManager.SE_02);
		CommonUIMain.GotoNextScene(MEMBER_ORGANIZATION);
	}

	public void OnMemberList ()
	{
		SoundManager.Instance.PlaySE (SoundManager.SE_02);
		CommonUIMain.GotoNextScene(MEMBER_LIST);
	}

	public void OnMemberStrange ()
	{
		SoundManager.Instance.PlaySE (SoundManager.SE_02);
		CommonUIMain.GotoNextScene(MEMBER_STRANGE);
	}

	public void OnMemberPieceStrange ()
	{
		SoundManager.Instance.PlaySE (SoundManager.SE_02);
		CommonUIMain.GotoNextScene(MEMBER_PIECE_STRANGE);
	}

	public void OnMemberEvolution ()
	{
		SoundManager.Instance.PlaySE (SoundManager.SE_02);
		CommonUIMain.GotoNextScene(MEMBER_EVOLUTION);
	}

	public void OnMemberLeave ()
	{
		SoundManager.Instance.PlaySE (SoundManager.SE_02);
		CommonUIMain.GotoNextScene(MEMBER_LEAVE);
	}

	public void OnMemberItemUse()
	{
		SoundManager.Instance.PlaySE(SoundManager.SE_02);
		CommonUIMain.GotoNextScene(MEMBER_ITEM_USE);
	}

	public void OnWeaponList ()
	{
		SoundManager.Instance.PlaySE (SoundManager.SE_02);
		CommonUIMain.GotoNextScene(WEAPON_LIST);
	}

	public void OnWeaponStrange ()
	{
		SoundManager.Instance.PlaySE (SoundManager.SE_02);
		CommonUIMain.GotoNextScene(WEAPON_STRANGE);
	}

	public void OnWeaponPieceStrange ()
	{
		SoundManager.Instance.PlaySE (SoundManager.SE_02);
		CommonUIMain.GotoNextScene(WEAPON_PIECE_STRANGE);
	}

	public void OnWeaponSell ()
	{
		SoundManager.Instance.PlaySE (SoundManager.SE_02);
		CommonUIMain.GotoNextScene(WEAPON_SELL);
	}


	/// <summary>
	/// Opens the scene named by EQQUIP_CHANGE, which is public like the other constants shared with
	/// other screens.
	/// </summary>
	public void OnEquipChange ()
	{
		SoundManager.Instance.PlaySE (SoundManager.SE_02);
		CommonUIMain.GotoNextScene(EQQUIP_CHANGE);
	}

}
