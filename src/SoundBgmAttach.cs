/*
 * Asks SoundManager to play the named background track once each time the play flag turns on;
 * turning the flag off only re-arms it and does not stop playback.
 */
using UnityEngine;

public class SoundBgmAttach : MonoBehaviour
{
    [SerializeField]
    string  m_BgmFileName;
    [SerializeField]
    bool m_Play;
    [SerializeField]
    bool m_Loop = true;
    /// <summary>
    /// Keeps PlayBGM from being called every frame while m_Play stays true.
    /// </summary>
    bool m_PushPlay;

    void Update()
    {
        if(m_Play)
        {
            if (m_PushPlay == false)
            {
                m_PushPlay = true;
                SoundManager.Instance.PlayBGM(m_BgmFileName, m_Loop);
            }
        }
        else 
        {
            if (m_PushPlay)
            {
                // Lets a later re-enable of m_Play play the track again.
                m_PushPlay = false;
            }
        }

    }

    public string GetBgmName
    {
        get
        {
            return m_BgmFileName;
        }
    }

}
