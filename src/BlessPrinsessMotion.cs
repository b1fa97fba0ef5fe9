/*
 * Adds princess controls to a Motion by forwarding them to a Live2D controller set in the
 * inspector. Most methods pass an expression, visibility change or load request straight through;
 * SkipMotion also hides effects before stopping the motion.
 */
using UnityEngine;

public class BlessPrinsessMotion : Motion {

    [SerializeField]
    L2DPrincessController m_Live2D;

    public void PlayMotionNormal() {
        m_Live2D.PlayMotionNormal();
    }

    public void PlayMotionFun() {
        m_Live2D.PlayMotionFun();
    }

    public void PlayMotionAngry() {
        m_Live2D.PlayMotionAngry();
    }

    public void PlayMotionSuprize() {
        m_Live2D.PlayMotionSuprize();
    }

    public void PlayMotionExcite() {
        m_Live2D.PlayMotionExcite();
    }

    public void PlayMotionSad() {
        m_Live2D.PlayMotionSad();
    }

    public void PlayMotionBore() {
        m_Live2D.PlayMotionBore();
    }

    public void PlayMotionProud() {
        m_Live2D.PlayMotionProud();
    }

    public void PlayMotionShy() {
        m_Live2D.PlayMotionShy();
    }

    public void PlayMotionTremble() {
        m_Live2D.PlayMotionTremble();
    }

    public void PlayMotionBless()
    {
        m_Live2D.PlayMotionBless();
    }

    public void PrinsessDispOn()
    {
        m_Live2D.IsVisible = true;
    }

    public void PrinsessDispOff()
    {
        m_Live2D.IsVisible = false;
    }

    public void SkipMotion()
    {
        // Hides the model and deactivates each particle system found below;
        // GetComponentsInChildren without arguments returns only active ones.
        m_Live2D.IsVisible = false;
        // エフェクトも非表示にする
        ParticleSystem[] pss = GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem ps in pss)
        {
            ps.gameObject.SetActive(false);
        }
        SkipMotionStop();
    }

    /// <summary>Live2Dの表示/非表示</summary>
    public bool PrincessVisible
    {
        set { m_Live2D.IsVisible = value; }
    }

    /// <summary>プリンセスをロード</summary>
    public void PrincessLoad( System.Action func )
    {
        // Bless.StartMotion passes its StartWait here as the callback for this load.
        m_Live2D.LoadL2DModel( func );
    }

    /// <summary>プリンセスをアンロード</summary>
    public void PrincessUnLoad()
    {
        // Called from Bless.EndMotion after the motions have been reset.
        m_Live2D.UnloadL2DModel();
    }
}
