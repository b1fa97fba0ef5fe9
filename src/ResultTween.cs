using UnityEngine;

/// <summary>
/// リザルト画面のTween処理を行うクラス
/// </summary>
public class ResultTween : MonoBehaviour
{
    /// <summary>
    /// 獲得ゴールドLbael
    /// </summary>
    [SerializeField]
    private UILabel m_Gold;

    /// <summary>
    /// 宝箱
    /// </summary>
    [SerializeField]
    private UITexture m_Treasure;

    /// <summary>
    /// gameObject.SendMessage処理を行うオブジェクト
    /// </summary>
    private GameObject m_SendObj;

    /// <summary>
    /// テクスチャー
    /// </summary>
    private Texture m_Tex;

    /// <summary>
    /// m_SendObjのセッター
    /// </summary>
    public GameObject SendObj
    {
        set{ m_SendObj = value;}
    }

    /// <summary>
    /// m_Texのセッター
    /// </summary>
    public Texture Tex
    {
        set{ m_Tex = value;}
    }

    /// <summary>
    /// Tweenの終了時に呼ばれる処理
    /// </summary>
    public void OnEndTween()
    {
        // The SE_27 sound effect is stopped first, so it ends together with the tween before the
        // finish is reported.
        SoundManager.Instance.StopSE(SoundManager.SE_27);
        // SendObj must be set before the tween ends, or this call fails. The receiver needs an
        // OnFinished method.
        m_SendObj.SendMessage("OnFinished");
    }

    public string Gold
    {
        set { m_Gold.text = value;}
    }

    public UITexture Treasure
    {
        get{ return m_Treasure;}
    }

    /// <summary>
    /// テクスチャーの変更
    /// </summary>
    public void TexChange()
    {
        // Tex must be set before this runs. Otherwise the chest's texture is replaced with null.
        m_Treasure.mainTexture = m_Tex;
    }
}
