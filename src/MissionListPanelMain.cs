/*
 * Shows a paged mission list with a progress tab and a cleared tab. Each tab is a ListMode that
 * pairs the page-fetch call with a tab-change effect (the receive-all button is shown only for
 * progress). PagenateController calls RetreveMissionList to fetch a page and runs the
 * ShowMissionList coroutine to build rows. An ExclusiveAction lock disables both tab buttons while
 * the first page loads and also gates row selection and the receive-all and tab handlers. Like the
 * detail panel, user actions only queue a state that Update runs on the next frame, e.g. opening
 * the detail panel or redrawing after a batch receive.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Belrador.System;

[DefaultInactive]
public class MissionListPanelMain : BelradorBehaviour {
  [AssertNotNull, SerializeField] private UIScrollView m_scrollView;
  [SerializeField, AssertNotNull] private UIGrid m_grid;
  [AssertNotNull, SerializeField] private GameObject m_missionRowPrefab;
  [AssertNotNull, SerializeField] private MissionDetailPanelMain m_missionDetail;
  [AssertNotNull, SerializeField] private UIToggle m_clearTab;
  [AssertNotNull, SerializeField] private UIToggle m_progressTab;
  [AssertNotNull, SerializeField] private UIButton m_prevButton;
  [AssertNotNull, SerializeField] private UIButton m_nextButton;
  [SerializeField, AssertNotNull] private UIRect m_window;
  [AssertNotNull, SerializeField] private UIScrollView m_view;
  [AssertNotNull, SerializeField] private UILabel m_pageLabel;
  [AssertNotNull, SerializeField] public UIButton ReceiveAllButton;

  /// <summary>
  /// One tab's behaviour: how a page is fetched and what changes on the panel when the tab becomes
  /// active.
  /// </summary>
  private class ListMode {
    public Func<int, RSG.IPromise<Belrador.System.API.MissionsListResponse>> CallApiFunc;
    public Action<MissionListPanelMain> TabChangedFunc;
  }

  private static readonly ListMode MODE_PROGRESS = new ListMode {
    CallApiFunc = (int page) => DataManager.Instance.GetMissionProgressList(page),
    TabChangedFunc = (MissionListPanelMain self) => {
      self.ReceiveAllButton.gameObject.SetActive(true);
    },
  };

  private static readonly ListMode MODE_CLEARED = new ListMode {
    CallApiFunc = (int page) => DataManager.Instance.GetMissionClearedList(page),
    TabChangedFunc = (MissionListPanelMain self) => {
      self.ReceiveAllButton.gameObject.SetActive(false);
    },
  };

  private PagenateController<MissionInfo> m_pagenateController;
  /// <summary>
  /// OnEnable does not reset this, so reopening the panel reloads whichever tab was last active.
  /// </summary>
  private ListMode m_currentMode = MODE_PROGRESS;
  private ExclusiveAction m_exclusive = new ExclusiveAction();
  private Action m_currentState;
  private CommonUIMain.UIState m_uiState;

  protected override void Awake()
  {
    base.Awake();

    // The controller tracks page numbers and calls back into this class to fetch and display each
    // page.
    m_pagenateController = new PagenateController<MissionInfo>(
      m_prevButton, m_nextButton, m_grid,
      RetreveMissionList, ShowMissionList);
    m_pagenateController.SwipeAreaRect = m_window;

    m_exclusive.OnLocked = Exclusive_OnLocked;
    m_exclusive.OnUnlocked = Exclusive_OnUnlocked;
  }

  void OnEnable()
  {
    m_currentState = State_Init;
  }

  void OnDisable()
  {
    // Clearing on disable means State_Init, queued by OnEnable, always rebuilds from the first
    // page.
    m_pagenateController.Clear();
    m_pagenateController.DetachEventHandler();
  }

  void Update()
  {
    if (m_currentState != null) {
      m_currentState();
    }
  }

  void Exclusive_OnLocked()
  {
    m_clearTab.GetComponentInChildren<UIButton>().isEnabled = false;
    m_progressTab.GetComponentInChildren<UIButton>().isEnabled = false;
  }

  void Exclusive_OnUnlocked()
  {
    m_clearTab.GetComponentInChildren<UIButton>().isEnabled = true;
    m_progressTab.GetComponentInChildren<UIButton>().isEnabled = true;
  }

  void RetreveMissionList(int page, Action<MissionInfo[], int> callback)
  {
    // On an API failure this jumps to the Home scene and never calls the callback.
    m_currentMode.CallApiFunc(page)
      .Then((res) => {
        Debug.Log("res: {0}".FormatWith(res));
        callback(res.Data.Missions, res.Data.MaxPage);
      })
      .Catch((ex) => {
        CommonUIMain.GotoNextScene("Home", playSE: false);
      });
  }

  IEnumerator ShowMissionList(int page, MissionInfo[] resultInfos)
  {
    // Shows the current and last page, e.g. page 2 of 5 as "2/5".
    m_pageLabel.text = string.Format("{0}/{1}", page, m_pagenateController.LastPage);
    GameObjectUtil.ClearGrid(m_grid);

    yield return null; // Wait！

    // A null result leaves the grid empty.
    if (resultInfos == null) {
      yield break;
    }

    m_scrollView.ResetPosition();
    foreach (var info in resultInfos) {
      var row = Instantiate(m_missionRowPrefab) as GameObject;
      m_grid.AddChild(row.transform);
      row.transform.localScale = Vector3.one;

      MissionRowController raidResultRow = row.GetComponent<MissionRowController>();
      raidResultRow.missionInfo = info;
      // Selection is wrapped by the lock and only queues the detail-opening state for the next
      // frame.
      raidResultRow.OnSelectFunc = m_exclusive.WrapAction<MissionInfo>((MissionInfo selectedInfo) => {
        m_currentState = CreateState_OpenDetail(selectedInfo);
      });

      // Repositioning and yielding per row adds one row per frame.
      m_grid.Reposition();
      yield return null;
    }
    m_scrollView.ResetPosition();

    yield return null; // Wait
  }

  private void HideUI()
  {
    m_uiState = CommonUIMain.Instance.HideCommonUI(true, true, true, true);
  }
  private void RestoreUI()
  {
    CommonUIMain.Instance.RestoreUIState(m_uiState);
  }

  public void OnBatchReceive()
  {
    if (m_exclusive.IsLocked) {
      return;
    }
    m_currentState = State_DoBatchReceive;
  }

  public void OnProgressTabSelected() {
    if (m_exclusive.IsLocked) {
      return;
    }
    // Returns unless this tab is now on, so only the newly selected tab triggers a reload.
    if (!m_progressTab.value) {
      return;
    }

    m_currentMode = MODE_PROGRESS;
    m_currentState = State_Init;
  }

  public void OnClearedTabSelected() {
    if (m_exclusive.IsLocked) {
      return;
    }
    if (!m_clearTab.value) {
      return;
    }

    m_currentMode = MODE_CLEARED;
    m_currentState = State_Init;
  }

  private void State_Init()
  {
    m_currentState = null;
    // Unlock is passed as the completion callback, so the tabs stay disabled until the first page
    // has been shown.
    m_exclusive.Lock();
    m_currentMode.TabChangedFunc(this);
    m_pagenateController.FirstPage(m_exclusive.Unlock);
  }

  private Action CreateState_OpenDetail(MissionInfo info)
  {
    // Assigned now, before the detail panel is enabled, so its State_Init reads this mission.
    m_missionDetail.MissionInfo = info;

    Action state = () => {
      m_currentState = null;

      Action onHide = () => {
        m_missionDetail.HidePrincessAndResetPosition();
      };
      // The princess is moved to the offset before the panel shows, and onHide restores her
      // position as the panel leaves.
      CommonUIMain.GotoNextPanel(gameObject, m_missionDetail.gameObject,
				 () => m_missionDetail.ShowPrincessAtOffsetPosition(),
				 null,
				 onHide);
    };
    return state;
  }

  private void State_DoBatchReceive()
  {
    m_currentState = null;
    this.HideUI();
    YesNoDialog.Open(gameObject,
                     "ミッション報酬一括受け取り",
                     "メッセージボックスが一杯の場合、報酬を受け取ることができません。\n受け取りますか？",
                     () => {
        Server.Instance.MissionsReceiveAll(null)
          .Then((res) => {
            Debug.Log("報酬の一括受け取り完了 : " + res);
            // Only success redraws the list, starting again from page 1 on the next frame; failure
            // just restores the UI.
            m_currentState = State_RedrawList;
            this.RestoreUI();
          })
          .Catch((ex) => {
            Debug.LogError("報酬の一括受け取りに失敗" + ex);
            this.RestoreUI();
          });
      },
      () => {
        this.RestoreUI();
      }
    );
  }
  
  private void State_RedrawList()
  {
    m_currentState = null;
    m_pagenateController.CurrentPage = 1;
    m_pagenateController.Redraw();
  }
}
