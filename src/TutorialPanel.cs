/*
 * Base for tutorial panels. Each subclass must report one of the five PanelTypeEnum kinds, and
 * OpenPanel does nothing unless it is overridden.
 */
using UnityEngine;

public abstract class TutorialPanel : MonoBehaviour
{
    /// <summary>
    /// パネルを表示する場合のオーバーライド
    /// 表示直後にボタンにクリックイベントをセットして、会話は尾行するようにする
    /// </summary>
    /// <param name="ctl"></param>
    public virtual void OpenPanel(ITutorialController ctl) 
    {
    }

    /// <summary>
    /// 再実行時にはこのパネルをスキップする
    /// </summary>
    [TooltipAttribute("再実行時にはこのパネルをスキップする")]
    public bool SkipInResume = false;

    public enum PanelTypeEnum
    {
        Text,
        Guidance,
        Story,
        OpenScene,
        Other,
    }

    public abstract PanelTypeEnum PanelType { get; }
}
