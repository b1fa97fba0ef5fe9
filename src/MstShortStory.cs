using System;using System.Collections.Generic;using System.Collections;

/// <summary>
///  MstShortStory class
/// </summary>
public class MstShortStory : UnityAssetBundleBase
{
	/// <summary>
	/// Key name for this master set; MstSkill uses the same pattern, so a plural label that differs
	/// from the class name breaks lookups that go by it.
	/// </summary>
	public static readonly string PluralName = "MstShortStories";
	/// <summary>
	/// Initializes a new instance of the <see cref="MstShortStory"/> class.
	/// </summary>
	/// <param name="code">Code.</param>
	/// <param name="bundle_category">Bundle category.</param>
	/// <param name="bundle_name">Bundle name.</param>
	/// <param name="bundle_version">Bundle version.</param>
	/// <param name="bundle_url">Bundle URL.</param>
	public MstShortStory(string code, int bundle_category, string bundle_name, int bundle_version, string bundle_url)
		: base(bundle_category, bundle_name, bundle_version, bundle_url)
	{
		// Code
		this.code = code;
	}
	//-----------------------------------------------------------------------------
	#region インスタンス

	private string code;
	/// カテゴリコード(将来のために残しておこう)
	public string Code { get { return code; } }

	#endregion インスタンス
	//-----------------------------------------------------------------------------

	//-----------------------------------------------------------------------------
	#region ユーティリティ
	public override string ToString()
	{
		return string.Format("[MstShortStory: code={0}, base={1}]",
			code,
			base.ToString());
	}
	#endregion ユーティリティ
	//-----------------------------------------------------------------------------

	//-----------------------------------------------------------------------------
	#region テーブル操作用
	// テーブルに作成するカラムの情報
	static private List<SQLiteTableUtil<MstShortStory>.ColumnInfo> m_columnInfoList;
	// テーブル操作用ユーティリティ
	static private SQLiteTableUtil<MstShortStory> m_table;

	/// <summary>
	/// Runs once before first use of any static member, so every table call below sees the same
	/// column list and table helper.
	/// </summary>
	static MstShortStory()
	{
		// テーブル名
		string tableName = "mst_short_stories";

		// テーブルに作成するカラムの情報
		m_columnInfoList = new List<SQLiteTableUtil<MstShortStory>.ColumnInfo>();
		// Column order here must match the value order in ImportTable, since rows are built as
		// positional object arrays. The code is the primary key, so importing two records with the
		// same code collides on it.
		m_columnInfoList.Add(new SQLiteTableUtil<MstShortStory>.ColumnInfo{ Name = "code", ColumnType = SQLiteTableUtil<MstShortStory>.ColType.Text, IsPrimaryKey = true });
		m_columnInfoList.Add(new SQLiteTableUtil<MstShortStory>.ColumnInfo{ Name = "bundle_category", ColumnType = SQLiteTableUtil<MstShortStory>.ColType.Integer });
		m_columnInfoList.Add(new SQLiteTableUtil<MstShortStory>.ColumnInfo{ Name = "bundle_name", ColumnType = SQLiteTableUtil<MstShortStory>.ColType.Text });
		m_columnInfoList.Add(new SQLiteTableUtil<MstShortStory>.ColumnInfo{ Name = "bundle_version", ColumnType = SQLiteTableUtil<MstShortStory>.ColType.Integer });
		m_columnInfoList.Add(new SQLiteTableUtil<MstShortStory>.ColumnInfo{ Name = "bundle_url", ColumnType = SQLiteTableUtil<MstShortStory>.ColType.Text });

		// The helper keeps this list as the table schema; adding a column means updating the list,
		// ImportTable and FindByCode together.
		m_table = new SQLiteTableUtil<MstShortStory>(tableName, m_columnInfoList);
	}

	/// <summary>
	/// Gets the name of the table.
	/// </summary>
	/// <value>The name of the table.</value>
	public static string TableName { get { return m_table.TableName; } }

	/// <summary>
	/// テーブルを作成する
	/// </summary>
	public static void CreateTable()
	{
		m_table.CreateTable();
	}

	/// <summary>
	/// テーブルを破棄する
	/// </summary>
	public static void DropTable()
	{
		m_table.DropTable();
	}

	/// <summary>
	/// テーブルが存在するかどうか
	/// </summary>
	public static bool IsTableExists()
	{
		return m_table.IsTableExists();
	}

	/// <summary>
	/// テーブルにデータを登録する
	/// </summary>
	public static void ImportTable(MstShortStory[] masterData, Action<float> progressFunc)
	{
		// Values are passed in column order: code first, then the four bundle fields in the order
		// they were declared.
		m_table.ImportTable(
			masterData
			, (mst) =>
				{ return new object[] {
						mst.Code
						, mst.BundleCategory
						, mst.BundleName
						, mst.BundleVersion
						, mst.BundleUrl
				}; }
			, progressFunc
			);
	}

	/// <summary>
	/// キーを指定してオブジェクトを返す
	/// </summary>
	public static MstShortStory FindByCode(string code)
	{
		// Only the first result is returned. When no row matches the code, the table's FindByCode
		// throws MasterRecordNotFoundError instead of returning null.
		return m_table.FindByCode( code, (qr) =>
			{ return new MstShortStory(
					SQLiteTableUtil<MstShortStory>.GetString(qr, "code")
					, SQLiteTableUtil<MstShortStory>.GetInteger(qr, "bundle_category")
					, SQLiteTableUtil<MstShortStory>.GetString(qr, "bundle_name")
					, SQLiteTableUtil<MstShortStory>.GetInteger(qr, "bundle_version")
					, SQLiteTableUtil<MstShortStory>.GetString(qr, "bundle_url")
			); })[0];
	}
	#endregion テーブル操作用
	//-----------------------------------------------------------------------------
}
