/*
 * Wraps a button's click for the quest steps. For rumor chapter select, quest row, quest detail,
 * reinforcement row and party select buttons, a click runs the original first action and then
 * advances the phase. Unlisted types are untouched.
 */
using UnityEngine;

public class Tutorial16_Event : TutorialEvent
{
    public override void OverrideEvent<T>(UIButton target, TutorialPhaseController phaseCtl)
    {
        if (typeof(T) == typeof(RumorChapterSelect))
        {
            // target must be non-null with at least one onClick entry. Set replaces the whole list
            // with the wrapper, so any other delegates on that button stop running.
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
                // Party selection closes the phase: the step is advanced and then the phase is
                // finished in the same click.
                phaseCtl.Finish();
            });
        }
    }
}
