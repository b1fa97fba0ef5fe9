/*
 * Shows the player's message and present box as a paged list and handles receiving and deleting
 * entries one at a time or in bulk. After Start, Update runs m_currentState: the box list is
 * fetched and handed to the list controller, then unit and weapon counts are fetched for the
 * capacity checks in OnReceive, and the chain stops. Every dialog is opened after LockUI, and each
 * of its close, confirm and server-failure paths calls UnlockUI. Receiving reloads user status and
 * then fetches the list again, while deleting rebuilds the list from the local SourceList.
 */
using UnityEngine;
using System.Collections;

public class MessageBoxMain : BelradorUIMain
{
	public static readonly string SceneName = "MessageBoxList";

	/// <summary>
	/// Passed to the list controller in Awake as the number of rows per page.
	/// </summary>
	[SerializeField] private int m_itemsPerPage = 6;

	[SerializeField] private UIRect m_window;

	[SerializeField] private GameObject m_itemPrefab;
	[SerializeField] private UILabel m_pageLabel;
	[SerializeField] private UIButton m_prevButton;
	[SerializeField] private UIButton m_nextButton;
	[SerializeField] private UIScrollView m_scrollView;
	[SerializeField] private UIGrid m_grid;
	[SerializeField] private UIButton m_bulkhReceiveButton;

	private CommonListController<MessageBoxItem> m_listController;

	/// <summary>
	/// Filled by the state chain and compared with MaxUnits and MaxWeapons in OnReceive; both stay
	/// zero until their requests complete.
	/// </summary>
	private int m_unitCount;
	private int m_weaponCount;

	protected override void Awake()
	{
		base.Awake();
		m_listController = new CommonListController<MessageBoxItem>(m_prevButton, m_nextButton, m_grid, m_itemsPerPage);
		m_listController.SwipeAreaRect = m_window;
	}

	protected override IEnumerator Start()
	{
		yield return StartCoroutine(base.Start());
		m_tutorialPhaseCtrl.OverrideEvent<MessageBoxMain>(this, m_bulkhReceiveButton);

		m_currentState = State_GetMessageBoxItems;
	}

	private System.Action m_currentState;

	private void Update()
	{
		if (m_currentState != null)
			m_currentState();
	}

	private void OnDisable()
	{
		m_listController.DetachEventHandler();
	}

	/// <summary>
	/// Hides the common UI and locks the list so nothing else can be used while a dialog is open;
	/// UnlockUI reverses both.
	/// </summary>
	private void LockUI()
	{
		CommonUIMain.Instance.HideCommonUI(true, true, true, true);
		m_listController.IsLocked = true;
	}

	private void UnlockUI()
	{
		CommonUIMain.Instance.ShowCommonUI();
		m_listController.IsLocked = false;
	}

	private void State_GetMessageBoxItems()
	{
		m_currentState = null;
		Server.Instance.PresentBoxesList((res) =>
		{
			int unreceivedCount = System.Array.FindAll(res.Data, box => !box.IsReceived).Length;
			// When the tutorial is showing at phase 21 and no box is left unreceived, the tutorial
			// moves to its next phase.
			if (m_tutorialPhaseCtrl.IsShown && TutorialProgress.CurrentPhaseNo == 21 && unreceivedCount == 0)
			{
				m_tutorialPhaseCtrl.ShowNextPhase(null, false, true);
				m_tutorialPhaseCtrl.OverrideEvent<MessageBoxMain>(this, null);
			}
			m_listController.Initialize(res.Data, ShowItemList);
			m_currentState = State_GetUnitCount;
		}, null);
	}

	private void State_GetUnitCount()
	{
		m_currentState = null;
		DataManager.Instance.GetUnitsWithWeaponList().Then(units =>
		{
			m_unitCount = units.Length;
			m_currentState = State_GetWeaponCount;
		});
	}

	/// <summary>
	/// Does not set a next state, so the chain stops here until a receive sets
	/// State_ReloadUserInfo.
	/// </summary>
	private void State_GetWeaponCount()
	{
		m_currentState = null;
		DataManager.Instance.GetWeaponList().Then((Weapon[] res) =>
		{
			m_weaponCount = res.Length;
		});
	}

	/// <summary>
	/// After the user status reloads, the chain restarts from the list fetch, which also refreshes
	/// the unit and weapon counts.
	/// </summary>
	private void State_ReloadUserInfo()
	{
		m_currentState = null;
		CommonUIMain.Instance.ReloadUserStatus((user) =>
		{
			m_currentState = State_GetMessageBoxItems;
		}, false, false);
	}

	/// <summary>
	/// Clears the grid and waits a frame, then adds one row per frame; the layout and page label
	/// are updated only after every row exists. Example: page 2 of 5 shows "2/5".
	/// </summary>
	private IEnumerator ShowItemList(int page, MessageBoxItem[] pageItems)
	{
		GameObjectUtil.ClearGrid(m_grid);

		yield return null;
		foreach (MessageBoxItem item in pageItems)
		{
			var instance = Instantiate(m_itemPrefab) as GameObject;
			m_grid.AddChild(instance.transform);
			instance.transform.localScale = Vector3.one;

			ItemFrameController row = instance.GetComponent<ItemFrameController>();
			row.Item = item;
			// BoxType 2 gets the message frame and every other type the item frame; received rows
			// are grayed out.
			if (item.BoxType == 2)
				row.FrameType = ItemFrameController.FrameTypeEnum.MessageBox;
			else
				row.FrameType = ItemFrameController.FrameTypeEnum.ItemBox;
			row.SubmitButtonText = item.IsReceived ? "開く" : "受取";
			row.OnSubmit = OnReceive;
			row.IsGrayout = item.IsReceived;

			yield return null;
		}
		m_grid.Reposition();
		m_scrollView.ResetPosition();

		m_pageLabel.text = string.Format("{0}/{1}", page, m_listController.LastPage);
	}

	private void OnReceive(ItemFrameController itemFrame)
	{
		IListItem item = itemFrame.Item;
		Debug.Log("receive : " + item);

		MessageBoxItem boxItem = item as MessageBoxItem;
		// Capacity is checked only for unreceived boxes. RewardType 7 is checked against units and
		// 4 against weapons; for example, MaxUnits 50 with 50 units blocks the receive.
		if (!boxItem.IsReceived)
		{
			if (boxItem.RewardType == 7 && CommonUIMain.Instance.UserData.MaxUnits <= m_unitCount)
			{
				LockUI();
				OkDialog.Open(gameObject,
						"受け取り不可",
						"団員枠がいっぱいです",
						() => { UnlockUI(); }
				);
				return;
			}
			if (boxItem.RewardType == 4 && CommonUIMain.Instance.UserData.MaxWeapons <= m_weaponCount)
			{
				LockUI();
				OkDialog.Open(gameObject,
						"受け取り不可",
						"武器枠がいっぱいです",
						() => { UnlockUI(); }
				);
				return;
			}
		}

		string message;
		// BoxType 2 shows only the body and BoxType 1 adds the reward name, amount and
		// denomination; any other type throws before LockUI, so the UI is never left locked.
		switch (boxItem.BoxType)
		{
			case 2:
				message = boxItem.Body;
				break;
			case 1:
				message = string.Format("{0}\n\n{1} {2} {3}",
						boxItem.Body, boxItem.RewardName, boxItem.RewardNum, boxItem.Denomination);
				break;
			default:
				throw new System.NotSupportedException();
		}

		// A received box offers deletion; on success the list is rebuilt locally without that Id
		// rather than fetched again.
		if (boxItem.IsReceived)
		{
			LockUI();
			YesNoDialog.Open(gameObject,
					boxItem.Title, message, "削除", "閉じる",
					() =>
					{
						Server.Instance.PresentBoxesRemove(boxItem.Id, (res) =>
						{
							var leftMessages = System.Array.FindAll(m_listController.SourceList,
									m => m.Id != boxItem.Id);
							m_listController.Initialize(leftMessages, ShowItemList);
							UnlockUI();
						}, () => { UnlockUI(); });
					},
					() => { UnlockUI(); }
			);
		}
		else
		{
			LockUI();
			YesNoDialog.Open(gameObject,
					boxItem.Title, message, "受け取る", "閉じる",
					() =>
					{
						Server.Instance.PresentBoxesReceive(boxItem.Id, (res) =>
						{
							// A successful receive reloads user status, which in turn fetches the
							// list again.
							m_currentState = State_ReloadUserInfo;
							UnlockUI();
						}, () =>
						{
							UnlockUI();
						});
					},
					() => { UnlockUI(); }
			);
		}
	}

	public void OnBulkReceive()
	{
		Debug.Log("bulk receive");

		// Only whether any unreceived message exists decides the path; with 0 unreceived,
		// requestCount is 0 and the info dialog opens instead of the server call.
		int unreceivedCount = System.Linq.Enumerable.Count(m_listController.SourceList, item => !item.IsReceived);
		int requestCount = System.Math.Min(10, unreceivedCount);
		if (requestCount == 0)
		{
			LockUI();
			OkDialog.Open(gameObject,
					"メッセージの受取",
					"受け取り可能なメッセージがありません。",
					() => { UnlockUI(); });
			return;
		}

		LockUI();
		YesNoDialog.Open(gameObject,
				"メッセージの一括受け取り",
				"メッセージをまとめて受け取ります。\nよろしいですか？\n\n※一度に受け取れる件数は最大１０件です",
				() =>
				{
					if (m_tutorialPhaseCtrl.IsShown)
						m_tutorialPhaseCtrl.HideCurrentStep();
					Server.Instance.PresentBoxesBulkReceiveFromLatest(
						(Belrador.System.API.PresentBoxesBulkReceiveFromLatestResponse res) =>
						{
							int length = res.Data.Length;
							// An empty result means nothing was received, and the dialog shown
							// names full unit or weapon space as the reason.
							if (length == 0)
							{
								OkDialog.Open(gameObject,
										"メッセージの受取",
										"団員枠または武器枠がいっぱいのため受け取れませんでした。",
										() => { UnlockUI(); });
								return;
							}

							if (m_tutorialPhaseCtrl.IsShown)
							{
								m_tutorialPhaseCtrl.ShowNextPhase(null, false, false);
								m_tutorialPhaseCtrl.OverrideEvent<MessageBoxMain>(this, null);
							}
							OkDialog.Open(gameObject,
									"メッセージの受取",
									string.Format("メッセージを{0}件受け取りました。", length),
									() =>
									{
										m_currentState = State_ReloadUserInfo;
										// The tutorial step moves on only after the player closes
										// the result dialog.
										if (m_tutorialPhaseCtrl.IsShown)
											m_tutorialPhaseCtrl.ShowNextStep(false);
										UnlockUI();
									});
						}, () => { UnlockUI(); }
				);
			}, () => { UnlockUI(); });
	}

	public void OnBulkDelete()
	{
		Debug.Log("bulk delete");

		// The check counts only received messages; the ids the server reports as removed are then
		// filtered out of SourceList after the result dialog closes.
		var deleteMessages = System.Array.FindAll(m_listController.SourceList, m => m.IsReceived);
		if (deleteMessages.Length == 0)
		{
			LockUI();
			OkDialog.Open(gameObject,
					"メッセージの削除",
					"削除可能なメッセージがありません。",
					() => { UnlockUI(); });
			return;
		}

		LockUI();
		YesNoDialog.Open(gameObject,
				"メッセージの削除",
				"メッセージをまとめて削除します。\nよろしいですか？",
				() =>
				{
					Server.Instance.PresentBoxesRemoveAll(
						(Belrador.System.API.PresentBoxesRemoveAllResponse res) =>
						{
							var removedIds = res.Data.Ids;
							OkDialog.Open(gameObject,
									"メッセージの削除",
									string.Format("メッセージを{0}件削除しました。", removedIds.Length),
									() =>
									{
										var leftMessages = System.Array.FindAll(m_listController.SourceList,
												m => !System.Array.Exists(removedIds, id => id == m.Id));
										m_listController.Initialize(leftMessages, ShowItemList);
										UnlockUI();
									});
						}, () => { UnlockUI(); });
				}, () => { UnlockUI(); });
	}
}
