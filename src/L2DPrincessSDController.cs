/*
 * Controls the princess's SD Live2D model: seven public methods pass fixed motion numbers 1 to 7
 * to PlayMotion, and the GetLive2DModel override instantiates the SD prefab from the current
 * user's princess master data. It can also make an emotion balloon clickable: Awake hooks the
 * balloon's UIButton to OnClick, which calls the OnClickFunc callback unless Disable is set.
 */
using UnityEngine;

/// <summary>
/// Live2D制御クラス
/// </summary>
public class L2DPrincessSDController : L2DControllerBase
{
    //==============================================================
    // public method
    //==============================================================

    /// <summary>
    /// モーション再生：通常
    /// </summary>
    public void PlayMotionNormal()
    { this.Live2DModel.PlayMotion(1, false); }

    /// <summary>
    /// モーション再生：ハートフル
    /// </summary>
    public void PlayMotionFun()
    { this.Live2DModel.PlayMotion(2, false); }

    /// <summary>
    /// モーション再生：怒り
    /// </summary>
    public void PlayMotionAngry()
    { this.Live2DModel.PlayMotion(3, false); }

    /// <summary>
    /// モーション再生：悲しみ
    /// </summary>
    public void PlayMotionSad()
    { this.Live2DModel.PlayMotion(4, false); }

    /// <summary>
    /// モーション再生：驚き
    /// </summary>
    public void PlayMotionSurprize()
    { this.Live2DModel.PlayMotion(5, false); }

    /// <summary>
    /// モーション再生：歩く
    /// </summary>
    public void PlayMotionWalk()
    { this.Live2DModel.PlayMotion(6, false); }

    /// <summary>
    /// モーション再生：泣く
    /// </summary>
    public void PlayMotionCry()
    { this.Live2DModel.PlayMotion(7, false); }

    [SerializeField] private UITexture m_emotionBalloon;
    [SerializeField] private UITexture m_emotionIcon;

    /// <summary>
    /// Runs before Start, so the click hook is in place early; EventDelegate.Set replaces any
    /// delegates already on onClick instead of adding to them.
    /// </summary>
    void Awake()
    {
        // The balloon is optional, and when none is assigned, no click handler is registered here.
        if (m_emotionBalloon)
        {
            UIButton button = m_emotionBalloon.GetComponent<UIButton>();
            EventDelegate.Set(button.onClick, OnClick);
        }
    }

    public System.Action OnClickFunc { get; set; }
    public bool Disable = false;

    /// <summary>
    /// Disable is checked first. With Disable false and OnClickFunc null, a click only writes a
    /// trace.
    /// </summary>
    void OnClick()
    {
        if (Disable)
        {
            return;
        }
        
        DebugCommon.Trace("OnClick");
        if (OnClickFunc != null)
        {
            OnClickFunc();
        }
    }

    protected override GameObject GetLive2DModel()
    {
        MstPrincess mstData = DataManager.Instance.User.Princess.MstPrincess;
        GameObject allyLive2DModel = mstData.GetLive2DSDModelPrefab();
        GameObject model = GameObject.Instantiate(allyLive2DModel) as GameObject;
        return model;
    }
}
