/*
 * Runs the party organization screen. Start loads the unit list, then the party list, stores both
 * and queues StateInitialize, which Update runs once and then clears. The screen switches among
 * three modes (main party, helper, sub party), and each switch handler first saves the side being
 * left through its child component; only in that save callback does it swap windows, panels, the
 * label and m_SelectMode. PartyChangeUnit puts a tapped unit into slot m_SelectMember after
 * CostCheck confirms the three-slot total fits the user's DeckCost, swapping any duplicate out of
 * its old slot. BeforeExitScene saves the current mode and reloads the user before letting the
 * scene exit.
 */
using System;
using System.Collections;
using UnityEngine;

public class Organization : BelradorUIMain
{
	/// <summary>
	/// 選択モード.
	/// </summary>
	public enum SELECT_MODE
	{
		PARTY,		// パーティ.
		HELPER,		// 助っ人.
		SUB_PARTY,	// サブリーダー.
	}

	/// <summary>
	/// シーン名（全参照元用）.
	/// </summary>
	public static readonly string SceneName = "PartyOrganization";

	/// <summary>
	/// 編成オブジェクト.
	/// </summary>
	[SerializeField]
	private OrganizationMain	m_OrganizationMain = null;

	/// <summary>
	/// サブパーティーオブジェクト.
	/// </summary>
	[SerializeField]
	private OrganizationSub		m_OrganizationSub = null;

	/// <summary>
	/// 助っ人オブジェクト.
	/// </summary>
	[SerializeField]
	private OrganizationHelper	m_OrganizationHelper = null;

	/// <summary>
	/// 団員リストオブジェクト.
	/// </summary>
	[SerializeField]
	private OrganizationUnitList	m_OrganizationUnitList = null;


	/// <summary>
	/// 編成パネルオブジェクト.
	/// </summary>
	[SerializeField]
	private GameObject	m_HelpPanel = null;

	/// <summary>
	/// パーティーパネルオブジェクト.
	/// </summary>
	[SerializeField]
	private GameObject	m_PartyPanel = null;

	/// <summary>
	/// クリアパネルオブジェクト.
	/// </summary>
	[SerializeField]
	private GameObject	m_RemovePanel = null;

	/// <summary>
	/// サブパーティパネルオブジェクト.
	/// </summary>
	[SerializeField]
	private GameObject  m_SubPartyPanel = null;


	/// <summary>
	/// パーティー編成オブジェクト.
	/// </summary>
	[SerializeField]
	private GameObject	m_PartyWindow = null;

	/// <summary>
	/// 助っ人編成オブジェクト.
	/// </summary>
	[SerializeField]
	private GameObject	m_HelperWindow = null;

	/// <summary>
	/// サブパーティー編成オブジェクト.
	/// </summary>
	[SerializeField]
	private GameObject	m_SubPartyWindow = null;


	/// <summary>
	/// メインラベル.
	/// </summary>
	[SerializeField]
	private UILabel		m_MainLabel = null;


	/// <summary>
	/// 各種更新処理.
	/// </summary>
	private Action	m_state;


	/// <summary>
	///	パーティ.
	/// </summary>
	private Party[]	m_parties;

	/// <summary>
	/// 団員リスト.
	/// </summary>
	private Unit[] m_UnitList;


	/// <summary>
	/// 選択モード.
	/// </summary>
	private SELECT_MODE m_SelectMode;

	/// <summary>
	/// 選択中のパーティメンバー.
	/// </summary>
	private int	m_SelectMember;

	/// <summary>
	/// 選択モード.
	/// </summary>
	public SELECT_MODE SelectMode
	{
		get
		{
			return m_SelectMode;
		}
	}

	/// <summary>
	/// 選択中のパーティメンバー.
	/// </summary>
	public int SelectMember
	{
		get
		{
			return m_SelectMember;
		}
		set
		{
			m_SelectMember = value;
		}
	}

	/// <summary>
	/// 編成対象パーティ.
	/// </summary>
	public Party[] Parties
	{
		get
		{
			return m_parties;
		}
	}

	/// <summary>
	/// Replaces one entry of m_parties in place; m_parties stays null until the party request in
	/// Start succeeds, so this must not be called before then.
	/// </summary>
	public void SetParties( int index, Party p )
	{
		m_parties[index] = p;
	}


	/// <summary>
	/// 初期化.
	/// </summary>
	protected override void Awake()
	{
		base.Awake ();
	}

	/// <summary>
	/// 開始処理.
	/// </summary>
	protected override IEnumerator Start()
	{
		// Runs the base Start coroutine to completion before any of the steps below.
		yield return base.StartCoroutine(base.Start());

		m_tutorialPhaseCtrl.OverrideEvent( this, null );

		// Each of the main party's three empty-slot buttons is registered with the tutorial
		// control.
		m_tutorialPhaseCtrl.OverrideEvent( this, m_OrganizationMain.EmptyButton[ 0 ] );
		m_tutorialPhaseCtrl.OverrideEvent( this, m_OrganizationMain.EmptyButton[ 1 ] );
		m_tutorialPhaseCtrl.OverrideEvent( this, m_OrganizationMain.EmptyButton[ 2 ] );

		// Units are loaded before parties. If either request fails, the screen goes back to Home;
		// each request has its own failure handler here.
		DataManager.Instance.GetUnitsWithWeaponList().Then  (( Unit[] units ) => {

			DataManager.Instance.GetPartyListAndUpdateUnitCache().Then  (( Party[] parties ) => {
				m_parties   = parties;
				m_UnitList  = units;
				
				// m_state is set only after both arrays are assigned, so StateInitialize never
				// runs against null lists.
				m_state    = StateInitialize;
			})
			.Catch  (( System.Exception ex ) => {
				CommonUIMain.GotoNextScene("Home", false, null, null);
			});
		})
		.Catch  (( System.Exception ex ) => {
			CommonUIMain.GotoNextScene("Home", false, null, null);
		});
	}


	/// <summary>
	/// 描画処理.
	/// </summary>
	private void Update()
	{
		// A null state means idle; nothing happens here until Start's requests succeed, and again
		// once StateInitialize clears it.
		if ( m_state != null ) {
			m_state();
		}
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	private void StateInitialize()
	{
		// The screen always opens in PARTY mode, matching the panel layout set just below.
		m_SelectMode    = Organization.SELECT_MODE.PARTY;

		m_HelpPanel.SetActive   ( true );
		m_PartyPanel.SetActive  ( false );
		m_RemovePanel.SetActive ( true);
		m_SubPartyPanel.SetActive (true);


		// 編成メイン.
		m_OrganizationMain.StateInitialize  ( m_parties, () => {
			// 助っ人.
			m_OrganizationHelper.StateInitialize    ( m_UnitList );
			// 団員リスト.
			m_OrganizationUnitList.StateInitialize  ( m_UnitList );

			// The sub party is read from the shared party array at
			// OrganizationSub.SUB_PARTY_NUMBER, so the loaded list must have more entries than
			// that index.
			m_OrganizationSub.StateInitialize(m_parties[OrganizationSub.SUB_PARTY_NUMBER]);

			//--- 共通UI表示 ---
			CommonUIMain.Instance.ShowCommonUI( true, true, true, false );
		});
		
		// Cleared right after the main initialization is requested, so it runs only one time even
		// though the helper, unit list and sub party setup happen later in its callback.
		m_state = null;
	}


	/// <summary>
	/// コストチェック.
	/// </summary>
	private bool CostCheck(Unit unit,PartyMemberInfo[] partyInfo)
	{
		// コストチェック.
		int cost = 0;
		// Builds the lineup the change would produce and sums its cost without touching the UI. It
		// mirrors PartyChangeUnit: a unit already in another slot swaps with the selected slot's
		// occupant. Example with A cost 5 plus weapon 3, B cost 4 and DeckCost 12: slots
		// [A,B,empty], select 0, tap B gives [B,A,empty], 4+5+3=12, which passes because only a
		// total above DeckCost fails.
		Unit[]	ActiveUnit = new Unit[3]{ partyInfo[0].GetUnit(),partyInfo[1].GetUnit(),partyInfo[2].GetUnit() };
		// 選択しているメンバーの数値を置き換え.
		if ( m_SelectMember == 0 ) {
			// If the tapped unit already sits in slot 1 or 2, that slot takes slot 0's current
			// unit; if slot 0 is empty, that slot becomes empty.
			if ( ActiveUnit[1] != null ) {
				if ( partyInfo[1].GetUnit().ID == unit.ID ) {
					ActiveUnit[1] = ActiveUnit[ 0 ];
				}
			}
			if ( ActiveUnit[2] != null ) {
				if ( partyInfo[2].GetUnit().ID == unit.ID ) {
					ActiveUnit[2] = ActiveUnit[ 0 ];
				}
			}		
			ActiveUnit[0] = unit;
		}
		else if ( m_SelectMember == 1 ) {
			// For slots 1 and 2, a duplicate in slot 0 is swapped out only when the selected slot
			// is occupied.
			if ( ActiveUnit[0]  != null ) {
				if ( ActiveUnit[1]  != null ) {
					if ( partyInfo[0].GetUnit().ID == unit.ID ) {
						ActiveUnit[0] = ActiveUnit[1];
					}
				}
			}
			if ( ActiveUnit[2]  != null ) {
				if ( partyInfo[2].GetUnit().ID == unit.ID ) {
					ActiveUnit[2] = ActiveUnit[1];
				}
			}
			// When slot 0 holds the unit and the selected slot is empty, the unit is not placed
			// and the lineup stays as it is; PartyChangeUnit rejects this same case with -1.
			bool bPlaced    = true;
			if ( ActiveUnit[0] != null && ActiveUnit[1] == null ) {
				if ( partyInfo[0].GetUnit().ID == unit.ID ) {
					bPlaced = false;
				}
			}
			if ( bPlaced == true ) {
				ActiveUnit[1] = unit;
			}
		}
		else if ( m_SelectMember == 2 ) {
			if ( ActiveUnit[0]  != null ) {
				if ( ActiveUnit[2]  != null ) {
					if ( partyInfo[0].GetUnit().ID == unit.ID ) {
						ActiveUnit[0] = ActiveUnit[2];
					}
				}
			}
			if ( ActiveUnit[1]  != null ) {
				if ( partyInfo[1].GetUnit().ID == unit.ID ) {
						ActiveUnit[1] = ActiveUnit[2];
				}
			}
			bool bPlaced    = true;
			if ( ActiveUnit[0] != null && ActiveUnit[2] == null ) {
				if ( partyInfo[0].GetUnit().ID == unit.ID ) {
					bPlaced = false;
				}
			}
			if ( bPlaced == true ) {
				ActiveUnit[2] = unit;
			}
		}
		if ( ActiveUnit[0] != null ) {
			cost += ActiveUnit[0].Parameter.Cost;
			if ( ActiveUnit[0].Weapon != null ) {
				cost    += ActiveUnit[0].Weapon.Cost;
			}
		}
		if ( ActiveUnit[1] != null ) {
			cost += ActiveUnit[1].Parameter.Cost;
			if ( ActiveUnit[1].Weapon != null ) {
				cost    += ActiveUnit[1].Weapon.Cost;
			}
		}
		if ( ActiveUnit[2] != null ) {
			cost += ActiveUnit[2].Parameter.Cost;
			if ( ActiveUnit[2].Weapon != null ) {
				cost    += ActiveUnit[2].Weapon.Cost;
			}
		}
		// A total equal to DeckCost is allowed; only a strictly larger one fails.
		if ( cost > DataManager.Instance.User.DeckCost ) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// 終了前処理
	/// </summary>
	public override void BeforeExitScene( Action<bool> callback, bool isBack )
	{
		// Each mode saves through its own component, then reloads the user, and only after that
		// reload is the exit allowed with callback(true); a failed reload sends the player to Home
		// instead.
		switch ( m_SelectMode ) {
			case SELECT_MODE.PARTY:
				m_OrganizationMain.SavePartyOrganize(() => {
					DataManager.Instance.ReloadUser(( user ) => {
						callback( true );
					}, () => {
						CommonUIMain.GotoNextScene("Home", false, null, null);
					}, false);
				});
				break;
			case SELECT_MODE.HELPER:
				m_OrganizationHelper.SaveHelper(() => {
					DataManager.Instance.ReloadUser(( user ) => {
						callback( true );
					}, () => {
						CommonUIMain.GotoNextScene("Home", false, null, null);
					}, false);
				});
				break;
			case SELECT_MODE.SUB_PARTY:
				m_OrganizationSub.SavePartyOrganize(() =>
				{
					DataManager.Instance.ReloadUser((user) =>
					{
						callback(true);
					}, () =>
					{
						CommonUIMain.GotoNextScene("Home", false, null, null);
					}, false);
				});
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// パーティメンバ変更.
	/// </summary>
	public int PartyChangeUnit( GameObject obj, PartyMemberInfo[] PartyMember, GameObject[] EmptyObj, ref Unit[] PartyUnit )
    {
        // Returns -1 when nothing was changed: either the cost check failed or the move would
        // empty slot 0. Otherwise it returns the total cost of the occupied slots and writes their
        // units into PartyUnit by slot index; entries for inactive slots are left as they were.
        int cost = 0;
        // The tapped object must carry a UnitIcon; its unit is the one being placed.
        Unit unit   = obj.GetComponent<UnitIcon>().UnitData;
        if ( !CostCheck( unit, PartyMember ) ) {
            // Common UI and SD models are hidden while the error dialog is up; OnDialogButton
            // shows both again when it closes.
            CommonUIMain.Instance.HideCommonUI( true, true, true, true );
            SDUnit.HideSDUnit();
            ErrorDialog.OpenErrorDialog(
                this.gameObject,
                "コストオーバー",
                "パーティーコストがオーバーしているため\n編成を完了できません。\nパーティーを組む時はコストが収まるように\n気をつけましょう。",
                () => {
                    // SDユニットを表示する.
                    OnDialogButton();                    
                }
            );
            return -1;
        }
		//エフェクト.
		SoundManager.Instance.PlaySE(SoundManager.SE_02, false);

		// A slot counts as occupied when its PartyMemberInfo object is active. Example: [A,B,C],
		// select 0, tap C gives slot 2 = A and slot 0 = C, so [C,B,A]. If slot 0 was empty, the
		// slot that held C is cleared and its empty placeholder shown instead.
		if ( m_SelectMember == 0 ) {
			if ( PartyMember[1].gameObject.activeSelf == true ) {
				if ( PartyMember[1].GetUnit().ID == unit.ID ) {
					if ( PartyMember[0].gameObject.activeSelf == true ) {
						// SD model indices match slot indices, so the swapped unit's model moves
						// along with it.
						SDUnit.ChangeInstance( PartyMember[0].GetUnit(),  1 );
						PartyMember[1].SetUnit( PartyMember[0].GetUnit() );
					}
					else {	// スロット1が空いていた時の初期化.
						// 削除する.
						SDUnit.DestorySdUnitCharacter( 1 );
						PartyMember[1].SetUnit( null );
						PartyMember[1].gameObject.SetActive( false );
						EmptyObj[ 1 ].SetActive( true );
					}
				}
			}
			if ( PartyMember[2].gameObject.activeSelf == true ) {
				if ( PartyMember[2].GetUnit().ID == unit.ID ) {
					if ( PartyMember[0].gameObject.activeSelf == true ) {
						SDUnit.ChangeInstance( PartyMember[0].GetUnit() , 2 );
						PartyMember[2].SetUnit( PartyMember[0].GetUnit() );
					}
					else {	// スロットが空いていた時の初期化.
						// 削除する.
						SDUnit.DestorySdUnitCharacter( 2 );
						PartyMember[2].SetUnit( null );
						PartyMember[2].gameObject.SetActive( false );
						EmptyObj[ 2 ].SetActive( true );
					}
				}
			}
			SDUnit.ChangeInstance ( unit, 0 );
			PartyMember[0].SetUnit( unit );
			PartyMember[0].SetSelect();
			EmptyObj[0].SetActive(false);
		}
		else if ( m_SelectMember == 1 ) {
			// Slot 0 is never left empty by a move: taking its unit into an empty slot 1 is
			// rejected before anything changes.
			if ( PartyMember[0].gameObject.activeSelf == true ) {
				if ( PartyMember[0].GetUnit().ID == unit.ID ) {
					if ( PartyMember[1].gameObject.activeSelf == true ) {
						SDUnit.ChangeInstance( PartyMember[1].GetUnit(),  0 );
						PartyMember[0].SetUnit( PartyMember[1].GetUnit() );
					}
					else {
						return -1;
					}
				}
			}
			if ( PartyMember[2].gameObject.activeSelf == true ) {
				if ( PartyMember[2].GetUnit().ID == unit.ID ) {
					if ( PartyMember[1].gameObject.activeSelf == true ) {
						SDUnit.ChangeInstance( PartyMember[1].GetUnit() , 2 );
						PartyMember[2].SetUnit( PartyMember[1].GetUnit() );
					}
					else {	// スロットが空いていた時の初期化.
						// 削除する.
						SDUnit.DestorySdUnitCharacter( 2 );
						PartyMember[2].SetUnit( null );
						PartyMember[2].gameObject.SetActive( false );
						EmptyObj[ 2 ].SetActive( true );
					}
				}
			}
			// The selected slot receives the unit last, after any duplicate was moved out.
			SDUnit.ChangeInstance ( unit, 1 );
			PartyMember[1].SetUnit( unit );
			PartyMember[1].SetSelect();
			EmptyObj[1].SetActive(false);
		}
		else if ( m_SelectMember == 2 ) {
			// Same rule as for slot 1: an empty slot 2 cannot take slot 0's unit.
			if ( PartyMember[0].gameObject.activeSelf == true ) {
				if ( PartyMember[0].GetUnit().ID == unit.ID ) {
					if ( PartyMember[2].gameObject.activeSelf == true ) {
						SDUnit.ChangeInstance( PartyMember[2].GetUnit(),  0 );
						PartyMember[0].SetUnit( PartyMember[2].GetUnit() );
					}
					else {
						return -1;
					}
				}
			}
			if ( PartyMember[1].gameObject.activeSelf == true ) {
				if ( PartyMember[1].GetUnit().ID == unit.ID ) {
					if ( PartyMember[2].gameObject.activeSelf == true ) {
						SDUnit.ChangeInstance( PartyMember[2].GetUnit() , 1 );
						PartyMember[1].SetUnit( PartyMember[2].GetUnit() );
					}
					else {	// スロットが空いていた時の初期化.
						// 削除する.
						SDUnit.DestorySdUnitCharacter( 1 );
						PartyMember[1].SetUnit( null );
						PartyMember[1].gameObject.SetActive( false );
						EmptyObj[ 1 ].SetActive( true );
					}
				}
			}
			SDUnit.ChangeInstance ( unit, 2 );
			PartyMember[2].SetUnit( unit );
			PartyMember[2].SetSelect();
			EmptyObj[2].SetActive(false);
		}
		
		// The returned cost is recomputed from the slots that are active after the move, not taken
		// from CostCheck.
		if ( PartyMember[0].gameObject.activeSelf == true ) {
			Unit data   = PartyMember[0].GetUnit();
			cost   += data.Parameter.Cost;
			if ( data.Weapon != null ) {
				cost    += data.Weapon.Cost;
			}
			PartyUnit[0] = data;
		}
		if ( PartyMember[1].gameObject.activeSelf == true ) {
			Unit data   = PartyMember[1].GetUnit();
			cost   += data.Parameter.Cost;
			if ( data.Weapon != null ) {
				cost    += data.Weapon.Cost;
			}
			PartyUnit[1] = data;
		}
		if ( PartyMember[2].gameObject.activeSelf == true ) {
			Unit data   = PartyMember[2].GetUnit();
			cost   += data.Parameter.Cost;
			if ( data.Weapon != null ) {
				cost    += data.Weapon.Cost;
			}
			PartyUnit[2] = data;
		}
		
		return cost;
	}

	/// <summary>
	/// ダイアログボタンを押した時の処理.
	/// </summary>
	public void OnDialogButton()
	{
		SDUnit.ShowSDUnit();
		CommonUIMain.Instance.ShowCommonUI( true, true, true, false );
	}
 
	/// <summary>
	/// チュートリアル.
	/// </summary>
	public void Tutorial()
	{
		// Advances the tutorial one step only while it is showing.
		if ( m_tutorialPhaseCtrl.IsShown ) {
			m_tutorialPhaseCtrl.ShowNextStep( false );
		}
	}

	/// <summary>
	/// 補佐ボタンを押した時.
	/// </summary>
	public void OnHelper()
	{
		SoundManager.Instance.PlaySE(SoundManager.SE_02, false);
		switch (m_SelectMode)
		{
		// The mode flips to HELPER only inside the save callback, so the unit list, SD model and
		// panels switch after the party is stored. In HELPER mode the call only plays the sound.
		case SELECT_MODE.PARTY:
				m_OrganizationMain.SavePartyOrganize(() => {
					// 選択している助っ人表示に戻す.
					m_OrganizationUnitList.DeleteOrganizationicon();
					// The unit list drops the party icons and marks the current helper instead.
					m_OrganizationUnitList.SetHelperSelectDisp( m_OrganizationHelper.HelperUnit );

					// 助っ人のメンバー変更.
					m_OrganizationHelper.SetHelper();
					
					// パネル表示.
					m_PartyWindow.SetActive( false );
					m_HelperWindow.SetActive( true );
					m_HelpPanel.SetActive( false );
					m_PartyPanel.SetActive( true );
					m_RemovePanel.SetActive( false );
					m_SubPartyPanel.SetActive(false);
					m_SelectMode = SELECT_MODE.HELPER;
					m_MainLabel.text = "助っ人選択";
				});
			break;
		// Same switch as from PARTY, but the sub party is saved and its window hidden.
		case SELECT_MODE.SUB_PARTY:
				m_OrganizationSub.SavePartyOrganize(() =>
				{

					m_OrganizationUnitList.DeleteOrganizationicon();
					m_OrganizationUnitList.SetHelperSelectDisp(m_OrganizationHelper.HelperUnit);
					m_OrganizationHelper.SetHelper();

					m_SubPartyWindow.SetActive(false);
					m_HelperWindow.SetActive(true);
				m_HelpPanel.SetActive(false);
				m_PartyPanel.SetActive(true);
				m_RemovePanel.SetActive(false);
				m_SubPartyPanel.SetActive(false);
				m_SelectMode = SELECT_MODE.HELPER;
				m_MainLabel.text = "助っ人選択";
			   });
			break;
		default :
			break;
		}
	}


	/// <summary>
	/// 団員ボタンを押した時.
	/// </summary>
	public void OnMember()
	{
		SoundManager.Instance.PlaySE(SoundManager.SE_02, false);
		switch ( m_SelectMode ) {
			// Helper selection marks are removed, then the main party's SD models and list icons
			// are rebuilt from its stored units.
			case SELECT_MODE.HELPER:
				m_OrganizationHelper.SaveHelper(() => {
					// 選択リスト削除.
					m_OrganizationUnitList.DeleteHelperSelect();
					// パーティ表示に戻す.
					m_OrganizationMain.SetSDUnit( m_OrganizationMain.PartyUnits );
					m_OrganizationUnitList.SetOrganizationiconDisp( m_OrganizationMain.PartyUnits );

					// パネル表示.
					m_PartyWindow.SetActive( true );
					m_HelperWindow.SetActive( false );
                    m_HelpPanel.SetActive( true );
					m_PartyPanel.SetActive( false );
					m_RemovePanel.SetActive ( true);
					m_SubPartyPanel.SetActive ( true );
					m_MainLabel.text = "団員編成";
					m_SelectMode = SELECT_MODE.PARTY;
				});
				break;
			// The remove panel is not touched here because it is already active in SUB_PARTY mode.
			case SELECT_MODE.SUB_PARTY:
				m_OrganizationSub.SavePartyOrganize(() =>
				{

					m_OrganizationMain.SetSDUnit(m_OrganizationMain.PartyUnits);
					m_OrganizationUnitList.SetOrganizationiconDisp(m_OrganizationMain.PartyUnits);

					m_SubPartyWindow.SetActive(false);
					m_PartyWindow.SetActive(true);
					m_PartyPanel.SetActive(false);
					m_HelpPanel.SetActive(true);
					m_SubPartyPanel.SetActive(true);
					m_MainLabel.text = "団員編成";
					m_SelectMode = SELECT_MODE.PARTY;
				});
				break;
		default :
			break;
		}
	}

	/// <summary>
	/// 選択を外すボタンを押した時.
	/// </summary>
	public void OnRemove()
	{
		// Only PARTY and SUB_PARTY have removable members; in HELPER mode this does nothing.
		switch ( m_SelectMode ) {
		case SELECT_MODE.PARTY:
			m_OrganizationMain.OnPartyMemberRemove();
			break;
		case SELECT_MODE.SUB_PARTY:
			m_OrganizationSub.OnPartyMemberRemove();
			break;
		default :
			break;
		}
	}

	public void OnSubMember()
	{
		SoundManager.Instance.PlaySE( SoundManager.SE_02, false );
		switch ( m_SelectMode ) {
		// After saving the main party, the sub party's SD models and list icons replace the main
		// party's.
		case SELECT_MODE.PARTY:
			m_OrganizationMain.SavePartyOrganize(() => {
				
				// サブリーダー表示に戻す.
				m_OrganizationSub.SetSDUnit(m_OrganizationSub.PartyUnits);
				m_OrganizationUnitList.SetOrganizationiconDisp(m_OrganizationSub.PartyUnits);

				// パネル表示.
				m_PartyWindow.SetActive( false );
				m_SubPartyWindow.SetActive(true);
				m_PartyPanel.SetActive(true);
				m_HelpPanel.SetActive(false);
				m_SubPartyPanel.SetActive(false);
				m_SelectMode = SELECT_MODE.SUB_PARTY;
			m_MainLabel.text = "アシスト団員編成";
			});
			break;
		// HelpPanel, PartyPanel and SubPartyPanel are left as the helper mode set them, which is
		// already the same layout as SUB_PARTY mode; only the remove panel has to be turned back
		// on.
		case SELECT_MODE.HELPER:
			m_OrganizationHelper.SaveHelper(() => {
				// 選択リスト削除.
				m_OrganizationUnitList.DeleteHelperSelect();
				m_OrganizationSub.SetSDUnit(m_OrganizationSub.PartyUnits);
				m_OrganizationUnitList.SetOrganizationiconDisp(m_OrganizationSub.PartyUnits);
				m_HelperWindow.SetActive(false);
				m_SubPartyWindow.SetActive(true);
				m_RemovePanel.SetActive(true);
				m_SelectMode = SELECT_MODE.SUB_PARTY;
			m_MainLabel.text = "アシスト団員編成";
		   });
        break;
		default :
			break;
		}
	}
}
