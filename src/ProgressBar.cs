/*
 * Loading display with a spinning indicator, a fill bar driven by Progress, a title, and a
 * description that can be toggled. Reset restores a placeholder title and zero progress.
 */
using UnityEngine;
using System;

public class ProgressBar : MonoBehaviour {

    [SerializeField]
    UITexture m_rollingIndicator;
    [SerializeField]
    UISprite m_bar;
    [SerializeField]
    UILabel m_title;
    [SerializeField]
    UILabel m_description;

    float m_progress = 0f;
    void Awake()
    {
        
    }

    void Update()
    {
        // Rotates one full turn per second whatever the frame rate.
        m_rollingIndicator.transform.Rotate(0, 0, Time.deltaTime * 360f);
    }

    public void Reset()
    {
        this.Title = "準備中...";
        this.Progress = 0f;
    }

    public string Title
    {
        get { return m_title.text; }
        set { m_title.text = value; }
    }

    public float Progress
    {
        get { return m_progress; }
        set {
            // The first assignment reveals the bar, and it stays visible after that.
            if (!m_bar.gameObject.activeSelf)
            {
                m_bar.gameObject.SetActive(true);
            }
            // The stored value doubles as the sprite's fill amount, where 1 is full.
            m_bar.fillAmount = m_progress = value;
        }
    }

    public void ShowDescription()
    {
        m_description.gameObject.SetActive(true);
    }

    public void HideDescription()
    {
        m_description.gameObject.SetActive(false);
    }
}
