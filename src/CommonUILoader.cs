/*
 * Once the base UI start routine has finished, hides the common menu buttons, status and back
 * button as selected by the three inspector flags.
 */
using UnityEngine;
using System.Collections;

public class CommonUILoader : BelradorUIMain {

    #region inspector

    public bool HideStatus = true;

    public bool HideMenuButtons = true;

    public bool HideBackButton = true;

    #endregion

    protected override IEnumerator Start()
    {
        yield return StartCoroutine(base.Start());
        CommonUI.HideCommonUI(HideMenuButtons, HideStatus, HideBackButton, true);
    }

}
