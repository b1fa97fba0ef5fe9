/*
 * Runs the home screen: it fills and auto-rotates the banner strip, shows event notices (the door
 * icon and the Ruru animation), and loads the player's party and friend-offer count before the
 * screen becomes interactive. Start waits until user and princess data exist, then sets m_state,
 * and Update calls whatever step m_state holds once per frame. Each State_ method clears m_state
 * and sets the next step, often inside a server callback, so the chain runs Initialize,
 * CheckEvent, UpdatePrincessBalloon, ReceiveParty, FriendOffers, Finish. The banner coroutine, the
 * press handlers and BannerToggle run alongside that chain.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Belrador.Extensions;

public class HomeMain : BelradorUIMain
{
	public static readonly string SceneName = "Home";

	[SerializeField] private L2DPrincessSDController m_princess;
	[SerializeField] private SDUnit m_unit1;
	[SerializeField] private SDUnit m_unit2;
	[SerializeField] private SDUnit m_unit3;
	[SerializeField] private GameObject m_rollScreen;
	[SerializeField] private UISprite m_bannerFrame;
	[SerializeField] private UIGrid m_bannerGrid;
	[SerializeField] private UITexture m_doorNotificatioin;
	[SerializeField] private UICharacterMain m_ruruNotificaton;
	[SerializeField] private UICharacterMain m_jiiNotification;
	[SerializeField] private Animator m_ruruController;
	[SerializeField] private UITexture m_princessBalloon;
	[SerializeField] private UITexture m_princessIconNormal;
	[SerializeField] private UITexture m_princessIconNew;

	private UICenterOnChild m_centerOnChild;

	private EventNotification m_notification;

	/// <summary>
	/// State_Initialize uses this to check for a battle to resume; its OnFinished hook clears
	/// itself after it fires, so it moves the chain forward only once.
	/// </summary>
	private BattleLoad m_BattleLoad = new BattleLoad();

	protected override void Awake()
	{
		base.Awake();

		m_princess.OnClickFunc = PrincessClicked;
		m_centerOnChild = m_bannerGrid.GetComponent<UICenterOnChild>();
		m_princessBalloon.gameObject.SetActive(false);
		// Stays disabled until State_Finish, so a tap on the princess cannot leave the scene while
		// data is still loading.
		m_princess.Disable = true;

		// initialize event notification states.
		EventNotification.EnterNone = () => { };
		EventNotification.ExitNone = () => { };
		EventNotification.EnterDoorNotify = () =>
		{
			DebugCommon.Trace("*** Show DOOR NOTIFY");
			if (!TutorialProgress.IsFinished)
				return;
			m_doorNotificatioin.gameObject.SetActive(true);
		};
		EventNotification.ExitDoorNotify = () =>
		{
			DebugCommon.Trace("*** Hide DOOR NOTIFY");
			if (!TutorialProgress.IsFinished)
				return;
			m_doorNotificatioin.gameObject.SetActive(false);
		};
		EventNotification.EnterRuruNotify = () =>
		{
			DebugCommon.Trace("*** Show RURU NOTIFY");
			if (!TutorialProgress.IsFinished)
				return;
			this.CallLater(() => m_ruruController.Play("RuruIn"));
		};
		EventNotification.ExitRuruNotify = () =>
		{
			DebugCommon.Trace("*** Hide RURU NOTIFY");
		};

		m_ruruNotificaton.OnPressFunc = OnRuruPress;
		m_jiiNotification.OnPressFunc = OnJiiPress;
	}

	protected override IEnumerator Start()
	{
		yield return StartCoroutine(base.Start());

		m_tutorialPhaseCtrl.OverrideEvent<HomeMain>(this, null);

		// Polls once per frame until the user data, and then its princess, are non-null; the
		// banners and state chain start only after both exist.
		while (CommonUI.UserData == null)
			yield return null;
		while (CommonUI.UserData.Princess == null)
			yield return null;

		ShowBanner();
		UIWrapContent wrap = m_bannerGrid.GetComponent<UIWrapContent>();
		wrap.SortBasedOnScrollMovement();
		// Kept in a field so OnBannerPress can stop this exact coroutine instance.
		m_bannerCoroutine = ChangeBanner(BANNER_INTERVAL);
		StartCoroutine(m_bannerCoroutine);

		m_state = State_Initialize;
	}

	private void ShowBanner()
	{
		// Each banner is moved under the grid, its scale reset to one, and its press hooked to
		// OnBannerPress; Reposition and Recenter then lay out the strip and center one banner for
		// ChangeBanner to start from.
		GameObject[] list = PersistentAssetLoader.GetHomeBannerList();
		GameObjectUtil.ClearGrid(m_bannerGrid);
		foreach (GameObject item in list)
		{
			m_bannerGrid.AddChild(item.transform);
			item.transform.localScale = Vector3.one;

			SmallBanner b = item.GetComponent<SmallBanner>();
			b.OnPressFunc = OnBannerPress;
		}
		m_bannerGrid.Reposition();
		UICenterOnChild center = m_bannerGrid.GetComponent<UICenterOnChild>();
		center.Recenter();
	}

	private IEnumerator m_bannerCoroutine;
	private readonly float BANNER_INTERVAL = 3f;

	/// <summary>
	/// Pressing down stops auto-rotation; releasing restarts it one second later, stopping any
	/// instance still running so two releases cannot leave two rotations going. Example: release,
	/// rotation restarts after 1s, and the first slide happens after a further 3s
	/// (BANNER_INTERVAL), so 4s after release.
	/// </summary>
	private void OnBannerPress(bool isDown)
	{
		if (isDown)
		{
			if (m_bannerCoroutine != null)
			{
				StopCoroutine(m_bannerCoroutine);
				m_bannerCoroutine = null;
			}
		}
		else
		{
			this.CallLater(1f, delegate
			{
				if (m_bannerCoroutine != null)
				{
					StopCoroutine(m_bannerCoroutine);
					m_bannerCoroutine = null;
				}
				m_bannerCoroutine = ChangeBanner(BANNER_INTERVAL);
				StartCoroutine(m_bannerCoroutine);
			});
		}
	}

	/// <summary>
	/// The current step of the loading chain; null means Update does nothing this frame.
	/// </summary>
	private Action m_state;

	private void Update()
	{
		if (m_state != null)
		{
			m_state();
		}
	}

	/// <summary>
	/// Swipe handlers are added on enable and removed on disable in pairs; they only trace the
	/// swipe points.
	/// </summary>
	private void OnEnable()
	{
		Gesture.onSwipeE += OnSwipe;
		Gesture.onSwipeStartE += OnSwipeStart;
		Gesture.onSwipeEndE += OnSwipeEnd;
	}

	private void OnDisable()
	{
		Gesture.onSwipeE -= OnSwipe;
		Gesture.onSwipeStartE -= OnSwipeStart;
		Gesture.onSwipeEndE -= OnSwipeEnd;
	}

	private void OnSwipe(SwipeInfo info)
	{
		DebugCommon.Trace("Swipe info start:" + info.startPoint + ", end:" + info.endPoint);
	}

	private void OnSwipeStart(SwipeInfo info)
	{
		DebugCommon.Trace("Swipe start info start:" + info.startPoint + ", end:" + info.endPoint);
	}

	private void OnSwipeEnd(SwipeInfo info)
	{
		DebugCommon.Trace("Swipe end info start:" + info.startPoint + ", end:" + info.endPoint);
	}

	#region STATES

	public void State_Initialize()
	{
		// Cleared first so Update does not start the battle check again on the next frame while it
		// is in progress.
		m_state = null;

		// Battle 再起動判定
		m_BattleLoad.OnFinished = () =>
		{
			m_state = State_CheckEvent;
			m_BattleLoad.OnFinished = null;
		};
		m_BattleLoad.CheckReturn(gameObject, BattleLoad.ContinueType.Start);
	}


	public void State_CheckEvent()
	{
		// The next step is set before the tutorial check, so the chain goes on even on the early
		// return.
		m_state = State_UpdatePrincessBalloon;

		if (!TutorialProgress.IsFinished)
		{
			// ドア通知を消す。
			m_doorNotificatioin.gameObject.SetActive(false);
			return;
		}

		EventNotification n = EventNotification.Instance;
		// イベントの開始・終了チェックのため、先に update して notification state を更新する。
		n.UpdateByEvent(MstQuestEventTerm.IsDuringEventQuest);

		// ドア通知
		m_doorNotificatioin.gameObject.SetActive(n.Value == EventNotification.NotificationState.DoorNotify);
		// ルル通知
		if (n.Value == EventNotification.NotificationState.RuruNotify)
			m_ruruController.Play("RuruStay");
	}

	public void State_UpdatePrincessBalloon()
	{
		m_state = null;

		// Before the tutorial is finished, the balloon and storehouse request are skipped and the
		// chain goes straight to the party step.
		if (!TutorialProgress.IsFinished)
		{
			m_state = State_ReceiveParty;
			return;
		}

		m_princessBalloon.gameObject.SetActive(true);
		// When the item list arrives, exactly one of the normal and new icons is shown, chosen by
		// whether any owned item code counts as new; only then does the chain go on.
		DataManager.Instance.GetPrincessStorehouse((Belrador.System.API.PrincessesStorehouseResponse.PrincessItemInfo[] ownedItems) =>
		{
			string[] itemCodes = Array.ConvertAll(ownedItems, i => i.MstItemCode);
			bool hasNewItem = EquipmentHistory.HasNewItem(itemCodes);
			Debug.Log("*** Owned Items : " + itemCodes.ToStrings().Join(","));
			m_princessIconNormal.gameObject.SetActive(!hasNewItem);
			m_princessIconNew.gameObject.SetActive(hasNewItem);
			m_state = State_ReceiveParty;
		});
	}

	/// <summary>
	/// 中央の立ち絵(キャンバス)＋下部団員フレーム に使うパーティ情報を準備
	/// </summary>
	public void State_ReceiveParty()
	{
		m_state = null;
		// Finds the party whose Index matches the current party index; indexes 0 to 2 are read, so
		// the member list is expected to hold three slots, and a null slot leaves that SDUnit's
		// data as it was.
		DataManager.Instance.GetPartyListAndUpdateUnitCache().Then(parties =>
		{
			{
				// SetUnitRank(ユーザのランクに対する団員ランク) が効かず、中央の隊長がC表示だったため独自コードで。
				Party selected = System.Array.Find(parties, p => p.Index == ClientInfo.CurrentPartyIndex.Value);
				if (selected != null)
				{
					List<Unit> units = selected.GetMember();

					if (units[0] != null)
						m_unit1.UnitData = units[0];
					if (units[1] != null)
						m_unit2.UnitData = units[1];
					if (units[2] != null)
						m_unit3.UnitData = units[2];
				}
			}

			// Set whether or not a party matched, so the chain always goes on once the party list
			// arrives.
			m_state = State_FriendOffers;
		});
	}

	private void State_FriendOffers()
	{
		m_state = null;
		// The failure callback is empty, so on failure m_state stays null, State_Finish never runs
		// and the princess stays disabled.
		DataManager.Instance.GetFriendOffers(
			offers =>
			{
				CommonUIMain.Instance.FriendOfferCount = Belrador.System.API.FriendsFreshUserCountResponseExtensions.GetFriendOffereds(offers);
				m_state = State_Finish;
			},
			() => { }
			);
	}

	/// <summary>
	/// End of the chain: enables the princess tap, shows the common UI and leaves Update idle.
	/// </summary>
	private void State_Finish()
	{
		m_princess.Disable = false;
		CommonUI.ShowCommonUI(true, true, false, true);
		m_state = null;
	}

	#endregion


	#region BUTTONS

	public void JiiyaClicked()
	{
		DebugCommon.Trace("Jiiya click");

		SoundManager.Instance.PlaySE(SoundManager.SE_02, false);

		// Opens the RankingPoint scene in the JIIYA_RANKING mode after the click sound.
		RankingPointMain.RankingPointParams newParams
			= new RankingPointMain.RankingPointParams(RankingPointMain.MODE.JIIYA_RANKING);

		RankingPointMain.RankingPointParams oldParams = newParams;
		CommonUIMain.GotoNextScene("RankingPoint", false, oldParams, null);
	}

	public void BannerClicked()
	{
		DebugCommon.Trace("Banner click");

	}

	public void PrincessClicked()
	{
		DebugCommon.Trace("Princess clicked");
		CommonUIMain.GotoNextScene("PrincessRoom", false, null, null);
	}

	public void OnDoorClicked()
	{
		Debug.Log("**** Door clicked");
		// Taps are ignored until the tutorial is finished; otherwise the tap advances the
		// notification state.
		if (!TutorialProgress.IsFinished)
			return;
		EventNotification.Instance.UpdateByTap();
	}

	/// <summary>
	/// Reacts on press only, so one tap calls UpdateByTap and opens the event quest once.
	/// </summary>
	public void OnRuruPress(bool isDown)
	{
		Debug.Log("**** Ruru press : " + isDown);

		if (!TutorialProgress.IsFinished)
			return;
		if (!isDown)
			return;
		EventNotification.Instance.UpdateByTap();
		CommonUIMain.Instance.OpenScene_QuestWithParam("Event");
	}

	/// <summary>
	/// Acts only on press down, and only after the tutorial, so one tap opens the ranking scene
	/// once.
	/// </summary>
	public void OnJiiPress(bool isDown)
	{
		Debug.Log("**** Jii press : " + isDown);

		if (!TutorialProgress.IsFinished)
			return;
		if (isDown)
			JiiyaClicked();
	}

	#endregion

	/// <summary>
	/// Plays the roll-screen tween with Play(false); RopeController calls this when the rope is
	/// pulled to its lower limit.
	/// </summary>
	public void BannerToggle()
	{
		UIPlayTween roll = m_rollScreen.GetComponent<UIPlayTween>();
		roll.Play(false);
	}

	/// <summary>
	/// The child list and its count are read once when the coroutine starts, so banners added later
	/// are not seen until it is restarted. Every interval it takes the index of the centered
	/// banner, moves to the next one and wraps to the first. Example: 3 banners with index 2
	/// centered gives nextIndex 3, which is at least 3, so it becomes 0. The onFinished hook
	/// removes itself after each centering.
	/// </summary>
	IEnumerator ChangeBanner(float intervalSec)
	{
		int listCount = m_bannerGrid.GetChildList().size;
		BetterList<Transform> bannerlist = m_bannerGrid.GetChildList();

		bool pauseCoroutine = false;
		while (true)
		{
			yield return new WaitForSeconds(intervalSec); // 静止時間

			// バナーをスライド
			int currentIndex = bannerlist.IndexOf(m_centerOnChild.centeredObject.transform);
			int nextIndex = currentIndex + 1;
			if (nextIndex >= listCount)
			{
				// Loop
				nextIndex = 0;
			}
			Transform nextBanner = bannerlist[nextIndex];

			m_centerOnChild.onFinished = delegate()
			{
				// 再開
				pauseCoroutine = false;
				m_centerOnChild.onFinished = null;
			};
			m_centerOnChild.CenterOn(nextBanner);

			pauseCoroutine = true;
			if (pauseCoroutine)
			{
				yield return null;
			}
		}
	}
}
