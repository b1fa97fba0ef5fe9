/*
 * Holds inspector-set settings for a long-range attack and, on Awake, adds a LongRangeAttack
 * component to the same GameObject.
 */
using UnityEngine;

public class AttachLongRange : MonoBehaviour
{
	public enum LONGRANGE_TYPE
	{
		/// <summary>
		/// STRAIGHT is pinned to 0, and later values count up in declaration order.
		/// </summary>
		STRAIGHT = 0,
		TARGET_STRAIGHT,
		TARGET_CAVE,
		TARGET_RANDOM,
		TARGET_APPOINT,
		FIRE_BALL,
		HYDRO_PRESSURE,
	}

	public GameObject m_Object;
	public LONGRANGE_TYPE m_Type;
	public int m_Number;
	public float m_Speed;
	public Vector3 m_Space;
	public float m_Random;
	public Vector3[] m_Appoint;
	public Vector3 m_PointAngle;
	public GameObject m_Explosion;
	public bool m_Pierce;
	public bool m_Start;
	void Awake()
	{
		this.gameObject.AddComponent<LongRangeAttack>();
	}
}
