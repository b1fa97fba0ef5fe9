/*
 * Maps princess word detail rows, one per word and princess pair, and supplies a fallback for when
 * no row exists. The static constructor defines mst_princess_word_details, and CreateTable and
 * DropTable are the delegates listed in MasterManager.Tables. FindByWordAndPrincessCode looks a
 * row up by the two codes and returns null when nothing matches. Callers can use the shared NULL
 * instance in place of that null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 姫さまのセリフ詳細マスタ。MstPrincessWord の1件に、姫ごとの本文・モーション・表情・ボイスを持つ。
/// </summary>
public class MstPrincessWordDetail
{
	/// 通常モーション (L2DPrincessController.PlayMotionNormal と同じ番号)
	public static readonly int MOTION_TYPE_NORMAL = 1;

	/// <summary>
	/// セリフが見つからない時に使う空のセリフ。通常モーション、表情なし、ボイスなし。
	/// </summary>
	public static readonly MstPrincessWordDetail NULL = new MstPrincessWordDetail(
		string.Empty, string.Empty, string.Empty, string.Empty,
		MOTION_TYPE_NORMAL, (int)MstPrincess.EmotionType.NONE, string.Empty, string.Empty);

	private string code;
	private string mst_princess_word_code;
	/// <summary>
	/// Together with mst_princess_word_code, this picks the row that FindByWordAndPrincessCode
	/// looks for.
	/// </summary>
	private string mst_princess_code;
	private string text;
	/// <summary>
	/// Stored as read from the table; nothing here checks it against the known motion numbers.
	/// </summary>
	private int motion_type;
	private int emotion_type;
	private string voice;
	/// <summary>
	/// Kept as raw text; this class does not parse it.
	/// </summary>
	private string fluctuation;

	public MstPrincessWordDetail(string code, string mst_princess_word_code, string mst_princess_code, string text,
		int motion_type, int emotion_type, string voice, string fluctuation)
	{
		this.code = code;
		this.mst_princess_word_code = mst_princess_word_code;
		this.mst_princess_code = mst_princess_code;
		this.text = text;
		this.motion_type = motion_type;
		this.emotion_type = emotion_type;
		this.voice = voice;
		this.fluctuation = fluctuation;
	}

	/// セリフコード (MstPrincessWord.Code)
	public string MstPrincessWordCode { get { return mst_princess_word_code; } }

	/// 表示テキスト
	public string Text { get { return text; } }

	/// Live2D のモーション番号
	public int MotionType { get { return motion_type; } }

	/// 表情 (MstPrincess.EmotionType の値)
	public int EmotionType { get { return emotion_type; } }

	/// ボイス名。空ならボイスなし
	public string Voice { get { return voice; } }

	/// このセリフで起きるご機嫌値の変動 (FluctuationBuffer に渡す)
	public string Fluctuation { get { return fluctuation; } }

	public override string ToString()
	{
		return string.Format("[MstPrincessWordDetail: code={0}, mst_princess_word_code={1}, mst_princess_code={2}, text={3}, motion_type={4}, emotion_type={5}, voice={6}, fluctuation={7}]",
			code, mst_princess_word_code, mst_princess_code, text, motion_type, emotion_type, voice, fluctuation);
	}

	#region テーブル操作用
	/// <summary>
	/// Set once in the static constructor before any member of the class is used, so CreateTable,
	/// DropTable and the finder always see it.
	/// </summary>
	private static SQLiteTableUtil<MstPrincessWordDetail> m_table;

	static MstPrincessWordDetail()
	{
		var tableName = "mst_princess_word_details";
		var columns = new List<SQLiteTableUtil<MstPrincessWordDetail>.ColumnInfo> {
			new SQLiteTableUtil<MstPrincessWordDetail>.ColumnInfo { Name = "code", ColumnType = SQLiteTableUtil<MstPrincessWordDetail>.ColType.Text, IsPrimaryKey = true },
			new SQLiteTableUtil<MstPrincessWordDetail>.ColumnInfo { Name = "mst_princess_word_code", ColumnType = SQLiteTableUtil<MstPrincessWordDetail>.ColType.Text },
			new SQLiteTableUtil<MstPrincessWordDetail>.ColumnInfo { Name = "mst_princess_code", ColumnType = SQLiteTableUtil<MstPrincessWordDetail>.ColType.Text },
			new SQLiteTableUtil<MstPrincessWordDetail>.ColumnInfo { Name = "text", ColumnType = SQLiteTableUtil<MstPrincessWordDetail>.ColType.Text },
			new SQLiteTableUtil<MstPrincessWordDetail>.ColumnInfo { Name = "motion_type", ColumnType = SQLiteTableUtil<MstPrincessWordDetail>.ColType.Integer },
			new SQLiteTableUtil<MstPrincessWordDetail>.ColumnInfo { Name = "emotion_type", ColumnType = SQLiteTableUtil<MstPrincessWordDetail>.ColType.Integer },
			new SQLiteTableUtil<MstPrincessWordDetail>.ColumnInfo { Name = "voice", ColumnType = SQLiteTableUtil<MstPrincessWordDetail>.ColType.Text },
			new SQLiteTableUtil<MstPrincessWordDetail>.ColumnInfo { Name = "fluctuation", ColumnType = SQLiteTableUtil<MstPrincessWordDetail>.ColType.Text },
		};
		m_table = new SQLiteTableUtil<MstPrincessWordDetail>(tableName, columns);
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
	/// セリフコードと姫コードで詳細を1件取得する。無い時は null。
	/// </summary>
	public static MstPrincessWordDetail FindByWordAndPrincessCode(string wordCode, string princessCode)
	{
		// The primary key is code, not the word and princess pair, so several rows can match;
		// ToArray reads them all and FirstOrDefault keeps the first one returned. With no ORDER
		// BY, SQLite decides which row comes first. The arguments fill the placeholders in order:
		// wordCode, then princessCode.
		return SQLiteUtil.Find(
			string.Format("SELECT * FROM {0} WHERE mst_princess_word_code = ? AND mst_princess_code = ?", m_table.TableName),
			new object[] { wordCode, princessCode },
			ToMstPrincessWordDetail).ToArray().FirstOrDefault();
	}

	private static MstPrincessWordDetail ToMstPrincessWordDetail(SQLiteQuery qr)
	{
		// Columns are read by name and passed by position, so this order must follow the
		// constructor's parameters.
		return new MstPrincessWordDetail(
			SQLiteTableUtil<MstPrincessWordDetail>.GetString(qr, "code"),
			SQLiteTableUtil<MstPrincessWordDetail>.GetString(qr, "mst_princess_word_code"),
			SQLiteTableUtil<MstPrincessWordDetail>.GetString(qr, "mst_princess_code"),
			SQLiteTableUtil<MstPrincessWordDetail>.GetString(qr, "text"),
			SQLiteTableUtil<MstPrincessWordDetail>.GetInteger(qr, "motion_type"),
			SQLiteTableUtil<MstPrincessWordDetail>.GetInteger(qr, "emotion_type"),
			SQLiteTableUtil<MstPrincessWordDetail>.GetString(qr, "voice"),
			SQLiteTableUtil<MstPrincessWordDetail>.GetString(qr, "fluctuation"));
	}
	#endregion
}
