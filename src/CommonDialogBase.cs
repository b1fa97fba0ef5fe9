/*
 * Dialog base that binds Title and Description to two serialized labels, which must be assigned
 * before use, and keeps a parent panel for subclasses.
 */
using UnityEngine;

public class CommonDialogBase : BelradorUIPopup
{
	[SerializeField]
	private UILabel m_titleLable;

	[SerializeField]
	private UILabel m_descriptionLable;

	protected BelradorUIPanel m_parentPanel;

    public BelradorUIPanel ParentPanel {
		set { m_parentPanel = value; }
	}

	public string Title
	{
		get { return m_titleLable.text; }
		set { m_titleLable.text = value; }
	}

	public string Description
	{
		get { return m_descriptionLable.text; }
		set { m_descriptionLable.text = value; }
	}

	protected override void Awake ()
	{
		base.Awake ();
	}
}
