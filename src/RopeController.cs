/*
 * Lets the player pull a rope vertically between its start height and a set distance below it;
 * reaching the bottom marks a pull, and on release it springs back and toggles the banner screen
 * on the parent HomeMain.
 */
using UnityEngine;

public class RopeController : MonoBehaviour
{
	private HomeMain m_main;

	// 最初の居場所
	private Vector3 m_position;

	private UIDragObject m_drag;

	public float m_spring = 8f;
	public int m_limitLength = 100;

	private float m_minY;
	private float m_maxY;

	private bool m_isPulled;

	void Awake()
	{
		m_main = gameObject.GetComponentInParent<HomeMain>();

		m_drag = gameObject.GetComponent<UIDragObject>();
	}

	// Use this for initialization
	void Start()
	{
		m_position = transform.localPosition;
	}
	
	public void OnDrag()
	{
		// Example: start y 0 and limit 100 give a range of -100 to 0; dragging to -120 snaps to
		// -100, stops the drag and marks the rope pulled.
		m_minY = m_position.y - m_limitLength;
		m_maxY = m_position.y;

		if (transform.localPosition.y < m_minY)
		{
			// x, z はキープ
			transform.localPosition = new Vector3(m_position.x, m_minY, m_position.z);
			m_drag.CancelMovement();
			m_isPulled = true;
		}
		else if (transform.localPosition.y > m_maxY)
		{
			transform.localPosition = new Vector3(m_position.x, m_maxY, m_position.z);
			m_drag.CancelMovement();
		}
	}

	public void OnDragEnd()
	{
		// Springs back to the start position on every release, but toggles the banners only if the
		// bottom was reached during this drag.
		SpringPosition.Begin(gameObject, m_position, m_spring);
		if (m_isPulled) 
		{
			m_main.BannerToggle();
			m_isPulled = false;
		}
	}
}
