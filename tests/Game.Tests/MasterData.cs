using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;
using ICSharpCode.SharpZipLib.Zip;

namespace Game.Tests
{
	// A small zipped master set in the format of src/MasterUnzippedData.cs: a "version" entry and
	// one "<table>.json" entry (an array of row objects) per table.
	static class MasterData
	{
		public static byte[] Zip(Dictionary<string, object[]> tables, string version = "test")
		{
			using (var stream = new MemoryStream())
			{
				using (var zip = new ZipOutputStream(stream))
				{
					zip.IsStreamOwner = false;
					zip.UseZip64 = UseZip64.Off;
					var entries = new Dictionary<string, string> { { "version", version } };
					foreach (var table in tables)
					{
						entries[table.Key + ".json"] = JsonSerializer.Serialize(table.Value);
					}
					foreach (var entry in entries)
					{
						var bytes = Encoding.UTF8.GetBytes(entry.Value);
						zip.PutNextEntry(new ZipEntry(entry.Key));
						zip.Write(bytes, 0, bytes.Length);
						zip.CloseEntry();
					}
				}
				return stream.ToArray();
			}
		}
	}
}
