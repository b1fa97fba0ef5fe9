/*
 * Creates a status balloon under a unit and returns its BalloonMotion.
 */
using UnityEngine;

public class StatusIcon : MonoBehaviour {

    [SerializeField]
    GameObject m_Balloon;                 //  吹き出し用プレハブ

    public BalloonMotion CreateStatusIcon(GameObject obj)
    {
        GameObject creator = Instantiate(m_Balloon) as GameObject;
        // Same child path that BalloonMotion.SetData looks up, so passing the same object there
        // parents the icons beside the balloon.
        creator.transform.parent = obj.transform.FindChild("MainData/StatusIcon").transform;
        creator.transform.localPosition = new Vector3( 0.0f, 0.0f, 0.0f);
        return creator.GetComponent<BalloonMotion>();
    }
}
