/*
 * Moves an account between devices. A registered user can view a transfer code or issue a new one
 * protected by a five-digit password. An unregistered user can enter a code and password to take
 * over an account. Update runs a delegate-based state machine, and the UI handlers only choose the
 * next state. m_lock stays true while a request, panel change or dialog is pending, and the
 * lock-checking handlers ignore taps until it clears. After a transfer succeeds, local flags mark
 * the user as registered and the tutorial and title intro steps as finished before going back.
 */
using Belrador.System.API;
using System;
using System.Collections;
using System.Text.RegularExpressions;
using UnityEngine;

public class ModelChangeMain : BelradorUIMain
{
	public static readonly string SceneName = "ModelChange";
	[SerializeField]
	private UIPanel m_mainPanel;
	[SerializeField]
	private UILabel m_transferCode;
	[SerializeField]
	private UIButton m_openIssuePanelButton;
	[SerializeField]
	private UIInput m_passwordInput;
	[SerializeField]
	private UIInput m_transferCodeInput;
	[SerializeField]
	private UIButton m_submitTransferButton;

	[SerializeField]
	private UIPanel m_issuePanel;
	[SerializeField]
	private UIInput m_newPassword;
	[SerializeField]
	private UIInput m_newPasswordConfirm;
	[SerializeField]
	private UIButton m_issueTransferCodeButton;



	private Action m_currentState;
    /// <summary>
    /// Released by each success, failure or dialog-close callback. The input-change handlers and
    /// IssuePanel_OnClose do not check it.
    /// </summary>
    private bool m_lock;


	protected override void Awake()
	{
		base.Awake();
		// The issue panel starts hidden; State_OpenIssuePanel switches from the main panel to it.
		m_mainPanel.gameObject.SetActive(true);
		m_issuePanel.gameObject.SetActive(false);
	}
    


	// Use this for initialization
	protected override IEnumerator Start () {
		yield return StartCoroutine(base.Start());
		m_currentState = State_Initialize;
	}
	
	// Update is called once per frame
	private void Update () {
		if (m_currentState != null) {
			m_currentState();
		}
	}

	// 初期化
	private void State_Initialize()
	{
		m_submitTransferButton.isEnabled = false;
		// A registered user can issue a code only after the tutorial is finished. An unregistered
		// user gets no code lookup, and the state machine stops until a handler sets a new state.
		if (ClientInfo.IsRegisteredUser) {
			m_openIssuePanelButton.isEnabled = TutorialProgress.IsFinished;
			m_currentState = State_ShowTransferCode;
		} else {
			m_openIssuePanelButton.isEnabled = false;
			m_currentState = null;
		}
	}

	// 機種変更コードを表示
	private void State_ShowTransferCode()
	{
		m_currentState = null;
		m_lock = true;
		// When no code exists the label is set empty, which also makes OnTranserCodeClicked return
		// early. The lock is released on both success and failure.
		Server.Instance.TransfersInfo(res => {
			if (res.Data.Exists) {
				m_transferCode.text = res.Data.TransferCode;
			} else {
				m_transferCode.text = String.Empty;
			}
			m_lock = false;
		}, () => {
			m_lock = false;
		});
	}

	// 機種変更コードを発行するためのパネルを開く
	private void State_OpenIssuePanel()
	{
		m_currentState = null;
		m_lock = true;
		CommonUIMain.GotoNextPanel(m_mainPanel.gameObject, m_issuePanel.gameObject, () => {
			m_lock = false;
		});
	}

	// 機種変更コードを発行
	private void State_RequestIssueTransferCode()
	{
		m_currentState = null;
		m_lock = true;
		// Each early return leaves the lock held until the user dismisses its dialog.
		if (m_newPassword.value != m_newPasswordConfirm.value) {
			OkDialog.Open(gameObject, "機種変更", "パスワードが違います。\n同じパスワードを入力して下さい", () => {
				m_lock = false;
			});
			return;
		}

		// IsMatch succeeds when five consecutive digits appear anywhere in the value.
		var pass = new Regex("[0-9]{5}");
		if (!pass.IsMatch(m_newPassword.value)) {
			OkDialog.Open(gameObject, "機種変更", "数字5文字で入力して下さい", () => {
				m_lock = false;
			});
			return;
		}

		Server.Instance.TransfersIssue(m_newPassword.value, res => {
			// Closing this dialog backs out of the issue panel and then fetches the code again so
			// the new one is displayed.
			OkDialog.Open(gameObject, "機種変更の準備ができました。", string.Format("あなたの機種変更コード:{0}\n\n引き継ぎ先の機種にて\n機種変更コードとパスワードを\n入力して下さい。\n（※有効期限は7日間です）", res.Data.TransferCode), () => {
				m_lock = false;
				CommonUI.ExecuteBack();
				m_currentState = State_ShowTransferCode;
			});
		}, () => {
			m_lock = false;
		});
	}

	// 機種変更を実行
	private void State_RequestTransfer()
	{
		m_currentState = null;
        m_lock = true;
		// パスワードチェック
		var pass = new Regex("[0-9]{5}");
		if (!pass.IsMatch(m_passwordInput.value)) {
			OkDialog.Open(gameObject, "機種変更", "パスワードが違います。\nパスワードは半角数字5文字で入力して下さい。", () => {
				m_lock = false;
			});
			return;
		}

		Server.Instance.TransfersTransfer(m_transferCodeInput.value, m_passwordInput.value, res => {
			OkDialog.Open(gameObject, "機種変更", "機種変更による\nデータの引き継ぎが完了しました。\nタイトル画面へ戻ります。", () => {
				m_lock = false;
				// The flags are set only after the user dismisses the success dialog, just before
				// going back.
				ClientInfo.IsRegisteredUser.Value = true;
				TutorialProgress.Finish();
				TitleMain.IsOpeningMovieFinished.Value = true;
				TitleMain.IsPrincessIntroFinished.Value = true;
				TitleMain.IsRuruIntroFinished.Value = true;
				CommonUI.ExecuteBack();
			});
		}, () => {
			m_lock = false;
		});
	}

	// 引き継ぎ処理実行のbuttonのEnabledのスイッチの処理
	private void State_CheckSubmitEnable()
	{
		// This state never clears m_currentState, so it runs again every frame until a handler
		// sets another state.
		if (ClientInfo.IsRegisteredUser) {
			// 登録済みユーザーの場合、機種変更は必要なし
			m_submitTransferButton.isEnabled = false;
			return;
		}

		if (string.IsNullOrEmpty(m_passwordInput.value) || string.IsNullOrEmpty(m_transferCodeInput.value)) {
			m_submitTransferButton.isEnabled = false;
		} else {
			m_submitTransferButton.isEnabled = true;
		}
	}

	/***************
	 * 以下、イベントハンドラ
	 **************/ 
	// 機種変更コードを発行するパネルを開く押下イベントのハンドラ
	public void OnOpenIssuePanel()
	{
		if (m_lock) {
			return;
		}
		m_currentState = State_OpenIssuePanel;
	}

	// 引き継ぎ情報を反映のボタンを押下した時のイベントのハンドラ
	public void OnSubmitTransfer()
	{
		if (m_lock) {
			return;
		}
		m_currentState = State_RequestTransfer;
	}

	// 引き継ぎパスワードの入力状態されたタイミングで呼ばれる
	public void OnPasswordChanged()
	{
		// No lock check here, so typing can replace a waiting state.
		m_currentState = State_CheckSubmitEnable;
	}

	// 引き継ぎコードが入力状態されたタイミングで呼ばれる
	public void OnTransferCodeChanged()
	{
		m_currentState = State_CheckSubmitEnable;
	}

	// 機種変更コードをタップした時
	public void OnTranserCodeClicked()
	{
		if (string.IsNullOrEmpty(m_transferCode.text)) {
			return;
		}
		if (m_lock) {
			return;
		}
		// Copies only when the label has text and no operation holds the lock.
		ClipboradHelper.clipBoard = m_transferCode.text;
		OkDialog.Open(gameObject, "機種変更", "機種変更コードをコピーしました。", null);
	}

	// Issueパネルにおいて、決定ボタンを押した時
	public void IssuePanel_OnSubmit()
	{
		if (m_lock) {
			return;
		}
		m_currentState = State_RequestIssueTransferCode;
	}

	// Issueパネルにおいて、戻るボタンを押した時。
	public void IssuePanel_OnClose()
	{
		// Goes back without checking m_lock.
		CommonUI.ExecuteBack();
	}
}
