/*
 * Describes downloadable asset bundles and keeps their master list in a SQLite table named
 * mst_content, keyed by bundle_name. A static category list maps each enum value to a path prefix
 * and a Japanese label, and the lookup helpers search it and throw ApplicationError when nothing
 * matches. ImportTableFromCSV recreates the table, turns each CSV line for the current platform
 * into an instance whose URL is the CDN host plus the asset path, and imports them. FindAll reads
 * every row back, and FindNewContents returns rows not yet recorded as downloaded at the same or a
 * newer version.
 */
using System.Collections.Generic;
using System.Data;
using Belrador.System.Exception;
using System;
using System.Text.RegularExpressions;
using System.Linq;

public class MstContent : UnityAssetBundleBase
{
	public static readonly string PluralName = "MstContents";

	/// <summary>
	/// Values are implicit (NONE = 0, BGM = 1, and so on) and are stored as integers in
	/// bundle_category, so reordering them changes what stored rows mean. NONE has no entry in
	/// Categories, so every lookup for it throws.
	/// </summary>
	public enum Category
	{
		NONE,
		BGM,
		Stage,
		CharacterUnit,
		Enemy,
		Gimmick,
		UICharacter,
		Icon,
		Weapon,
		Bless,
		ShortStory,
		Live2D,
		Image,
		Banner,
		BattleText,
		Tutorial,
		Movie,
		Voice,
		SE,
		Effect,
	}

	private class ContentsCategory
	{
		public Category Category;
		public string Name;
		public string NameJapanese;
		public ContentsCategory(Category category, string name, string nameJapanese)
		{
			Category = category;
			Name = name;
			NameJapanese = nameJapanese;
		}
		public string GetUrl(string assetPath)
		{
			// The host and path are joined with no separator, so any slash between them must
			// already end the host value.
			return string.Format("{0}{1}", ServerInfo.CDNHost, assetPath);
		}
	}

	/// <summary>
	/// Path lookups take the first entry in this order whose Name starts the path, so a new prefix
	/// must not begin another entry's prefix.
	/// </summary>
	private static List<ContentsCategory> Categories = new List<ContentsCategory>{
		new ContentsCategory(Category.BGM, "Sound/BGM", "音楽"),
		new ContentsCategory(Category.Stage, "Stage", "ステージ"),
		new ContentsCategory(Category.CharacterUnit, "CharacterUnit", "バトルに使用するキャラクターユニット"),
		new ContentsCategory(Category.Enemy, "Enemy", "バトルに使用するエネミー"),
		new ContentsCategory(Category.Gimmick, "Gimmick", "バトルに使用するギミック"),
		new ContentsCategory(Category.UICharacter, "UICharacter", "キャラクターユニットSD"),
		new ContentsCategory(Category.Icon, "Icon", "キャラクターユニットアイコン"),
		new ContentsCategory(Category.Weapon, "Weapon", "武器"),
		new ContentsCategory(Category.Bless, "Bless", "オーパーツ(姫さまの加護)"),
		new ContentsCategory(Category.ShortStory, "ShortStory", "寸劇"),
		new ContentsCategory(Category.Live2D, "Live2D", "姫さまLive2D"),
		new ContentsCategory(Category.Image, "Image", "キャラ/アイテム画像"),
		new ContentsCategory(Category.Banner, "Banner", "バナー"),
		new ContentsCategory(Category.BattleText, "BattleText", "バトル中に表示するテキスト"),
		new ContentsCategory(Category.Tutorial, "Tutorial", "チュートリアル"),
		new ContentsCategory(Category.Movie, "Movie", "ムービー"),
		new ContentsCategory(Category.Voice, "Sound/Voice", "ボイス"),
		new ContentsCategory(Category.SE, "Sound/SE", "サウンドエフェクト"),
		new ContentsCategory(Category.Effect, "Effect", "エフェクト"),
	};

	private string code;
	private string hash;
	private int file_size;

	public MstContent(string code, int bundle_category, string bundle_name, int bundle_version, string bundle_url, string hash, int file_size)
		: base(bundle_category, bundle_name, bundle_version, bundle_url)
	{
		this.code = code;
		this.hash = hash;
		this.file_size = file_size;
	}

	public string Code
	{
		get
		{
			return code;
		}
	}

	public string Hash
	{
		get { return hash; }
	}

	public int FileSize
	{
		get { return file_size; }
	}

	public string CategoryName
	{
		get
		{
			// The stored integer is cast to Category, so a value with no list entry, such as 0 for
			// NONE, throws here.
			return GetCategoryName((Category)bundle_category);
		}
	}

	public override string ToString()
	{
		return string.Format("[MstContent: code={0}, hash={1}, file_size={2}]", code, hash, file_size);
	}

	public static string GetCategoryName(Category category)
	{
		var categoryInfo = Categories.Find(c => c.Category == category);
		if (categoryInfo == null)
		{
			throw new ApplicationError("Unsupported category : " + category);
		}
		return categoryInfo.Name;
	}

	public static Category GetCategoryByName(string categoryName)
	{
		// Matches the whole Name exactly, so "Sound/BGM" returns BGM but "BGM" throws.
		var categoryInfo = Categories.Find(c => c.Name == categoryName);
		if (categoryInfo == null)
		{
			throw new ApplicationError("Unsupported category name : " + categoryName);
		}
		return categoryInfo.Category;
	}

	public static string GetCategoryNameJapanese(Category category)
	{
		var categoryInfo = Categories.Find(c => c.Category == category);
		if (categoryInfo == null)
		{
			throw new ApplicationError("Unsupported category : " + category);
		}
		return categoryInfo.NameJapanese;
	}

	private static Category GetCategoryByPath(string path)
	{
		var categoryInfo = Categories.Find(c => path.StartsWith(c.Name));
		if (categoryInfo == null)
		{
			throw new ApplicationError("Unsupported category for url : " + path);
		}
		return categoryInfo.Category;
	}
	
	private string GetSubCategoryName()
	{
		// Captures the folder right before a file ending in .zip. For example,
		// "Stage/Area1/a_iPhone.zip" yields "Area1", while "Area1/a.zip" has no earlier folder and
		// throws.
		Regex r = new Regex(@".+/([^\/]+)\/[^\/]+\.zip$");
		Match m = r.Match(BundleUrl);
		if ( m.Success)
		{
			return m.Groups[1].Value;
		}
		throw new ApplicationError("Unknown sub category for url: " + BundleUrl);
	}

	#region SQLite master table
	public static string TableName
	{
		get { return m_table.TableName; }
	}

	public static void CreateTable()
	{
		m_table.CreateTable();
	}

	public static void DropTable()
	{
		m_table.DropTable();
	}

	public static bool IsTableExists()
	{
		return m_table.IsTableExists();
	}

	public static void ImportTable(MstContent[] masterData, Action<float> progressFunc)
	{
		// The array order must match the column order declared in the static constructor, because
		// values are given by position.
		m_table.ImportTable(masterData, mst => new object[] { mst.Code, mst.BundleCategory,
			mst.BundleName, mst.BundleVersion, mst.BundleUrl, mst.Hash, mst.FileSize }, progressFunc, false);
	}

    public static void ImportTableFromCSV(string csvData, Action<float> progressFunc, Action callback)
	{
		// The table is recreated before any line is parsed, so an exception from a malformed line
		// leaves it empty.
		DropTable();
		CreateTable();

		List<MstContent> contentList = new List<MstContent>();
		string[] contents = csvData.Split('\n');
		foreach (string content in contents)
		{
			string strippedContent = content.Replace("\n", string.Empty);
			strippedContent = content.Replace("\r", string.Empty);
			// Blank lines, such as the one after a final newline, are skipped once carriage
			// returns are removed.
			if (strippedContent.Length == 0)
			{
				continue;
			}
			string[] strippedContents = strippedContent.Split(',');
			string assetPath = strippedContents[CSV_ASSET_PATH];
			// Only bundles built for the running platform are kept: "_iPhone.zip" on iPhone,
			// "_Android.zip" on every other device.
			if (ClientInfo.DeviceType.IsIPhone)
			{
				if (!assetPath.EndsWith("_iPhone.zip"))
				{
					continue;
				}
			}
			else if (!assetPath.EndsWith("_Android.zip"))
			{
				continue;
			}

			// If no prefix matches, GetCategoryByPath throws while the constructor arguments are
			// evaluated, and C# evaluates them left to right before GetUrl is reached. So a null
			// categoryInfo is never dereferenced.
			var categoryInfo = Categories.Find(c => assetPath.StartsWith(c.Name));

			DebugCommon.Trace("stripped: " + strippedContent);
			// Code is left empty and the asset path doubles as bundle_name. int.Parse throws on a
			// non-numeric size field.
			contentList.Add(new MstContent(""
				, (int)MstContent.GetCategoryByPath(strippedContents[CSV_ASSET_PATH])
				, strippedContents[CSV_ASSET_PATH]
				, strippedContents[CSV_ASSET_VERSION].ToInteger()
				, categoryInfo.GetUrl(strippedContents[CSV_ASSET_PATH])
				, strippedContents[CSV_ASSET_HASH]
				, int.Parse(strippedContents[CSV_ASSET_SIZE])
				));
		}
		MstContent[] mstDatas = contentList.ToArray();
		ImportTable(mstDatas, progressFunc);
		// Runs only after ImportTable returns, and never if parsing or import threw.
		callback();
	}

	public static MstContent[] FindAll()
	{
		return m_table.All(qr => new MstContent(
			SQLiteTableUtil<MstContent>.GetString(qr, "code"),
			SQLiteTableUtil<MstContent>.GetInteger(qr, "bundle_category"),
			SQLiteTableUtil<MstContent>.GetString(qr, "bundle_name"),
			SQLiteTableUtil<MstContent>.GetInteger(qr, "bundle_version"),
			SQLiteTableUtil<MstContent>.GetString(qr, "bundle_url"),
			SQLiteTableUtil<MstContent>.GetString(qr, "hash"),
			SQLiteTableUtil<MstContent>.GetInteger(qr, "file_size")));
	}

	public static MstContent[] FindNewContents()
	{
		// Lists each bundle whose name is not paired with a downloaded row at an equal or higher
		// version. For example, master version 3 against downloaded version 2 is listed, against
		// version 3 it is not, and a bundle with no downloaded row is listed. The inner literal
		// mst_content is the same name the static constructor gives the table.
		var sql = string.Format(@"
			select
			  *
			from
			  {0}
			where
			  bundle_name IN (
			  select
			    bundle_name
			  from
			    mst_content
			  EXCEPT
			  select
			    mst.bundle_name
			  from
			    {0} mst,
			    {1} dl
			  where
			    mst.bundle_name = dl.asset_path and
    			mst.bundle_version <= dl.version
			  )", m_table.TableName, DownloadedAsset.TableName);

		var results = SQLiteUtil.Find<MstContent>(sql, null, qr => new MstContent(
			SQLiteTableUtil<MstContent>.GetString(qr, "code"),
			SQLiteTableUtil<MstContent>.GetInteger(qr, "bundle_category"),
			SQLiteTableUtil<MstContent>.GetString(qr, "bundle_name"),
			SQLiteTableUtil<MstContent>.GetInteger(qr, "bundle_version"),
			SQLiteTableUtil<MstContent>.GetString(qr, "bundle_url"),
			SQLiteTableUtil<MstContent>.GetString(qr, "hash"),
			SQLiteTableUtil<MstContent>.GetInteger(qr, "file_size")));
		return results.ToArray();
	}

	/// <summary>
	/// Column positions within a CSV line: path, version, hash, size. They are set in the static
	/// constructor.
	/// </summary>
	static readonly int CSV_ASSET_PATH;
	static readonly int CSV_ASSET_VERSION;
	static readonly int CSV_ASSET_HASH;
	static readonly int CSV_ASSET_SIZE;

	/// <summary>
	/// Runs before any static member is used, so m_table is ready for every table method.
	/// bundle_name is the primary key.
	/// </summary>
	static MstContent()
	{
		m_table = new SQLiteTableUtil<MstContent>(
			tableName: "mst_content",
			cols: new List<SQLiteTableUtil<MstContent>.ColumnInfo>() {
				new SQLiteTableUtil<MstContent>.ColumnInfo{Name="code", ColumnType = SQLiteTableUtil<MstContent>.ColType.Text },
				new SQLiteTableUtil<MstContent>.ColumnInfo{Name="bundle_category", ColumnType = SQLiteTableUtil<MstContent>.ColType.Integer },
				new SQLiteTableUtil<MstContent>.ColumnInfo{Name="bundle_name", ColumnType = SQLiteTableUtil<MstContent>.ColType.Text, IsPrimaryKey = true},
				new SQLiteTableUtil<MstContent>.ColumnInfo{Name="bundle_version", ColumnType = SQLiteTableUtil<MstContent>.ColType.Integer },
				new SQLiteTableUtil<MstContent>.ColumnInfo{Name="bundle_url", ColumnType = SQLiteTableUtil<MstContent>.ColType.Text },
				new SQLiteTableUtil<MstContent>.ColumnInfo{Name="hash", ColumnType = SQLiteTableUtil<MstContent>.ColType.Text },
				new SQLiteTableUtil<MstContent>.ColumnInfo{Name="file_size", ColumnType = SQLiteTableUtil<MstContent>.ColType.Integer }
			}
			 );

		CSV_ASSET_PATH = 0;
		CSV_ASSET_VERSION = 1;
		CSV_ASSET_HASH = 2;
		CSV_ASSET_SIZE = 3;
	}

	/// <summary>
	/// Shared by every static table method of this class.
	/// </summary>
	private static SQLiteTableUtil<MstContent> m_table;
	#endregion

}
