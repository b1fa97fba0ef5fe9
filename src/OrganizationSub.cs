/*
 * Drives the editing screen for one sub party of three slots, which is saved to the server under
 * Index SUB_PARTY_NUMBER + 1. StateInitialize stores the party and its members without drawing
 * anything. SetSDUnit builds the SD models and then calls SetPartyDisp to fill the slots, the cost
 * and the side labels. Each side label, built by SetPartyObject through DispPartyLabel, lists
 * which of the five main parties in m_Organization.Parties contain that unit and whether it is the
 * user's reinforcement unit. Slot taps, removal and swaps work as on the main screen, updating
 * m_PartyUnits and the cost label, and SavePartyOrganize sends the slots and adopts the saved
 * party on success.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Belrador.System.API;


	public class OrganizationSub : MonoBehaviour
	{
	    [SerializeField]
		private Organization 		m_Organization;

	    [SerializeField]
		private OrganizationUnitList	m_OrganizationUnitList;

	    [SerializeField]
		private PartyMemberInfo[]	m_PartyMember;

	    [SerializeField]
		private GameObject[]		m_Empty;
	    [SerializeField]
		private UILabel[]			m_PartyLabel;	 
	    [SerializeField]
		private UILabel				m_CostMax;	 

	    [SerializeField]
		private GameObject			m_SelectObj;

	    [SerializeField]
		private Camera              m_SDUnitCamera;
		
		/// <summary>
		/// Sub party being edited. SetPartyDisp treats null as no party built.
		/// </summary>
		private Party				m_partie;
		/// <summary>
		/// One entry per slot in the order leader, second, third, with null for an empty slot.
		/// m_Organization.PartyChangeUnit takes it by ref and may replace it.
		/// </summary>
		private Unit[]				m_PartyUnits;

		/// <summary>
		/// With the value 5, the sub party is saved under Index 6.
		/// </summary>
		public static int SUB_PARTY_NUMBER = 5;
		public PartyMemberInfo[] PartyMember { get { return this.m_PartyMember; } }
		public Unit[] PartyUnits { get { return this.m_PartyUnits; } }

		private Action m_state;
		/// <summary>
		/// Runs the pending state action, if any, once per frame.
		/// </summary>
		void Update()
		{
		    if (m_state != null)
		    {
		        m_state();
		    }
		}

		public void StateInitialize(Party parties)
		{
			m_partie = parties;
			// GetMember must yield at least three entries, because the later methods index slots 0
			// to 2 directly.
			m_PartyUnits = m_partie.GetMember ().ToArray ();
			m_state = null;
		}

		private void SetPartyDisp()
		{
			int cost = 0;

			m_PartyMember [0].SetUnit (null);
			m_PartyMember [1].SetUnit (null);
			m_PartyMember [2].SetUnit (null);

			// Labels are blanked first so that a slot left empty shows no party letters.
			m_PartyLabel [0].text = string.Empty;
			m_PartyLabel [1].text = string.Empty;
			m_PartyLabel [2].text = string.Empty;

			// With no party, m_PartyUnits keeps its previous contents, and those are still passed
			// to the icon list below.
			if (m_partie != null) {
				m_PartyUnits = m_partie.GetMember ().ToArray ();
				if (m_PartyUnits [0] != null) {

					SDUnit.ChangeInstance (m_PartyUnits [0], 0);
					m_PartyMember [0].SetUnit (m_PartyUnits [0]);
					m_Empty [0].SetActive (false);
					// Same cost rule as the main screen: the unit's parameter cost plus its
					// weapon's cost, if it has a weapon.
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
				m_PartyMember[0].gameObject.SetActive(false);
				m_Empty[0].SetActive(true);
				
				m_PartyMember[1].gameObject.SetActive(false);
				m_Empty[1].SetActive(true);
				
				m_PartyMember[2].gameObject.SetActive(false);
				m_Empty[2].SetActive(true);
			}

			m_CostMax.text = string.Format("{0}/{1}",cost, DataManager.Instance.User.DeckCost);
			m_OrganizationUnitList.SetOrganizationiconDisp(m_PartyUnits);
			// Runs last because DispPartyLabel labels only the slots whose panels are active.
			DispPartyLabel ();
		}
		
		private void OnSDUnitPressRelease(GameObject obj)
		{
			// SD models hang under the slot panels, so the tapped model's parent identifies the
			// slot.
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

		//横にラベルを出したパーティー
		private void SetPartyObject(Unit unit, UILabel label)
		{
			// Scans the five main parties (i runs 0 to 4, so only the first five letters are used)
			// for entries with unit's ID. Leader matches are coloured [ce4054], other matches
			// [ffffff], and matches are joined with "/". For example, a unit that leads B and sits
			// third in D gives "[ffffff][ce4054]B/[ffffff]D". unit must not be null, because its
			// ID is read.
			string [] labels = new string[]{ "A","B","C","D", "E", "ア" };
			label.text = string.Empty;
			for (int i = 0; i < 5; i++) {
				List<Unit> list = m_Organization.Parties[i].GetMember();

				for(int j = 0; j < list.Count; j++)
				{
					if(list[j] == null) { continue; }
					if(list[j].ID != unit.ID) { continue; }
					if (string.Empty == label.text) {
						//リーダー
						if (j == 0) {
							label.text = string.Format ("[ce4054]{0}", labels [i]);
						} else {
							label.text = string.Format ("[ffffff]{0}", labels [i]);
						}
					} else {
						if (j == 0) {
							label.text = string.Format ("[ffffff]{0}/[ce4054]{1}", label.text, labels [i]);
						} else {
							label.text = string.Format ("[ffffff]{0}/[ffffff]{1}", label.text, labels [i]);
						}
					}
				}
	        }
			// The user's reinforcement unit gets a green marker, placed on a new line when party
			// letters are already present.
			if(unit.ID == DataManager.Instance.User.ReinforcementUnitId)
			{
				if (string.Empty == label.text) {
					label.text = "[6acd00]助";
				} else {
					label.text += "[6acd00]\n助";
				}
			}
		}

		/// <summary>
		/// Rebuilds the SD models and attaches the first three to the slot panels, then redraws the
		/// whole party through SetPartyDisp.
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
			SetPartyDisp ();
		}
		
		public void OnLeaderPanel()	//リーダーパネル
		{
			// Ignored until the panel is initialized. A tap selects the slot only when it is
			// filled.
			if(!m_PartyMember[0].IsInitialized) { return; }
			if (!m_Empty [0].activeSelf) {
				SoundManager.Instance.PlaySE(SoundManager.SE_02, false);
				m_PartyMember [0].SetSelect ();
				m_Organization.SelectMember = 0;
			}
		}
		
		public void OnMember2Panel()
		{
			if(!m_PartyMember[1].IsInitialized) { return; }
			if (!m_Empty [1].activeSelf) {
				SoundManager.Instance.PlaySE(SoundManager.SE_02, false);
				m_PartyMember [1].SetSelect ();
				m_Organization.SelectMember = 1;
			}
		}
		
		public void OnMember3Panel()
		{
			if(!m_PartyMember[2].IsInitialized) { return; }
			if (!m_Empty [2].activeSelf) {
				SoundManager.Instance.PlaySE(SoundManager.SE_02, false);
				m_PartyMember [2].SetSelect ();
				m_Organization.SelectMember = 2;
			}
		}

		
		public void OnEmptyPanel1()
		{
			SoundManager.Instance.PlaySE(SoundManager.SE_02, false);
            this.m_SelectObj.SetActive (true);
			// Moves the shared selection marker under the empty slot's placeholder at its centre.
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
		/// Only slots 1 and 2 can be cleared. When slot 0 is selected, only the cost is recomputed.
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
			// Rebuilds the cost and m_PartyUnits from the active panels. A hidden slot 1 or 2
			// becomes null, and slot 0 keeps its previous entry.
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

		//Organizationのパーティー変更
		public bool PartyChangeUnit(GameObject obj)
		{
			// A positive result is the new total cost after a swap. Zero or less means no change,
			// and the label stays as it was.
			int cost = m_Organization.PartyChangeUnit (obj, m_PartyMember, m_Empty, ref m_PartyUnits);
			if (0 < cost) {
				m_CostMax.text = string.Format("{0}/{1}",cost, DataManager.Instance.User.DeckCost);
				return true;
			}
			return false;
		}
		
		public void SavePartyOrganize(Action callback)
		{
			// Always saved as Index 6 (5 + 1). The leader panel is added unconditionally, and the
			// other slots only while their panels are active.
			var party = new Party { Index = SUB_PARTY_NUMBER + 1 };
			party.AddMemberAt (1, m_PartyMember [0].GetUnit ());
			if (m_PartyMember [1].gameObject.activeSelf) {
				party.AddMemberAt (2, m_PartyMember [1].GetUnit ());
			}
			if (m_PartyMember [2].gameObject.activeSelf) {
				party.AddMemberAt (3, m_PartyMember [2].GetUnit ());
			}
			
			// On success, the saved party replaces m_partie and refreshes m_PartyUnits, but the
			// panels are not redrawn here. On failure, the screen goes to Home without saving and
			// callback is not called.
			Server.Instance.PartyOrganize (party, (PartyOrganizeResponse res) => {
				m_partie = party;
				m_PartyUnits = m_partie.GetMember ().ToArray ();
				if (callback != null) {
					callback ();
					callback = null;
				}
			}, () => {
				CommonUIMain.GotoNextScene ("Home", isSave: false, onFailed: null);
			});
		}


		//パーティー名
		public void DispPartyLabel()
		{
			// Hidden slots are skipped and keep their current label text, which SetPartyDisp
			// blanks before calling this.
			for (int i = 0; i < 3; i++) {
				if(m_PartyMember[i].gameObject.activeSelf)
				{
					SetPartyObject(m_PartyUnits[i], m_PartyLabel[i]);
				}
			}
			
		}
	}
