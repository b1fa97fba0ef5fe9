/*
 * Connecting indicator: spins a texture at one turn per second and cycles the label through
 * Connecting with zero to three dots every half second. A static reference lets other code ask
 * whether the panel is active.
 */
using UnityEngine;
using System.Collections;

public class ConnectingPanel : MonoBehaviour {

    [SerializeField]
    private GameObject m_camera;
    [SerializeField]
    private UILabel m_label;
    [SerializeField]
    private UITexture m_rollingIndicator;

    private int m_dotLength;

    private const string LABEL_TEXT = "Connecting";
    private const int DOT_MAX_LENGTH = 3;

    static GameObject m_ConnectObject;

    /// <summary>
    /// False when no panel has started or it has been destroyed.
    /// </summary>
    public static bool GetConnectObjectEnd()
    {
        if(m_ConnectObject){
            return m_ConnectObject.activeSelf;
        }
        return false;
    }

    void Start() {
        m_ConnectObject = this.gameObject;
        StartCoroutine(UpdateLabel());
    }

    void Update() {
        //通信中インジケータがくるくる回るよ
        m_rollingIndicator.transform.Rotate(0 , 0 , Time.deltaTime * 360);
    }

    IEnumerator UpdateLabel() {
        while (true) {
            yield return new WaitForSeconds(0.5f);
            m_dotLength++;
            // Dot count runs 1, 2, 3 and then wraps to 0, so the label repeats every two seconds.
            if (DOT_MAX_LENGTH < m_dotLength) {
                m_dotLength = 0;
            }
            string labelText = LABEL_TEXT;
            for (int i = 0; i < m_dotLength; i++) {
                labelText += '.';
            }
            m_label.text = labelText;
        }
    }
}
