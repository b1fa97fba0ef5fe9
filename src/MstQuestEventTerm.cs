/*
 * Reads quest holding periods from mst_quest_event_terms, one row per quest keyed by quest code,
 * and answers whether a time falls within them. IsWithin checks the date range and
 * IsWithinTimeSlot checks the hour, both against a DateTime the caller passes in. The two static
 * flags ask SQLite directly instead: they join mst_quest to filter by quest type and test both
 * period and hour against ServerDate.Now. FindByCode and GetMstEventCode look up the single row
 * for a quest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belrador.System;

/// <summary>
/// クエスト開催期間マスタ (期間マスタ)。1行が1つのクエストの開催期間で、
/// 掲示クエストは曜日 (wday) 、ゲリラ・特別クエストは時間帯 (time_slot_*_hour、0〜24時) も持つ。
/// </summary>
public class MstQuestEventTerm
{
	private string mst_quest_code;
	private string mst_event_code;
	private int wday;
	private string period_start_at;
	private string period_end_at;
	private int time_slot_start_hour;
	private int time_slot_end_hour;

	public MstQuestEventTerm(string mst_quest_code, string mst_event_code, int wday, string period_start_at, string period_end_at,
		int time_slot_start_hour, int time_slot_end_hour)
	{
		this.mst_quest_code = mst_quest_code;
		this.mst_event_code = mst_event_code;
		this.wday = wday;
		this.period_start_at = period_start_at;
		this.period_end_at = period_end_at;
		this.time_slot_start_hour = time_slot_start_hour;
		this.time_slot_end_hour = time_slot_end_hour;
	}

	/// イベントコード (MstEvent.Code)
	public string MstEventCode { get { return mst_event_code; } }

	/// 開催曜日 (0: 日曜〜6: 土曜)
	public int Wday { get { return wday; } }

	/// 終了日時 (ISO8601)
	public string PeriodEndAt { get { return period_end_at; } }

	/// 開催時間帯の開始時
	public int TimeSlotStartHour { get { return time_slot_start_hour; } }

	/// 開催時間帯の終了時 (この時は含まない)
	public int TimeSlotEndHour { get { return time_slot_end_hour; } }

	/// <summary>
	/// date が開催期間 (開始を含み終了を含まない) に入っているか
	/// </summary>
	public bool IsWithin(DateTime date)
	{
		// Half-open range: with start 10:00 and end 12:00, 10:00 is inside and 12:00 is not. Both
		// strings are converted again on every call.
		return period_start_at.ToDateTime() <= date && date < period_end_at.ToDateTime();
	}

	/// <summary>
	/// date の時が開催時間帯 (開始を含み終了を含まない) に入っているか
	/// </summary>
	public bool IsWithinTimeSlot(DateTime date)
	{
		// Looks only at the hour, never the minute. With start 18 and end 20, 19:59 is inside and
		// 20:00 is not, and a slot of 0 to 24 accepts every hour of the day.
		return time_slot_start_hour <= date.Hour && date.Hour < time_slot_end_hour;
	}

	public override string ToString()
	{
		return string.Format("[MstQuestEventTerm: mst_quest_code={0}, mst_event_code={1}, wday={2}, period_start_at={3}, period_end_at={4}, time_slot_start_hour={5}, time_slot_end_hour={6}]",
			mst_quest_code, mst_event_code, wday, period_start_at, period_end_at, time_slot_start_hour, time_slot_end_hour);
	}

	#region テーブル操作用
	private static SQLiteTableUtil<MstQuestEventTerm> m_table;

	static MstQuestEventTerm()
	{
		// wday, period_*_at, time_slot_*_hour are the columns SQLiteTableUtil.FindByCodeWithinTerms reads.
		var tableName = "mst_quest_event_terms";
		var columns = new List<SQLiteTableUtil<MstQuestEventTerm>.ColumnInfo> {
			new SQLiteTableUtil<MstQuestEventTerm>.ColumnInfo { Name = "mst_quest_code", ColumnType = SQLiteTableUtil<MstQuestEventTerm>.ColType.Text, IsPrimaryKey = true },
			new SQLiteTableUtil<MstQuestEventTerm>.ColumnInfo { Name = "mst_event_code", ColumnType = SQLiteTableUtil<MstQuestEventTerm>.ColType.Text },
			new SQLiteTableUtil<MstQuestEventTerm>.ColumnInfo { Name = "wday", ColumnType = SQLiteTableUtil<MstQuestEventTerm>.ColType.Integer },
			new SQLiteTableUtil<MstQuestEventTerm>.ColumnInfo { Name = "period_start_at", ColumnType = SQLiteTableUtil<MstQuestEventTerm>.ColType.Text },
			new SQLiteTableUtil<MstQuestEventTerm>.ColumnInfo { Name = "period_end_at", ColumnType = SQLiteTableUtil<MstQuestEventTerm>.ColType.Text },
			new SQLiteTableUtil<MstQuestEventTerm>.ColumnInfo { Name = "time_slot_start_hour", ColumnType = SQLiteTableUtil<MstQuestEventTerm>.ColType.Integer },
			new SQLiteTableUtil<MstQuestEventTerm>.ColumnInfo { Name = "time_slot_end_hour", ColumnType = SQLiteTableUtil<MstQuestEventTerm>.ColType.Integer },
		};
		m_table = new SQLiteTableUtil<MstQuestEventTerm>(tableName, columns);
	}

	public static void CreateTable()
	{
		m_table.CreateTable();
	}

	public static void DropTable()
	{
		m_table.DropTable();
	}

	/// <summary>
	/// クエストコードを指定して開催期間を返す。無いコードは MasterRecordNotFoundError。
	/// </summary>
	public static MstQuestEventTerm FindByCode(string questCode)
	{
		// Searches the mst_quest_code column rather than a default key and takes the first row;
		// that column is the primary key, so there is at most one.
		return m_table.FindByCode(questCode, "mst_quest_code", ToMstQuestEventTerm)[0];
	}

	/// <summary>
	/// クエストが属するイベントのコード
	/// </summary>
	public static string GetMstEventCode(string questCode)
	{
		// Goes through FindByCode, so an unknown quest code fails the same way.
		return FindByCode(questCode).MstEventCode;
	}

	/// <summary>
	/// 今 (ServerDate.Now) 開催中の特別クエスト (quest_type 3、期間内かつ時間帯内) があるかどうか
	/// </summary>
	public static bool IsDuringEventQuest
	{
		get
		{
			// The time is read once so the date check and the hour check use the same instant,
			// even across an hour boundary.
			var now = ServerDate.Now;
			var iso = now.ToISO8601();
			// Values bind in placeholder order: quest type, then the ISO time twice for the
			// period, then the hour twice for the slot. A row matches only if its period contains
			// now and now's hour lies in [start, end).
			return SQLiteUtil.IsExists(
				string.Format(@"SELECT t.mst_quest_code
					FROM {0} t INNER JOIN mst_quest q ON q.code = t.mst_quest_code
					WHERE q.quest_type = ?
					AND datetime(t.period_start_at) <= datetime(?) AND datetime(?) < datetime(t.period_end_at)
					AND t.time_slot_start_hour <= ? AND ? < t.time_slot_end_hour", m_table.TableName),
				new object[] { CommonTypes.QuestType.EVENT, iso, iso, now.Hour, now.Hour });
		}
	}

	/// <summary>
	/// 今 (ServerDate.Now) 開催中のゲリラクエスト (quest_type 2 で時間帯が0〜24時でないもの、
	/// 期間内・今日の曜日・時間帯内) があるかどうか
	/// </summary>
	public static bool IsDuringGuerrilaQuest
	{
		get
		{
			var now = ServerDate.Now;
			var iso = now.ToISO8601();
			// Same shape as IsDuringEventQuest plus two filters: rows with the full-day slot 0 to
			// 24 are dropped, and wday must equal ServerDate.OffsetWday. The bindings follow
			// placeholder order: quest type, wday, the time twice, then the hour twice.
			return SQLiteUtil.IsExists(
				string.Format(@"SELECT t.mst_quest_code
					FROM {0} t INNER JOIN mst_quest q ON q.code = t.mst_quest_code
					WHERE q.quest_type = ?
					AND NOT (t.time_slot_start_hour = 0 AND t.time_slot_end_hour = 24)
					AND t.wday = ?
					AND datetime(t.period_start_at) <= datetime(?) AND datetime(?) < datetime(t.period_end_at)
					AND t.time_slot_start_hour <= ? AND ? < t.time_slot_end_hour", m_table.TableName),
				new object[] { CommonTypes.QuestType.DAILY, ServerDate.OffsetWday, iso, iso, now.Hour, now.Hour });
		}
	}

	/// <summary>
	/// Maps one query row to an object; the column strings must match those in the static
	/// constructor.
	/// </summary>
	private static MstQuestEventTerm ToMstQuestEventTerm(SQLiteQuery qr)
	{
		return new MstQuestEventTerm(
			SQLiteTableUtil<MstQuestEventTerm>.GetString(qr, "mst_quest_code"),
			SQLiteTableUtil<MstQuestEventTerm>.GetString(qr, "mst_event_code"),
			SQLiteTableUtil<MstQuestEventTerm>.GetInteger(qr, "wday"),
			SQLiteTableUtil<MstQuestEventTerm>.GetString(qr, "period_start_at"),
			SQLiteTableUtil<MstQuestEventTerm>.GetString(qr, "period_end_at"),
			SQLiteTableUtil<MstQuestEventTerm>.GetInteger(qr, "time_slot_start_hour"),
			SQLiteTableUtil<MstQuestEventTerm>.GetInteger(qr, "time_slot_end_hour"));
	}
	#endregion
}
