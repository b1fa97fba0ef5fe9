/*
 * Shared base for the friend-related list screens. A subclass supplies Retrieve, and Reload clears
 * the selection and hands the fetched users to a CommonListController, which pages them through
 * ShowRows. Tapping a row stores that user as the selection. Subclass buttons call ActOnSelected
 * to run a server call and report the result in a dialog.
 */
using System;
using System.Collections;
using UnityEngine;
using Belrador.System.API.Common;

/// <summary>
/// フレンド一覧・フレンド申請・助っ人履歴の画面の共通部分。
/// 各画面の API が返すユーザーを1ページずつ援軍の列（ReinforcementRow）で並べ、
/// 列をタップしたユーザーに画面のボタンで操作をする。操作が済んだら一覧を取り直す。
/// </summary>
public abstract class FriendListBase : BelradorUIMain
{
	[SerializeField] private int m_itemsPerPage = 6;

	[SerializeField] private UIRect m_window;

	[SerializeField] private GameObject m_rowPrefab;
	[SerializeField] private UILabel m_pageLabel;
	[SerializeField] private UIButton m_prevButton;
	[SerializeField] private UIButton m_nextButton;
	[SerializeField] private UIScrollView m_scrollView;
	[SerializeField] private UIGrid m_grid;

	/// <summary>
	/// 選んだユーザーの名前
	/// </summary>
	[SerializeField] private UILabel m_selectedName;

	private CommonListController<FriendInfo> m_listController;

	private FriendInfo m_selected;

	/// <summary>
	/// 列をタップして選んだユーザー。選んでいなければ null。
	/// </summary>
	protected FriendInfo Selected
	{
		get { return m_selected; }
	}

	protected override void Awake()
	{
		base.Awake();
		m_listController = new CommonListController<FriendInfo>(m_prevButton, m_nextButton, m_grid, m_itemsPerPage);
		m_listController.SwipeAreaRect = m_window;
	}

	protected override IEnumerator Start()
	{
		yield return StartCoroutine(base.Start());

		CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
		Reload();
	}

	private void OnDisable()
	{
		m_listController.DetachEventHandler();
	}

	/// <summary>
	/// 一覧の取得（画面ごとの API）。失敗したら Home へ。
	/// </summary>
	protected abstract void Retrieve(Action<FriendInfo[]> callback);

	/// <summary>
	/// 選択を外し、一覧を取り直して1ページ目から表示する
	/// </summary>
	protected void Reload()
	{
		m_selected = null;
		m_selectedName.text = string.Empty;
		Retrieve(list => m_listController.Initialize(list, ShowRows));
	}

	private IEnumerator ShowRows(int page, FriendInfo[] pageItems)
	{
		GameObjectUtil.ClearGrid(m_grid);

		// Waits one frame after clearing and another after each row, so a page fills in over
		// several frames and is repositioned once at the end.
		yield return null;
		foreach (FriendInfo info in pageItems)
		{
			var instance = Instantiate(m_rowPrefab) as GameObject;
			m_grid.AddChild(instance.transform);
			instance.transform.localScale = Vector3.one;

			ReinforcementRow row = instance.GetComponent<ReinforcementRow>();
			row.Reinforcement = info.ReinforcementUnit;
			// Copied on each iteration so that each row's tap handler captures its own user rather
			// than a shared loop variable.
			FriendInfo user = info;
			row.OnSelectFunc = (Reinforcement selected) =>
			{
				m_selected = user;
				m_selectedName.text = user.Name;
			};

			yield return null;
		}
		m_grid.Reposition();
		m_scrollView.ResetPosition();

		// Shows, for example, "2/5" for page 2 of five pages.
		m_pageLabel.text = string.Format("{0}/{1}", page, m_listController.LastPage);
	}

	/// <summary>
	/// 選んだユーザーに操作（call: そのユーザーと、済んだら呼ぶ処理を受ける API）をして、済んだら
	/// format（{0} はユーザーの名前）を伝える。reload なら閉じたあと一覧を取り直す。
	/// </summary>
	protected void ActOnSelected(string title, string format, bool reload, Action<FriendInfo, Action> call)
	{
		if (m_selected == null)
		{
			return;
		}
		SoundManager.Instance.PlaySE(SoundManager.SE_02);

		// The user is captured now, so the message names the user acted on even if another row is
		// tapped before the server answers.
		FriendInfo user = m_selected;
		call(user, () =>
		{
			// With reload false the dialog gets no close action, so the list and the selection
			// stay as they are.
			OkDialog.Open(gameObject, title, string.Format(format, user.Name), reload ? (Action)Reload : null);
		});
	}
}
