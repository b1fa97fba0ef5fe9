// The game server's stand-in: the CDN paths that TitleMain and SysLoad download — the server
// status JSON, the bootstrap JSON, contents.csv.zip (zipped with the project's CsvPass) and the
// asset bundles, which are blank placeholders but for the prefabs that cdn.json describes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using Belrador.System.Crypt;
using ICSharpCode.SharpZipLib.Zip;

namespace GameServer
{
	/// <summary>
	/// CDN の応答。配るアセットの一覧は実行ファイルの隣の cdn.json:
	/// {"bootstrap": [[カテゴリ番号, "名前", "パス"], ...], "contents": ["パス", ...]}。
	/// パスは "Icon/Face/UNIT_001" のようにカテゴリのフォルダから始まり、拡張子と機種名は付けない。
	/// どのパスも "_Android.zip" / "_iPhone.zip" を付けて、"名前.unity3d" のエントリ1つの zip を返す。エントリは空、
	/// cdn.json の "prefabs" にそのパスがあれば、そこに書かれたプレハブの記述（アセット名 -> 記述の JSON。
	/// AssetBundle の代役が読む形）。
	/// </summary>
	public class Cdn
	{
		private static readonly string[] PLATFORMS = { "_Android.zip", "_iPhone.zip" };
		private static readonly DateTime ENTRY_TIME = new DateTime(2015, 4, 1);

		private List<object[]> m_bootstrap = new List<object[]>();
		private List<string> m_contents = new List<string>();
		private Dictionary<string, byte[]> m_bundles = new Dictionary<string, byte[]>();
		private Dictionary<string, string> m_prefabs = new Dictionary<string, string>();
		private byte[] m_contentsCsvZip;

		public Cdn() : this(Path.Combine(AppContext.BaseDirectory, "cdn.json"))
		{
		}

		public Cdn(string listPath)
		{
			if (File.Exists(listPath))
			{
				using (var doc = JsonDocument.Parse(File.ReadAllText(listPath)))
				{
					foreach (var entry in doc.RootElement.GetProperty("bootstrap").EnumerateArray())
					{
						m_bootstrap.Add(new object[] { entry[0].GetInt32(), entry[1].GetString(), entry[2].GetString() });
					}
					foreach (var entry in doc.RootElement.GetProperty("contents").EnumerateArray())
					{
						m_contents.Add(entry.GetString());
					}
					JsonElement prefabs;
					if (doc.RootElement.TryGetProperty("prefabs", out prefabs))
					{
						foreach (var entry in prefabs.EnumerateObject())
						{
							m_prefabs[entry.Name] = entry.Value.GetRawText();
						}
					}
				}
			}
		}

		/// <summary>
		/// パス（先頭の / なし）への応答。知らないパスは null。
		/// </summary>
		public byte[] Answer(string path, out string contentType)
		{
			contentType = "application/octet-stream";
			var status = Regex.Match(path, "^statuses/([^/]+)/status\\.json$");
			if (status.Success)
			{
				// 稼働中（ServerStatus.Statuses.Running）。client-hash は要求されたハッシュをそのまま返す。
				contentType = "application/json";
				return Encoding.UTF8.GetBytes(JsonSerializer.Serialize(new Dictionary<string, object> {
					{ "client-hash", status.Groups[1].Value },
					{ "server", new Dictionary<string, object> { { "status", (int)Belrador.System.ServerStatus.ServerStatus.Statuses.Running } } },
				}));
			}
			if (path == "Bootstrap/Bootstrap.json")
			{
				contentType = "application/json";
				return Encoding.UTF8.GetBytes(JsonSerializer.Serialize(new Dictionary<string, object> { { "download_list", m_bootstrap } }));
			}
			if (path == "contents.csv.zip")
			{
				return ContentsCsvZip();
			}
			if (PLATFORMS.Any(p => path.EndsWith(p)))
			{
				return Bundle(path);
			}
			return null;
		}

		/// <summary>
		/// contents.csv（"パス,バージョン,ハッシュ,サイズ" の行）を CsvPass の zip にしたもの。
		/// ハッシュは配る zip の MD5（大文字16進）で、PersistentAssetLoader が照合する。
		/// </summary>
		private byte[] ContentsCsvZip()
		{
			lock (this)
			{
				if (m_contentsCsvZip == null)
				{
					var csv = new StringBuilder();
					foreach (var content in m_contents)
					{
						foreach (var platform in PLATFORMS)
						{
							var bundle = Bundle(content + platform);
							csv.AppendFormat("{0},1,{1},{2}\n", content + platform, Md5(bundle), bundle.Length);
						}
					}
					m_contentsCsvZip = Zip.ToZip(csv.ToString(), EncryptedData.store.CsvPass);
				}
				return m_contentsCsvZip;
			}
		}

		/// <summary>
		/// アセットバンドルの zip。"Icon/Face/UNIT_001_Android.zip" なら "UNIT_001.unity3d" が1つ（空か、プレハブの記述）。
		/// 同じパスには同じバイト列を返す（ハッシュが変わらないように）。
		/// </summary>
		private byte[] Bundle(string path)
		{
			lock (m_bundles)
			{
				byte[] bytes;
				if (!m_bundles.TryGetValue(path, out bytes))
				{
					var content = path.Substring(0, path.Length - PLATFORMS.First(p => path.EndsWith(p)).Length);
					var name = Path.GetFileName(content);
					string prefab;
					m_prefabs.TryGetValue(content, out prefab);
					using (var stream = new MemoryStream())
					{
						using (var zip = new ZipOutputStream(stream))
						{
							zip.IsStreamOwner = false;
							zip.UseZip64 = UseZip64.Off;
							zip.PutNextEntry(new ZipEntry(name + ".unity3d") { DateTime = ENTRY_TIME });
							if (prefab != null)
							{
								var data = Encoding.UTF8.GetBytes(prefab);
								zip.Write(data, 0, data.Length);
							}
							zip.CloseEntry();
						}
						bytes = stream.ToArray();
					}
					m_bundles[path] = bytes;
				}
				return bytes;
			}
		}

		private static string Md5(byte[] data)
		{
			using (var md5 = MD5.Create())
			{
				return BitConverter.ToString(md5.ComputeHash(data)).Replace("-", string.Empty);
			}
		}
	}
}
