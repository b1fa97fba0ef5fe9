/*
 * Keeps a singleton with three notification states. UpdateByEvent and UpdateByTap choose the next
 * state, and ChangeState calls the static exit callback of the old state, then the enter callback
 * of the new one. The callbacks are static fields shared by every caller, and any left unassigned
 * are skipped.
 */
using System;

/// <summary>
/// ホーム画面のイベント通知の状態。イベント期間中は扉に通知を出し、扉をタップするとルルの通知に変わる。
/// 状態が変わるたびに、抜ける状態の Exit* と入る状態の Enter* を呼ぶ（ホーム画面が表示を切り替える）。
/// </summary>
public class EventNotification
{
	public enum NotificationState
	{
		None,
		DoorNotify,
		RuruNotify,
	}

	public static Action EnterNone;
	public static Action ExitNone;
	public static Action EnterDoorNotify;
	public static Action ExitDoorNotify;
	public static Action EnterRuruNotify;
	public static Action ExitRuruNotify;

	private static readonly EventNotification s_instance = new EventNotification();

	private NotificationState m_state = NotificationState.None;

	public static EventNotification Instance
	{
		get { return s_instance; }
	}

	public NotificationState Value
	{
		get { return m_state; }
	}

	/// <summary>
	/// イベントの開催状況で更新する。開催中で通知がまだなら扉に通知、開催していなければ通知を消す。
	/// </summary>
	public void UpdateByEvent(bool isDuringEvent)
	{
		if (!isDuringEvent)
		{
			// When the event is over, any state, RuruNotify included, drops back to None.
			ChangeState(NotificationState.None);
		}
		else if (m_state == NotificationState.None)
		{
			// This happens only from None, so while the event goes on a tapped RuruNotify is not
			// turned back into DoorNotify.
			ChangeState(NotificationState.DoorNotify);
		}
	}

	/// <summary>
	/// 扉の通知がタップされたらルルの通知にする。ほかの状態では変わらない。
	/// </summary>
	public void UpdateByTap()
	{
		if (m_state == NotificationState.DoorNotify)
		{
			ChangeState(NotificationState.RuruNotify);
		}
	}

	private void ChangeState(NotificationState next)
	{
		// Asking for the current state again fires no callbacks.
		if (next == m_state)
		{
			return;
		}
		// The exit callback runs before the field changes, so a handler that reads Value still
		// sees the old state.
		Invoke(GetExit(m_state));
		m_state = next;
		Invoke(GetEnter(m_state));
	}

	private static Action GetEnter(NotificationState state)
	{
		switch (state)
		{
			case NotificationState.DoorNotify: return EnterDoorNotify;
			case NotificationState.RuruNotify: return EnterRuruNotify;
			// None, and any other value, falls to the default case.
			default: return EnterNone;
		}
	}

	private static Action GetExit(NotificationState state)
	{
		switch (state)
		{
			case NotificationState.DoorNotify: return ExitDoorNotify;
			case NotificationState.RuruNotify: return ExitRuruNotify;
			default: return ExitNone;
		}
	}

	private static void Invoke(Action action)
	{
		if (action != null)
		{
			action();
		}
	}
}
