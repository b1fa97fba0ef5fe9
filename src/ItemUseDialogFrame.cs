/*
 * Confirms and applies an item to one unit: type 3 evolves the unit's special skill, and types 11
 * to 14 raise its limit-break count when the unit's rarity is 1 to 4 respectively. SetData stores
 * the unit, item and caller callback first. OnUesButton then validates, opens a type-specific
 * confirmation dialog, calls the server, updates m_Unit from the response and shows a result.
 * Rejection and result dialogs invoke m_state and then clear it, while other item types do nothing
 * after the sound.
 */
using Belrador.System;
using Belrador.System.API;
using System;
using UnityEngine;

public class ItemUseDialogFrame : MonoBehaviour
{
	[SerializeField]
	private GameObject m_Icon;
	[SerializeField]
	private UILabel m_ItemName;
	[SerializeField]
	private UILabel m_DescriptionLable;
	[SerializeField]
	private UILabel m_ItemNumBefore;
	[SerializeField]
	private UILabel m_ItemNumAfter;
	private Item m_Item;
	private Unit m_Unit;
	private Action m_state;

	/// <summary>
	/// The labels show the owned count before and after one use, e.g. 3 then 2. The stored m_Unit
	/// is what OnUesButton later checks and updates.
	/// </summary>
	public void SetData(ref Unit unit, Item item, int num, Action callback)
	{
		var icon = ItemIcon.CreateItemIcon(this.m_Icon);
		icon.IconTexture = item.IconTexture;
		icon.DisableTouch = true;

		this.m_ItemName.text = item.MstItem.Name;
		this.m_DescriptionLable.text = item.MstItem.Description;
		this.m_ItemNumBefore.text = num.ToString();
		num--;
		this.m_ItemNumAfter.text = num.ToString(); ;
		this.m_Item = item;
		this.m_Unit = unit;
		this.m_state = callback;
	}

	public void OnUesButton()
	{
		SoundManager.Instance.PlaySE(SoundManager.SE_02);
		// Read on every press, but used only by the limit-break cases.
		var maxLimitBreak = ServerInfo.Setting.LimitBreakMax.Value;
		switch (this.m_Item.MstItem.UsableItemType)
		{
		// Type 3 looks up the unit's current skill from GetEntrySkill(5). A null
		// Evolved_master_code means no evolution exists, so the player is told and m_state runs
		// without any server call.
		case 3:
			var skillCode = m_Unit.EntrySkill.GetEntrySkill(5);
			var before_skill = MstSkill.FindByCode(skillCode);
			
			if (before_skill.Evolved_master_code == null)
			{
				var args = string.Format("{0}は\nこれ以上進化出来ません。", before_skill.Name);
				OkDialog.Open(base.gameObject, m_Unit.GetName(), args, delegate
				{
					this.m_state();
					this.m_state = null;
				});
				return;
			}
			SkillItemDialog.Open(base.gameObject, "奥義進化アイテム", m_Unit, m_Item, delegate
			{
				Server.Instance.SkillItemsUseItem(m_Unit.ID, m_Item.MstItemCode, delegate(UnitJobSkillEvolveResponse res)
				{
					// before_skill was captured before this update, so the result text can still
					// show the old skill name beside the new one from res.Data.Mst_skill_code.
					m_Unit.EntrySkill.SetSpecialSkill(res.Data.Mst_skill_code);
					
					OkDialog.Open(base.gameObject, "奥義進化成功", string.Format("{0}の奥義が\n{1}から\n{2}に進化しました", m_Unit.GetName(), before_skill.Name, MstSkill.FindByCode(res.Data.Mst_skill_code).Name), delegate
					{
						this.m_state();
						this.m_state = null;
					});
				},
				() =>
				{
					// This second server callback sends the player to Home without invoking
					// m_state.
					CommonUIMain.GotoNextScene("Home", false, null, null);
				});
			},
			delegate
			{
			});
			break;
		// Types 11 to 14 share one flow and differ only in the required unit rarity, which here is
		// 1.
		case 11:
			if (m_Unit.Rarity != 1)
			{
				OkDialog.Open(base.gameObject, m_Unit.GetName(), string.Format("{0}のレアリティと\nアイテムのレアリティが合っていません", m_Unit.GetName()), delegate
				{
					this.m_state();
					this.m_state = null;
				});
				return;
			}
			// Rejects when the count is already at or above the server maximum, e.g. max 4 with
			// count 4.
			if (m_Unit.ExtLevelCount >= maxLimitBreak)
			{
				OkDialog.Open(base.gameObject, m_Unit.GetName(), string.Format("{0}は\nこれ以上限界突破出来ません。", m_Unit.GetName()), delegate
				{
					this.m_state();
					this.m_state = null;
				});
				return;
			}
			LimitBreakItemDialog.Open(base.gameObject, "限界突破アイテム", m_Unit, m_Item, delegate
			{
				
				Server.Instance.LimitBreakUseItem(m_Unit.ID, m_Item.MstItemCode, delegate(UnitLimitBreakResponse res)
				{
					// The message is formatted here, before the assignments below, so {3} is still
					// the old LevelMax. For example, it reads LV:50→55 when Real_max_lv is 55, but
					// would show the new value on both sides if those assignments moved above this
					// call. Ext_lv_count[0] and [1] are shown as the before and after counts.
					OkDialog.Open(base.gameObject, "限界突破成功", string.Format("{0}\n\n限界突破数:{1}→{2}\nLV:{3}→{4}\nになりました！", m_Unit.GetName(), res.Data.Limit_breaks.Ext_lv_count[0],res.Data.Limit_breaks.Ext_lv_count[1],m_Unit.LevelMax , res.Data.Real_max_lv), delegate
					{
						this.m_state();
						this.m_state = null;
					});
					
					// The local unit now mirrors the server result: the new level cap and the
					// after count.
					m_Unit.LevelMax = res.Data.Real_max_lv;
					m_Unit.ExtLevelCount = res.Data.Limit_breaks.Ext_lv_count[1];
				},
				delegate
				{
					CommonUIMain.GotoNextScene("Home", false, null, null);
				});
			}, delegate
			{
			});
			break;
		// Same flow as type 11, but requires rarity 2.
		case 12:
			if (m_Unit.Rarity != 2)
			{
				OkDialog.Open(base.gameObject, m_Unit.GetName(), string.Format("{0}のレアリティと\nアイテムのレアリティが合っていません", m_Unit.GetName()), delegate
				{
					this.m_state();
					this.m_state = null;
				});
				return;
			}
			if (m_Unit.ExtLevelCount >= maxLimitBreak)
			{
				OkDialog.Open(base.gameObject, m_Unit.GetName(), string.Format("{0}は\nこれ以上限界突破出来ません。", m_Unit.GetName()), delegate
				{
					this.m_state();
					this.m_state = null;
				});
				return;
			}
			LimitBreakItemDialog.Open(base.gameObject, "限界突破アイテム", m_Unit, m_Item, delegate
			{
				
				Server.Instance.LimitBreakUseItem(m_Unit.ID, m_Item.MstItemCode, delegate(UnitLimitBreakResponse res)
				{
					OkDialog.Open(base.gameObject, "限界突破成功", string.Format("{0}\n\n限界突破数:{1}→{2}\nLV:{3}→{4}\nになりました！", m_Unit.GetName(), res.Data.Limit_breaks.Ext_lv_count[0],res.Data.Limit_breaks.Ext_lv_count[1],m_Unit.LevelMax , res.Data.Real_max_lv), delegate
					{
						this.m_state();
						this.m_state = null;
					});
					
					m_Unit.LevelMax = res.Data.Real_max_lv;
					m_Unit.ExtLevelCount = res.Data.Limit_breaks.Ext_lv_count[1];
				},
				delegate
				{
					CommonUIMain.GotoNextScene("Home", false, null, null);
				});
			}, delegate
			{
			});
			break;
		// Same flow, requiring rarity 3.
		case 13:
			if (m_Unit.Rarity != 3)
			{
				OkDialog.Open(base.gameObject, m_Unit.GetName(), string.Format("{0}のレアリティと\nアイテムのレアリティが合っていません", m_Unit.GetName()), delegate
				{
					this.m_state();
					this.m_state = null;
				});
				return;
			}
			if (m_Unit.ExtLevelCount >= maxLimitBreak)
			{
				OkDialog.Open(base.gameObject, m_Unit.GetName(), string.Format("{0}は\nこれ以上限界突破出来ません。", m_Unit.GetName()), delegate
				{
					this.m_state();
					this.m_state = null;
				});
				return;
			}
			LimitBreakItemDialog.Open(base.gameObject, "限界突破アイテム", m_Unit, m_Item, delegate
			{
				
				Server.Instance.LimitBreakUseItem(m_Unit.ID, m_Item.MstItemCode, delegate(UnitLimitBreakResponse res)
				{
					OkDialog.Open(base.gameObject, "限界突破成功", string.Format("{0}\n\n限界突破数:{1}→{2}\nLV:{3}→{4}\nになりました！", m_Unit.GetName(), res.Data.Limit_breaks.Ext_lv_count[0],res.Data.Limit_breaks.Ext_lv_count[1],m_Unit.LevelMax , res.Data.Real_max_lv), delegate
					{
						this.m_state();
						this.m_state = null;
					});
					
					m_Unit.LevelMax = res.Data.Real_max_lv;
					m_Unit.ExtLevelCount = res.Data.Limit_breaks.Ext_lv_count[1];
				},
				delegate
				{
					CommonUIMain.GotoNextScene("Home", false, null, null);
				});
			}, delegate
			{
			});
			break;
		// Same flow, requiring rarity 4.
		case 14:
			if (m_Unit.Rarity != 4)
			{
				OkDialog.Open(base.gameObject, m_Unit.GetName(), string.Format("{0}のレアリティと\nアイテムのレアリティが合っていません", m_Unit.GetName()), delegate
				{
					this.m_state();
					this.m_state = null;
				});
				return;
			}
			if (m_Unit.ExtLevelCount >= maxLimitBreak)
			{
				OkDialog.Open(base.gameObject, m_Unit.GetName(), string.Format("{0}は\nこれ以上限界突破出来ません。", m_Unit.GetName()), delegate
				{
					this.m_state();
					this.m_state = null;
				});
				return;
			}
			LimitBreakItemDialog.Open(base.gameObject, "限界突破アイテム", m_Unit, m_Item, delegate
			{
				
				Server.Instance.LimitBreakUseItem(m_Unit.ID, m_Item.MstItemCode, delegate(UnitLimitBreakResponse res)
				{
					OkDialog.Open(base.gameObject, "限界突破成功", string.Format("{0}\n\n限界突破数:{1}→{2}\nLV:{3}→{4}\nになりました！", m_Unit.GetName(), res.Data.Limit_breaks.Ext_lv_count[0],res.Data.Limit_breaks.Ext_lv_count[1],m_Unit.LevelMax , res.Data.Real_max_lv), delegate
					{
						this.m_state();
						this.m_state = null;
					});
					
					m_Unit.LevelMax = res.Data.Real_max_lv;
					m_Unit.ExtLevelCount = res.Data.Limit_breaks.Ext_lv_count[1];
				},
				delegate
				{
					CommonUIMain.GotoNextScene("Home", false, null, null);
				});
			}, delegate
			{
			});
			break;
		}
	}
}
