/*
 * Holds one row of the princess word master and maps it to the mst_princess_words SQLite table
 * through a static SQLiteTableUtil. Static classifier methods turn live values into the enum codes
 * stored in the table: time since last play, server time of day, touch count, mood difference and
 * mission progress. Most FindBy methods bind those codes as query parameters and also fix
 * word_type to one WordTypeEnum value. Each classifier's return type is a parameter type of a
 * lookup, so GetLoginEnum and GetTimeSlot produce the two arguments of FindByLastLoginAndTimeSlot.
 * Every query row is rebuilt by ToMstPrincessWord, which reads the columns by name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Belrador.System;
using System.Linq;

/// <summary>
/// ボイスマスタ
/// </summary>
public class MstPrincessWord
{
	//複数形名
	public static readonly string PluralName = "MstPrincessWords";
	
	//カラム
	private string code;						//コード
	/// <summary>
	/// Holds a WordTypeEnum number. Every query below except the code lookup and the date lookup
	/// filters on it.
	/// </summary>
	private int word_type;						//ボイスタイプ
	/// <summary>
	/// Holds a LastLoginEnum number from 1 to 5, not seconds; GetLoginEnum turns seconds into that
	/// number.
	/// </summary>
	private int after_last_login;				//前回ログインからの経過時間
	/// <summary>
	/// Holds a TimeSlotEnum number from 1 to 4.
	/// </summary>
	private int time_slot;						//時間帯
	/// <summary>
	/// Holds a FeelingsEnum number from 1 to 6, and both the mood query and the dress-up query
	/// match on it.
	/// </summary>
	private int feelings;						//ごきげん値
	private string mst_princess_code;			//姫コード
	/// <summary>
	/// The date query passes the start and end through SQLite datetime(), so they need a format
	/// that function accepts, such as ISO 8601. An unparsable value yields NULL and the row never
	/// matches.
	/// </summary>
	private string special_day_start_at;		//記念日 開始日時
	private string special_day_end_at;			//記念日 終了日時
	/// <summary>
	/// Holds a TouchPartEnum number.
	/// </summary>
	private int touch_part;						//タッチする部位
	/// <summary>
	/// The touch query compares this column with a TouchFeelingEnum number from 1 to 4, as
	/// GetTemperRange returns, not with a raw touch count.
	/// </summary>
	private int touch_count;					//タッチする回数
	/// <summary>
	/// Holds a BattleTriggerEnum number.
	/// </summary>
	private int battle_trigger;					//バトルトリガ
	/// <summary>
	/// Holds a CuratorEnum number.
	/// </summary>
	private int curator;						//キュレータ
	/// <summary>
	/// Compared with the skill code string in FindByBlessCode.
	/// </summary>
	private string mst_skill_code;				//愛のひとこと　技コード
	/// <summary>
	/// Holds a WordPattern number from 1 to 5.
	/// </summary>
	private int mission_word_pattern;			//一緒にクエストに出かけよう！　進捗率
	/// <summary>
	/// Holds a ProgressEnum number from 1 to 3, as GetMissionProgressEnum returns.
	/// </summary>
	private int mission_progress;				//進捗内容
	
	//前回ログインからの経過時間
	private static readonly int TWO_HOUR_IN_SEC = 60 * 60 * 2;
	private static readonly int SIX_HOUR_IN_SEC = 60 * 60 * 6;
	private static readonly int TWO_DAY_IN_SEC = 60 * 60 * 24 * 2;
	private static readonly int FOUR_DAY_IN_SEC = 60 * 60 * 24 * 4;
	
	//クラスが保存しているテーブルの情報
	private static SQLiteTableUtil<MstPrincessWord> m_table = new SQLiteTableUtil<MstPrincessWord>(
		 "mst_princess_words"
		,new List<SQLiteTableUtil<MstPrincessWord>.ColumnInfo>(){
				 new SQLiteTableUtil<MstPrincessWord>.ColumnInfo{Name="code",ColumnType=SQLiteTableUtil<MstPrincessWord>.ColType.Text,IsPrimaryKey=true}
				,new SQLiteTableUtil<MstPrincessWord>.ColumnInfo{Name="word_type",ColumnType=SQLiteTableUtil<MstPrincessWord>.ColType.Integer}
				,new SQLiteTableUtil<MstPrincessWord>.ColumnInfo{Name="after_last_login",ColumnType=SQLiteTableUtil<MstPrincessWord>.ColType.Integer}
				,new SQLiteTableUtil<MstPrincessWord>.ColumnInfo{Name="time_slot",ColumnType=SQLiteTableUtil<MstPrincessWord>.ColType.Integer}
				,new SQLiteTableUtil<MstPrincessWord>.ColumnInfo{Name="feelings",ColumnType=SQLiteTableUtil<MstPrincessWord>.ColType.Integer}
				,new SQLiteTableUtil<MstPrincessWord>.ColumnInfo{Name="mst_princess_code",ColumnType=SQLiteTableUtil<MstPrincessWord>.ColType.Text}
				,new SQLiteTableUtil<MstPrincessWord>.ColumnInfo{Name="special_day_start_at",ColumnType=SQLiteTableUtil<MstPrincessWord>.ColType.Text}
				,new SQLiteTableUtil<MstPrincessWord>.ColumnInfo{Name="special_day_end_at",ColumnType=SQLiteTableUtil<MstPrincessWord>.ColType.Text}
				,new SQLiteTableUtil<MstPrincessWord>.ColumnInfo{Name="touch_part",ColumnType=SQLiteTableUtil<MstPrincessWord>.ColType.Integer}
				,new SQLiteTableUtil<MstPrincessWord>.ColumnInfo{Name="touch_count",ColumnType=SQLiteTableUtil<MstPrincessWord>.ColType.Integer}
				,new SQLiteTableUtil<MstPrincessWord>.ColumnInfo{Name="battle_trigger",ColumnType=SQLiteTableUtil<MstPrincessWord>.ColType.Integer}
				,new SQLiteTableUtil<MstPrincessWord>.ColumnInfo{Name="curator",ColumnType=SQLiteTableUtil<MstPrincessWord>.ColType.Integer}
				,new SQLiteTableUtil<MstPrincessWord>.ColumnInfo{Name="mst_skill_code",ColumnType=SQLiteTableUtil<MstPrincessWord>.ColType.Text}
				,new SQLiteTableUtil<MstPrincessWord>.ColumnInfo{Name="mission_word_pattern",ColumnType=SQLiteTableUtil<MstPrincessWord>.ColType.Integer}
				,new SQLiteTableUtil<MstPrincessWord>.ColumnInfo{Name="mission_progress",ColumnType=SQLiteTableUtil<MstPrincessWord>.ColType.Integer}
			}
		);
	
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public MstPrincessWord(string code ,int word_type ,int after_last_login ,int time_slot ,int feelings ,string mst_princess_code 
		,string special_day_start_at ,string special_day_end_at ,int touch_part ,int touch_count ,int battle_trigger ,int curator ,string mst_skill_code 
		,int mission_word_pattern ,int mission_progress)
	{
		// The parameters follow the table's column order, and ToMstPrincessWord passes them in
		// this order after reading each column by name.
		this.code = code;
		this.word_type = word_type;
		this.after_last_login = after_last_login;
		this.time_slot = time_slot;
		this.feelings = feelings;
		this.mst_princess_code = mst_princess_code;
		this.special_day_start_at = special_day_start_at;
		this.special_day_end_at = special_day_end_at;
		this.touch_part = touch_part;
		this.touch_count = touch_count;
		this.battle_trigger = battle_trigger;
		this.curator = curator;
		this.mst_skill_code = mst_skill_code;
		this.mission_word_pattern = mission_word_pattern;
		this.mission_progress = mission_progress;
	}
	
	// 経過時間
	public static MstPrincessWord.LastLoginEnum GetLoginEnum()
	{
		// Elapsed time is server now minus the stored last play time. It is checked against rising
		// bounds of 7200, 21600, 172800 and 345600 seconds with <=, so each bound belongs to the
		// shorter bucket. Exactly 7200 s gives Less2Hours, 7201 s gives Less6Hours, and 345601 s
		// gives More96Hours. A negative span, where the last play is later than server now, also
		// gives Less2Hours.
		var span = ServerDate.Now - ClientInfo.LastPlayAt.Value;
		
		if(span.TotalSeconds <= TWO_HOUR_IN_SEC)
		{
			return MstPrincessWord.LastLoginEnum.Less2Hours;
		}
		if(span.TotalSeconds <= SIX_HOUR_IN_SEC)
		{
			return MstPrincessWord.LastLoginEnum.Less6Hours;
		}
		if(span.TotalSeconds <= TWO_DAY_IN_SEC)
		{
			return MstPrincessWord.LastLoginEnum.Less48Hours;
		}
		if(span.TotalSeconds <= FOUR_DAY_IN_SEC)
		{
			return MstPrincessWord.LastLoginEnum.Less96Hours;
		}
		return MstPrincessWord.LastLoginEnum.More96Hours;
	}
	
	
	/// <summary>
	/// 時間帯を返す
	/// </summary>
	public static MstPrincessWord.TimeSlotEnum GetTimeSlot()
	{
		// TotalHours is fractional in [0, 24) and each slot is a half-open range. So 9.99 (09:59)
		// is still Morning and 10.0 is Daytime. Anything left, from 22:00 around to just before
		// 04:00 such as 23.5 or 3.9, falls through to Midnight.
		var Hour = ServerDate.Now.TimeOfDay.TotalHours;
		
		Debug.Log("hours: " + Hour);
		if(4 <= Hour && Hour < 10)
		{
			return MstPrincessWord.TimeSlotEnum.Morning;
		}
		
		if(10 <= Hour && Hour < 16)
		{
			return MstPrincessWord.TimeSlotEnum.Daytime;
		}
		
		if(16 <= Hour && Hour < 22)
		{
			return MstPrincessWord.TimeSlotEnum.Night;
		}
		
		//残り After Midnight
		return MstPrincessWord.TimeSlotEnum.Midnight;
	}
	
	
	/// <summary>
	/// 数値を元に範囲を返す
	/// </summary>
	public static MstPrincessWord.TouchFeelingEnum GetTemperRange(int count)
	{
		// Checked from the top down. Every count below 50, negative ones included, falls through
		// to Temper049. For example, 149 gives Temper149 and 150 gives Temper200.
		if(150 <= count)
		{
			return MstPrincessWord.TouchFeelingEnum.Temper200;
		}
		
		if(100 <= count && count < 150)
		{
			return MstPrincessWord.TouchFeelingEnum.Temper149;
		}
		
		if(50 <= count && count < 100)
		{
			return MstPrincessWord.TouchFeelingEnum.Temper099;
		}
		
		//残りTemper049
		return MstPrincessWord.TouchFeelingEnum.Temper049;
	}

    /// <summary>
    /// Maps a mood difference onto six half-open bands: 67 and up is Best, 29 to 66 Better, -11 to
    /// 28 Good, -48 to -12 Normal, -86 to -49 Bad, and below -86 Worse. For example, 28 gives Good
    /// while 29 gives Better, and -86 is Bad while -87 is Worse.
    /// </summary>
    public static MstPrincessWord.FeelingsEnum GetFeelingByDiffValue(int diffValue)
    {
        if (67 <= diffValue)
        {
            return MstPrincessWord.FeelingsEnum.Best;
        }
        else if (29 <= diffValue && diffValue < 67)
        {
            return MstPrincessWord.FeelingsEnum.Better;
        }
        else if (-11 <= diffValue && diffValue < 29)
        {
            return MstPrincessWord.FeelingsEnum.Good;
        }
        else if (-48 <= diffValue && diffValue < -11)
        {
            return MstPrincessWord.FeelingsEnum.Normal;
        }
        else if (-86 <= diffValue && diffValue < -48)
        {
            return MstPrincessWord.FeelingsEnum.Bad;
        }
        else if (diffValue < -86)
        {
            return MstPrincessWord.FeelingsEnum.Worse;
        }
        throw new Belrador.System.Exception.ApplicationError("ご機嫌値の範囲が想定外:" + diffValue);
    }

    /// <summary>
    /// Below 0.5 is Less50, 0.5 up to but not including 1.0 is More50, and the rest is Complete. So
    /// 0.5 gives More50 and 1.2 gives Complete. A NaN fails both comparisons and also returns
    /// Complete.
    /// </summary>
    public static MstPrincessWord.ProgressEnum GetMissionProgressEnum(float progress)
    {
        if( progress < 0.5f)
        {
            return MstPrincessWord.ProgressEnum.Less50;
        }
        else if (0.5f <= progress && progress < 1.0f)
        {
            return MstPrincessWord.ProgressEnum.More50;
        }

        return MstPrincessWord.ProgressEnum.Complete;
    }
	
	/// <summary>
	/// コードを返す
	/// </summary>
	public string Code
	{ 
		get { return code; }
	}
	
	/// <summary>
	/// ボイスタイプを返す
	/// </summary>
	public int WordType
	{ 
		get { return word_type; }
	}
	
	/// <summary>
	/// 前回ログインからの経過時間を返す
	/// </summary>
	public int AfterLastLogin
	{ 
		get { return after_last_login; }
	}
	
	/// <summary>
	/// 時間帯を返す
	/// </summary>
	public int TimeSlot
	{ 
		get { return time_slot; }
	}
	
	/// <summary>
	/// ごきげん値を返す
	/// </summary>
	public int Feelings
	{ 
		get { return feelings; }
	}
	
	/// <summary>
	/// 姫コードを返す
	/// </summary>
	public string MstPrincessCode
	{ 
		get { return mst_princess_code; }
	}
	
	/// <summary>
	/// 記念日 開始日時を返す
	/// </summary>
	public string SpecialDayStartAt
	{ 
		get { return special_day_start_at; }
	}
	
	/// <summary>
	/// 記念日 終了日時を返す
	/// </summary>
	public string SpecialDayEndAt
	{ 
		get { return special_day_end_at; }
	}
	
	/// <summary>
	/// タッチする部位を返す
	/// </summary>
	public int TouchPart
	{ 
		get { return touch_part; }
	}
	/// <summary>
	/// タッチする回数を返す
	/// </summary>
	public int TouchCount
	{ 
		get { return touch_count; }
	}
	/// <summary>
	/// バトルトリガを返す
	/// </summary>
	public int BattleTrigger
	{ 
		get { return battle_trigger; }
	}
	
	/// <summary>
	/// キュレータを返す
	/// </summary>
	public int Curator
	{ 
		get { return curator; }
	}
	
	/// <summary>
	/// 愛のひとこと　技コードを返す
	/// </summary>
	public string MstSkillCode
	{ 
		get { return mst_skill_code; }
	}
	
	/// <summary>
	/// 一緒にクエストに出かけよう！　進捗率を返す
	/// </summary>
	public int MissionWordPattern
	{ 
		get { return mission_word_pattern; }
	}
	
	/// <summary>
	/// 進捗内容を返す
	/// </summary>
	public int MissionProgress
	{ 
		get { return mission_progress; }
	}
	
	/// <summary>
	/// 文字列に変換する
	/// </summary>
	public override string ToString ()
	{
		return string.Format ("[MstPrincessWord: code={0}, word_type={1}, after_last_login={2}, time_slot={3}, feelings={4}, mst_princess_code={5}, special_day_start_at={6}, special_day_end_at={7}, touch_part={8}, touch_count={9}, battle_trigger={10}, curator={11}, mst_skill_code={12}, mission_word_pattern={13}, mission_progress={14}]", code, word_type, after_last_login, time_slot, feelings, mst_princess_code, special_day_start_at, special_day_end_at, touch_part, touch_count, battle_trigger, curator, mst_skill_code, mission_word_pattern, mission_progress);
	}

	//---- static

	/// <summary>
	/// テーブルを作る
	/// </summary>
	public static void CreateTable()
	{
		// Creates mst_princess_words from the static column list. code is the text primary key;
		// the princess code, both special-day dates and the skill code are text; all other columns
		// are integers.
		m_table.CreateTable();
	}

	/// <summary>
	/// テーブルを削除するSQLを作る
	/// </summary>
	public static void DropTable()
	{
		m_table.DropTable();
	}


	/// <summary>
	/// マスタテーブルインポート
	/// </summary>
	public static void ImportTable (MstPrincessWord[] masterData ,Action<float> progressFunc)
    {
		// Flattens each row into its fifteen values in column-list order. Unlike the princess
		// import, it writes no trace for each row.
		m_table.ImportTable(masterData,mst => 
		{ 
			return new object[]{ mst.Code ,mst.WordType ,mst.AfterLastLogin ,mst.TimeSlot ,mst.Feelings ,mst.MstPrincessCode 
			,mst.SpecialDayStartAt ,mst.SpecialDayEndAt ,mst.TouchPart ,mst.TouchCount ,mst.BattleTrigger ,mst.Curator ,mst.MstSkillCode 
			,mst.MissionWordPattern ,mst.MissionProgress };
		}
		, progressFunc);
    }

	/// <summary>
	/// コードをキーに１件取得する
	/// </summary>
	public static MstPrincessWord FindByCode(string code)
	{
		// Returns the first element of the lookup for the key, with rows built by
		// ToMstPrincessWord.
		return m_table.FindByCode(code ,ToMstPrincessWord)[0] ;
	}
	
	/// <summary>
	/// 経過時間と時間帯を元にログインボイスを取得
	/// </summary>
	public static MstPrincessWord[] FindByLastLoginAndTimeSlot(MstPrincessWord.LastLoginEnum lastLogin ,MstPrincessWord.TimeSlotEnum timeSlot)
	{
		// The table name is formatted into the SQL text. The word type and the two enum numbers
		// are bound to the ? placeholders in that order, so Less6Hours at Night binds 1, 2, 3.
		var qr = SQLiteUtil.Find<MstPrincessWord>(
                string.Format("SELECT * FROM {0} WHERE word_type = ? AND after_last_login = ? AND time_slot = ?" ,m_table.TableName) 
				,new object[] {(int)MstPrincessWord.WordTypeEnum.Login ,(int)lastLogin ,(int)timeSlot} 
				,ToMstPrincessWord);
        return qr.ToArray();
	}
	
	/// <summary>
	/// ごきげん値と時間帯を元にボイスを取得
	/// </summary>
	public static MstPrincessWord[] FindByFeelingsAndTimeSlot(MstPrincessWord.FeelingsEnum feelings ,MstPrincessWord.TimeSlotEnum timeSlot)
	{
		// Same pattern with word type Feelings (3), so Good in the Morning binds 3, 4, 1.
		var qr = SQLiteUtil.Find<MstPrincessWord>(
				string.Format("SELECT * FROM {0} WHERE word_type = ? AND feelings = ? AND time_slot = ?" ,m_table.TableName) 
				,new object[] {(int)MstPrincessWord.WordTypeEnum.Feelings ,(int)feelings ,(int)timeSlot} 
				,ToMstPrincessWord);
        return qr.ToArray();
	}
	
	/// <summary>
	/// タッチする部位と機嫌レンジを元にボイスを取得
	/// </summary>
	public static MstPrincessWord[] FindByTouchPartAndFeeling(MstPrincessWord.TouchPartEnum part ,MstPrincessWord.TouchFeelingEnum countEnum)
	{
		// Binds word type Touch (5), then the part, then the range code into touch_count, so Mouth
		// with Temper099 binds 5, 1, 3.
		var qr = SQLiteUtil.Find<MstPrincessWord>(
				string.Format("SELECT * FROM {0} WHERE word_type = ? AND touch_part = ? AND touch_count = ?" ,m_table.TableName) 
				,new object[] {(int)MstPrincessWord.WordTypeEnum.Touch ,(int)part ,(int)countEnum} 
				,ToMstPrincessWord);
        return qr.ToArray();
	}
	
	/// <summary>
	/// キュレータを元にボイスを取得
	/// </summary>
	public static MstPrincessWord[] FindByCurator(MstPrincessWord.CuratorEnum curator)
	{
		// Binds word type Curator (8) and one CuratorEnum number, so Success binds 8, 2.
		var qr = SQLiteUtil.Find<MstPrincessWord>(
				string.Format("SELECT * FROM {0} WHERE word_type = ? AND curator = ?" ,m_table.TableName) 
				,new object[] {(int)MstPrincessWord.WordTypeEnum.Curator ,(int)curator} 
				,ToMstPrincessWord);
        return qr.ToArray();
	}
	
	/// <summary>
	/// バトルトリガを元にボイスを取得
	/// </summary>
	public static MstPrincessWord[] FindByBattleTrigger(MstPrincessWord.BattleTriggerEnum trigger)
	{
		// Binds word type Battle (6) and one trigger number. WaitYes and WaitYes2 are different
		// values (2 and 3), so each matches only its own rows.
		var qr = SQLiteUtil.Find<MstPrincessWord>(
				string.Format("SELECT * FROM {0} WHERE word_type = ? AND battle_trigger = ?" ,m_table.TableName) 
				,new object[] {(int)MstPrincessWord.WordTypeEnum.Battle ,(int)trigger} 
				,ToMstPrincessWord);
        return qr.ToArray();
	}

    /// <summary>
    /// 日時と姫コードを元に記念日を取得
    /// </summary>
    public static MstPrincessWord FindByDateTimeAndPrincessCode(DateTime dateTime, string princessCode)
    {
        // Matches this princess's rows whose period contains the time, start <= time < end, after
        // both sides go through SQLite datetime(). The same ISO 8601 string is bound to both time
        // placeholders. word_type is not filtered, and with no ORDER BY the row picked when
        // several periods overlap is not fixed.
        var qr = SQLiteUtil.Find<MstPrincessWord>(
            string.Format(@"select * from {0} 
							WHERE mst_princess_code = ? 
							AND datetime(special_day_start_at) <= datetime(?)
							AND datetime(?) < datetime(special_day_end_at)"
							, m_table.TableName)
            , new object[] { princessCode, DateUtil.ToISO8601(dateTime), DateUtil.ToISO8601(dateTime) },
            ToMstPrincessWord);

        // No match returns null rather than throwing.
        if (qr.ToArray().Length == 0)
        {
            return null;
        }

        return qr.ToArray()[0];
    }
	
	/// <summary>
	/// ごきげん値を元に着せ替えボイスを取得
	/// </summary>
	public static MstPrincessWord[] FindByDressupFeeling(MstPrincessWord.FeelingsEnum feeling)
	{
		// Dress-up lines share the feelings column with mood lines and differ only by word type 4,
		// so Best binds 4, 6.
		var qr = SQLiteUtil.Find<MstPrincessWord>(
				string.Format("SELECT * FROM {0} WHERE word_type = ? AND feelings = ?" ,m_table.TableName) 
				,new object[] {(int)MstPrincessWord.WordTypeEnum.Dressup ,(int)feeling} 
				,ToMstPrincessWord);
        return qr.ToArray();
	}
	
	/// <summary>
	/// 技コードを元に愛のひとことボイスを取得
	/// </summary>
	public static MstPrincessWord[] FindByBlessCode(string code)
	{
		// Binds word type Bless (7) and the raw skill code string as the second parameter.
		var qr = SQLiteUtil.Find<MstPrincessWord>(
				string.Format("SELECT * FROM {0} WHERE word_type = ? AND mst_skill_code = ?" ,m_table.TableName) 
				,new object[] {(int)MstPrincessWord.WordTypeEnum.Bless ,code} 
				,ToMstPrincessWord);
        return qr.ToArray();
	}
	
	/// <summary>
	/// パターンと進捗内容を元にクエストボイスを取得
	/// </summary>
	public static MstPrincessWord[] FindByPatternAndProgress(MstPrincessWord.WordPattern pattern ,MstPrincessWord.ProgressEnum progress)
	{
		// Binds word type Mission (9), the pattern and the progress, so Hard with More50 binds 9,
		// 4, 2.
		var qr = SQLiteUtil.Find<MstPrincessWord>(
				string.Format("SELECT * FROM {0} WHERE word_type = ? AND mission_word_pattern = ? AND mission_progress = ?" ,m_table.TableName) 
				,new object[] {(int)MstPrincessWord.WordTypeEnum.Mission ,(int)pattern ,(int)progress} 
				,ToMstPrincessWord);
        return qr.ToArray();
	}
	/// <summary>
	/// SQlite を MstPrincessWordに変換する
	/// </summary>
	private static MstPrincessWord ToMstPrincessWord(SQLiteQuery qr)
	{
		// Reads each column by name with the text or integer getter that matches its declared
		// type, then passes the values in constructor order. Every query in this class uses it to
		// build rows.
		return new MstPrincessWord(SQLiteTableUtil<MstPrincessWord>.GetString(qr ,"code") ,SQLiteTableUtil<MstPrincessWord>.GetInteger(qr ,"word_type") ,SQLiteTableUtil<MstPrincessWord>.GetInteger(qr ,"after_last_login") ,SQLiteTableUtil<MstPrincessWord>.GetInteger(qr ,"time_slot") 
		,SQLiteTableUtil<MstPrincessWord>.GetInteger(qr ,"feelings") ,SQLiteTableUtil<MstPrincessWord>.GetString(qr ,"mst_princess_code") ,SQLiteTableUtil<MstPrincessWord>.GetString(qr ,"special_day_start_at") ,SQLiteTableUtil<MstPrincessWord>.GetString(qr ,"special_day_end_at") ,SQLiteTableUtil<MstPrincessWord>.GetInteger(qr ,"touch_part") 
		,SQLiteTableUtil<MstPrincessWord>.GetInteger(qr ,"touch_count") ,SQLiteTableUtil<MstPrincessWord>.GetInteger(qr ,"battle_trigger") ,SQLiteTableUtil<MstPrincessWord>.GetInteger(qr ,"curator") ,SQLiteTableUtil<MstPrincessWord>.GetString(qr ,"mst_skill_code") ,SQLiteTableUtil<MstPrincessWord>.GetInteger(qr ,"mission_word_pattern") 
		,SQLiteTableUtil<MstPrincessWord>.GetInteger(qr ,"mission_progress") );
	}

	/// <summary>
	/// ボイスタイプ
	/// </summary>
	public enum WordTypeEnum
	{
		/// <summary>
		/// These are the word_type codes 1 to 9. No query here selects SpecialDay (2), since the
		/// date lookup ignores word_type.
		/// </summary>
		Login		= 1 ,//ログイン
		SpecialDay	= 2 ,//記念日
		Feelings	= 3 ,//ごきげん値
		Dressup		= 4 ,//着せ替え
		Touch		= 5 ,//タッチ
		Battle		= 6 ,//バトル
		Bless		= 7 ,//愛のひとこと
		Curator		= 8 ,//キュレータ　会話
		Mission		= 9 ,//一緒にクエストに出かけよう！
	}
	
	/// <summary>
	/// 経過時間
	/// </summary>
	public enum LastLoginEnum
	{
		/// <summary>
		/// GetLoginEnum returns these, and after_last_login stores them.
		/// </summary>
		Less2Hours	= 1 ,//2時間以内
		Less6Hours	= 2 ,//6時間以内
		Less48Hours	= 3 ,//48時間以内
		Less96Hours	= 4 ,//96時間以内
		More96Hours	= 5 ,//96時間以上
	}
	
	/// <summary>
	/// 時間帯
	/// </summary>
	public enum TimeSlotEnum
	{
		/// <summary>
		/// GetTimeSlot returns these; Midnight wraps past 00:00.
		/// </summary>
		Morning		= 1 ,//朝04:00～09:59
		Daytime		= 2 ,//昼10:00～15:59
		Night		= 3 ,//夜16:00～21:59
		Midnight	= 4 ,//深夜22:00～03:59
	}
	
	/// <summary>
	/// ごきげん値
	/// </summary>
	public enum FeelingsEnum
	{
		/// <summary>
		/// The bands match the ranges in GetFeelingByDiffValue.
		/// </summary>
		Worse		= 1 ,	//(-87)以下
		Bad			= 2 ,	//(-86)～(-49)
		Normal		= 3 ,	//(-48)～(-12)
		Good		= 4 ,	//(-11)～( 28)
		Better		= 5 ,	//( 29)～( 66)
        Best        = 6,   //( 67)以上
	}
	
	/// <summary>
	/// タッチする部位
	/// </summary>
	public enum TouchPartEnum
	{
		/// <summary>
		/// Stored in touch_part.
		/// </summary>
		Mouth		= 1 ,	//口
		Breast		= 2 ,	//乳
		Etc			= 3 ,	//他
	}
	
	/// <summary>
	/// タッチ　機嫌レンジ
	/// </summary>
	public enum TouchFeelingEnum
	{
		/// <summary>
		/// Numbered in reverse: the highest count range has the lowest value, 1.
		/// </summary>
		Temper200	= 1 , //機嫌が極限(150回以上)
		Temper149	= 2 , //機嫌がやばいよ(100～149回)
		Temper099	= 3 , //機嫌が悪い_ふつう(50～99回)
		Temper049	= 4 , //機嫌がわるいよ(0～49回)
	}
	
	/// <summary>
	/// キュレータ
	/// </summary>
	public enum CuratorEnum
	{
		/// <summary>
		/// Stored in curator.
		/// </summary>
		BeforeJudge = 1,	//「クエスト見てわかること」判定前
		Success		= 2,	//成功
		Failure		= 3,	//失敗
	}
	
	/// <summary>
	/// バトルトリガ
	/// </summary>
	public enum BattleTriggerEnum
	{
		/// <summary>
		/// Stored in battle_trigger; each pair of similar names still has its own number.
		/// </summary>
		WaitConfirm = 1		,//待機_確認
		WaitYes		= 2		,//待機_はい
		WaitYes2	= 3		,//待機_はい
		WaitNo		= 4		,//待機_いいえ
		ContinueConfirm = 5	,//継続_確認
		ContinueYes	= 6		,//継続_はい
		ContinueNo	= 7		,//継続_いいえ
		ContinueNo2	= 8		,//継続_いいえ
	}

	/// <summary>
	/// クエストで出かける進捗率
	/// </summary>
	public enum WordPattern : int
	{
		/// <summary>
		/// Stored in mission_word_pattern.
		/// </summary>
		VeryEasy		= 1 , //簡単すぎたかなｗ
		Easy			= 2 , //うん、分かった分かった
		Normal			= 3 ,//これならヨユーっしょ！
		Hard			= 4 ,//しっかりイメトレは必須ね
		VeryHard		= 5 ,//姫スゴイはりきってるね
	}

	/// <summary>
	/// 進捗内容
	/// </summary>
	public enum ProgressEnum
	{
		/// <summary>
		/// GetMissionProgressEnum returns these, and mission_progress stores them.
		/// </summary>
		Less50			= 1 ,//未帰還　50％以下
		More50			= 2 ,//未帰還　50％以上
		Complete		= 3 ,//帰還
	}
}
