/*
 * Base for per-step tutorial hooks that rewire a click; subclasses branch on T to pick a case.
 */
using UnityEngine;

/// <summary>
/// チュートリアル中のボタンイベントを差し替える基底クラス
/// </summary>
public abstract class TutorialEvent : MonoBehaviour
{
    public abstract void OverrideEvent<T>(UIButton target, TutorialPhaseController phaseCtl) where T : MonoBehaviour;
}
