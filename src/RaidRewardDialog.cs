/*
 * Raid reward dialog: lists join rewards and final rewards as non-touchable item icons in two
 * grids and runs a callback when OK closes it. The static OpenDialog instantiates the prefab,
 * resets its transform, fills it through the private Open and moves it to the top. Each section is
 * hidden when its array is null or empty.
 */
using System;
using Belrador.System.API.Common;

using UnityEngine;

public class RaidRewardDialog : CommonDialogBase
{
    [SerializeField]
    [AssertNotNull]
    private UIWidget m_window;

    [AssertNotNull]
    [SerializeField]
    private GameObject m_iconPrefab;

    [SerializeField]
    [AssertNotNull]
    private UIGrid m_rewardsGrid;

    [AssertNotNull]
    [SerializeField]
    private UIWidget m_finalRewardContainer;

    [SerializeField]
    [AssertNotNull]
    private UIGrid m_finalRewardsGrid;

    [AssertNotNull]
    [SerializeField]
    private UIWidget m_joinRewardsContainer;

    [SerializeField]
    [AssertNotNull]
    private UIGrid m_joinRewardsGrid;

    [AssertNotNull]
    [SerializeField]
    private UIButton m_okButton;


    /// <summary>
    /// ダイアログを開く
    /// </summary>
    public static void OpenDialog(RewardBaseInfo[] joinRewards, RewardBaseInfo[] finalRewards, Action callback)
    {
        UnityEngine.Object obj = Resources.Load("UI/Common/Dialog/RaidRewardDialog");
        var gameObject = Instantiate(obj) as GameObject;
        // Position and scale are reset so the new dialog starts at the origin with unit scale.
        gameObject.transform.localPosition = Vector3.zero;
        gameObject.transform.localScale = Vector3.one;

        var dialog = gameObject.GetComponent<RaidRewardDialog>();
        dialog.Open(joinRewards, finalRewards, callback);
        gameObject.MoveToTop();
    }

    private void Open(RewardBaseInfo[] joinRewards, RewardBaseInfo[] finalRewards, Action callback)
    {
        if (joinRewards != null && 0 < joinRewards.Length)
        {
            m_joinRewardsContainer.gameObject.SetActive(true);

            foreach (var joinReward in joinRewards)
            {
                var prefab = Instantiate(m_iconPrefab) as GameObject;
                m_joinRewardsGrid.AddChild(prefab.transform);
                // Scale is set after AddChild so the icon keeps unit scale inside the grid.
                prefab.transform.localScale = Vector3.one;

                var icon = prefab.GetComponent<ItemIcon>();
                // Each icon's source is built from the reward, with RewardNum shown as its number.
                icon.IconSource = joinReward.ToRewardItem();
                icon.SetNumber(joinReward.RewardNum);
                icon.DisableTouch = true;
                // Icon depth is raised by the window's depth so icons draw relative to the window.
                prefab.AddDepth(m_window.depth);
            }
            m_joinRewardsGrid.Reposition();
        }
        else
        {
            m_joinRewardsContainer.gameObject.SetActive(false);
        }

        if (finalRewards != null && 0 < finalRewards.Length)
        {
            m_finalRewardContainer.gameObject.SetActive(true);

            foreach (var earning in finalRewards)
            {
                var prefab = Instantiate(m_iconPrefab) as GameObject;
                m_finalRewardsGrid.AddChild(prefab.transform);
                prefab.transform.localScale = Vector3.one;

                var icon = prefab.GetComponent<ItemIcon>();
                icon.IconSource = earning.ToRewardItem();
                icon.SetNumber(earning.RewardNum);
                icon.DisableTouch = true;
                prefab.AddDepth(m_window.depth);
            }
        }
        else
        {
            m_finalRewardContainer.gameObject.SetActive(false);
        }

        // OK hides and destroys the dialog, then runs callback if it is non-null; Set replaces
        // earlier handlers.
        EventDelegate.Set(m_okButton.onClick, () => { Hide(() => { if (callback != null) { callback(); } }, true); });
    }
}
