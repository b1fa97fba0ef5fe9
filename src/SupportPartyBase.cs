/*
 * Fills one widget set per support-party slot with a face, touch data, and scaled attack and HP,
 * graying faces of units that also appear in the main party. m_partyMember and m_memberWidgets are
 * matched by index. The widgets array therefore needs at least as many entries as the support
 * party has members.
 */
using UnityEngine;

public class SupportPartyBase : MonoBehaviour
{
	[System.Serializable]
	public class MemberWidgets
	{
		public UITexture Face;
		public UILabel   Level;
		public IconTouch IconTouch;
	}

	[HideInInspector]
	public Unit[] m_partyMember;

	/// <summary>
	/// [0]にはリーダーの画像、ステータス情報が設定される。
	/// </summary>
	public MemberWidgets[] m_memberWidgets;

	/// <summary>
	/// 表示
	/// </summary>
	public void SetSupportPartyMemberIcon(Party supportparty, Party mainparty)
	{
		m_partyMember = supportparty.GetMember().ToArray();
        float unitUpRate = ServerInfo.Setting.SubPartyUnitUprate.Value;
        int calc_atk, calc_hp;

		for (int i = 0; i < m_partyMember.Length; ++i) {
			if (m_partyMember[i] != null) {

				m_memberWidgets[i].Face.mainTexture = m_partyMember[i].MstUnit.FaceIcon;
				m_memberWidgets[i].IconTouch.SetData(m_partyMember[i],true,true,true);
                // Stats are scaled by the server's sub-party rate and floored, with weapon attack
                // floored separately. For example, attack 101 and weapon 50 at rate 0.5 give 50 +
                // 25 = 75.
                calc_atk = (int)Mathf.Floor(m_partyMember[i].Attack * unitUpRate);
                if (m_partyMember[i].Weapon != null)
                {
                    calc_atk += (int)Mathf.Floor(m_partyMember[i].Weapon.Attack * unitUpRate);
                }
                calc_hp = (int)Mathf.Floor(m_partyMember[i].Hp * unitUpRate);
                m_memberWidgets[i].Level.text = string.Format("[725e3d]攻{0}\nHP{1}", calc_atk, calc_hp);

				if (SameUnitCheck(m_partyMember[i], mainparty.GetMember().ToArray())) {
					m_memberWidgets[i].Face.color = Color.gray;
				} else {
					m_memberWidgets[i].Face.color = Color.white;
				}
			} else {
				// Empty slots clear the texture and text but leave color and touch data as they
				// were.
				m_memberWidgets[i].Face.mainTexture = null;
				m_memberWidgets[i].Level.text = string.Empty;
			}
		}
	}

	/// <summary>
	/// Units match when the first four underscore-separated parts of their codes agree, so codes
	/// need at least four parts. For example, a_b_c_d_1 and a_b_c_d_2 match.
	/// </summary>
	private bool SameUnitCheck(Unit s, Unit[] m)
	{
		for (int i = 0; i < m.Length; i++)
		{
			if (m[i] == null)
			{
				continue;
			}
			var mx = s.Code.Split('_');
			var my = m[i].Code.Split('_');
			if (mx[0].Equals(my[0]) && mx[1].Equals(my[1]) && mx[2].Equals(my[2]) && mx[3].Equals(my[3]))
			{
				return true;
			}
		}
		return false;
	}
}
