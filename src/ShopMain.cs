/*
 * Shop screen that sells unit, weapon and friend limit expansions and a full AP recovery, all paid
 * in crystals. Awake keeps each dialog's description as a format template and wires the dialog's
 * Yes and No handlers. Start waits for user data, then Update runs a chain of states that loads
 * shop items, the unit count and the weapon count, and finally runs any pending return action.
 * Each purchase first checks the crystal balance. If it is short, the screen offers the crystal
 * shop with a callback that reopens the same offer; otherwise it buys on the server, reloads the
 * user and refreshes the limit labels. A load or purchase error leads to the Home scene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Belrador.System.API;

/// <summary>
/// ショップメイン
/// </summary>
public class ShopMain : BelradorUIMain
{
	[SerializeField]
	private UIButton m_itemsButton;
	[SerializeField]
	private UIButton m_unitExpansionButton;
	[SerializeField]
	private UIButton m_weaponExpansionButton;
	[SerializeField]
	private UIButton m_friendExpansionButton;
	[SerializeField]
	private UIButton m_staminaRecoverButton;
	[SerializeField]
	private YesNoDialog m_unitExpansionDialog;
	[SerializeField]
	private YesNoDialog m_weaponExpansionDialog;
	[SerializeField]
	private YesNoDialog m_staminaRecoverDialog;
	[SerializeField]
	private YesNoDialog m_friendExpansionDialog;
	[SerializeField]
	private YesNoDialog m_buyCrystalDialog;

	/// <summary>
	/// The max labels are filled by OnUpdateUserInfo. The unit and weapon counts are filled by the
	/// load states.
	/// </summary>
	[SerializeField]
	private UILabel m_unitCount;
	[SerializeField]
	private UILabel m_unitCountMax;
	[SerializeField]
	private UILabel m_weaponCount;
	[SerializeField]
	private UILabel m_weaponCountMax;
	[SerializeField]
	private UILabel m_friendCount;
	[SerializeField]
	private UILabel m_friendCountMax;

	// ユーザー情報
	private User m_user;

	// 各ダイアログのメッセージ
	private string m_unitExpansionFormat;
	/// <summary>
	/// Each format is the dialog description captured in Awake. Unit, weapon and friend formats
	/// take {0} price, {1} SaleNum and {2} crystals; the stamina format takes {0} price and {1}
	/// crystals.
	/// </summary>
	private string m_weaponExpansionFormat;
	private string m_staminaRecoverFormat;
	private string m_friendExpansionFormat;

	// 状態遷移
	private Action m_currentState;

	// アイテム
	private ShopItem m_unitExpansion;
	/// <summary>
	/// Each item is null when the shop list does not offer it, and its button is then disabled.
	/// </summary>
	private ShopItem m_weaponExpansion;
	private ShopItem m_friendExpansion;
	private ShopItem m_staminaRecover;

	// Awake
	protected override void Awake()
	{
		// The base setup runs before the dialogs are wired.
		base.Awake();

		// Declining the crystal offer only restores the common UI that the expansion handler hid.
		m_buyCrystalDialog.SetNoClicked(new EventDelegate.Callback(() => {
			CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
		}));

		// Unit Expansion Button
		{
			// 初期情報保存
			m_unitExpansionFormat = m_unitExpansionDialog.Description;

			// イベント登録
			m_unitExpansionDialog.SetYesClicked(new EventDelegate.Callback(() => {

				// The purchase needs at least the price. For example, 4 crystals against a price
				// of 5 opens the crystal offer, while 5 against 5 buys.
				if (m_user.Crystal < m_unitExpansion.Price)
				{
					// The shared crystal dialog's Yes handler is set right before Show, so it
					// targets the item being bought.
					m_buyCrystalDialog.SetYesClicked(new EventDelegate.Callback(() => {
						// The callback receives a screen and, only when that screen is a ShopMain,
						// reopens the unit expansion offer on it.
						CommonUIMain.GotoNextScene("Crystalshop", false, null, (BelradorUIMain self) => {

							ShopMain shopMain = self as ShopMain;
							if (shopMain == null)
								return;

							// 拡張へ直接
							shopMain.OnExpandMemberLimit();

						});
					}));

					m_buyCrystalDialog.Show();
				}
				else
				{
					// 上限拡張処理
					Server.Instance.ShopsPurchase(m_unitExpansion.Code, (ShopsPurchaseResponse res) => {

						// After a successful purchase, the user status is reloaded so the new
						// limit and crystal balance come from the server.
						DebugCommon.Trace("購入完了 res: " + res);

						// ユーザー情報更新
						CommonUI.ReloadUserStatus((User user) => {
							
							// ロード完了
							OnUpdateUserInfo(user);

							// 上限部分だけにトゥイーンを再生する
							// ※ TweeenManager の再生は内部で++/--しているので２重再生できない
							TweenManager.PlayTween(m_unitCountMax.gameObject, TweenManager.TWEEN_UPDATE_NUMBER, true, false, null);

							// This restores the common UI that OnExpandMemberLimit hid.
							CommonUIMain.Instance.ShowCommonUI(true, true, true, false);

						}, false, false);
					},
					() => {
						// エラーならホーム画面へ戻る
						CommonUIMain.GotoNextScene("Home", false, null, null);
					});
				}
			}));

			// Declining the purchase only brings the common UI back.
			m_unitExpansionDialog.SetNoClicked(new EventDelegate.Callback(() => {
				CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
			}));
		}

		// Weapon Expansion Button
		{
			// 初期情報保存
			m_weaponExpansionFormat = m_weaponExpansionDialog.Description;

			// イベント登録
			m_weaponExpansionDialog.SetYesClicked(new EventDelegate.Callback(() => {

				// This follows the same flow as the unit expansion, but for the weapon limit and
				// its max label.
				if (m_user.Crystal < m_weaponExpansion.Price)
				{
					m_buyCrystalDialog.SetYesClicked(new EventDelegate.Callback(() => {
						CommonUIMain.GotoNextScene("Crystalshop", false, null, (BelradorUIMain self) => {

							ShopMain shopMain = self as ShopMain;
							if (shopMain == null)
								return;

							// 拡張へ直接
							shopMain.OnExpandWeapnLimit();

						});
					}));

					m_buyCrystalDialog.Show();
				}
				else
				{
					// 上限拡張処理
					Server.Instance.ShopsPurchase(m_weaponExpansion.Code, (ShopsPurchaseResponse res) => {

						Debug.Log("購入完了 res: " + res);

						// ユーザー情報更新
						CommonUI.ReloadUserStatus((User user) => {

							// ロード完了
							OnUpdateUserInfo(user);

							// 上限部分だけにトゥイーンを再生する
							// ※ TweeenManager の再生は内部で++/--しているので２重再生できない
							TweenManager.PlayTween(m_weaponCountMax.gameObject, TweenManager.TWEEN_UPDATE_NUMBER, true, false, null);

							CommonUIMain.Instance.ShowCommonUI(true, true, true, false);

						}, false, false);
					},
					() => {
						// エラーならホーム画面へ戻る
						CommonUIMain.GotoNextScene("Home", false, null, null);
					});
				}
			}));

			m_weaponExpansionDialog.SetNoClicked(new EventDelegate.Callback(() => {
				CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
			}));
		}


		// Friend Expansion Button
		{
			// 初期情報保存
			m_friendExpansionFormat = m_friendExpansionDialog.Description;

			// イベント登録
			m_friendExpansionDialog.SetYesClicked(new EventDelegate.Callback(() => {

				// This follows the same flow for the friend limit.
				if (m_user.Crystal < m_friendExpansion.Price)
				{
					m_buyCrystalDialog.SetYesClicked(new EventDelegate.Callback(() => {
						CommonUIMain.GotoNextScene("Crystalshop", false, null, (BelradorUIMain self) => {

							ShopMain shopMain = self as ShopMain;
							if (shopMain == null)
								return;

							// 拡張へ直接
							shopMain.OnExpandFriendLimit();

						});
					}));

					m_buyCrystalDialog.Show();
				}
				else
				{
					// 上限拡張処理
					Server.Instance.ShopsPurchase(m_friendExpansion.Code, (ShopsPurchaseResponse res) => {

						DebugCommon.Trace("購入完了 res: " + res);

						// ユーザー情報更新
						CommonUI.ReloadUserStatus((User user) => {

							// ロード完了
							OnUpdateUserInfo(user);

							// 上限部分だけにトゥイーンを再生する
							// ※ TweeenManager の再生は内部で++/--しているので２重再生できない
							TweenManager.PlayTween(m_friendCountMax.gameObject, TweenManager.TWEEN_UPDATE_NUMBER, true, false, null);

							CommonUIMain.Instance.ShowCommonUI(true, true, true, false);

						}, false, false);
					},
					() =>
					{
						// エラーならホーム画面へ戻る
						CommonUIMain.GotoNextScene("Home", false, null, null);
					});
				}
			}));

			m_friendExpansionDialog.SetNoClicked(new EventDelegate.Callback(() => {
				CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
			}));
		}

		// Stamina Recover Button
		{
			// 初期情報保存
			m_staminaRecoverFormat = m_staminaRecoverDialog.Description;

			// イベント登録
			m_staminaRecoverDialog.SetYesClicked(new EventDelegate.Callback(() => {

				// This follows the same crystal check for the full AP recovery.
				if (m_user.Crystal < m_staminaRecover.Price)
				{
					m_buyCrystalDialog.SetYesClicked(new EventDelegate.Callback(() => {
						CommonUIMain.GotoNextScene("Crystalshop", false, null, (BelradorUIMain self) => {

							ShopMain shopMain = self as ShopMain;
							if (shopMain == null)
								return;

							// 回復へ直接
							shopMain.OnRecoverStamina();

						});
					}));

					m_buyCrystalDialog.Show();
				}
				else
				{
					// Ap全回復
					Server.Instance.ShopsPurchase(m_staminaRecover.Code, (ShopsPurchaseResponse res) => {

						DebugCommon.Trace("購入完了 res: " + res);

						// ユーザー情報更新
						CommonUI.ReloadUserStatus((User user) => {

							// ロード完了
							OnUpdateUserInfo(user);

							// Only the user info is refreshed here; no label tween is played,
							// because stamina has no count label on this screen.
							CommonUIMain.Instance.ShowCommonUI(true, true, true, false);

						}, false, false);
					},
					() =>
					{
						// エラーならホーム画面へ戻る
						CommonUIMain.GotoNextScene("Home", false, null, null);
					});
				}
			}));

			m_staminaRecoverDialog.SetNoClicked(new EventDelegate.Callback(() => {
				CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
			}));
		}
	}

	// 初回起動
	protected override IEnumerator Start()
	{
		// The base Start coroutine must finish before user data is read.
		yield return StartCoroutine(base.Start());

		// This polls once per frame until user data exists. Until it does, no state is queued and
		// nothing loads.
		while (CommonUI.UserData == null)
			yield return null;

		// Filling the labels here also sets m_user, which the purchase handlers need.
		OnUpdateUserInfo(CommonUI.UserData);

		// 次処理設定
		m_currentState = State_LoadShopItems;
	}

	// Update
	private void Update()
	{
		if (m_currentState != null)
		{
			// Each state runs on the frame it is set and usually clears itself, so the chain
			// advances only when a callback sets the next state.
			m_currentState();
		}
	}

	// ユーザー情報でUI更新
	private void OnUpdateUserInfo(User user)
	{
		// The user is kept for the crystal checks and the dialog text.
		m_user = user;

		m_unitCountMax.text = user.MaxUnits.ToString();
		m_weaponCountMax.text = user.MaxWeapons.ToString();
		m_friendCountMax.text = user.MaxFriends.ToString();
	}

	// ショップアイテム読み込み
	private void State_LoadShopItems()
	{
		// The success callback enables each button only when its item exists, then queues the unit
		// load.
		Server.Instance.ShopsList((ShopsListResponse res) => {

			m_unitExpansion = res.Data.GetUnitExpansion();
			m_unitExpansionButton.isEnabled = (m_unitExpansion != null);

			m_weaponExpansion = res.Data.GetWeaponExpansion();
			m_weaponExpansionButton.isEnabled = (m_weaponExpansion != null);

			m_friendExpansion = res.Data.GetFriendExpansion();
			m_friendExpansionButton.isEnabled = (m_friendExpansion != null);

			m_staminaRecover = res.Data.GetStaminaRecover();
			m_staminaRecoverButton.isEnabled = (m_staminaRecover != null);
			
			m_currentState = State_LoadUnits;

		},
		() => {
			// エラーならホーム画面へ戻る
			CommonUIMain.GotoNextScene("Home", false, null, null);
		});


		// The state is cleared after the request is made so Update does not repeat it next frame.
		// The callback sets the next state.
		m_currentState = null;
	}

	// 団員情報読み込み
	private void State_LoadUnits()
	{
		// ※ 合成素材にするため、団員の中の武器込みのリストをとる
		DataManager.Instance.GetUnitsWithWeaponList().Then(units =>
		{
			// The shown unit count is the length of the list that includes weapons.
			m_unitCount.text = units.Length.ToString();
			m_currentState = State_LoadWeapons;

		}).Catch(ex =>
		{
			// エラーならホーム画面へ戻る
			CommonUIMain.GotoNextScene("Home", false, null, null);
		});

		// Cleared so the request is made once per entry into this state.
		m_currentState = null;
	}

	// 武器情報読み込み
	private void State_LoadWeapons()
	{
		DataManager.Instance.GetWeaponList().Then(items => 
		{
			m_weaponCount.text = items.Length.ToString();
			m_currentState = State_InvokeBackProcess;
			// The common UI is shown only after every load has succeeded.
			CommonUIMain.Instance.ShowCommonUI(true, true, true, false);

		}).Catch(ex =>
		{
			// エラーならホーム画面へ戻る
			CommonUIMain.GotoNextScene("Home", false, null, null);
		});
		
		m_currentState = null;
	}

	// 戻り時処理
	private void State_InvokeBackProcess()
	{
		// A pending Action<BelradorUIMain> is run with this screen. It is then cleared so it runs
		// only once.
		if (CommonUIMain.CurrentParameter != null)
		{
			if (CommonUIMain.CurrentParameter is Action<BelradorUIMain>)
			{
				(CommonUIMain.CurrentParameter as Action<BelradorUIMain>)(this);
				CommonUIMain.CurrentParameter = null;
			}
		}

		// After this state the chain ends and Update does nothing.
		m_currentState = null;
	}


	#region Button Events
	// アイテム購入
	public void OnPurchaseItem()
	{
		CommonUIMain.GotoNextScene("Itemshop", false, null, null);
	}

	// 団員数上限UP
	public void OnExpandMemberLimit()
	{
		// The common UI is hidden first, and each exit path either shows it again or hands that
		// job to the dialog handlers.
		CommonUIMain.Instance.HideCommonUI(true, true, true, true);

		// 拡張出来ないときはダイアログ
		if (200 <= DataManager.Instance.User.MaxUnits)
		{
			// 200 is the cap. For example, MaxUnits 200 shows this notice and returns without the
			// purchase dialog.
			OkDialog.Open(gameObject, "団員数上限UP", "団員数上限が最大です。\nこれ以上拡張できません。", () =>
			{
				CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
			});

			return;
		}

		// DescriptionにStringFormat
		// ダイアログ表示
		m_unitExpansionDialog.Description = string.Format(m_unitExpansionFormat, m_unitExpansion.Price, m_unitExpansion.SaleNum, m_user.Crystal);
		// The description gets the price, the sale amount and the current crystals from the stored
		// template.
		m_unitExpansionDialog.Show();
	}

	// 武器数上限UP
	public void OnExpandWeapnLimit()
	{
		// This has the same cap check as the unit limit, applied to MaxWeapons.
		CommonUIMain.Instance.HideCommonUI(true, true, true, true);

		// 拡張出来ないときはダイアログ
		if (200 <= DataManager.Instance.User.MaxWeapons)
		{
			OkDialog.Open(gameObject, "武器数上限UP", "武器数上限が最大です。\nこれ以上拡張できません。", () =>
			{
				CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
			});

			return;
		}

		// DescriptionにStringFormat
		// ダイアログ表示
		m_weaponExpansionDialog.Description = string.Format(m_weaponExpansionFormat, m_weaponExpansion.Price, m_weaponExpansion.SaleNum, m_user.Crystal);
		m_weaponExpansionDialog.Show();
	}

	// フレンド数上限UP
	public void OnExpandFriendLimit()
	{
		// DescriptionにStringFormat
		// ダイアログ表示
		m_friendExpansionDialog.Description = string.Format(m_friendExpansionFormat, m_friendExpansion.Price, m_friendExpansion.SaleNum, m_user.Crystal);
		// Unlike the unit and weapon offers, there is no upper-limit check here; the dialog text
		// is formatted and shown directly.
		CommonUIMain.Instance.HideCommonUI(true, true, true, true);
		m_friendExpansionDialog.Show();
	}

	// AP全回復
	public void OnRecoverStamina()
	{
		CommonUIMain.Instance.HideCommonUI(true, true, true, true);

		// apが満タンならダイアログ表示して終了
		if (CommonUI.UserData.Stamina >= CommonUI.UserData.MaxStamina)
		{
			OkDialog.Open(gameObject, " AP全回復", "APは減っていないため\n回復する必要がありません。", () =>
			{
				CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
			});

			return;
		}

		// DescriptionにStringFormat
		// ダイアログ表示
		m_staminaRecoverDialog.Description = string.Format(m_staminaRecoverFormat, m_staminaRecover.Price, m_user.Crystal);
		// The stamina template takes only the price and the crystal balance.
		m_staminaRecoverDialog.Show();
	}
	#endregion
}
