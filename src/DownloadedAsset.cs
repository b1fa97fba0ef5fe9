/*
 * Maps rows of the downloaded_asset SQLite table, keyed by asset path, to objects holding a
 * version and a hash. The static constructor defines the schema once. Each query builds its SQL
 * through TableName, which calls CreateTable first, so the table exists before every statement.
 * SetDownloaded writes or overwrites a row from a MstContent, FindByPath reads one back, and
 * UpdateVersionByName changes only the version.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// ダウンロード済みのアセットの記録（ローカルDBのテーブル）。
/// MstContent.FindNewContents はこのテーブルと突き合わせて、新しいコンテンツを探す。
/// version を -1 にすると次のダウンロードの対象になる。
/// </summary>
public class DownloadedAsset
{
	private string m_assetPath;
	private int m_version;
	private string m_hash;

	/// <summary>
	/// A schema helper shared by all queries, built once by the static constructor.
	/// </summary>
	private static SQLiteTableUtil<DownloadedAsset> m_table;

	static DownloadedAsset()
	{
		// asset_path is the primary key, which is what lets INSERT OR REPLACE in SetDownloaded
		// overwrite an existing row.
		m_table = new SQLiteTableUtil<DownloadedAsset>("downloaded_asset",
			new List<SQLiteTableUtil<DownloadedAsset>.ColumnInfo>() {
				new SQLiteTableUtil<DownloadedAsset>.ColumnInfo{Name="asset_path", ColumnType = SQLiteTableUtil<DownloadedAsset>.ColType.Text, IsPrimaryKey = true},
				new SQLiteTableUtil<DownloadedAsset>.ColumnInfo{Name="version", ColumnType = SQLiteTableUtil<DownloadedAsset>.ColType.Integer },
				new SQLiteTableUtil<DownloadedAsset>.ColumnInfo{Name="hash", ColumnType = SQLiteTableUtil<DownloadedAsset>.ColType.Text },
			});
	}

	/// <summary>
	/// テーブルが無ければ作る。キャッシュテーブルの作り直しで消されていても使えるよう、毎回確かめる。
	/// </summary>
	private static void EnsureTable()
	{
		m_table.CreateTable();
	}

	public DownloadedAsset(string assetPath, int version, string hash)
	{
		m_assetPath = assetPath;
		m_version = version;
		m_hash = hash;
	}

	/// <summary>
	/// ダウンロードしたデータのMD5（大文字16進）
	/// </summary>
	public string Hash
	{
		get { return m_hash; }
	}

	public static string TableName
	{
		get
		{
			// Runs on every access, so each query below checks the table again.
			EnsureTable();
			return m_table.TableName;
		}
	}

	/// <summary>
	/// ダウンロード済みとして記録する（同じパスの記録は置き換える）
	/// </summary>
	public static void SetDownloaded(MstContent content, string hash)
	{
		// The values bind in order to asset_path, version and hash.
		SQLiteUtil.Execute(
			"INSERT OR REPLACE INTO " + TableName + " (asset_path, version, hash) VALUES (?, ?, ?);",
			new object[] { content.BundleName, content.BundleVersion, hash });
	}

	/// <summary>
	/// パスの記録。無ければ null。
	/// </summary>
	public static DownloadedAsset FindByPath(string assetPath)
	{
		// Because asset_path is the primary key, at most one row matches, and FirstOrDefault turns
		// no match into null.
		return SQLiteUtil.Find("SELECT * FROM " + TableName + " WHERE asset_path = ?;",
			new object[] { assetPath },
			qr => new DownloadedAsset(
				SQLiteTableUtil<DownloadedAsset>.GetString(qr, "asset_path"),
				SQLiteTableUtil<DownloadedAsset>.GetInteger(qr, "version"),
				SQLiteTableUtil<DownloadedAsset>.GetString(qr, "hash")))
			.ToArray()
			.FirstOrDefault();
	}

	/// <summary>
	/// 記録のバージョンを書き換える。-1 にすると次のダウンロードの対象になる。
	/// </summary>
	public static void UpdateVersionByName(string assetPath, int version)
	{
		// A path that was never recorded matches no row, and nothing is inserted.
		SQLiteUtil.Execute("UPDATE " + TableName + " SET version = ? WHERE asset_path = ?;",
			new object[] { version, assetPath });
	}
}
