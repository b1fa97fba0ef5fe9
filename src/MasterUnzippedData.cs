// The zipped master format (/api/masters.mpac and /api/period_masters.mpac both carry it in
// ZippedMasters, and MasterResponse / PeriodMasterResponse Unzip() hand it to
// ExtractMastersFromZipData):
//
//   A plain zip (no password), read entry by entry with Zip.UnzipEach. Its entries:
//   - "version"            UTF-8 text: the master version (stored in ClientInfo.MasterVersion /
//                          PeriodMasterVersion after loading). Surrounding whitespace is trimmed.
//   - "<table>.json"       one per table, named after the SQLite table (e.g. "mst_unit.json"):
//                          UTF-8 JSON, an array of rows, each an object of column name -> value,
//                          e.g. [{"code":"UNIT_001","first_name":"...","rarity":3,"hp":120}].
//                          Values are strings, numbers, true/false (stored as 1/0) or null; a
//                          column a row leaves out is stored as NULL, a key that is not a column
//                          of the table is ignored. Dates are text "yyyy-MM-ddTHH:mm:ss" in
//                          server time without offset (e.g. "2015-04-01T00:00:00"), the form of
//                          ServerDate.Now.ToISO8601() that the Mst* queries compare them with.
//   Other entries are ignored. Which tables each download carries: MasterManager.Tables and
//   PeriodMasterManager.Tables; the columns are the ones each Mst* class creates.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json;
using Belrador.System.Crypt;

/// <summary>
/// 解凍したマスタデータ。テーブル名ごとの行 (カラム名 → 値) とマスタのバージョンを持つ。
/// </summary>
public class MasterUnzippedData
{
	/// バージョンのエントリ名
	public const string VERSION_ENTRY_NAME = "version";
	/// テーブルのエントリ名の拡張子
	public const string TABLE_ENTRY_EXTENSION = ".json";

	private string m_version = string.Empty;
	private Dictionary<string, List<Dictionary<string, object>>> m_tables = new Dictionary<string, List<Dictionary<string, object>>>();

	/// マスタのバージョン。version エントリが無ければ空文字
	public string Version { get { return m_version; } }

	/// 入っているテーブル名
	public string[] TableNames { get { return m_tables.Keys.ToArray(); } }

	/// <summary>
	/// テーブルの行。入っていないテーブルは null。
	/// 値は SQLiteUtil がそのまま bind できる形 (int, string, null)。
	/// </summary>
	public List<Dictionary<string, object>> GetRows(string tableName)
	{
		List<Dictionary<string, object>> rows;
		return m_tables.TryGetValue(tableName, out rows) ? rows : null;
	}

	/// <summary>
	/// zip圧縮されたマスタデータを解凍する (形式はこのファイルの先頭)。
	/// </summary>
	public static MasterUnzippedData ExtractMastersFromZipData(byte[] zippedMasters)
	{
		var data = new MasterUnzippedData();
		Zip.UnzipEach(zippedMasters, (name, bytes) =>
		{
			if (name == VERSION_ENTRY_NAME)
			{
				data.m_version = ToText(bytes).Trim();
			}
			else if (name.EndsWith(TABLE_ENTRY_EXTENSION))
			{
				var tableName = name.Substring(0, name.Length - TABLE_ENTRY_EXTENSION.Length);
				data.m_tables[tableName] = ParseRows(ToText(bytes));
			}
			else
			{
				DebugCommon.Trace("*** master zip: ignored entry " + name);
			}
		});
		return data;
	}

	public override string ToString()
	{
		return string.Format("[MasterUnzippedData: version={0}, tables={1}]", m_version,
			string.Join(",", m_tables.Select(t => t.Key + "(" + t.Value.Count + ")").ToArray()));
	}

	private static string ToText(byte[] bytes)
	{
		return Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
	}

	private static List<Dictionary<string, object>> ParseRows(string json)
	{
		var rows = new List<Dictionary<string, object>>();
		using (var doc = JsonDocument.Parse(json))
		{
			foreach (var element in doc.RootElement.EnumerateArray())
			{
				var row = new Dictionary<string, object>();
				foreach (var prop in element.EnumerateObject())
				{
					row[prop.Name] = ToBindValue(prop.Value);
				}
				rows.Add(row);
			}
		}
		return rows;
	}

	/// <summary>
	/// JSON の値を bind する値にする。整数 (int の範囲) は int、それ以外の数は数字の文字列
	/// (REAL / INTEGER のカラムでは SQLite が数に変える)、真偽値は 1/0、null は null。
	/// </summary>
	private static object ToBindValue(JsonElement value)
	{
		switch (value.ValueKind)
		{
		case JsonValueKind.String:
			return value.GetString();
		case JsonValueKind.Number:
			int i;
			if (value.TryGetInt32(out i))
			{
				return i;
			}
			return value.GetRawText();
		case JsonValueKind.True:
			return 1;
		case JsonValueKind.False:
			return 0;
		case JsonValueKind.Null:
		case JsonValueKind.Undefined:
			return null;
		default:
			return value.GetRawText();
		}
	}
}
