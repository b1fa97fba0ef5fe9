/*
 * Base for a panel that handles unsaved changes: it exposes a confirmation dialog and hooks around
 * it. By default no confirmation is needed, and DiscardChanges and SaveChanges throw unless a
 * subclass overrides them.
 */
using System;
using UnityEngine;

public abstract class BelradorUIPanel : BelradorBehaviour
{
	public abstract YesNoDialog ConfirmDialog { get; }

	/// <summary>
	/// 変更確認が必要かどうか
	/// </summary>
	public virtual bool IsNeedConfirm ()
	{
		return false;
	}

	/// <summary>
	/// 変更確認ダイアログを表示する前に呼ばれる
	/// </summary>
	public virtual void BeforeConfirm ()
	{
	}

	/// <summary>
	/// 変更確認が終了したときに呼ばれる
	/// </summary>
	public virtual void AfterConfirm ()
	{
	}

	public virtual void DiscardChanges ()
	{
		throw new NotImplementedException ();
	}

	public virtual void SaveChanges ()
	{
		throw new NotImplementedException ();
	}
}
