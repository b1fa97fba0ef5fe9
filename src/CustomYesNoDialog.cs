/*
 * Yes/no dialog subclass that adds nothing beyond the base behaviour.
 */
using UnityEngine;

public class CustomYesNoDialog : YesNoDialog
{
	protected override void Awake()
	{
		base.Awake();
	}
}
