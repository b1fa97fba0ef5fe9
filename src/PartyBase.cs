/*
 * Fills the party screen's member slots from a Party, a helper and a list of support bonuses.
 * SetPartyMemberIcon walks the party members in order and gives each slot its face, a bonus label
 * from SupportMath and touch data. It then writes the helper into slot 3 last.
 * ClearPartyMemberIcon blanks only the face textures and leaves the labels as they are.
 */
using UnityEngine;

public class PartyBase : MonoBehaviour {

    [HideInInspector] public Unit[] m_partyMember;
    public MemberWidgets[] m_memberWidgets;

    [System.Serializable]
    public class MemberWidgets
    {
        public UITexture Face;
        public UILabel Level;
        public IconTouch IconTouch;
    }

    public void SetPartyMemberIcon(Party party , Reinforcement helper , System.Collections.Generic.List<SupportBonus> support) {
        // Widget i pairs with member i, so m_memberWidgets needs at least as many entries as the
        // party has members, and at least four for the helper slot.
        m_partyMember = party.GetMember().ToArray();
        for ( int i = 0 ; i < m_partyMember.Length ; i++ ) {
            if ( m_partyMember[i] != null ) {
				m_memberWidgets[i].Face.mainTexture = m_partyMember[i].MstUnit.FaceIcon;
				m_memberWidgets[i].Level.text = SupportMath(m_partyMember[i] , support , m_memberWidgets[i].Face);
				m_memberWidgets[i].IconTouch.SetData(m_partyMember[i] , true , true , true);
			}
			else {
				m_memberWidgets[i].Face.mainTexture = null;
				m_memberWidgets[i].Level.text = string.Empty;
			}
        }
		// This runs after the loop, so the helper always replaces whatever the loop put in slot 3.
		m_memberWidgets[3].Face.mainTexture = helper.FaceIcon;
		m_memberWidgets[3].Level.text = string.Format("Lv.{0}",helper.UnitLv);
		m_memberWidgets[3].IconTouch.SetData(helper.ToUnit(), false , false , false);
    }

    public void ClearPartyMemberIcon() {
        foreach ( MemberWidgets member in m_memberWidgets ) {
            member.Face.mainTexture = null;
        }
    }

    private string SupportMath( Unit main , System.Collections.Generic.List<SupportBonus> support , UITexture face) {
        int atk = 0;
        int hp = 0;
		// Reset to white first, since a gray tint from an earlier call on the same face would
		// otherwise stay.
		face.color = Color.white;
		for ( int i = 0; i < support.Count; i++ ) {
			string[] main_code = main.Code.Split( '_' );
            string[] support_code = support[i].Code.Split( '_' );
            // Two codes count as the same unit when their first four underscore-separated parts
            // match. That support adds no bonus and grays the face. Both codes need at least four
            // parts.
            if ( main_code[0].Equals( support_code[0] ) && main_code[1].Equals( support_code[1] ) && main_code[2].Equals( support_code[2] ) && main_code[3].Equals( support_code[3] ) ) {
				face.color = Color.gray;
			} else {
				atk += support[i].BaseAtk;
				hp += support[i].BaseHp;
				// Example: a support with base 10/20 and job 5/5 on the same job, plus one with
				// base 3/4 on another job, gives atk 18 and hp 29.
				if ( main.Job == support[i].Job ) {
					atk += support[i].JobAtk;
					hp += support[i].JobHp;
				}
			}
		}
        return string.Format("[725e3d]攻↑[ce4054]{0} \n[725e3d]HP↑[ce4054]{1}" , atk , hp);
	}
}
