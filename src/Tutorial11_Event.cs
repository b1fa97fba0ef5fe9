/*
 * For piece select buttons, a click runs the original action and then advances the phase. Piece
 * strange buttons, like any other type, are left as they are.
 */
using UnityEngine;

public class Tutorial11_Event : TutorialEvent
{
    public override void OverrideEvent<T>(UIButton target, TutorialPhaseController phaseCtl)
    {
        if (typeof(T) == typeof(PieceSelect))
        {
            var original = target.onClick[0];
            EventDelegate.Set(target.onClick, delegate()
            {
                original.Execute();
                phaseCtl.ShowNextStep();
            });
        }
        else if (typeof(T) == typeof(PieceStrange))
        {
            return;
        }
    }
}
