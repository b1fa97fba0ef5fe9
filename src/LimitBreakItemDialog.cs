/*
 * A confirmation dialog for using a limit-break item on a unit. Open loads the prefab from
 * Resources, instantiates it, sets the title and fills the icon and labels via SetData. It wires
 * yes and no through SetYesClicked and SetNoClicked with isDestroy true, then moves the dialog to
 * the top. Both button handlers are wrapped by the shared m_exclusive, which is unlocked only
 * after Hide completes and the callback returns.
 */
using System;
using UnityEngine;

public class LimitBreakItemDialog : CommonDialogBase
{
	[SerializeField]
	public UIButton m_yesButton;
	[SerializeField]
	public UIButton m_noButton;
	[SerializeField]
	public UILabel m_yesLabel;
	[SerializeField]
	public UILabel m_noLabel;

	[SerializeField]
	private UILabel m_Before;

	[SerializeField]
	private UILabel m_After;

	[SerializeField]
	private GameObject m_Icon;

	private Unit m_Unit;
	private Item m_Item;

	private ExclusiveAction m_exclusive = new ExclusiveAction();

	public LimitBreakItemDialog()
	{
	}

	public static LimitBreakItemDialog Open(GameObject go, string title, Unit unit, Item item, Action yesFunc, Action noFunc)
	{
		var original = Resources.Load<GameObject>("UI/Common/Dialog/LimitBreakItemDialog");
		var go2 = Instantiate(original) as GameObject;
		var component = go2.GetComponent<LimitBreakItemDialog>();
		component.Title = title;
		component.SetData(unit, item);
		// The null checks let callers pass null for either action.
		component.SetYesClicked(delegate
		{
			if (yesFunc != null)
			{
				yesFunc();
			}
		}, true);
		component.SetNoClicked(delegate
		{
			if (noFunc != null)
			{
				noFunc();
			}
		}, true);
		NGUIUtility.MoveToTop(component.gameObject);
		return component;
	}

	public Unit Unit
	{
		get { return m_Unit; }
		set { m_Unit = value; }
	}

	public Item Item
	{
		get { return m_Item; }
		set { m_Item = value; }
	}

	/// <summary>
	/// EventDelegate.Set replaces any existing onClick handlers. SE_08 plays only when the button
	/// has no SoundEffect component, and the callback runs after Hide, before Unlock.
	/// </summary>
	public void SetYesClicked(EventDelegate.Callback callback, bool isDestroy = false)
	{
		EventDelegate.Set(this.m_yesButton.onClick, m_exclusive.WrapEventDelegate(delegate
		{
			if (m_yesButton.gameObject.GetComponent<SoundEffect>() == null)
			{
				SoundManager.Instance.PlaySE(SoundManager.SE_08);
			}

			Hide(delegate
			{
				if (callback != null)
				{
					callback();
				}
				m_exclusive.Unlock();
			}, isDestroy);
		}));
	}

	/// <summary>
	/// Appends rather than replaces, and the added handler is not wrapped by m_exclusive.
	/// </summary>
	public void AddYesClicked(EventDelegate.Callback callback)
	{
		EventDelegate.Add(this.m_yesButton.onClick, callback);
	}

	public void SetNoClicked(EventDelegate.Callback callback = null,bool isDestroy = false)
	{
		EventDelegate.Set(this.m_noButton.onClick, m_exclusive.WrapEventDelegate(delegate
		{
			if (m_noButton.gameObject.GetComponent<SoundEffect>() == null)
			{
				SoundManager.Instance.PlaySE(SoundManager.SE_16);
			}

			Hide(delegate
			{
				if (callback != null)
				{
					callback();
				}
				m_exclusive.Unlock();
			}, isDestroy);
		}));
	}

	public void SetData(Unit unit, Item item)
	{
		// The icon is created under this dialog, then reparented to m_Icon and reset to unit scale
		// and zero offset, so it sits at the slot's origin.
		var icon = UnitIcon.CreateInstance(unit, null, this.gameObject, IconBase.DISP_TYPE.LV);
		icon.transform.parent = m_Icon.transform;
		icon.transform.localScale = Vector3.one;
		icon.transform.localPosition = Vector3.zero;
		icon.GetComponent<UnitIcon>().DisableTouch = true;
		
		m_Before.text = string.Format(" 限界突破数 {0}" , unit.ExtLevelCount);
		// The after label previews one more limit break, e.g. count 2 shows 2 then 3.
		m_After.text = string.Format("限界突破数 {0}" , unit.ExtLevelCount + 1);

		m_Unit = unit;
		m_Item = item;
	}
}
