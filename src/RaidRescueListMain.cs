/*
 * Lists incoming raid rescue requests. ShowRescueList and the reload button arm
 * State_ShowRescueList. That state disables reload, hides the common UI, clears the grid and asks
 * the server for rescues. Rows are added one per frame by a coroutine, and afterwards reload, the
 * UI and the lock are restored. An empty list shows a dialog and goes back, and a failed request
 * goes to Home. Selecting a row stores its info on QuestMain and opens RaidDetailMain.
 */
using RSG;
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[DefaultInactive]
public class RaidRescueListMain : BelradorBehaviour {

  [SerializeField, AssertNotNull]
  QuestMain m_questMain;

  [SerializeField, AssertNotNull]
  GameObject m_rowPrefab;

  [SerializeField, AssertNotNull]
  UIScrollView m_scrollView;

  [SerializeField, AssertNotNull]
  UIGrid m_grid;

  [SerializeField, AssertNotNull]
  UIButton m_reload;
  [SerializeField, AssertNotNull]
  RaidDetailMain m_raidDetailPanel;

  Action m_currentState;
  /// <summary>
  /// Saved by HideUI and given back by RestoreUI; each hide is paired with a restore on both
  /// non-failure paths.
  /// </summary>
  CommonUIMain.UIState m_uiState;
  ExclusiveAction m_exclusive = new ExclusiveAction();

  protected override void Awake() {
    base.Awake();

    EventDelegate.Set(m_reload.onClick, m_exclusive.WrapEventDelegate(OnReload));
  }
  // Use this for initialization
  void Start() {

  }

  // Update is called once per frame
  void Update() {
    if( m_currentState != null )
      m_currentState();
  }

  public void Clear() {
    GameObjectUtil.ClearGrid(m_grid);
  }

  public void ShowRescueList() {
    m_currentState = State_ShowRescueList;
  }

  void State_ShowRescueList() {
    m_currentState = null;

    // Turned back on only after every row has been added.
    m_reload.isEnabled = false;

    HideUI();

    GameObjectUtil.ClearGrid(m_grid);

    Server.Instance
      .RaidRescues((raidRescuesResponse) => {
        if( 0 < raidRescuesResponse.Data.Length ) {

          StartCoroutine(
              ShowRaidRescueList(raidRescuesResponse.Data, () => {
                m_reload.isEnabled = true;
                RestoreUI();
                m_exclusive.Unlock(); // 務めてエクスクルーシブは利用しないポリシーだけれども解除忘れがあると無敵状態になるので実装しておきます。
              })
          );
        } else {
          OkDialog.Open(gameObject, "救援要請一覧", "救援要請が届いていません", () => {
              CommonUIMain.Instance.ExecuteBack();

              RestoreUI();
              m_exclusive.Unlock(); // 務めてエクスクルーシブは利用しないポリシーだけれども解除忘れがあると無敵状態になるので実装しておきます。
            });
        }
      }, () => {
        CommonUIMain.GotoNextScene("Home", false);
      });
  }
  public void OnReload() {
    if( CommonUIMain.Instance.IsUILocked ) {
      m_exclusive.Unlock(); // 務めてエクスクルーシブは利用しないポリシーだけれども解除忘れがあると無敵状態になるので実装しておきます。
      return;
    }

    m_currentState = State_ShowRescueList;
  }

  IEnumerator ShowRaidRescueList(Belrador.System.API.Common.RaidBattleInfo[] battleInfo, Action callback = null) {
    var alreadyRestPos = false;
    
    foreach (var info in battleInfo) {
      var row = Instantiate(m_rowPrefab) as GameObject;
      m_grid.AddChild(row.transform);
      row.transform.localScale = Vector3.one;

      var raidResultRow = row.GetComponent<RaidRescueRow>();
      raidResultRow.raidBattleInfo = info;
      // Row selection shares m_exclusive with the reload button, so a second tap is blocked until
      // the detail transition's callback unlocks it.
      raidResultRow.OnSelectFunc = m_exclusive.WrapAction<Belrador.System.API.Common.RaidBattleInfo>((raidInfo) => {
        if( CommonUIMain.Instance.IsUILocked ) {
          m_exclusive.Unlock();
          return;
        }

        m_questMain.selectedRaidInfo = raidInfo;
        CommonUIMain.Instance.ShowCommonUI(true, true, true);

        m_raidDetailPanel.ClearDisplay();

        Action exclusiveCallback = () => {
          // Runs from the detail transition; it switches the common UI and releases the lock.
          CommonUIMain.Instance.ShowCommonUI(false, false, true);
          m_exclusive.Unlock();
        };

        CommonUIMain.GotoNextPanel(this.gameObject, m_raidDetailPanel.gameObject, () => {
          m_raidDetailPanel.ShowQuestDetail();
        }, null, exclusiveCallback);
      });

      m_grid.Reposition();

      // The scroll position is reset only once, after the first row.
      if( !alreadyRestPos ) {
        m_scrollView.ResetPosition();
        alreadyRestPos = true;
      }

      // Yields after each row, so one row is added per frame.
      yield return null;
    }

    m_grid.Reposition();
    yield return null;

    if( callback != null )
      callback();
  }

  void HideUI() {
    m_uiState = CommonUIMain.Instance.HideCommonUI(true, true, true, true);
  }

  void RestoreUI() {
    CommonUIMain.Instance.RestoreUIState(m_uiState);
  }
}
