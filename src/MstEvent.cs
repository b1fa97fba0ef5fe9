/*
 * Holds one event master row and stores it in a local SQLite table through a static
 * SQLiteTableUtil built in the static constructor. ImportTable writes rows. FindByCode and the
 * raid-event queries read them back, and each converts result rows with ToMstEvent. Periods are
 * kept as text and compared as strings against ServerDate.Now rendered by ToISO8601, so the stored
 * period values must share that ISO 8601 layout for string order to follow time order. Instances
 * cannot change after construction.
 */
using System;
using System.Collections.Generic;
using Belrador.System;
using System.Linq;

/// <summary>
/// イベント群
/// </summary>
public class MstEvent
{
	/// <summary>
	/// The values mirror the integers in the event_type column. The queries in this class bind only
	/// RaidQuest, cast to int.
	/// </summary>
	private enum EventTypeEnum
	{
		//イベントクエスト
		EventQuest = 1,
		//ランキングクエスト
		RankingQuest = 2,
		//レイドクエスト
		RaidQuest = 3,
	}


    public static readonly string PluralName = "MstEvents";

	/// <summary>
	/// These fields are set only in the constructor and exposed through getter-only properties, so
	/// a loaded event never changes.
	/// </summary>
	private string code;
	private string name;
	private bool available;
	private int event_type;
	private string period_start_at;
	private string period_end_at;
	private string point_unit;

	public MstEvent(
			string code, 
			string name, 
			bool available,
			int event_type,
			string period_start_at, 
			string period_end_at, 
			string point_unit
			) {
		this.code = code;
		this.name = name; 
		this.available = available; 
		this.event_type = event_type;
		this.period_start_at = period_start_at; 
		this.period_end_at = period_end_at; 
		this.point_unit = point_unit; 
	}

    #region definition of database.
    private static SQLiteTableUtil<MstEvent> m_table;
	
	/// <summary>
	/// ImportTable lists its values in the same order as these columns, so adding or moving a
	/// column means changing both places. code is the primary key.
	/// </summary>
	static MstEvent() {
		var tableName = "mst_events";
		var columnInfos = new List<SQLiteTableUtil<MstEvent>.ColumnInfo>();
		columnInfos.Add(new SQLiteTableUtil<MstEvent>.ColumnInfo{
			Name = "code",
			ColumnType = SQLiteTableUtil<MstEvent>.ColType.Text,
			IsPrimaryKey = true,
		});
		columnInfos.Add(new SQLiteTableUtil<MstEvent>.ColumnInfo{
			Name = "name",
			ColumnType = SQLiteTableUtil<MstEvent>.ColType.Text,
		});
		columnInfos.Add(new SQLiteTableUtil<MstEvent>.ColumnInfo{
			Name = "available",
			ColumnType = SQLiteTableUtil<MstEvent>.ColType.Integer,
		});
		columnInfos.Add(new SQLiteTableUtil<MstEvent>.ColumnInfo{
			Name = "event_type",
			ColumnType = SQLiteTableUtil<MstEvent>.ColType.Integer,
		});
		columnInfos.Add(new SQLiteTableUtil<MstEvent>.ColumnInfo{
			Name = "period_start_at",
			ColumnType = SQLiteTableUtil<MstEvent>.ColType.Text,
		});
		columnInfos.Add(new SQLiteTableUtil<MstEvent>.ColumnInfo{
			Name = "period_end_at",
			ColumnType = SQLiteTableUtil<MstEvent>.ColType.Text,
		});
		columnInfos.Add(new SQLiteTableUtil<MstEvent>.ColumnInfo{
			Name = "point_unit",
			ColumnType = SQLiteTableUtil<MstEvent>.ColType.Text,
		});
		m_table = new SQLiteTableUtil<MstEvent>(tableName, columnInfos);
	}

    #endregion

    /// <summary>
    /// code を取得します。
    /// </summary>
    /// <value>The code.</value>
    public string Code { get {return this.code; } }
	/// <summary>
	/// name を取得します。
	/// </summary>
	/// <value>The name.</value>
	public string Name { get {return this.name; } }
	/// <summary>
	/// available を取得します。
	/// </summary>
	/// <value>The available.</value>
	public bool Available { get {return this.available; } }
	/// <summary>
	/// イベント種別
	/// </summary>
	/// <value>The type of the event.</value>
	public int EventType { get {return this.event_type; } }
	public string PeriodStartAt { get {return this.period_start_at; } }
	public string PeriodEndAt { get {return this.period_end_at; } }
	/// <summary>
	/// 獲得ポイントについている単位
	/// </summary>
	public string PointUnit { get {return this.point_unit; } }

    public override string ToString()
    {
        return string.Format("[MstEvent: code={0}, name={1}, available={2}, event_type={3}, period_start_at={4}, period_end_at={5}, point_unit={6}]", code, name, available, event_type, period_start_at, period_end_at, point_unit);
    }


	#region static methods.

    /// <summary>
    /// テーブルを作成します。
    /// </summary>
    public static void CreateTable()
    {
        m_table.CreateTable();
    }

    public static void DropTable()
    {
        m_table.DropTable();
    }

    /// <summary>
    /// available goes through BoolToInt because its column is Integer, which lets the raid queries
    /// match it with available = 1. The progress callback is passed to the helper unchanged.
    /// </summary>
    public static void ImportTable(MstEvent[] masterData, Action<float> progressFunc) 
	{
        m_table.ImportTable(masterData,
            mst => new object[] {
				mst.Code ,
				mst.Name ,
				SQLiteTableUtil<MstEvent>.BoolToInt(mst.Available) ,
				mst.EventType ,
				mst.PeriodStartAt ,
				mst.PeriodEndAt ,
				mst.PointUnit , }, progressFunc);
    }

    
    /// <summary>
    /// Returns the first row matched on the code column, so a matching row is expected to exist.
    /// </summary>
    public static MstEvent FindByCode(string code)
    {
		return m_table.FindByCode(code, "code", qr => ToMstEvent(qr))[0];
    }

    /// <summary>
    /// Looks up the event by code and renders its start as yyMMdd: six characters of two-digit
    /// year, month and day, each zero-padded.
    /// </summary>
    public static string GetStartDateString(string mstEventCode)
    {
        var ev = FindByCode(mstEventCode);
        return ev.period_start_at.ToDateTime().ToString("yyMMdd");
    }

    /// <summary>
    /// レイドイベント期間中かどうか
    /// </summary>
    /// <value><c>true</c> if this instance is during raid event; otherwise, <c>false</c>.</value>
	public static bool IsDuringRaidEvent
	{
		// True when at least one available raid-type row has period_start_at <= now <
		// period_end_at. The interval is half-open: an event ending exactly at now no longer
		// counts, while one starting exactly at now does. now is read once, so both bounds are
		// checked against the same instant.
		get
		{
			var now = ServerDate.Now;
			var ret = SQLiteUtil.IsExists(
                string.Format(@"SELECT distinct
						    code
						FROM
						    {0}
						WHERE
							available = 1 AND
						    event_type = ? AND
						    period_start_at <= ? AND ? < period_end_at",  m_table.TableName),
						new object[] { (int)EventTypeEnum.RaidQuest, now.ToISO8601(), now.ToISO8601() });
			return ret;
		}
	}

    /// <summary>
    /// 現在開催されているレイドイベントを取得。現在はイベント期間が重なることはないものとする
    /// </summary>
    /// <returns>The current raid event.</returns>
	public static MstEvent GetCurrentRaidEvent()
	{
		// Applies the same filter as IsDuringRaidEvent, orders the matches by period_start_at and
		// returns the earliest-starting one. When no raid event is active the array is empty and
		// indexing it throws. IsDuringRaidEvent tells whether a result exists.
		var now = ServerDate.Now;
        var mstEventList = SQLiteUtil.Find(
                                string.Format(@"SELECT distinct
							    *
							FROM
							    {0}
							WHERE
								available = 1 AND
							    event_type = ? AND
							    period_start_at <= ? AND ? < period_end_at
							ORDER BY period_start_at",  m_table.TableName),
							new object[] { (int)EventTypeEnum.RaidQuest, now.ToISO8601(), now.ToISO8601() }, qr => ToMstEvent(qr));
		var mstEventArray = mstEventList.ToArray();
		return mstEventArray[0];
	}

    #region private methods.

    private static MstEvent ToMstEvent(SQLiteQuery qr) {
		MstEvent mstEvent = new MstEvent(
            SQLiteTableUtil<MstEvent>.GetString(qr, "code"),
            SQLiteTableUtil<MstEvent>.GetString(qr, "name"),
            SQLiteTableUtil<MstEvent>.GetBoolean(qr, "available"),
            SQLiteTableUtil<MstEvent>.GetInteger(qr, "event_type"),
            SQLiteTableUtil<MstEvent>.GetString(qr, "period_start_at"),
            SQLiteTableUtil<MstEvent>.GetString(qr, "period_end_at"),
            SQLiteTableUtil<MstEvent>.GetString(qr, "point_unit"));
		return mstEvent;
	}
    #endregion
    #endregion
}
