/*
 * Wraps a button's click for the quest steps. For rumor chapter select, quest row, quest detail,
 * reinforcement row and party select buttons, a click runs the original first action and then
 * advances the phase. Unlisted types are untouched.
 */
using UnityEngine;

public class Tutorial07_Event : TutorialEvent
{
    public override void OverrideEvent<T>(UIButton target, TutorialPhaseController phaseCtl)
    {
        if (typeof(T) == typeof(RumorChapterSelect))
        {
            // Needs a non-null target with at least one onClick entry. If this is called twice on
            // one button, the first wrapper becomes original, and ShowNextStep then runs twice per
            // click.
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
                // Only the party select step also finishes the phase, right after advancing it.
                phaseCtl.Finish();
            });
        }
    }
}
