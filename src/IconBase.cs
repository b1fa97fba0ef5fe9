/*
 * Base for a tappable card icon. Setting IconSource or IconTexture marks the icon dirty, and the
 * next Update redraws the backgrounds, frames, element and job marks, protected mark, texture and
 * stat label from that source. A short tap reaches DefaultOnClick, which sends OnIconPressRelease
 * to OriginObj. Holding for 0.3 s runs WaitForPress instead, which suppresses the click, sets a
 * flag that drops the following click and calls the subclass's ShowDetail; releasing or dragging
 * stops the pending wait.
 */
using UnityEngine;
using System.Collections;
using System;

public abstract class IconBase : BelradorBehaviour
{
	[SerializeField] private UISprite m_backgroundNone;

	[SerializeField] private UISprite m_backgroundFire;

	[SerializeField] private UISprite m_backgroundWater;

	[SerializeField] private UISprite m_backgroundThunder;

	[SerializeField] private UISprite m_backgroundItem;

	[SerializeField] private UISprite m_frameN;

	[SerializeField] private UISprite m_frameR;

	[SerializeField] private UISprite m_frameHR;

	[SerializeField] private UISprite m_frameSR;

	[SerializeField] private UISprite m_frameItem;

	[SerializeField] private UISprite[] m_elementTypes;

	/// <summary>
	/// 職業
	/// </summary>
	[SerializeField] private UISprite[] m_jobTypes;

	[SerializeField] private UISprite m_protected;

	[SerializeField] private UITexture m_icon;

	[SerializeField] private UILabel m_level;

	[SerializeField] private UILabel m_Number;

	public enum DISP_TYPE
	{ 
		LV,
		ATK,
		HP,
		COST,
	} 

	DISP_TYPE m_DispType;

	public DISP_TYPE DispType {
		set {
			m_DispType = value;
		}
	}

	bool m_DisableTouch;

	public bool DisableTouch {
		set {
			m_DisableTouch = value;
		}
	}

	bool m_LevelDisp;

	public bool LevelDisp {

		set {
			m_LevelDisp = value;
		}
	}

	bool m_LockButtonDisp;

	public bool LockButtonDisp {
		get {
			return m_LockButtonDisp;
		}
		set {
			m_LockButtonDisp = value;
		}
	}

	bool m_ButtonDisp;

	public bool ButtonDisp {
		get {
			return m_ButtonDisp;
		}
		set {
			m_ButtonDisp = value;
		}
	}

	bool m_EvolutionDisp;

	public bool EvolutionDisp {
		get {
			return m_EvolutionDisp;
		}
		set {
			m_EvolutionDisp = value;
		}
	}

	private IIconSource m_iconSource;

	/// <summary>
	/// Set by the IconSource setter; Update redraws once and clears it, so several changes in one
	/// frame cause a single DrawIcon.
	/// </summary>
	protected bool m_invalidate = false;

	public IIconSource IconSource {
		get {
			return m_iconSource;
		}
		set {
			m_iconSource = value;
			m_invalidate = true;
		}
	}

	/// <summary>
	/// Wraps a bare texture as an icon source, which also schedules a redraw.
	/// </summary>
	public Texture IconTexture {
		set {
			this.IconSource = new DummyIconSource (value);
		}
	}

	protected GameObject LevelObj { get { return m_level.gameObject; } }

	/// <summary>
	/// カラー設定
	/// </summary>
	public Color color {
		// Every sprite and every array entry must be assigned, because each one is recolored in
		// turn.
		set {
			m_backgroundItem.color = value;
			m_backgroundFire.color = value;
			m_backgroundThunder.color = value;
			m_backgroundWater.color = value;
			m_backgroundNone.color = value;
			m_frameItem.color = value;
			m_frameN.color = value;
			m_frameR.color = value;
			m_frameHR.color = value;
			m_frameSR.color = value;
			foreach (var v in m_elementTypes) {
				v.color = value;
			}
			foreach (var v in m_jobTypes) {
				v.color = value;
			}
			m_icon.color = value;
		}
	}

	protected override void Awake ()
	{
		base.Awake ();

		// 親の登録無し
		m_OriginObj = null;

		// タッチ処理の登録
		OnPressFunc = DefaultOnPress;
		// Awake installs the default handlers, which callers can replace. It also turns on the
		// level display and the lock, button and evolution flags until their setters change them.
		OnClickFunc = DefaultOnClick;

		// タッチ処理のキャンセルフラグをリセット
		m_OnClickCansel = false;

		m_LevelDisp = true;

		m_LockButtonDisp = true;

		m_ButtonDisp = true;

		m_EvolutionDisp = true;

	}

	void Update ()
	{
		if (m_invalidate) {
			DrawIcon ();
			m_invalidate = false;
		}
	}

	public Action<bool> OnPressFunc { get; set; }

	public Action OnClickFunc { get; set; }

	/// <summary>
	/// アイコン画像を描画
	/// </summary>
	protected virtual void DrawIcon ()
	{
		// Weapons and units choose a background by ElementType and a frame by Rarity; for example,
		// ElementType 2 with Rarity 3 shows the water background and the HR frame. Values outside
		// 0–3 or 1–4 leave every background or frame hidden. Any other source shows only the item
		// background and frame.
		if (m_iconSource is Weapon || m_iconSource is Unit) {
			int backgroundindex = m_iconSource.ElementType;

			NGUITools.SetActive (m_backgroundNone.gameObject, backgroundindex == 0);
			NGUITools.SetActive (m_backgroundFire.gameObject, backgroundindex == 1);
			NGUITools.SetActive (m_backgroundWater.gameObject, backgroundindex == 2);
			NGUITools.SetActive (m_backgroundThunder.gameObject, backgroundindex == 3);
			NGUITools.SetActive (m_backgroundItem.gameObject, false);
			
			DebugCommon.Trace ("element: " + backgroundindex);
			
			int frameindex = m_iconSource.Rarity;
			
			NGUITools.SetActive (m_frameN.gameObject, frameindex == 1);
			NGUITools.SetActive (m_frameR.gameObject, frameindex == 2);
			NGUITools.SetActive (m_frameHR.gameObject, frameindex == 3);
			NGUITools.SetActive (m_frameSR.gameObject, frameindex == 4);
			NGUITools.SetActive (m_frameItem.gameObject, false);
			DebugCommon.Trace ("rareRank: " + frameindex);
		} 
		else {
			NGUITools.SetActive (m_backgroundNone.gameObject, false);
			NGUITools.SetActive (m_backgroundFire.gameObject, false);
			NGUITools.SetActive (m_backgroundWater.gameObject, false);
			NGUITools.SetActive (m_backgroundThunder.gameObject, false);
			NGUITools.SetActive (m_backgroundItem.gameObject, true);
			
			NGUITools.SetActive (m_frameN.gameObject, false);
			NGUITools.SetActive (m_frameR.gameObject, false);
			NGUITools.SetActive (m_frameHR.gameObject, false);
			NGUITools.SetActive (m_frameSR.gameObject, false);
			NGUITools.SetActive (m_frameItem.gameObject, true);
			
		}
		
		// The texture and the element, job and protected marks are set for every kind of source.
		m_icon.mainTexture = m_iconSource.IconTexture;

		SetElement (m_iconSource.ElementType);
		SetJob (m_iconSource.Job);
		SetProtected (m_iconSource.IsProtected);

		// The label shows one stat chosen by DispType; for example, DISP_TYPE.HP with Hp 850 gives
		// "HP.850". A level of 0 or less, or LevelDisp turned off, empties the label whatever the
		// type.
		if (m_iconSource.Level > 0 && m_LevelDisp == true) {
			switch (m_DispType) {
			case DISP_TYPE.LV:
				m_level.text = string.Format ("Lv.{0}", m_iconSource.Level);
				break;
			case DISP_TYPE.ATK:
				m_level.text = string.Format ("攻.{0}", m_iconSource.Attack);
				break;
			case DISP_TYPE.HP:
				m_level.text = string.Format ("HP.{0}", m_iconSource.Hp);
				break;
			case DISP_TYPE.COST:
				m_level.text = string.Format ("Cost.{0}", m_iconSource.Cost);
				break;
			}
		} else {
			m_level.text = string.Empty;
		}
	}

	UnityEngine.Coroutine m_pressCoroutine;

	/// <summary>
	/// 長押し・押下時の処理
	/// </summary>
	/// <param name="isDown">If set to <c>true</c> is down.</param>
	public void OnPress (bool isDown)
	{
		if (OnPressFunc != null) {
			OnPressFunc (isDown);
		}
	}

	/// <summary>
	/// 単押し・押下時の処理
	/// </summary>
	public void OnClick ()
	{
		if (OnClickFunc != null) {
			OnClickFunc ();
		}
	}

	public void OnDrag ()
	{
		DebugCommon.Trace ("*** OnDrag");
		// Dragging turns off this touch's click and stops a running long-press wait, so a drag
		// neither taps nor opens the details.
		UICamera.currentTouch.clickNotification = UICamera.ClickNotification.None;
		if(m_waitingProc != null) {
			this.StopCoroutine (m_waitingProc);
		}
	}

	/// <summary>
	/// 単押し・長押し処理のキャンセルフラグ
	/// </summary>
	bool m_OnClickCansel;

	/// <summary>
	/// 標準のタッチ処理
	/// </summary>
	/// <param name="isDown">If set to <c>true</c> is down.</param>
	public void DefaultOnPress(bool isDown)
	{
		// Ignored while touch is disabled or the tutorial is unfinished. Pressing down clears the
		// click-cancel flag and starts a new wait; releasing before the wait ends stops it, so the
		// details never open.
		if (m_DisableTouch) {
			return;
		}
		if (TutorialProgress.IsFinished == false) {
			return;
		}
		if (isDown) {
			m_OnClickCansel = false;
			m_waitingProc = WaitForPress();
			this.StartCoroutine(m_waitingProc);
		} else if(m_waitingProc != null) {
			this.StopCoroutine (m_waitingProc);
		}
	}

	public void DefaultOnClick()
	{
		if (m_DisableTouch) {
			return;
		}
		// 単押し時の処理をキャンセル可能にしているので。ここでは単押し/不許可へ
		if (m_OnClickCansel) {
			// The flag is used up here, so only the one click right after a long press is dropped.
			m_OnClickCansel = false;
			return;
		}

		//　親オブジェクトへメッセージを渡す
		if (null != m_OriginObj) {
			// The message carries this icon's GameObject; with no OriginObj, a tap does nothing
			// more.
			m_OriginObj.SendMessage ("OnIconPressRelease", gameObject);
		}
	}

	public void SetColor(Color newColor)
	{
		m_icon.color = newColor;
	}

	/// <summary>
	/// 親オブジェクト
	/// </summary>
	/// <value>The origin object.</value>
	public GameObject OriginObj {
		get { return m_OriginObj; }
		set { m_OriginObj = value; }
	}

	GameObject m_OriginObj;

	protected abstract void ShowDetail ();

	IEnumerator m_waitingProc;

	IEnumerator WaitForPress()
	{
		// After 0.3 s of holding, the touch's click is turned off and the click-cancel flag is set
		// before ShowDetail runs.
		yield return new WaitForSeconds(0.3f);
		if (null != UICamera.currentTouch) {
			UICamera.currentTouch.clickNotification = UICamera.ClickNotification.None;
		}

		// 長押し時は単押しをキャンセル可能にする
		m_OnClickCansel = true;
		this.ShowDetail ();
	}

	/// <summary>
	/// Set icon Number
	/// </summary>
	/// <param name="num">Number value.</param>
	public void SetNumber(int num)
	{
		// Activates the number label on each call; nothing here hides it again.
		m_Number.gameObject.SetActive (true);
		m_Number.text = num.ToString();
	}

	/// <summary>
	/// Sets the element.(1:火、2:水、3:雷)
	/// </summary>
	/// <param name="elementType">Element.</param>
	private void SetElement(int elementType)
	{
		// The index > 3 break limits the loop to 1..3, so m_elementTypes needs at least three
		// entries and element 1 maps to entry 0. For example, elementType 3 shows only entry 2,
		// and 0 shows none.
		for (int index = 1; index < 5; index++) {
			if (index > 3) {
				break;
			}

			if (index == elementType) {
				m_elementTypes [index - 1].gameObject.SetActive (true);
			} else {
				m_elementTypes [index - 1].gameObject.SetActive (false);
			}
		}
	}

	/// <summary>
	/// Sets the job.
	/// </summary>
	/// <param name="jobType">Job type.</param>
	private void SetJob(int jobType)
	{
		// Jobs 1..6 map to entries 0..5, so m_jobTypes needs six entries; any other job hides all
		// of them.
		for (int index = 1; index < 7; index++) {
			if (index == jobType) {
				m_jobTypes [index - 1].gameObject.SetActive (true);
			} else {
				m_jobTypes [index - 1].gameObject.SetActive (false);
			}
		}
	}

	/// <summary>
	/// Sets the protect type.
	/// </summary>
	/// <param name="isProtected">Protect type.</param>
	private void SetProtected(bool isProtected)
	{
		m_protected.gameObject.SetActive(isProtected);
	}

}
