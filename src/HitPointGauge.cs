/*
 * Sizes a child "Gauge" object along a health bar and keeps that bar at this object's position
 * each frame. SetHpBarType must run first: it picks the bar length and finds the gauge, and until
 * then SetHp and Update do nothing. The bar object is destroyed together with this component.
 */
using UnityEngine;

public class HitPointGauge : MonoBehaviour
{
	private enum DIRECTION
	{
		LEFT,
		RIGHT,
	};
	
    private int m_LengthType;
	private GameObject m_BarObj;
    private GameObject m_GaugeObj;

    private float[] length = { 1.0f, 0.7f, 2.1f };

	// Use this for initialization
	void Start ()
    {
		if (null == m_GaugeObj) { m_BarObj = null; }
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (null == m_BarObj) { return; }
		m_BarObj.transform.position = new Vector3 (this.transform.position.x,this.transform.position.y,this.transform.position.z);
	}

    void OnDestroy()
    {
        Destroy(m_BarObj);
    }

    /// <summary>
    /// hpバーのサイズを指定
    /// </summary>
    public void SetHp(float hp)
    {
        if (null == m_GaugeObj) { return; }
        m_GaugeObj.transform.localScale = new Vector3(hp, m_GaugeObj.transform.localScale.y, m_GaugeObj.transform.localScale.z);
        float wall = length[m_LengthType];
        float nowLength = hp * wall;
        // Shifts the centre by (hp - 1) * wall / 2, so a gauge whose full width is wall keeps its
        // left end at -wall/2; e.g. type 0 (wall 1.0) with hp 0.5 gives width 0.5 and pos -0.25.
        float pos = (nowLength - wall) * 0.5f;
        m_GaugeObj.transform.localPosition = new Vector3(pos, m_GaugeObj.transform.localPosition.y, m_GaugeObj.transform.localPosition.z);
    }

    public void SetHpBarType(int type,GameObject obj)
    {
        m_LengthType = type;
        m_BarObj = obj;
        m_GaugeObj = obj.transform.FindChild("Gauge").gameObject;
    }

}
