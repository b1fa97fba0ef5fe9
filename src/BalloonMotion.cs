/*
 * Shows status icons in a balloon above a unit, one at a time, and cycles through them. SetData
 * finds the parent node. Each Set*Icon call creates a prefab there, hides the icon that was
 * showing, shows the new one and records it in m_IconObj by type and number. Update counts m_Time
 * down and, every second, hides the current icon and shows the next list entry, wrapping to the
 * first. The Delect*Icon calls and DeleteIconAll drop entries; when the list empties, the visible
 * icon is hidden, the timer stops and motion 2 plays, while adding an icon plays motion 1.
 */
using UnityEngine;
using System.Collections.Generic;

public class BalloonMotion : Motion
{
    [SerializeField]
    GameObject[] m_BadStatusIcon;             //    バッド
    [SerializeField]
    GameObject[] m_GoodStatusIcon;            //    グット
    [SerializeField]
    GameObject[] m_StatusUpIcon;              //    上昇
    [SerializeField]
    GameObject[] m_StatusDownIcon;            //    下降

    /// <summary>
    /// Seconds left before Update switches to the next icon; each shown icon sets it to 1, and 0
    /// means the rotation is stopped.
    /// </summary>
    float m_Time;                              //    待機時間

    /// <summary>
    /// Index in m_IconObj of the icon now showing.
    /// </summary>
    int m_Count;                               //    間隔保持

    Transform m_Parent;                      //    親

    /// <summary>
    /// The one icon left visible; every path that shows another icon hides this one first.
    /// </summary>
    GameObject m_NowActiveObj;

    List<IconList> m_IconObj = new List<IconList>();    //    アイコンリスト


    /// <summary>
    /// One listed icon, keyed by type plus number, so the same number may appear once per type.
    /// </summary>
    class IconList
    {
        GameObject m_IconObj;
        ICON_TYPE m_Type;
        int m_No;

        public IconList(GameObject obj, ICON_TYPE type, int no)
        {
            m_IconObj = obj;
            m_No = no;
            m_Type = type;
        }

        public GameObject IconObj
        {
            get { return m_IconObj; }
            set { m_IconObj = value; }
        }

        public ICON_TYPE Type
        {
            get{ return m_Type;}
            set{ m_Type = value;}
        }

        public int No
        {
            get { return m_No; }
            set { m_No = value; }
        }
    }

    enum ICON_TYPE
    {
        BAD,
        GOOD,
        STATUS_UP,
        STATUS_DOWN
    }

    public void SetData(GameObject obj)
    {
        // Must run before any Set*Icon call, since new icons are parented to this node.
        m_Parent = obj.transform.FindChild("MainData/StatusIcon");
    }

    public void DeleteIconAll()
    {
        // Only the visible icon is deactivated below; the other listed icons were already hidden
        // when something replaced them.
        m_IconObj.RemoveRange(0, m_IconObj.Count );
        MotionPlay(2);
        m_Time = 0;
        m_Count = 0;

        if( null != m_NowActiveObj)
        {
            m_NowActiveObj.SetActive(false);
            m_NowActiveObj = null;
        }
    }

    public void SetGoodIcon( int no )
    {
        GameObject BufObj = null;
        // A good icon with this number already in the list makes the call do nothing, so repeated
        // calls don't stack copies.
        foreach (IconList icon in m_IconObj)
        {
            if (no == icon.No && icon.Type == ICON_TYPE.GOOD)
            {
                return;
            }
        }

        // no must run from 1 to the array length or the index below throws; for example, no = 3
        // reads slot 2.
        int MaskNo = no - 1;

        // An empty slot leaves BufObj null, and the method returns without touching the list.
        if (null != m_GoodStatusIcon[MaskNo])
        {
            BufObj = Instantiate(m_GoodStatusIcon[MaskNo]) as GameObject;
        }

        if (null == BufObj)
        {
            return;
        }

        BufObj.transform.parent = m_Parent;
        // Every icon type uses this same local offset under the parent.
        BufObj.transform.localPosition = new Vector3(0.033f, 0.0f, -0.1f);
        BufObj.SetActive(true);

        if( null != m_NowActiveObj)
        {
            m_NowActiveObj.SetActive(false);
        }

        // The count before the Add below equals the new entry's index. For example, with two icons
        // listed, m_Count becomes 2, the index the new icon gets, so Update continues the rotation
        // from it.
        m_Count = m_IconObj.Count;
        m_NowActiveObj = BufObj;
        // The new icon stays for one second before Update moves on.
        m_Time = 1;
        MotionPlay(1);
        m_IconObj.Add(new IconList(BufObj, ICON_TYPE.GOOD, no));
    }

    public void DelectGoodIcon( int no )
    {
        // Removes only the first matching entry; the break leaves the loop right after Remove, so
        // the enumerator never steps over the changed list.
        foreach (IconList icon in m_IconObj)
        {
            if (no == icon.No && icon.Type == ICON_TYPE.GOOD)
            {
                // If other entries remain and the removed icon was the visible one, it stays shown
                // until Update's next switch hides it.
                m_IconObj.Remove( icon );

                if (0 == m_IconObj.Count)
                {
                    if (null != m_NowActiveObj)
                    { 
                        m_NowActiveObj.SetActive(false);
                    }
                    m_Time = 0;
                    MotionPlay(2);
                }
                break;
            }
        }
    }

    public void SetBadIcon( int no )
    {
        // Number 9 never gets a bad icon; the call returns before any lookup.
        if( 9 == no )
        { 
            return;
        }

        GameObject BufObj = null;
        foreach (IconList icon in m_IconObj)
        {
            if (no == icon.No && icon.Type == ICON_TYPE.BAD)
            {
                return;
            }
        }

        int MaskNo = no - 1;

        if (null != m_BadStatusIcon[MaskNo])
        {
            BufObj = Instantiate(m_BadStatusIcon[MaskNo]) as GameObject;
        }

        if (null == BufObj)
        {
            return;
        }

        BufObj.transform.parent = m_Parent;
        BufObj.transform.localPosition = new Vector3(0.033f, 0.0f, -0.1f);
        BufObj.SetActive(true);

        if( null != m_NowActiveObj)
        {
            m_NowActiveObj.SetActive(false);
        }

        m_Count = m_IconObj.Count;
        m_NowActiveObj = BufObj;
        m_Time = 1;
        MotionPlay(1);
        m_IconObj.Add(new IconList(BufObj, ICON_TYPE.BAD, no));
    }

    public void DelectBadIcon(int no)
    {
        foreach (IconList icon in m_IconObj)
        {
            if (no == icon.No && icon.Type == ICON_TYPE.BAD)
            {
                m_IconObj.Remove(icon);

                if (0 == m_IconObj.Count)
                {
                    if (null != m_NowActiveObj)
                    {
                        m_NowActiveObj.SetActive(false);
                    }
                    m_Time = 0;
                    MotionPlay(2);
                }
                break;
            }
        }
    }

    public void SetStatusUpIcon(int no)
    {
        GameObject BufObj = null;

        foreach (IconList icon in m_IconObj)
        {
            if (no == icon.No && icon.Type == ICON_TYPE.STATUS_UP )
            {
                return;
            }
        }

        // Only numbers 28, 2, 5 and 6 have icons, in slots 0 to 3; any other number leaves BufObj
        // null and the method returns.
        switch (no)
        {
            case 28:
                BufObj = Instantiate(m_StatusUpIcon[0]) as GameObject;
                break;

            case 2:
                BufObj = Instantiate(m_StatusUpIcon[1]) as GameObject;
                break;

            case 5:
                BufObj = Instantiate(m_StatusUpIcon[2]) as GameObject;
                break;

            case 6:
                BufObj = Instantiate(m_StatusUpIcon[3]) as GameObject;
                break;
        }

        if (null == BufObj)
        {
            return;
        }

        BufObj.transform.parent = m_Parent;
        BufObj.transform.localPosition = new Vector3(0.033f, 0.0f, -0.1f);
        BufObj.SetActive(true);

        if (null != m_NowActiveObj)
        {
            m_NowActiveObj.SetActive(false);
        }

        m_Count = m_IconObj.Count;
        m_NowActiveObj = BufObj;
        m_Time = 1;
        MotionPlay(1);
        m_IconObj.Add(new IconList(BufObj, ICON_TYPE.STATUS_UP, no));
    }

    public void DelectStatusUpIcon(int no)
    {
        foreach (IconList icon in m_IconObj)
        {
            if (no == icon.No && icon.Type == ICON_TYPE.STATUS_UP)
            {
                m_IconObj.Remove(icon);

                if (0 == m_IconObj.Count)
                {
                    if (null != m_NowActiveObj)
                    {
                        m_NowActiveObj.SetActive(false);
                    }
                    m_Time = 0;
                    MotionPlay(2);
                }
                break;
            }
        }
    }
    public void SetStatusDownIcon(int no)
    {
        GameObject BufObj = null;

        foreach (IconList icon in m_IconObj)
        {
            if (no == icon.No && icon.Type == ICON_TYPE.STATUS_DOWN)
            {
                return;
            }
        }

        // Same number-to-slot mapping as SetStatusUpIcon.
        switch (no)
        {
            case 28:
                BufObj = Instantiate(m_StatusDownIcon[0]) as GameObject;
                break;

            case 2:
                BufObj = Instantiate(m_StatusDownIcon[1]) as GameObject;
                break;

            case 5:
                BufObj = Instantiate(m_StatusDownIcon[2]) as GameObject;
                break;

            case 6:
                BufObj = Instantiate(m_StatusDownIcon[3]) as GameObject;
                break;
        }

        if (null == BufObj)
        {
            return;
        }

        BufObj.transform.parent = m_Parent;
        BufObj.transform.localPosition = new Vector3(0.033f, 0.0f, -0.1f);
        BufObj.SetActive(true);

        if (null != m_NowActiveObj)
        {
            m_NowActiveObj.SetActive(false);
        }

        m_Count = m_IconObj.Count;
        m_NowActiveObj = BufObj;
        m_Time = 1;
        MotionPlay(1);
        m_IconObj.Add(new IconList(BufObj, ICON_TYPE.STATUS_DOWN, no));
    }

    public void DelectStatusDownIcon(int no)
    {
        foreach (IconList icon in m_IconObj)
        {
            if (no == icon.No && icon.Type == ICON_TYPE.STATUS_DOWN)
            {
                m_IconObj.Remove(icon);

                if (0 == m_IconObj.Count)
                {
                    if (null != m_NowActiveObj)
                    {
                        m_NowActiveObj.SetActive(false);
                    }
                    m_Time = 0;
                    MotionPlay(2);
                }
                break;
            }
        }
    }

    void Update()
    {
        // Runs only while the timer is positive; the zero set when the list empties keeps Update
        // idle.
        if (0 < m_Time)
        {
            m_Time -= Time.deltaTime;

            // Once the second has passed, the rotation advances. For example, with three icons and
            // m_Count at 2, it becomes 3, reaches Count and wraps to 0.
            if (0 > m_Time)
            {
                m_Count++;

                // This also pulls m_Count back into range after entries were removed.
                if (m_IconObj.Count <= m_Count)
                {
                    m_Count = 0;
                }

                // Guards the index below when no entries remain.
                if (0 == m_IconObj.Count)
                {
                    if (null != m_NowActiveObj)
                    {
                        m_NowActiveObj.SetActive(false);
                    }

                    m_Time = 0;
                    MotionPlay(2);
                }
                else
                {
                    if (null != m_NowActiveObj)
                    {
                        m_NowActiveObj.SetActive(false);
                    }

                    // Shows the next entry and restarts its one-second timer.
                    m_IconObj[m_Count].IconObj.SetActive(true);
                    m_Time = 1;
                    m_NowActiveObj = m_IconObj[m_Count].IconObj;
                }
            }
        }
    }
}
