/*
 * Wraps the princess's Live2D model with one public method per expression, each passing a fixed
 * motion number from 1 to 11 to PlayMotion with false as the second argument, plus ResetFace,
 * which forwards to the model. The base class gets the model through the GetLive2DModel override,
 * which reads the current user's princess master data, takes its Live2D prefab and instantiates a
 * copy. The motion numbers belong to this model's motion set and do not match the SD controller's:
 * sad is 6 here but 4 there.
 */
using UnityEngine;

/// <summary>
/// Live2D制御クラス
/// </summary>
public class L2DPrincessController : L2DControllerBase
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
    /// モーション再生：驚き
    /// </summary>
    public void PlayMotionSuprize()
    { this.Live2DModel.PlayMotion(4, false); }

    /// <summary>
    /// モーション再生：興奮
    /// </summary>
    public void PlayMotionExcite()
    { this.Live2DModel.PlayMotion(5, false); }

    /// <summary>
    /// モーション再生：悲しみ
    /// </summary>
    public void PlayMotionSad()
    { this.Live2DModel.PlayMotion(6, false); }

    /// <summary>
    /// モーション再生：呆れ
    /// </summary>
    public void PlayMotionBore()
    { this.Live2DModel.PlayMotion(7, false); }

    /// <summary>
    /// モーション再生：誇り
    /// </summary>
    public void PlayMotionProud()
    { this.Live2DModel.PlayMotion(8, false); }

    /// <summary>
    /// モーション再生：照れ
    /// </summary>
    public void PlayMotionShy()
    { this.Live2DModel.PlayMotion(9, false); }

    /// <summary>
    /// モーション再生：震え
    /// </summary>
    public void PlayMotionTremble()
    { this.Live2DModel.PlayMotion(10, false); }

    /// <summary>
    /// モーション再生：祝福
    /// </summary>
    public void PlayMotionBless()
    { this.Live2DModel.PlayMotion(11, false); }

    /// <summary>
    /// 表情リセット
    /// </summary>
	public void ResetFace()
	{ this.Live2DModel.ResetFace(); }

    //==============================================================
    // override
    //==============================================================

    protected override GameObject GetLive2DModel()
    {
        // The record is reached through the user's current princess, so the model built follows
        // whichever princess that data holds when the base class calls this.
        MstPrincess mstData = DataManager.Instance.User.Princess.MstPrincess;
        GameObject allyLive2DModel = mstData.GetLive2DModelPrefab();
        // Instantiate clones the prefab, and the clone, not the prefab asset itself, is returned
        // to the base class.
        GameObject model = GameObject.Instantiate(allyLive2DModel) as GameObject;
        return model;
    }
}
