/*
 * Shows the evolution screen for the unit held in m_MemberEvolution.BaseUnit, then runs the
 * evolution. StateInitialize finds the unit's evolve recipe and fills five material slots and the
 * gold cost. It builds a preview of the evolved unit from master data, draws both unit panels, and
 * fills in owned material counts when the server list arrives. OnFixPress asks for confirmation.
 * On yes, the server evolves the unit, a result view and a detail view follow, and the panel
 * either re-initializes for the new unit or goes back to the base-select panel when the new unit
 * has no recipe. The two runtime icons are destroyed and rebuilt on every display.
 */
using System;
using Belrador.System.API;
using RSG;
using UnityEngine;

[DefaultInactive]
public class MemberEvolutionSelect : MonoBehaviour
{
	/// <summary>
	/// Holds the unit being evolved; every display reads BaseUnit, and a successful evolution
	/// replaces it with the server's result.
	/// </summary>
	[SerializeField]
	private MemberEvolution m_MemberEvolution;

	[SerializeField]
	private MemberEvolutionBaseSelect m_MemberEvolutionBaseSelect;

	[SerializeField]
	private MemberEvolutionResult m_MemberEvolutionResult;

	[SerializeField]
	private GameObject m_BaseUnitObj;

	[SerializeField]
	private UILabel m_BaseUnitLv;

	[SerializeField]
	private UILabel m_BaseUnitHp;

	[SerializeField]
	private UILabel m_BaseUnitAttack;

	[SerializeField]
	private UILabel m_BaseUnitSkillLv;

	[SerializeField]
	private UILabel m_BaseUnitRebirthLv;

	[SerializeField]
	private GameObject m_AfterUnitObj;

	[SerializeField]
	private UILabel m_AfterUnitLv;

	[SerializeField]
	private UILabel m_AfterUnitHp;

	[SerializeField]
	private UILabel m_AfterUnitAttack;

	[SerializeField]
	private UILabel m_AfterUnitSkillLv;

	[SerializeField]
	private UILabel m_AfterUnitRebirthLv;

	[SerializeField]
	private UILabel m_Material1Need;

	[SerializeField]
	private UILabel m_Material1Number;

	[SerializeField]
	private UILabel m_Material2Need;

	[SerializeField]
	private UILabel m_Material2Number;

	[SerializeField]
	private UILabel m_Material3Need;

	[SerializeField]
	private UILabel m_Material3Number;

	[SerializeField]
	private UILabel m_Material4Need;

	[SerializeField]
	private UILabel m_Material4Number;

	[SerializeField]
	private UILabel m_Material5Need;

	[SerializeField]
	private UILabel m_Material5Number;

	/// <summary>
	/// Icons 1–5 pair by index with the Material labels 1–5 and with the recipe's MaterialCode1–5
	/// and MaterialNum1–5.
	/// </summary>
	[SerializeField]
	private ItemIcon m_Itemcon1;

	[SerializeField]
	private ItemIcon m_Itemcon2;

	[SerializeField]
	private ItemIcon m_Itemcon3;

	[SerializeField]
	private ItemIcon m_Itemcon4;

	[SerializeField]
	private ItemIcon m_Itemcon5;

	[SerializeField]
	private UILabel m_GoldLabel;

	/// <summary>
	/// Created at runtime by the Disp methods, which destroy the previous object before making a
	/// new one.
	/// </summary>
	private GameObject m_BaseIconObj;

	private GameObject m_AfterIconObj;

	/// <summary>
	/// Preview of the evolved form, built from master data with ID 0 and level 1; only
	/// DispAfterUnit reads it.
	/// </summary>
	private Unit m_AfterUnit;

	public void StateInitialize()
	{
		// The recipe lookup uses the base unit's code; the next line indexes evolveMaterials[0] to
		// [4], so the recipe must yield at least five entries.
		MstEvolveRecipe mstEvolveRecipe = MstEvolveRecipe.FindByUnitCode(m_MemberEvolution.BaseUnit.Code);
		EvolveMaterial[] evolveMaterials = mstEvolveRecipe.GetEvolveMaterials();
		m_Itemcon1.IconSource = evolveMaterials[0].MstEvolveMaterial;
		m_Itemcon2.IconSource = evolveMaterials[1].MstEvolveMaterial;
		m_Itemcon3.IconSource = evolveMaterials[2].MstEvolveMaterial;
		m_Itemcon4.IconSource = evolveMaterials[3].MstEvolveMaterial;
		m_Itemcon5.IconSource = evolveMaterials[4].MstEvolveMaterial;
		m_Material1Need.text = mstEvolveRecipe.MaterialNum1.ToString();
		m_Material2Need.text = mstEvolveRecipe.MaterialNum2.ToString();
		m_Material3Need.text = mstEvolveRecipe.MaterialNum3.ToString();
		m_Material4Need.text = mstEvolveRecipe.MaterialNum4.ToString();
		m_Material5Need.text = mstEvolveRecipe.MaterialNum5.ToString();
		// Owned counts start at 0 in red, so any material that the server list does not report
		// stays marked as short.
		m_Material1Number.text = "0";
		m_Material2Number.text = "0";
		m_Material3Number.text = "0";
		m_Material4Number.text = "0";
		m_Material5Number.text = "0";
		m_Material1Number.color = Color.red;
		m_Material2Number.color = Color.red;
		m_Material3Number.color = Color.red;
		m_Material4Number.color = Color.red;
		m_Material5Number.color = Color.red;
		m_Itemcon1.DisableTouch = true;
		m_Itemcon2.DisableTouch = true;
		m_Itemcon3.DisableTouch = true;
		m_Itemcon4.DisableTouch = true;
		m_Itemcon5.DisableTouch = true;
		m_GoldLabel.text = mstEvolveRecipe.Gold.ToString();
		MstUnit mstUnit = MstUnit.FindByCode(mstEvolveRecipe.EvolvedMasterCode);
		// The preview unit takes the master attack and HP at level 1 with ID 0.
		m_AfterUnit = new Unit(0, mstUnit.Code, mstUnit.ElementType, mstUnit.Rarity, 1, mstUnit.Attack, mstUnit.Hp);
		// The material list may arrive after the panels below are drawn, so the counts can update
		// later; on failure the player is sent to the Home scene.
		DataManager.Instance.GetEvolveMaterialList(delegate(EvolveMaterial[] materials)
		{
			foreach (EvolveMaterial materialInfo in materials)
			{
				Debug.Log($"進化素材 コード[{materialInfo.MstEvolveMaterialCode}]所持数[{materialInfo.Num}]");
				// Each owned material is checked against the five recipe codes in order and only
				// the first match is updated; white means enough, red means short. For example, a
				// need of 3 with 2 owned shows a red 2, and 3 owned shows a white 3.
				if (materialInfo.MstEvolveMaterialCode == mstEvolveRecipe.MaterialCode1)
				{
					m_Material1Number.text = materialInfo.Num.ToString();
					if (materialInfo.Num < mstEvolveRecipe.MaterialNum1)
					{
						m_Material1Number.color = Color.red;
					}
					else
					{
						m_Material1Number.color = Color.white;
					}
				}
				else if (materialInfo.MstEvolveMaterialCode == mstEvolveRecipe.MaterialCode2)
				{
					m_Material2Number.text = materialInfo.Num.ToString();
					if (materialInfo.Num < mstEvolveRecipe.MaterialNum2)
					{
						m_Material2Number.color = Color.red;
					}
					else
					{
						m_Material2Number.color = Color.white;
					}
				}
				else if (materialInfo.MstEvolveMaterialCode == mstEvolveRecipe.MaterialCode3)
				{
					m_Material3Number.text = materialInfo.Num.ToString();
					if (materialInfo.Num < mstEvolveRecipe.MaterialNum3)
					{
						m_Material3Number.color = Color.red;
					}
					else
					{
						m_Material3Number.color = Color.white;
					}
				}
				else if (materialInfo.MstEvolveMaterialCode == mstEvolveRecipe.MaterialCode4)
				{
					m_Material4Number.text = materialInfo.Num.ToString();
					if (materialInfo.Num < mstEvolveRecipe.MaterialNum4)
					{
						m_Material4Number.color = Color.red;
					}
					else
					{
						m_Material4Number.color = Color.white;
					}
				}
				else if (materialInfo.MstEvolveMaterialCode == mstEvolveRecipe.MaterialCode5)
				{
					m_Material5Number.text = materialInfo.Num.ToString();
					if (materialInfo.Num < mstEvolveRecipe.MaterialNum5)
					{
						m_Material5Number.color = Color.red;
					}
					else
					{
						m_Material5Number.color = Color.white;
					}
				}
			}
			// The common UI is shown only after the owned counts arrive.
			CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
		}, delegate
		{
			CommonUIMain.GotoNextScene("Home");
		});
		// Both panels are drawn at once from BaseUnit and m_AfterUnit; they do not wait for the
		// material list.
		DispBaseUnit();
		DispAfterUnit();
	}

	/// <summary>
	/// Resets the base-unit labels to zero and destroys the base icon before the base-select panel
	/// takes over.
	/// </summary>
	public void ReturnBaseSelect()
	{
		m_BaseUnitLv.text = $"0/0";
		m_BaseUnitHp.text = "0";
		m_BaseUnitAttack.text = "0";
		m_BaseUnitRebirthLv.text = "0";
		m_BaseUnitSkillLv.text = "0";
		UnityEngine.Object.Destroy(m_BaseIconObj);
	}

	/// <summary>
	/// The common UI stays hidden while the dialog is open; the no path, the failure path and the
	/// return to base select each show it again.
	/// </summary>
	public void OnFixPress()
	{
		SoundManager.Instance.PlaySE(SoundManager.SE_02);
		CommonUIMain.Instance.HideCommonUI();
		YesNoDialog.Open(base.gameObject, "確認", $"\n{m_MemberEvolution.BaseUnit.GetName()}を\n進化させます。\n\n※注意\n進化すると限界突破数はリセットされます。\n奥義はレベルと共に引き継がれます。", delegate
		{
			OnDialogYesButton();
		}, delegate
		{
			OnDialogNoButton();
		});
	}

	public void OnEvoMaterialList()
	{
		// The unit is captured before the scene change so the callback can hand it to the
		// MemberEvolution screen that it receives as BelradorUIMain.
		Unit selectedUnit = m_MemberEvolution.BaseUnit;
		CommonUIMain.GotoNextScene("Itemlist", notReturnToCurrentScene: true, "Evolution", delegate(BelradorUIMain uiMain)
		{
			(uiMain as MemberEvolution).SetBaseUnit(selectedUnit);
		});
	}

	private void OnDialogYesButton()
	{
		// The panel stays inactive during the server call; the failure callback reactivates it and
		// restores the common UI.
		base.gameObject.SetActive(false);
		Server.Instance.UnitEvolve(m_MemberEvolution.BaseUnit.ID, MstEvolveRecipe.FindByUnitCode(m_MemberEvolution.BaseUnit.Code).Code, delegate(UnitEvolveResponse res)
		{
			Debug.Log("res: " + res);
			// The result view gets the before and after images; the rest of the flow runs in its
			// callback.
			m_MemberEvolutionResult.SetData(m_MemberEvolution.BaseUnit.MstUnit.Image, res.Data.Target.ToUnit().MstUnit.Image, delegate
			{
				// The weapon is saved before BaseUnit is replaced with the response unit and then
				// reassigned, so the evolved unit keeps the same Weapon reference.
				Weapon weapon = m_MemberEvolution.BaseUnit.Weapon;
				m_MemberEvolution.BaseUnit = res.Data.Target.ToUnit();
				m_MemberEvolution.BaseUnit.Weapon = weapon;
				CommonUIMain.ShowCharacterDetail(base.gameObject, m_MemberEvolution.BaseUnit, lockdisp: false, buttondisp: false, evolutionbutton: false, delegate
				{
					CommonUIMain.Instance.ReloadUserStatus(delegate
					{
						// After user status reloads, a null recipe for the new unit code sends the
						// player back to base select, which is cleared and re-initialized;
						// otherwise this panel re-initializes for the next evolution.
						MstEvolveRecipe mstEvolveRecipe = MstEvolveRecipe.FindByUnitCode(m_MemberEvolution.BaseUnit.Code);
						if (mstEvolveRecipe == null)
						{
							CommonUIMain.GotoNextPanel(base.gameObject, m_MemberEvolutionBaseSelect.gameObject, delegate
							{
								ReturnBaseSelect();
								m_MemberEvolutionBaseSelect.StateInitialize();
								CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
								CommonUIMain.Instance.InitBackButtonStack();
							});
						}
						else
						{
							StateInitialize();
						}
						// Reactivates the panel in both branches.
						base.gameObject.SetActive(true);
					});
				});
			});
		}, delegate
		{
			base.gameObject.SetActive(true);
			CommonUIMain.Instance.ShowCommonUI();
		});
	}

	private void OnDialogNoButton()
	{
		CommonUIMain.Instance.ShowCommonUI();
	}

	private void OnIconPressRelease()
	{
	}

	/// <summary>
	/// Places the icon at a fixed offset under m_BaseUnitObj. Level is shown as current over
	/// maximum, for example level 35 of 40 gives 35/40. The skill level comes from BattleData for
	/// the entry skill that GetEntrySkill(5) returns.
	/// </summary>
	private void DispBaseUnit()
	{
		UnityEngine.Object.Destroy(m_BaseIconObj);
		m_BaseIconObj = UnitIcon.CreateInstance(m_MemberEvolution.BaseUnit, null, base.gameObject);
		m_BaseIconObj.transform.parent = m_BaseUnitObj.transform;
		m_BaseIconObj.transform.localPosition = new Vector3(-144f, 15f, 0f);
		m_BaseIconObj.transform.localScale = Vector3.one;
		m_BaseUnitLv.text = $"{m_MemberEvolution.BaseUnit.Parameter.Level}/{m_MemberEvolution.BaseUnit.LevelMax}";
		m_BaseUnitHp.text = m_MemberEvolution.BaseUnit.Parameter.MaxHitPoint.ToString();
		m_BaseUnitAttack.text = m_MemberEvolution.BaseUnit.Parameter.Attack.ToString();
		m_BaseUnitRebirthLv.text = m_MemberEvolution.BaseUnit.ExtLevelCount.ToString();
		string entrySkill = m_MemberEvolution.BaseUnit.EntrySkill.GetEntrySkill(5);
		Skill skillData = BattleData.GetSkillData(entrySkill);
		m_BaseUnitSkillLv.text = $"{skillData.Level}";
	}

	/// <summary>
	/// Uses the same layout as the base panel, but the icon ignores touches, the level is shown
	/// without a maximum and the rebirth count is 0. The skill level is read from the base unit's
	/// entry skill, so both panels show the same value.
	/// </summary>
	private void DispAfterUnit()
	{
		UnityEngine.Object.Destroy(m_AfterIconObj);
		m_AfterIconObj = UnitIcon.CreateInstance(m_AfterUnit, null, base.gameObject);
		m_AfterIconObj.transform.parent = m_AfterUnitObj.transform;
		m_AfterIconObj.transform.localPosition = new Vector3(-144f, 15f, 0f);
		m_AfterIconObj.transform.localScale = Vector3.one;
		m_AfterIconObj.GetComponent<UnitIcon>().DisableTouch = true;
		m_AfterUnitLv.text = $"{m_AfterUnit.Level}";
		m_AfterUnitHp.text = m_AfterUnit.Parameter.MaxHitPoint.ToString();
		m_AfterUnitAttack.text = m_AfterUnit.Parameter.Attack.ToString();
		m_AfterUnitRebirthLv.text = "0";
		string entrySkill = m_MemberEvolution.BaseUnit.EntrySkill.GetEntrySkill(5);
		Skill skillData = BattleData.GetSkillData(entrySkill);
		m_AfterUnitSkillLv.text = $"{skillData.Level}";
	}
}
