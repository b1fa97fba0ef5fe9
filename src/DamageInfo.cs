/*
 * Mutable record of one hit: the unit, push vector, object ID and GameObject, collision ID, skill
 * and UnitSe value. Each property reads and writes its backing field with no checks, and ToString
 * prints all seven fields.
 */
using UnityEngine;

public class DamageInfo {
	private Unit m_Unit;
	private Vector3 m_PushVector;
	private int m_ObjectID;
	private GameObject m_Object;
	private int m_CollsionID;
	private Skill m_SkillData;
	private UnitSe m_UnitSe;
	
	public Unit Unit {
		get {
			return this.m_Unit;
		}
		set {
			m_Unit = value;
		}
	}
	public Vector3 PushVector {
		get {
			return this.m_PushVector;
		}
		set {
			m_PushVector = value;
		}
	}
	public int ObjectID {
		get {
			return this.m_ObjectID;
		}
		set {
			m_ObjectID = value;
		}
	}
	public GameObject Object {
		get {
			return this.m_Object;
		}
		set {
			m_Object = value;
		}
	}
	public int CollsionID {
		get {
			return this.m_CollsionID;
		}
		set {
			m_CollsionID = value;
		}
	}
	public Skill SkillData {
		get {
			return this.m_SkillData;
		}
		set {
			m_SkillData = value;
		}
	}
	public UnitSe UnitSe {
		get {
			return this.m_UnitSe;
		}
		set {
			m_UnitSe = value;
		}
	}
	/// <summary>
	/// Labels each value with its field name, so null references show as empty after the equals
	/// sign.
	/// </summary>
	public override string ToString ()
	{
		return string.Format ("[DamageInfo: m_Unit={0}, m_PushVector={1}, m_ObjectID={2}, m_Object={3}, m_CollsionID={4}, m_SkillData={5}, m_UnitSe={6}]", m_Unit, m_PushVector, m_ObjectID, m_Object, m_CollsionID, m_SkillData, m_UnitSe);
	}
}
