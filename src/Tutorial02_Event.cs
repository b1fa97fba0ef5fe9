/*
 * Wraps a button's click during the quest tutorial. For rumor chapter select, quest row, quest
 * detail, reinforcement row and party select buttons, a click runs the button's own first action
 * and then advances the phase. Any other type T leaves the button unchanged.
 */
using UnityEngine;

public class Tutorial02_Event : TutorialEvent
{
    public override void OverrideEvent<T>(UIButton target, TutorialPhaseController phaseCtl)
    {
        if (typeof(T) == typeof(RumorChapterSelect))
        {
            // target must be non-null and hold at least one onClick delegate, or this throws.
            // EventDelegate.Set then replaces the whole list, so only the wrapper remains and any
            // later delegates are dropped.
            var original = target.onClick[0];
            EventDelegate.Set(target.onClick, delegate()
            {
                original.Execute();
                phaseCtl.ShowNextStep();
            });
        }
        else if (typeof(T) == typeof(QuestRow))
        {
            var original = target.onClick[0];
            EventDelegate.Set(target.onClick, delegate()
            {
                original.Execute();
                phaseCtl.ShowNextStep();
            });
        }
        else if (typeof(T) == typeof(QuestDetailMain))
        {
            var original = target.onClick[0];
            EventDelegate.Set(target.onClick, delegate()
            {
                original.Execute();
                phaseCtl.ShowNextStep();
            });
        }
        else if (typeof(T) == typeof(ReinforcementRow))
        {
            var original = target.onClick[0];
            EventDelegate.Set(target.onClick, delegate()
            {
                original.Execute();
                phaseCtl.ShowNextStep();
            });
        }
        else if (typeof(T) == typeof(PartySelectMain))
        {
            var original = target.onClick[0];
            EventDelegate.Set(target.onClick, delegate()
            {
                original.Execute();
                phaseCtl.ShowNextStep();
                // Party selection is the last step, so this click advances the phase and then
                // finishes it.
                phaseCtl.Finish();
            });
        }
    }
}
