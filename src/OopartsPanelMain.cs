/*
 * Shows every master ooparts item in pages and puts the player's owned copies in place of
 * placeholders. Owned entries can be selected to open the detail panel and be equipped. Start
 * queues State_Init, which filters the owned ooparts and moves to State_DrawOoparsList. That state
 * builds the full list, hands it to the CommonListController and then stops the state loop. From
 * then on the controller calls ShowOopartsList for each page shown. Items, EquippedOoparts and
 * CurrentEquipment must be set before the first Update, because both states and the page coroutine
 * read them.
 */
using System;
using System.Collections;
using UnityEngine;
using Belrador.System.API;

[DefaultInactive]
public class OopartsPanelMain : BelradorBehaviour
{
	private const int ITEM_PER_PAGE = 40;

	/// <summary>
	/// Read only in Awake, when the list controller is built, so later inspector changes do not
	/// resize pages.
	/// </summary>
	[SerializeField]
	private int m_itemsPerPage = 8;

	#region UI
	[SerializeField, AssertNotNull]
	private UIRect m_window;
	[SerializeField, AssertNotNull]
	private UILabel m_pageLabel;
	[SerializeField, AssertNotNull]
	private UIButton m_prevButton;
	[SerializeField, AssertNotNull]
	private UIButton m_nextButton;
	[SerializeField, AssertNotNull]
	private UIScrollView m_scrollView;
	[SerializeField, AssertNotNull]
	private UIGrid m_oopartsGrid;
	[SerializeField, AssertNotNull]
	private GameObject m_oopartsPrefab;
	[SerializeField, AssertNotNull]
	private UIPanel m_oopartsDetailPanel;
	#endregion

	private System.Action m_currentState;

	private Item[] m_ownedItems;
	private Item[] m_ownedOoparts;
	private CommonListController<Item> m_listController;
	private Item m_equippedOoparts;
	private PrincessEquipment m_currentEquipment;
	/// <summary>
	/// Set while the detail panel is open and cleared only by its OnClose callback, so a second tap
	/// cannot open it twice.
	/// </summary>
	private bool m_lock = false;

	public Item[] Items { set { m_ownedItems = value; } }
	public Item EquippedOoparts
	{
		get { return m_equippedOoparts; }
		set { m_equippedOoparts = value; }
	}

	public PrincessEquipment CurrentEquipment { set { m_currentEquipment = value; } }

	protected override void Awake()
	{
		base.Awake();
		m_listController = new CommonListController<Item>(
			m_prevButton,
			m_nextButton,
			m_oopartsGrid,
			m_itemsPerPage );
		m_listController.SwipeAreaRect = m_window;
	}

	private void Start()
	{
		m_currentState = State_Init;
	}

	private void Update()
	{
		if ( m_currentState != null )
		{
			m_currentState();
		}
	}

	private void OnDisable()
	{
		m_listController.DetachEventHandler();
	}

	private void State_Init()
	{
		// m_ownedItems comes from the Items setter; only entries of the ooparts item type are
		// kept.
		m_ownedOoparts = Array.FindAll( m_ownedItems, item => item.MstItem.ItemType == (int)MstItem.Type.Ooparts );
		m_currentState = State_DrawOoparsList;
	}

	private void State_DrawOoparsList()
	{
		var allOoparts = MstItem.FindAllOoparts();
		// Each master entry becomes a placeholder with Id -1, and an owned item with the same code
		// overwrites it. Example: master codes A,B,C with B owned give [placeholder A, owned B,
		// placeholder C]. A second owned item with the same code replaces the first.
		var pageItems = Array.ConvertAll( allOoparts, ooparts => new Item { Id = -1, MstItemCode = ooparts.Code } );
		foreach ( var item in m_ownedOoparts )
		{
			var index = Array.FindIndex( pageItems, i => i.MstItemCode == item.MstItemCode );
			if ( index >= 0 )
			{
				pageItems[index] = item;
			}
		}

		m_listController.Initialize(
			pageItems,
			(page, items) => ShowOopartsList( page, items )
		);

		// One-shot state; later redraws come only from the list controller's page changes.
		m_currentState = null;
	}

	private IEnumerator ShowOopartsList( int page, Item[] pageItems )
	{
		GameObjectUtil.ClearGrid( m_oopartsGrid );

		// Waits one frame after clearing before the rows are created.
		yield return null;

		foreach ( var item in pageItems )
		{
			var obj = Instantiate( m_oopartsPrefab ) as GameObject;
			m_oopartsGrid.AddChild( obj.transform );
			obj.transform.localPosition = Vector2.zero;
			obj.transform.localScale = Vector2.one; // UIGrid内でスケール値を 0 以外の値に変換してしまうので、AddChild後に元に戻してやる必要がある
			var frame = obj.GetComponent<OopartsFrameController>();
			// Ownership is checked against all items by code. Placeholder rows are therefore
			// selectable only if some owned item shares their code.
			var isOwned = Array.Exists( m_ownedItems, i => i.MstItemCode == item.MstItemCode );
			frame.SetOoparts( item, isOwned );
			// m_equippedOoparts must not be null here, since its code is read for every row.
			frame.IsSelected = m_equippedOoparts.MstItemCode == item.MstItemCode;
			if ( isOwned )
			{
				frame.OnItemSelect = OnItemSelect;
			}
			else
			{
				frame.OnItemSelect = null;
			}

			// Creates one row per frame, so a full page takes as many frames as it has items.
			yield return null;
		}
		m_oopartsGrid.Reposition();
		m_scrollView.ResetPosition();

		// Shows the current page over the last, for example "2/5".
		m_pageLabel.text = string.Format( "{0}/{1}", page, m_listController.LastPage );
	}

	private void OnItemSelect( OopartsFrameController frame )
	{
		if ( m_lock )
		{
			return;
		}
		m_lock = true;

		var item = frame.Item;
		Debug.Log( item.MstItem.Name );

		var detailPanel = m_oopartsDetailPanel.GetComponent<OopartsDetailPanelMain>();
		detailPanel.Item = item;
		// On equip, every frame on the current page is deselected, this frame is marked, and its
		// code is recorded in EquipmentHistory.
		detailPanel.OnEquipFunc = () =>
		{
			Debug.Log( "Equipped " + frame );
			ClearSelection();
			frame.IsSelected = true;
			m_equippedOoparts = frame.Item;
			EquipmentHistory.AddEquipped( m_equippedOoparts.MstItemCode );
		};

		detailPanel.OnClose = () =>
		{
			m_lock = false;
		};

		CommonUIMain.GotoNextPanel( gameObject, m_oopartsDetailPanel.gameObject );

		// The equipment is assigned after GotoNextPanel has been called, so the detail panel
		// receives it only after the transition has begun.
		var oopartsDetailPanel = m_oopartsDetailPanel.GetComponent<OopartsDetailPanelMain>();
		oopartsDetailPanel.CurrentEquipment = m_currentEquipment;
	}

	private void ClearSelection()
	{
		Debug.Log( "clear length: " + m_oopartsGrid.transform.childCount );
		// Walks only the grid's current children, meaning the rows of the page on screen.
		for ( int i = 0; i < m_oopartsGrid.transform.childCount; i++ )
		{
			var frame = m_oopartsGrid.transform.GetChild( i ).GetComponent<OopartsFrameController>();
			frame.IsSelected = false;
		}
	}
}
