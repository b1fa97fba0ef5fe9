/*
 * Shows a confirmation panel for a stamina (AP) recovery item and applies the item. SetData must
 * run first: it fills the labels and stores the item and the caller's callback in m_Item and
 * m_state. OnUesButton previews the new stamina and asks for confirmation. After the player
 * confirms, it rejects use at full stamina, calls the server and reloads user status. It then
 * shows the result, and only then invokes and clears m_state.
 */
using UnityEngine;
using System;

public class ItemAPDialogFrame : MonoBehaviour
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
	private Action m_state;

	/// <summary>
	/// num is the owned count before use, and the after label shows one less. For example, 5
	/// displays as 5 then 4.
	/// </summary>
	public void SetData(Item item, int num, Action callback)
	{
		var icon = ItemIcon.CreateItemIcon(this.m_Icon);
		icon.IconTexture = item.IconTexture;
		icon.DisableTouch = true;
		
		this.m_ItemName.text = item.MstItem.Name;
		this.m_DescriptionLable.text = item.MstItem.Description;
		this.m_ItemNumBefore.text = num.ToString();
		num--;
		this.m_ItemNumAfter.text = num.ToString();
		this.m_Item = item;
		this.m_state = callback;
	}

	public void OnUesButton()
	{
		SoundManager.Instance.PlaySE(SoundManager.SE_02);
		// The preview stays 0 for any usable type other than 1 or 2. Type 1 adds Power flatly, so
		// stamina 20 with Power 30 previews 50.
		int num = 0;
		if (this.m_Item.MstItem.UsableItemType == 1)
		{
			num = DataManager.Instance.User.Stamina + this.m_Item.MstItem.Power;
		}
		else if (this.m_Item.MstItem.UsableItemType == 2)
		{
			// Type 2 treats Power as a percent of MaxStamina, rounded up. For example, Power 50
			// with max 55 gives 27.5, ceiling 28, which is then added to current stamina.
			var num2 = (float)this.m_Item.MstItem.Power * 0.01f;
			var num3 = (float)DataManager.Instance.User.MaxStamina * num2;
			num = (int)Math.Ceiling((double)num3);
			num += DataManager.Instance.User.Stamina;
		}
		var message = "{0} を使用します。\nよろしいですか？\n({1}/{2})→({3}/{2})".FormatWith(new object[]
		{
			this.m_Item.MstItem.Name,
			DataManager.Instance.User.Stamina,
			DataManager.Instance.User.MaxStamina,
			num
		});
		YesNoDialog.Open(base.gameObject, "アイテム使用", message, delegate
		{
			// The full-stamina check runs only after the player confirms, and on this path m_state
			// is not invoked.
			if (DataManager.Instance.User.Stamina == DataManager.Instance.User.MaxStamina)
			{
				OkDialog.Open(base.gameObject, "AP回復", "APは減っていないため\n回復する必要がありません。", delegate
				{
				});
				return;
			}
			
			// The result dialog is built inside ReloadUserStatus's callback, so it reads
			// DataManager stamina only after the reload. The second callback instead resets the
			// back-button stack and goes to the Home scene without invoking m_state.
			Server.Instance.ItemsUseItem(m_Item.MstItemCode, (res) =>
			{
				CommonUIMain.Instance.ReloadUserStatus((User User) =>
				{
					OkDialog.Open(base.gameObject, "AP回復", "{0}を使用して\nAPを回復しました。\n({1}/{2})".FormatWith(this.m_Item.MstItem.Name, DataManager.Instance.User.Stamina, DataManager.Instance.User.MaxStamina), delegate
					{
						this.m_state();
						this.m_state = null;
					});
				}, false, false);
			},
			() =>
			{
				CommonUIMain.Instance.InitBackButtonStack();
				CommonUIMain.GotoNextScene("Home", true, null, null);
			});
		}, delegate
		{
		});
	}
}
