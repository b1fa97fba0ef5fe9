/*
 * Drives the main party-editing screen, where the user moves through five parties of three slots
 * each, edits which units fill the slots and sees their summed cost against the user's deck cost
 * limit. StateInitialize picks the starting party from the stored 1-based current index and loads
 * it through StatePartyDisplay. StatePartyDisplay fetches the party list and hands it to
 * SetPartyDisp, which redraws the slots, the SD models, the party letter and the cost. PartyPrev
 * and PartyNext first save the shown party to the server. Only on success do they move the index
 * and queue StatePartyDisplay in m_state, which Update runs on the next frame. Slot taps, removal
 * and unit swaps update m_PartyUnits and the cost label in place, while m_Organization records the
 * selected slot.
 */
using System;
using System.Linq;

using UnityEngine;

using Belrador.System.API;


	public class OrganizationMain : MonoBehaviour
	{
	    [SerializeField]
		private Organization	m_Organization;

	    [SerializeField]
		private OrganizationUnitList m_OrganizationUnitList;

	    [SerializeField]
		private PartyMemberInfo[]	m_PartyMember;

	    [SerializeField]
		private GameObject[]		m_Empty;
	    [SerializeField]
		private UIButton[]			m_EmptyButton;

	    [SerializeField]
		private UILabel				m_PartyNumber;
	    [SerializeField]
		private UILabel				m_CostMax;

	    [SerializeField]
		private GameObject			m_SelectObj;

	    [SerializeField]
		private GameObject			m_PartyLeftArrow;
	    [SerializeField]
		private GameObject			m_PartyRightArrow;

	    [SerializeField]
		private Camera				m_SDUnitCamera;

		/// <summary>
		/// Latest party list. SetPartyDisp searches it by each party's Index, not by array
		/// position.
		/// </summary>
		private Party[]				m_parties;
		/// <summary>
		/// One entry per slot in the order leader, second, third, with null for an empty slot. It
		/// is passed by ref to m_Organization.PartyChangeUnit, which may replace the array.
		/// </summary>
		private Unit[]				m_PartyUnits;
		/// <summary>
		/// Zero-based shown party, 0 to 4, mapped to the letters A to E. The server-side Index and
		/// ClientInfo.CurrentPartyIndex both hold this value plus one.
		/// </summary>
		private int					m_NowParty = 0;

		public UIButton[] EmptyButton { get { return m_EmptyButton; } }
		public PartyMemberInfo[] PartyMember { get { return this.m_PartyMember; } }
		public int NowParty { get { return m_NowParty; } }
		public Unit[] PartyUnits { get { return this.m_PartyUnits; } }

		/// <summary>
		/// One-shot deferred action. The save callbacks set it so the reload runs on the next
		/// Update, and StatePartyDisplay clears it so the reload runs only once.
		/// </summary>
		private Action m_state;
		void Update()
		{
		    if (m_state != null)
		    {
		        m_state();
		    }
		}

		/// <summary>
		/// The SD models are first built from three null units so the slot anchors exist before
		/// SetPartyDisp swaps the real units in through SDUnit.ChangeInstance.
		/// </summary>
		public void StateInitialize(Party[] parties, Action callback)
		{
			m_parties = parties;

			var list = new Unit[3];
			SetSDUnit(list);

		   // CurrentPartyIndex is stored 1-based, so a stored value of 1 selects party A
		   // (m_NowParty 0).
		   m_NowParty = ClientInfo.CurrentPartyIndex.Value -1;
		   m_PartyLeftArrow.SetActive (true);
		   m_PartyRightArrow.SetActive (true);
		   // Called directly rather than queued through m_state, so the party load starts during
		   // initialization.
		   StatePartyDisplay();

			if (callback != null) {
				callback();
				callback = null;
			}

			m_state = null;
		}

		private void StatePartyDisplay ()
		{
			// Fetches the parties and refreshes the unit cache, so the slots show current unit
			// data. If the fetch fails, the screen goes to Home without saving.
			DataManager.Instance.GetPartyListAndUpdateUnitCache()
				.Then ((parties) => {
					m_parties = parties;
					SetPartyDisp();
				})
				.Catch (ex => {
					CommonUIMain.GotoNextScene ("Home", isSave: false, onFailed: null);
				});
			// Clearing the action here keeps Update from calling this again on every frame after
			// PartyPrev or PartyNext queued it.
			m_state = null;
		}

		/// <summary>
		/// Redraws the three slots for the team whose Index equals m_NowParty + 1 and totals its
		/// cost; if no team matches, all slots show as empty and m_PartyUnits is reset to three
		/// empty entries.
		/// </summary>
		private void SetPartyDisp()
		{
			int cost = 0;

			//パーティの取得
			Party party = null;
			// The match uses the 1-based Index, so m_NowParty 2 picks the party whose Index is 3.
			foreach (Party list in m_parties) {
				if (NowParty +1 == list.Index) {
					party = list;
					break;
				}
			}

			m_PartyMember [0].SetUnit (null);
			m_PartyMember [1].SetUnit (null);
			m_PartyMember [2].SetUnit (null);

			if (party != null) {
				// GetMember must return at least three entries in slot order, with null marking an
				// empty slot, because indices 0 to 2 are read without a length check.
				m_PartyUnits = party.GetMember ().ToArray ();
				if (m_PartyUnits [0] != null) {

					SDUnit.ChangeInstance (m_PartyUnits [0], 0);
					m_PartyMember [0].SetUnit (m_PartyUnits [0]);
					m_Empty [0].SetActive (false);
					// A slot's cost is the unit's parameter cost plus its weapon's cost when it
					// has one. For example, a unit costing 10 with a weapon costing 3, plus a unit
					// costing 8 with no weapon, gives 21.
					cost += m_PartyUnits [0].Parameter.Cost;
					if (m_PartyUnits [0].Weapon != null) {
						cost += m_PartyUnits [0].Weapon.Cost;
					}
				} else {
					m_PartyMember [0].gameObject.SetActive (false);
					m_Empty [0].SetActive (true);
				}
				if (m_PartyUnits [1] != null) {
					SDUnit.ChangeInstance (m_PartyUnits [1], 1);
					m_PartyMember [1].SetUnit (m_PartyUnits [1]);
					m_Empty [1].SetActive (false);
					cost += m_PartyUnits [1].Parameter.Cost;
					if (m_PartyUnits [1].Weapon != null) {
						cost += m_PartyUnits [1].Weapon.Cost;
					}
				} else {
					// An empty slot 1 or 2 also drops its SD model, while an empty slot 0 only
					// hides its panel.
					SDUnit.DestorySdUnitCharacter (1);
					m_PartyMember [1].gameObject.SetActive (false);
					m_Empty [1].SetActive (true);
				}
				if (m_PartyUnits [2] != null) {
					SDUnit.ChangeInstance (m_PartyUnits [2], 2);
					m_PartyMember [2].SetUnit (m_PartyUnits [2]);
					m_Empty [2].SetActive (false);
					cost += m_PartyUnits [2].Parameter.Cost;
					if (m_PartyUnits [2].Weapon != null) {
						cost += m_PartyUnits [2].Weapon.Cost;
					}
				} else {
					SDUnit.DestorySdUnitCharacter (2);
					m_PartyMember [2].gameObject.SetActive (false);
					m_Empty [2].SetActive (true);
				}
			} else {
				//デッキが組まれていない
				m_PartyUnits = new Unit[3];
				m_PartyMember[0].gameObject.SetActive(false);
				m_Empty[0].SetActive(true);
				
				m_PartyMember[1].gameObject.SetActive(false);
				m_Empty[1].SetActive(true);
				
				m_PartyMember[2].gameObject.SetActive(false);
				m_Empty[2].SetActive(true);
			}

			// The letter follows the index, and the label moves 24 units right per step, from x=99
			// for A to x=195 for E. Any other index leaves the label unchanged.
			if (m_NowParty == 0) {
				m_PartyNumber.text = "A";
				m_PartyNumber.transform.localPosition = new Vector3(99,0,0);
			} else if (m_NowParty == 1) {
				m_PartyNumber.text = "B";
				m_PartyNumber.transform.localPosition = new Vector3(123,0,0);
			} else if (m_NowParty == 2) {
				m_PartyNumber.text = "C";
				m_PartyNumber.transform.localPosition = new Vector3(147,0,0);
			} else if (m_NowParty == 3) {
				m_PartyNumber.text = "D";
				m_PartyNumber.transform.localPosition = new Vector3(171,0,0);
			} else if (m_NowParty == 4) {
				m_PartyNumber.text = "E";
				m_PartyNumber.transform.localPosition = new Vector3(195,0,0);
			}

			// Shown as used/limit, for example "21/30" when the limit is 30.
			m_CostMax.text = string.Format("{0}/{1}",cost, DataManager.Instance.User.DeckCost);
			m_OrganizationUnitList.SetOrganizationiconDisp(m_PartyUnits);
		}

		private void OnSDUnitPressRelease(GameObject obj)
		{
			// SetSDUnit parents the SD models under the slot panels, so the tapped model's parent
			// identifies its slot.
			if (obj.transform.parent == m_PartyMember [0].transform) {
				m_PartyMember [0].SetSelect ();
				m_Organization.SelectMember = 0;
			} else if (obj.transform.parent == m_PartyMember [1].transform) {
				m_PartyMember[1].SetSelect();
				m_Organization.SelectMember = 1;
			} else if (obj.transform.parent == m_PartyMember [2].transform) {
				m_PartyMember[2].SetSelect();
				m_Organization.SelectMember = 2;
			}
		}

		/// <summary>
		/// Rebuilds every SD model from units and attaches the first three to the slot panels at a
		/// fixed offset and scale. Any further models stay where CreateInstance placed them.
		/// </summary>
		public void SetSDUnit(Unit[] units)
		{
			SDUnit.DestorySDUnit();
			var sdUnit = SDUnit.CreateInstance (units, m_SDUnitCamera, gameObject);
			int i = 0;
			foreach (var item in sdUnit) {
				if (i == 0) {
					item.transform.parent = m_PartyMember [0].transform;
					item.transform.localPosition = new Vector3 (-65, -65, 0);
					item.transform.localScale = new Vector3 (55, 55, 55);
				} else if (i == 1) {
					item.transform.parent = m_PartyMember [1].transform;
					item.transform.localPosition = new Vector3 (-65, -65, 0);
					item.transform.localScale = new Vector3 (55, 55, 55);
				} else if (i == 2) {
					item.transform.parent = m_PartyMember [2].transform;
					item.transform.localPosition = new Vector3 (-65, -65, 0);
					item.transform.localScale = new Vector3 (55, 55, 55);
				}
				i++;
			}
		}

		public void OnLeaderPanel()	//リーダーパネル
		{
			// Taps are ignored until the panel is initialized. They select the slot only when it
			// is filled, meaning its empty placeholder is hidden.
			if (!m_PartyMember [0].IsInitialized) { return; }
			if (!m_Empty [0].activeSelf) {
				SoundManager.Instance.PlaySE(SoundManager.SE_02, false);
				m_PartyMember [0].SetSelect ();
				m_Organization.SelectMember = 0;
			}
		}

		public void OnMember2Panel()
		{
			if (!m_PartyMember [1].IsInitialized) { return; }
			if (!m_Empty [1].activeSelf) {
				SoundManager.Instance.PlaySE(SoundManager.SE_02, false);
				m_PartyMember [1].SetSelect ();
				m_Organization.SelectMember = 1;
			}
		}

		public void OnMember3Panel()
		{
			if (!m_PartyMember [2].IsInitialized) { return; }
			if (!m_Empty [2].activeSelf) {
				SoundManager.Instance.PlaySE(SoundManager.SE_02, false);
				m_PartyMember [2].SetSelect ();
				m_Organization.SelectMember = 2;
			}
		}


		/// <summary>
		/// Selecting an empty slot moves the shared selection marker under that slot's placeholder
		/// at its centre.
		/// </summary>
		public void OnEmptyPanel1()
		{
			SoundManager.Instance.PlaySE(SoundManager.SE_02, false);
            this.m_SelectObj.SetActive (true);
			m_SelectObj.transform.parent = m_Empty [0].transform;
			m_SelectObj.transform.localPosition = new Vector3 (0, 0, 0);
			m_Organization.SelectMember = 0;
		}

		public void OnEmptyPanel2()
		{
			SoundManager.Instance.PlaySE(SoundManager.SE_02, false);
			this.m_SelectObj.SetActive (true);
			m_SelectObj.transform.parent = m_Empty [1].transform;
			m_SelectObj.transform.localPosition = new Vector3 (0, 0, 0);
			m_Organization.SelectMember = 1;
		}

		public void OnEmptyPanel3()
		{
			SoundManager.Instance.PlaySE(SoundManager.SE_02, false);
			this.m_SelectObj.SetActive (true);
			m_SelectObj.transform.parent = m_Empty [2].transform;
			m_SelectObj.transform.localPosition = new Vector3 (0, 0, 0);
			m_Organization.SelectMember = 2;
		}

		/// <summary>
		/// Only slots 1 and 2 can be cleared. With slot 0 selected, nothing is hidden and only the
		/// cost is recomputed.
		/// </summary>
		public void OnPartyMemberRemove()
		{
			SoundManager.Instance.PlaySE(SoundManager.SE_16, false);
			//非表示に切替
			if (m_Organization.SelectMember == 1) {
				SDUnit.DestorySdUnitCharacter (1);
				m_PartyMember[1].SetUnit(null);
				m_PartyMember[1].gameObject.SetActive(false);
				m_Empty[1].SetActive(true);
                m_SelectObj.transform.parent = m_Empty[1].transform;
				m_SelectObj.transform.localPosition = new Vector3 (0, 0, 0);
			} else if (m_Organization.SelectMember == 2) {
				SDUnit.DestorySdUnitCharacter (2);
				m_PartyMember[2].SetUnit(null);
				m_PartyMember[2].gameObject.SetActive(false);
				m_Empty[2].SetActive(true);
                m_SelectObj.transform.parent = m_Empty[2].transform;
				m_SelectObj.transform.localPosition = new Vector3 (0, 0, 0);
			}
			// Cost and m_PartyUnits are rebuilt from the panels that are still active, so a unit
			// swapped in earlier is counted. Slot 0 has no else branch and keeps its previous
			// entry.
			int cost = 0;
			if (m_PartyMember [0].gameObject.activeSelf) {
				m_PartyUnits [0] = m_PartyMember [0].GetUnit ();
				cost += m_PartyUnits [0].Parameter.Cost;
				if (m_PartyUnits [0].Weapon != null) {
					cost += m_PartyUnits [0].Weapon.Cost;
				}
			}
			if (m_PartyMember [1].gameObject.activeSelf) {
				m_PartyUnits [1] = m_PartyMember[1].GetUnit();
				cost += m_PartyUnits [1].Parameter.Cost;
				if (m_PartyUnits [1].Weapon != null) {
					cost += m_PartyUnits [1].Weapon.Cost;
				}
			} else {
				m_PartyUnits [1] = null;
			}
			if (m_PartyMember [2].gameObject.activeSelf) {
				m_PartyUnits [2] = m_PartyMember[2].GetUnit();
				cost += m_PartyUnits [2].Parameter.Cost;
				if (m_PartyUnits [2].Weapon != null) {
					cost += m_PartyUnits [2].Weapon.Cost;
				}
			} else {
				m_PartyUnits [2] = null;
			}
			m_CostMax.text = string.Format("{0}/{1}",cost, DataManager.Instance.User.DeckCost);
			m_OrganizationUnitList.SetOrganizationiconDisp(m_PartyUnits);
		}

		public bool PartyChangeUnit(GameObject obj)
		{
			// m_Organization decides the swap, updates the panels and may rewrite m_PartyUnits. A
			// positive result is the new total cost, while zero or less means no change and leaves
			// the label as it was.
			var cost = this.m_Organization.PartyChangeUnit(obj, this.m_PartyMember, this.m_Empty, ref this.m_PartyUnits);
			if(0 < cost)
			{
				m_CostMax.text = string.Format("{0}/{1}",cost, DataManager.Instance.User.DeckCost);
				return true;
			}
			return false;
		}

		public void PartyPrev()
		{
			SoundManager.Instance.PlaySE(SoundManager.SE_02, false);
			// Saves the party being left before moving. The index changes only in the server's
			// success callback, and the redraw waits for the next Update. Moving back from A (0)
			// gives -1, which wraps to E (4).
			SavePartyOrganize(() =>
			{
				m_NowParty -= 1;
	            if (m_NowParty < 0)
	            {
	                m_NowParty = 4;
	            }

				m_state = StatePartyDisplay;
			});
		}

		public void PartyNext()
		{
			SoundManager.Instance.PlaySE(SoundManager.SE_02, false);

			SavePartyOrganize(() => {
				m_NowParty += 1;
	            // Moving forward from E (4) gives 5, which wraps to A (0).
	            if (5 <= m_NowParty)
	            {
	                m_NowParty = 0;
	            }
				m_state = StatePartyDisplay;
			});
		}

		public void SavePartyOrganize(Action callback)
		{
			// Builds a Party with the 1-based Index and member positions 1 to 3. The leader panel
			// is always added, while slots 1 and 2 are added only while their panels are active.
			var party = new Party { Index = m_NowParty + 1 };
			party.AddMemberAt (1, m_PartyMember [0].GetUnit ());
			if (m_PartyMember [1].gameObject.activeSelf) {
				party.AddMemberAt (2, m_PartyMember [1].GetUnit ());
			}
			if (m_PartyMember [2].gameObject.activeSelf) {
				party.AddMemberAt (3, m_PartyMember [2].GetUnit ());
			}

			// On success, the stored current index and m_Organization's copy of the party are
			// updated before callback runs. On failure, the screen goes to Home without saving and
			// callback is not called.
			Server.Instance.PartyOrganize (party, (PartyOrganizeResponse res) => {
				ClientInfo.CurrentPartyIndex.Value = m_NowParty + 1;
				m_Organization.SetParties (m_NowParty, party);
				if (callback != null) {
					callback ();
					callback = null;
				}
			}, () => {
				CommonUIMain.GotoNextScene ("Home", isSave: false, onFailed: null);
			});
		}
	}
