/*
 * Runs an equipment screen that gives a weapon to a unit or takes one away. On start it loads
 * every weapon into the weapon selector and then the units into the member selector. If
 * CommonUIMain.CurrentParameter is a Unit, that unit is preselected. The two selectors write the
 * chosen unit and weapon back through UnitData and WeaponData, and OnEquipChange and OnEquipRemove
 * act on that pair through server calls. Each successful reply goes through ChangeData, which
 * clears the weapon choice and pushes refreshed units and weapons into both lists. The common UI
 * is hidden while a request runs and shown again on failure or when the result dialog closes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using RSG;

using Belrador.System;
using Belrador.System.API;
using FieldPlayer = QuestState.FieldPlayer;

public class EquipMain : BelradorUIMain
{
	[SerializeField] private EquipMemberSelect m_EquipMemberSelect;
	[SerializeField] private EquipWeaponSelect m_EquipWeaponSelect;

	/// <summary>
	/// Set by SetUnitData from the member selector. It is replaced by the refreshed cached unit
	/// after each server change.
	/// </summary>
	private Unit			m_UnitData;
	public Unit UnitData
	{
		get { return m_UnitData; }
		set { m_UnitData = value; }
	}

	/// <summary>
	/// Set when a weapon icon is tapped. It is cleared by ChangeData and by the weapon selector on
	/// every redraw, so a weapon has to be picked again after each change.
	/// </summary>
	private Weapon			m_WeaponData;
	public Weapon WeaponData
	{
		get { return m_WeaponData; }
		set { m_WeaponData = value; }
	}

	protected override void Awake()
	{
		base.Awake();
	}
	
	protected override IEnumerator Start()
	{
		yield return StartCoroutine (base.Start());

		// Clears the selection before loading, so the member selector treats its first draw as the
		// initial one and picks an icon itself.
		m_UnitData = null;
		m_WeaponData = null;
		
		SetList();
	}

	/// <summary>
	/// リストの初期化
	/// </summary>
	private void SetList()
	{
		// Weapons are stored before units are requested because selecting a unit calls
		// SetWeaponType, which filters the stored weapon array. Any failure in the chain sends the
		// player to the Home scene.
		DataManager.Instance.GetWeaponList()
			.Then((items) => {
				m_EquipWeaponSelect.SetWeaponList(items);
				return DataManager.Instance.GetUnitsWithWeaponList();
			})
			.Then((unitList) => {
				if(CommonUIMain.CurrentParameter != null) {
					m_EquipMemberSelect.SetUnitList(unitList, CommonUIMain.CurrentParameter as Unit);
				}
				else {
					m_EquipMemberSelect.SetUnitList(unitList, null);
				}

				CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
			})
			.Catch((ex) => {
				// 戻る遷移はバグなのでホームに飛ばしておく実装でだめなら落ちる
				CommonUIMain.GotoNextScene("Home");
			});
	}

	public void OnEquipChange()
	{
		// Both a unit and a weapon must be chosen. Otherwise only SE_16 plays and nothing is sent.
		if(m_UnitData != null && m_WeaponData != null) {
			SoundManager.Instance.PlaySE(SoundManager.SE_02);
			CommonUIMain.Instance.HideCommonUI(true, true, true, true);

			// A positive UnitId is passed to UnitUnequip as the current holder. The weapon comes
			// off that unit first, and UnitEquip is only sent from inside that success callback.
			if(0 < m_WeaponData.UnitId) {
				// True when the selected unit already holds this weapon. It picks the re-equip
				// message instead of the moved-from-one-unit-to-another message.
				bool same = false;
				if(null != m_UnitData.Weapon && m_UnitData.Weapon.ID == m_WeaponData.ID) {
					same = true;
				}

				Server.Instance.UnitUnequip(m_WeaponData.UnitId,
					(UnitEquipResponse res) => {
						Debug.Log("*** 装備解除");
						//武器装備
						Server.Instance.UnitEquip(m_UnitData.ID, m_WeaponData.ID,
							(UnitEquipResponse res2) => {
								Debug.Log("*** 装備変更");

								string msg = null;
								if(same) {
									msg = string.Format("{0}が\n{1}を\n装備し直しました", res.Data.Unit.MstUnit.FullName, res2.Data.Unit.WeaponInfo.MstItem.Name);
								}
								else {
									msg = string.Format("{0}から装備を外し\n{1}に\n\n{2}を\n装備しました", res.Data.Unit.MstUnit.FullName, res2.Data.Unit.MstUnit.FullName , res2.Data.Unit.WeaponInfo.MstItem.Name);
								}

								OkDialog.Open(gameObject,
									"装備変更",
									msg,
									() => { DialogOK(); });
								
								// EqipWas is the weapon the target unit held before this change.
								// It is refreshed in the weapon list too, so its marker moves.
								Weapon eqipWas = null;
								if (res2.Data.EqipWas != null) {
									eqipWas = res2.Data.EqipWas.ToWeapon();
								}

								// キャッシュのUnitデータを更新するため、取り直し
								var unit = DataManager.Instance.GetCachedUnit(res2.Data.Unit.Id);
								
								ChangeData(unit, res2.Data.Unit.WeaponInfo.ToWeapon(), eqipWas);
								// The unequip reply names the unit the weapon was taken from. That
								// unit's list entry is refreshed as well, in a separate step from
								// the target.
								m_EquipMemberSelect.ChangeUnitList(DataManager.Instance.GetCachedUnit(res.Data.Unit.Id));
							},
							() => { 
								CommonUIMain.Instance.ShowCommonUI(true, true, true, false);            
							});
					},
					() => { 
						CommonUIMain.Instance.ShowCommonUI(true, true, true, false);            
					});
			}
			else {
				//武器装備
				Server.Instance.UnitEquip(m_UnitData.ID, m_WeaponData.ID,
					(UnitEquipResponse res) => {
						Debug.Log("*** 装備変更");

						// The message reads m_UnitData and m_WeaponData before ChangeData below
						// sets m_WeaponData to null.
						OkDialog.Open(gameObject,
									  "装備変更",
									  string.Format("{0}に\n{1}を\n装備しました", m_UnitData.GetName(), m_WeaponData.Name),
									  () => { DialogOK(); });

						Weapon eqipWas = null;
						if (res.Data.EqipWas != null)
						{
							eqipWas = res.Data.EqipWas.ToWeapon();
						}

						// キャッシュのUnitデータを更新するため、取り直し
						var unit = DataManager.Instance.GetCachedUnit(res.Data.Unit.Id);

						ChangeData(unit, res.Data.Unit.WeaponInfo.ToWeapon(), eqipWas);
					},
					() => {
						CommonUIMain.Instance.ShowCommonUI(true, true, true, false);            
					});
			}
		}
		else {
			//装備変更出来ない
			SoundManager.Instance.PlaySE(SoundManager.SE_16);
		}
	}

	public void OnEquipRemove()
	{
		//ユーザー選択してない
		if(m_UnitData != null) {
			// Removing needs a selected unit that holds a weapon. Every other case plays SE_16.
			if(m_UnitData.Weapon != null) {
				//装備解除
				SoundManager.Instance.PlaySE(SoundManager.SE_02);
				CommonUIMain.Instance.HideCommonUI(true, true, true, true);
				
				Server.Instance.UnitUnequip(m_UnitData.ID,
					(UnitEquipResponse res) => {
						Debug.Log("*** 装備解除");

						Weapon eqipWas = null;
						if (res.Data.EqipWas != null)
						{
							eqipWas = res.Data.EqipWas.ToWeapon();
						}

						// キャッシュのUnitデータを更新するため、取り直し
						var unit = DataManager.Instance.GetCachedUnit(res.Data.Unit.Id);

						// m_UnitData.Weapon is read before ChangeData replaces m_UnitData. This
						// passes the weapon that was just taken off, so its list entry gets
						// updated.
						ChangeData(unit, m_UnitData.Weapon, eqipWas);

						OkDialog.Open(gameObject,
									  "装備解除",
									  string.Format("{0}の\n装備を外しました", m_UnitData.GetName()),
									  () => { DialogOK(); });
					},
					() => {
						CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
					});
			}
			else {
				//装備出来ない
				SoundManager.Instance.PlaySE(SoundManager.SE_16);
			}
		}
		else {
			//装備出来ない
			SoundManager.Instance.PlaySE(SoundManager.SE_16);
		}
	}

	/// <summary>
	/// Callback of every result dialog. It restores the common UI hidden before the request.
	/// </summary>
	private void DialogOK()
	{
		CommonUIMain.Instance.ShowCommonUI(true, true, true, false);            
	}

	/// <summary>
	/// weapon2 is optional, and ChangeWeaponList ignores null.
	/// </summary>
	private void ChangeData(Unit unit, Weapon weapon, Weapon weapon2 = null)
	{
		m_UnitData = unit;
		m_WeaponData = null;

		// The member list redraw reselects this unit through SetUnitData, which rebuilds the
		// weapon list from the stored array. The weapon updates that follow then patch both arrays
		// and redraw again.
		m_EquipMemberSelect.ChangeUnitList(unit);
		m_EquipWeaponSelect.ChangeWeaponList(weapon);

		if(null != weapon2) {
			m_EquipWeaponSelect.ChangeWeaponList(weapon2);
		}
	}

	/// <summary>
	/// Called by the member selector on every selection. It narrows the weapon list to weapons
	/// whose Job matches this unit's Attribute.Job.
	/// </summary>
	public void SetUnitData(Unit unit)
	{
		m_UnitData = unit;
		m_EquipWeaponSelect.SetWeaponType(m_UnitData.Attribute.Job);
	}
}
