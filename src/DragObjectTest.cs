/*
 * Keeps a dragged object within a band reaching 100 units below its starting local height and
 * springs it back to the start when the drag ends. Start records the rest position, OnDrag clamps
 * the height and only then snaps x and z back too, and OnDragEnd starts a SpringPosition toward
 * the rest position with strength m_spring.
 */
using UnityEngine;

public class DragObjectTest : MonoBehaviour
{
    private Vector3 m_position;
    private float m_minY;
    private float m_maxY;

    public float m_spring = 8.0f;

	// Use this for initialization
	void Start ()
	{
        m_position = this.transform.localPosition;
        m_minY = m_position.y - 100.0f;
        m_maxY = m_position.y;
	}
	
	// Update is called once per frame
	void Update ()
	{
	    
	}

    public void OnDragStart()
    {
        Debug.Log("*** On Drag Start");
    }

    public void OnDrag()
    {
        Debug.Log("*** On Drag : local > " + this.transform.localPosition + " / " + this.transform.position);

        // With a start y of 0 the range is -100 to 0; dragged to y 20, the object is set to y 0
        // with the start x and z.
        if (this.transform.localPosition.y < m_minY) {
            this.transform.localPosition = new Vector3(m_position.x, m_minY, m_position.z);
        } else if (this.transform.localPosition.y > m_maxY) {
            this.transform.localPosition = new Vector3(m_position.x, m_maxY, m_position.z);
        }
    }

    public void OnDragEnd()
    {
        Debug.Log("*** On Drag End");

        SpringPosition.Begin(this.gameObject, m_position, m_spring);
    }
}
