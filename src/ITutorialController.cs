/*
 * Gives tutorial code the previous and next buttons and a cover object.
 */
using UnityEngine;

public interface ITutorialController
{
    GameObject PrevButton { get; }
    GameObject NextButton { get; }
    GameObject Cover { get; }
}
