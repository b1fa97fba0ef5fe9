// The game server's stand-in: the master data set. masters/<table>.json beside the program (a
// JSON array of rows, column name -> value) are served zipped as MasterUnzippedData reads them,
// and the handlers look rows up here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using ICSharpCode.SharpZipLib.Zip;

namespace GameServer
{
	/// <summary>
	/// マスタ。/api/masters.mpac は MasterManager.Tables の、/api/period_masters.mpac は
	/// PeriodMasterManager.Tables のテーブルを、"version" のエントリと "テーブル名.json" のエントリの
	/// パスワードなし zip にして返す。バージョンはそれぞれのファイルの中身の MD5。
	/// </summary>
	public class Masters
	{
		private Dictionary<string, string> m_json = new Dictionary<string, string>();
		private Dictionary<string, JsonArray> m_rows = new Dictionary<string, JsonArray>();

		public string MasterVersion { get; private set; }
		public string PeriodMasterVersion { get; private set; }

		public static Masters Load(string directory)
		{
			var masters = new Masters();
			foreach (var file in Directory.GetFiles(directory, "*.json").OrderBy(f => f, StringComparer.Ordinal))
			{
				var json = File.ReadAllText(file);
				var table = Path.GetFileNameWithoutExtension(file);
				masters.m_json[table] = json;
				masters.m_rows[table] = JsonNode.Parse(json).AsArray();
			}
			masters.MasterVersion = masters.Version(MasterTableNames);
			masters.PeriodMasterVersion = masters.Version(PeriodMasterTableNames);
			return masters;
		}

		public static string[] MasterTableNames
		{
			get { return MasterManager.Tables.Select(t => t.Name).ToArray(); }
		}

		public static string[] PeriodMasterTableNames
		{
			get { return PeriodMasterManager.Tables.Select(t => t.Name).ToArray(); }
		}

		/// <summary>
		/// テーブルの行。ファイルがなければ空。
		/// </summary>
		public JsonObject[] Rows(string table)
		{
			JsonArray rows;
			if (!m_rows.TryGetValue(table, out rows))
			{
				return new JsonObject[0];
			}
			return rows.Select(r => r.AsObject()).ToArray();
		}

		/// <summary>
		/// code の行。なければ null。
		/// </summary>
		public JsonObject Find(string table, string code)
		{
			return Rows(table).FirstOrDefault(r => Str(r, "code") == code);
		}

		public static string Str(JsonObject row, string column)
		{
			JsonNode value;
			if (row == null || !row.TryGetPropertyValue(column, out value) || value == null)
			{
				return null;
			}
			return value.ToString();
		}

		public static int Int(JsonObject row, string column)
		{
			var text = Str(row, column);
			return text == null ? 0 : (int)double.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
		}

		public static double Double(JsonObject row, string column)
		{
			var text = Str(row, column);
			return text == null ? 0 : double.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
		}

		public byte[] ZipMasters()
		{
			return Zip(MasterTableNames, MasterVersion);
		}

		public byte[] ZipPeriodMasters()
		{
			return Zip(PeriodMasterTableNames, PeriodMasterVersion);
		}

		private string Version(string[] tables)
		{
			using (var md5 = MD5.Create())
			{
				var text = string.Join("\n", tables.Where(m_json.ContainsKey).Select(t => t + "\n" + m_json[t]));
				return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", string.Empty).Substring(0, 12).ToLowerInvariant();
			}
		}

		private byte[] Zip(string[] tables, string version)
		{
			using (var stream = new MemoryStream())
			{
				using (var zip = new ZipOutputStream(stream))
				{
					zip.IsStreamOwner = false;
					zip.UseZip64 = UseZip64.Off;
					Put(zip, "version", version);
					foreach (var table in tables.Where(m_json.ContainsKey))
					{
						Put(zip, table + ".json", m_json[table]);
					}
				}
				return stream.ToArray();
			}
		}

		private static void Put(ZipOutputStream zip, string name, string text)
		{
			var bytes = Encoding.UTF8.GetBytes(text);
			zip.PutNextEntry(new ZipEntry(name));
			zip.Write(bytes, 0, bytes.Length);
			zip.CloseEntry();
		}
	}
}
