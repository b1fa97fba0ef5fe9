/*
 * Holds one numbered party of up to three Unit slots, and slot 0 is read as the leader. Slots are
 * filled through one-based orders and read back by zero-based index. Apply replaces them wholesale
 * by copying another party's index and building a new Unit from each of its occupied slots.
 */
using UnityEngine;

/// <summary>
/// パーティ
/// </summary>
public class Party
{
	/// <summary>
	/// メンバーの枠の種類（GetMemberByIndex の番号）
	/// </summary>
	public enum MEMBER_CATEGORY
	{
		LEADER = 0,
		MEMBER,
	}

	private int m_index;
	private Unit[] m_member = new Unit[3];

	public Party ()
	{
	}

	public int Index {
		get {
			return m_index;
		}
		set {
			m_index = value;
		}
	}

	public void AddMemberAt (int order, Unit unit)
	{
		// Orders 1 to 3 map to slots 0 to 2; any other order is logged and dropped, and the party
		// stays unchanged.
		if (order < 1 || 3 < order) {
			Debug.LogError ("有効なparty_orderは1〜3です。ユニットは無視されます。 : " + unit);
			return;
		}
		m_member [order - 1] = unit;
	}

	public System.Collections.Generic.List<Unit> GetMember ()
	{
		return new System.Collections.Generic.List<Unit> (m_member);
	}

	/// <summary>
	/// Empty slots are null and are skipped; returns null if no member matches.
	/// </summary>
	public Unit GetMemberById (int id)
	{
		return System.Array.Find (m_member, unit => unit != null && unit.ID == id);
	}

	public Unit GetMemberByIndex (int index)
	{
		return m_member [index];
	}

	public int[] GetMemberIDs ()
	{
		return m_member.NotNull ().Convert (u => u.ID);
	}

	public Unit Leader {
		get {
			return m_member [0];
		}
	}

	public void Apply (Party newParty)
	{
		m_index = newParty.Index;
		for (int i = 0; i < m_member.Length; ++i) {
			var unit = newParty.GetMemberByIndex(i);
			// Cleared first so that a slot which is empty in newParty also ends up empty here.
			m_member [i] = null;
			if (unit != null) {
				m_member [i] = new Unit(unit, false);
			}
		}
	}

	public override string ToString ()
	{
		return string.Format ("[Party: m_index={0}, m_member={1}]", m_index, m_member.ToStrings().Join(","));
	}
}
