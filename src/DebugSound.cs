/*
 * Debug sound test screen that builds its BGM and SE lists by reflection over the public fields of
 * SoundManager. Fields whose names start with SE_ or BGM_ are collected: their values become the
 * names shown, and the field names are kept as titles. Arrow buttons step through each list with
 * wrap-around. The remaining public methods pass names and volume strings on to SoundManager.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;

public class DebugSound : MonoBehaviour
{
    [SerializeField]
    private UILabel m_BGMTitle;

    [SerializeField]
    private UILabel m_SETitle;

    [SerializeField]
    private UILabel m_BGMNum;

    [SerializeField]
    private UILabel m_SENum;

    [SerializeField]
    private UILabel m_BGMNumMax;

    [SerializeField]
    private UILabel m_SENumMax;

    [SerializeField]
    private UILabel m_BGMTitle2;

    /// <summary>
    /// Zero-based indices into the lists; they start at 0 and the labels show the index plus one.
    /// </summary>
    private int m_currentBGMNum;
    private int m_currentSENum;

    private int m_maxBGM;
    private int m_maxSE;

    /// <summary>
    /// m_bgm and m_bgmTitle are filled together, as are m_se and m_seTitle, so one index gives both
    /// a value and its field name.
    /// </summary>
    private List<string> m_bgm = new List<string>();
    private List<string> m_bgmTitle = new List<string>();
    private List<string> m_se = new List<string>();
    private List<string> m_seTitle = new List<string>();

    //ループ
    public bool m_BGMLoop = true;

    // Use this for initialization
    void Start()
    {
        System.Type type = typeof(SoundManager);
        FieldInfo[] info = type.GetFields();

        foreach (FieldInfo g_val in info)
        {
            // GetFields returns only public fields, so a non-public SE_ or BGM_ field is not
            // listed.
            if (g_val.Name.StartsWith("SE_"))
            {
                m_seTitle.Add(g_val.Name);
                m_se.Add(g_val.GetValue(g_val).ToString());
            }
            else if (g_val.Name.StartsWith("BGM_"))
            {
                m_bgmTitle.Add(g_val.Name);
                m_bgm.Add(g_val.GetValue(g_val).ToString());
            }
        }

        m_maxBGM = m_bgm.Count;
        m_maxSE = m_se.Count;

        // Reads element 0 of each list, so SoundManager must expose at least one BGM_ and one SE_
        // field.
        m_BGMTitle.text = m_bgm[0];
        m_BGMTitle2.text = "(" + m_bgmTitle[0] + ")";
        m_SETitle.text = m_se[0];

        m_BGMNum.text = "1";
        m_SENum.text = "1";

        m_BGMNumMax.text = m_maxBGM.ToString();
        m_SENumMax.text = m_maxSE.ToString();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void BGMRightArrowClick()
    {
        // Wraps around: with 5 entries, index 4 goes to 0, and the left arrow takes 0 back to 4.
        if (m_currentBGMNum+1 == m_maxBGM)
        {
            m_currentBGMNum = 0;
        }
        else
        {
            m_currentBGMNum++;
        }

        m_BGMTitle.text = m_bgm[m_currentBGMNum];
        m_BGMNum.text = (m_currentBGMNum + 1).ToString();
        m_BGMTitle2.text = "(" + m_bgmTitle[m_currentBGMNum] + ")";
    }

    public void BGMLeftArrowClick()
    {
        if (m_currentBGMNum == 0)
        {
            m_currentBGMNum = m_maxBGM-1;
        }
        else
        {
            m_currentBGMNum--;
        }
        m_BGMTitle.text = m_bgm[m_currentBGMNum];
        m_BGMNum.text = (m_currentBGMNum + 1).ToString();
        m_BGMTitle2.text = "(" + m_bgmTitle[m_currentBGMNum] + ")";
    }

    public void SERightArrowClick()
    {
        if (m_currentSENum+1 == m_maxSE)
        {
            m_currentSENum = 0;
        }
        else
        {
            m_currentSENum++;
        }
        m_SETitle.text = m_se[m_currentSENum];
        m_SENum.text = (m_currentSENum + 1).ToString();
    }

    public void SEMLeftArrowClick()
    {
        if (m_currentSENum == 0)
        {
            m_currentSENum = m_maxSE - 1;
        }
        else
        {
            m_currentSENum--;
        }
        m_SETitle.text = m_se[m_currentSENum];
        m_SENum.text = (m_currentSENum+1).ToString();
    }

    public void StartSE(string seName, string seVolume)
    {
        SoundManager.Instance.PlaySE(seName, false);
        // float.Parse throws a FormatException for a volume string that is not a number; the
        // volume is set after the SE has started.
        SoundManager.Instance.VolumeSe(float.Parse(seVolume));
    }

    public void StartBGM(string bgmName, bool isLoop)
    {
        SoundManager.Instance.PlayBGM(bgmName, isLoop);
    }

    public void StopSE()
    {
        SoundManager.Instance.StopAllSE();
    }

    public void StopBGM()
    {
        SoundManager.Instance.StopBGM();
    }

    public void SetSEVolume(string seVolume)
    {
        SoundManager.Instance.VolumeSEAtoI(seVolume);
    }

    public void SerBGMVolume(string bgmVolume)
    {
        SoundManager.Instance.VolumeBGMAtoI(bgmVolume);
    }

    public void ReturnDebugTopMenu()
    {
        Application.LoadLevel("OtherFeaturesMenu");
    }
}
