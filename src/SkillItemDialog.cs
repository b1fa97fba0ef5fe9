/*
 * Confirmation dialog for using an item on a unit's skill: it shows the unit icon, the current
 * skill with its level, and the skill it evolves into at level 1. Open loads and instantiates the
 * prefab, fills it through SetData, and registers yes and no handlers that destroy the dialog on
 * close. Both handlers go through one ExclusiveAction, and each unlocks it only after the hide has
 * finished and the caller's callback has run.
 */
#define TRACE

using UnityEngine;
using System;

public class SkillItemDialog : CommonDialogBase
{

	[SerializeField] public UIButton m_yesButton;
	[SerializeField] public UIButton m_noButton;
	[SerializeField] public UILabel m_yesLabel;
	[SerializeField] public UILabel m_noLabel;
	[SerializeField]
	private UILabel m_Before;
	[SerializeField]
	private UILabel m_After;
	[SerializeField]
	private GameObject m_Icon;

	private Unit m_Unit;
	private Item m_Item;

	public static SkillItemDialog Open(GameObject go, string title, Unit unit, Item item, Action yesFunc, Action noFunc)
	{

		//ダイアログオブジェクトを読み込む
		var prefab = Resources.Load<GameObject>("UI/Common/Dialog/SkillItemDialog");

		//インスタンス化
		var obj = Instantiate(prefab) as GameObject;
		var dialog = obj.GetComponent<SkillItemDialog>();
		dialog.Title = title;
		dialog.SetData(unit,item);

		//"はい"を押した時の処理を登録
		dialog.SetYesClicked(delegate
		{
			if (yesFunc != null)
			{
				yesFunc();
			}
		}, true);
		//"いいえ"を押した時の処理を登録
		dialog.SetNoClicked(delegate
		{
			if (noFunc != null)
			{
				noFunc();
			}
		}, true);

		//ダイアログを最前面に表示
		NGUIUtility.MoveToTop(dialog.gameObject);

		return dialog;
	}

	public Unit Unit
	{
		get
		{
			return m_Unit;
		}
		set
		{
			m_Unit = value;
		}
	}

	public Item Item
	{
		get
		{
			return m_Item;
		}
		set
		{
			m_Item = value;
		}
	}

	ExclusiveAction m_exclusive = new ExclusiveAction();

	//
	//はいを押した時の処理を登録
	//
	//	@see base
	//
	public void SetYesClicked(EventDelegate.Callback callback, bool isDestroy = false)
	{
		EventDelegate.Set(m_yesButton.onClick, m_exclusive.WrapEventDelegate(() =>
		{
			//ボタンにSE再生用のコンポーネントがマウントされて居なければ、予めコンポーネントにマウントされた予めマウントされたSEをここで再生する。
			if (m_yesButton.gameObject.GetComponent<SoundEffect>() == null)
			{
				//SEを再生
				SoundManager.Instance.PlaySE(SoundManager.SE_08);
			}
			Hide(delegate
			{
				if (callback != null) callback();
				m_exclusive.Unlock();
			}, isDestroy);
		}));
	}

	//
	//はいボタンを押した時の処理を追加する
	//
	//	@param callback 追加する処理.
	//
	public void AddYesClicked(EventDelegate.Callback callback)
	{
		// Appends directly to onClick, so this callback is not wrapped in m_exclusive and does not
		// hide the dialog.
		EventDelegate.Add(m_yesButton.onClick, callback);
	}

	//
	//いいえを押した時の処理を登録
	//
	//	@see base
	//
	public void SetNoClicked(EventDelegate.Callback callback = null, bool isDestroy = false)
	{
		EventDelegate.Set(m_noButton.onClick, m_exclusive.WrapEventDelegate(() =>
		{
			//ボタンにSE再生用のコンポーネントがマウントされて居なければ、予めコンポーネントにマウントされた予めマウントされたSEをここで再生する。
			if (m_noButton.gameObject.GetComponent<SoundEffect>() == null)
			{
				//SEを再生
				SoundManager.Instance.PlaySE(SoundManager.SE_16);
			}

			//ダイアログを非表示
			Hide(delegate
			{
				if (callback != null) callback();
				m_exclusive.Unlock();
			}, isDestroy);
		}));
	}


	public void SetData (Unit unit, Item item)
	{
		// The icon is parented under m_Icon with its position reset to the slot's origin at unit
		// scale. Touch is disabled on it.
		var target = UnitIcon.CreateInstance(unit, null, gameObject, IconBase.DISP_TYPE.LV);
		target.transform.parent = m_Icon.transform;
		target.transform.localScale = Vector3.one;
		target.transform.localPosition = Vector3.zero;
		var unitIcon = target.GetComponent<UnitIcon>();
		unitIcon.DisableTouch = true;

		// The code from entry skill 5 is looked up, then its Evolved_master_code gives the evolved
		// skill. A skill named Slash at level 3 shows as "Slash Lv.3", beside the evolved skill's
		// name with "Lv.1".
		var code = unit.EntrySkill.GetEntrySkill(5);
		var before = MstSkill.FindByCode(code);
		var after = MstSkill.FindByCode(before.Evolved_master_code);

		m_Before.text = String.Format("{0} Lv.{1}", before.Name, before.Level);
		m_After.text  = String.Format("{0} Lv.1"  , after.Name);
		
		m_Unit = unit;
		m_Item = item;

	}

}
