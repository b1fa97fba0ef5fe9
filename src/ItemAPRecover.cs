/*
 * Implements IUsableItem for stamina recovery against a held User and MstItem. CanUse blocks use
 * at full stamina, and AfterUseItem copies the server's new stamina and recovery time onto that
 * user.
 */
using System;
using UnityEngine;

public class ItemAPRecover : IUsableItem
{
	private User m_user;
	private MstItem m_mstItem;
	
	public ItemAPRecover(User user, MstItem mst)
	{
		this.m_user = user;
		this.m_mstItem = mst;
	}
	
	public bool CanUse
	{
		get
		{
			if (m_user.Stamina == m_user.MaxStamina)
			{
				return false;
			}
			return true;			
		}
	}
	
	public void AfterUseItem(Belrador.System.API.ItemsUseItemResponse res, Action callback)
	{
		this.m_user.Stamina = res.Data.Stamina;
		this.m_user.StaminaRecoveredAt = res.Data.StaminaRecoveredAt;
		// Runs only after both user fields are written.
		callback();
	}
	
	public void ShowNotUsableDialog(GameObject go, Action callback)
	{
		OkDialog.Open(go, m_mstItem.Name, "APは減っていないため\n回復する必要がありません。", callback);
	}
}
