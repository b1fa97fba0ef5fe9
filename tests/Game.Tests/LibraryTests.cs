/*
 * Exercises outside libraries through the game's own classes: password zips, RSA-encrypted request
 * signatures, MessagePack packing of requests, SQLite tables built with SQLiteTableUtil, and a
 * promise chain that talks to a local HTTP listener. The SQLite tests share RowTable, ToColumns
 * and FromQuery, which must name the same five columns in the same order. ServeApi is the only
 * code that sets ServerInfo.APIHost and fills m_listener. Dispose closes that listener and calls
 * ServerInfo.SwitchEnv(null), once per test, since xUnit builds a fresh instance for each test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Belrador.System;
using Belrador.System.API;
using Belrador.System.API.Common;
using Belrador.System.Crypt;
using Belrador.System.Exception;
using ICSharpCode.SharpZipLib.Zip;
using MsgPack;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The outside libraries as src's own classes use them: zips, RSA, SQLite, MessagePack, promises.
	public class LibraryTests : IDisposable
	{
		/// <summary>
		/// Set only by ServeApi; in every other test it stays null, so Dispose then does nothing.
		/// </summary>
		HttpListener m_listener;

		public void Dispose()
		{
			if (m_listener != null)
			{
				// Closing makes the pending GetContext on the serving thread throw, which ends
				// that thread's loop.
				m_listener.Close();
				ServerInfo.SwitchEnv(null);
			}
		}

		[Fact]
		public void ContentsZipRoundTripsWithTheCsvPasswordAndRefusesAnother()
		{
			string csv = "code,name\nC001,騎士団\n";
			// The CSV holds non-ASCII text, so the UTF-8 round trip is checked along with the
			// password.
			byte[] zipped = Zip.ToZip(csv, EncryptedData.store.CsvPass);

			Assert.Equal(csv, Encoding.UTF8.GetString(Zip.Unzip(zipped, EncryptedData.store.CsvPass)));
			// ThrowsAny accepts any exception type, since a wrong password can fail from inside
			// the zip library.
			Assert.ThrowsAny<Exception>(() => Zip.Unzip(zipped, "not-the-password"));
		}

		/// <summary>
		/// The first case sends iOS receipt bytes, which arrive as their Base64 text: 01 02 FA
		/// splits into the 6-bit groups 0, 16, 11, 58, which is "AQL6". The second case passes only
		/// an Android receipt, which is sent unchanged.
		/// </summary>
		[Theory]
		[InlineData(new byte[] { 1, 2, 250 }, null, "AQL6")]
		[InlineData(null, "android-receipt", "android-receipt")]
		public void AfterPaymentZipsShopTokenAndReceiptUnderTheUserToken(byte[] iosReceipt, string androidReceipt, string sentReceipt)
		{
			ClientInfo.UserToken.Value = "token-after-payment";
			ShopsAfterPaymentRequest req = new ShopsAfterPaymentRequest();
			req.SetParam("SHOP_01", "purchase-1", iosReceipt, androidReceipt);

			Dictionary<string, string> entries = new Dictionary<string, string>();
			using (ZipInputStream zip = new ZipInputStream(new MemoryStream(req.zipped_data)))
			{
				// The request uses the current user token as the zip password, so only that token
				// opens it.
				zip.Password = "token-after-payment";
				ZipEntry entry;
				while ((entry = zip.GetNextEntry()) != null)
				{
					MemoryStream data = new MemoryStream();
					zip.CopyTo(data);
					entries.Add(entry.Name, Encoding.UTF8.GetString(data.ToArray()));
				}
			}
			// Entries are read back in the order they were written, so this checks both the entry
			// names and their order.
			Assert.Equal(new[] { "mst_shop_code", "purchase_token", "receipt_data" }, entries.Keys);
			Assert.Equal(new[] { "SHOP_01", "purchase-1", sentReceipt }, entries.Values);
		}

		[Fact]
		public void SignatureIsTheCurrentUserTokenEncryptedForThePrivateKey()
		{
			ClientInfo.UserToken.Value = "first-token";
			UnitEnhanceRequest req = new UnitEnhanceRequest();
			req.SetSignature();
			// 256 bytes is the ciphertext size of a 2048-bit RSA key, whatever the token's length.
			Assert.Equal(256, req.signature.Length);
			Assert.Equal("first-token", RSA.decrypt(req.signature));

			// the token is read again at each sending
			ClientInfo.UserToken.Value = "token-after-new-play";
			req.SetSignature();
			// DecryptedUserToken reads the signature back too, so the response's decryption
			// matches this encryption.
			Assert.Equal("token-after-new-play", new UserInitResponse.ResponseData { user_token = req.signature }.DecryptedUserToken);
		}

		[Fact]
		public void RequestWithNestedPiecesAndSignaturePacksAsAMapAndUnpacksWhole()
		{
			ClientInfo.UserToken.Value = "packed-token";
			UnitEnhanceRequest req = new UnitEnhanceRequest();
			// The assertions below read these back as unit_id, enhance_type, material_unit_ids and
			// element_pieces; water = 0 checks that a zero count survives packing.
			req.SetParam(12, 2, new[] { 3, 4 }, new ElementPieces { fire = 5, water = 0, thunder = 2, light = 1, dark = 9 });
			req.SetSignature();

			byte[] packed = new ObjectPacker(true).Pack(req);
			// In MessagePack a fixmap's first byte is 0x80 plus its entry count: the four
			// parameters and signature give 0x85.
			Assert.Equal(0x85, packed[0]); // a map of the five fields
			UnitEnhanceRequest back = new ObjectPacker(true).Unpack<UnitEnhanceRequest>(packed);

			Assert.Equal(12, back.unit_id);
			Assert.Equal(2, back.enhance_type);
			Assert.Equal(new[] { 3, 4 }, back.material_unit_ids);
			// ToString shows all five counts, so one comparison checks every element piece.
			Assert.Equal("[ElementPieces: fire=5, water=0, thunder=2, light=1, dark=9]", back.element_pieces.ToString());
			Assert.Equal("packed-token", RSA.decrypt(back.signature));
		}

		[Theory]
		[InlineData(null)]
		[InlineData(7)]
		public void NullableFieldKeepsItsValueOrItsAbsenceThroughAPack(int? itemId)
		{
			UnitEquipRequest req = new UnitEquipRequest();
			req.SetParam(3, itemId);
			ObjectPacker packer = new ObjectPacker(true);

			UnitEquipRequest back = packer.Unpack<UnitEquipRequest>(packer.Pack(req));
			Assert.Equal(3, back.unit_id);
			Assert.Equal(itemId, back.item_id);
		}

		// A row of the small tables the SQLite tests make.
		class Row
		{
			public string Code;
			public int Count;
			public double Rate;
			public bool Flag;
			public byte[] Data;
		}

		/// <summary>
		/// Drops the table before creating it, so rows from an earlier run cannot change the
		/// counts. Making code the primary key is what lets a second import of the same code
		/// replace the row.
		/// </summary>
		static SQLiteTableUtil<Row> RowTable(string name)
		{
			List<SQLiteTableUtil<Row>.ColumnInfo> cols = new List<SQLiteTableUtil<Row>.ColumnInfo>
			{
				new SQLiteTableUtil<Row>.ColumnInfo { Name = "code", ColumnType = SQLiteTableUtil<Row>.ColType.Text, IsPrimaryKey = true },
				new SQLiteTableUtil<Row>.ColumnInfo { Name = "count", ColumnType = SQLiteTableUtil<Row>.ColType.Integer },
				new SQLiteTableUtil<Row>.ColumnInfo { Name = "rate", ColumnType = SQLiteTableUtil<Row>.ColType.Double },
				new SQLiteTableUtil<Row>.ColumnInfo { Name = "flag", ColumnType = SQLiteTableUtil<Row>.ColType.Integer },
				new SQLiteTableUtil<Row>.ColumnInfo { Name = "data", ColumnType = SQLiteTableUtil<Row>.ColType.Blob },
			};
			SQLiteTableUtil<Row> table = new SQLiteTableUtil<Row>(name, cols);
			table.DropTable();
			table.CreateTable();
			return table;
		}

		// As the Mst* classes do: doubles go in as text, booleans as integers.
		static object[] ToColumns(Row r)
		{
			// Invariant culture keeps the decimal point a period, so 1.25 is stored as "1.25" on
			// any machine. The values follow RowTable's column order.
			return new object[] { r.Code, r.Count, r.Rate.ToString(System.Globalization.CultureInfo.InvariantCulture), SQLiteTableUtil<Row>.BoolToInt(r.Flag), r.Data };
		}

		/// <summary>
		/// Reads each column by name, turning the text rate back into a double and the integer flag
		/// back into a bool.
		/// </summary>
		static Row FromQuery(SQLiteQuery qr)
		{
			return new Row
			{
				Code = SQLiteTableUtil<Row>.GetString(qr, "code"),
				Count = SQLiteTableUtil<Row>.GetInteger(qr, "count"),
				Rate = SQLiteTableUtil<Row>.GetDouble(qr, "rate"),
				Flag = SQLiteTableUtil<Row>.GetBoolean(qr, "flag"),
				Data = SQLiteTableUtil<Row>.GetByte(qr, "data"),
			};
		}

		[Fact]
		public void TableIsCreatedAndImportedRowsAreReadBackByCode()
		{
			SQLiteTableUtil<Row> table = RowTable("test_rows");
			table.ImportTable(new[]
			{
				new Row { Code = "a", Count = 1, Rate = 0.5, Flag = false, Data = new byte[] { 1 } },
				new Row { Code = "b", Count = 42, Rate = 1.25, Flag = true, Data = new byte[] { 7, 8, 9 } },
			}, ToColumns);

			// Single also checks that the code matches exactly one row.
			Row b = table.FindByCode("b", FromQuery).Single();
			Assert.Equal(42, b.Count);
			// Compared to 3 decimal places, because the rate went through text on its way in.
			Assert.Equal(1.25, b.Rate, 3);
			Assert.True(b.Flag);
			Assert.Equal(new byte[] { 7, 8, 9 }, b.Data);
			// Sorted first, so the check does not depend on the order All returns rows in.
			Assert.Equal(new[] { "a", "b" }, table.All(FromQuery).Select(r => r.Code).OrderBy(c => c));
		}

		[Fact]
		public void ImportingACodeAgainReplacesItsRowAndAMissingCodeIsNotFound()
		{
			SQLiteTableUtil<Row> table = RowTable("test_rows_replace");
			table.ImportTable(new[] { new Row { Code = "a", Count = 1 } }, ToColumns);
			// The same primary key again, so the row is replaced, leaving one row with Count 2.
			table.ImportTable(new[] { new Row { Code = "a", Count = 2 } }, ToColumns);

			Assert.Equal(2, table.All(FromQuery).Single().Count);
			// A missing code throws MasterRecordNotFoundError rather than giving an empty result.
			Assert.Throws<MasterRecordNotFoundError>(() => table.FindByCode("zz", FromQuery));
		}

		[Fact]
		public void TransactionThatFailsIsReportedAndLeavesNoRowsBehind()
		{
			SQLiteTableUtil<Row> table = RowTable("test_rows_tx");
			// The action's exception passes out of WithTransaction, and the insert made before it
			// is rolled back.
			Assert.Throws<InvalidOperationException>(() => SQLiteUtil.WithTransaction(db =>
			{
				SQLiteUtil.Execute(db, "INSERT INTO test_rows_tx (code, count) VALUES (?, ?)", new object[] { "x", 1 });
				throw new InvalidOperationException("fails half way");
			}));

			Assert.Empty(table.All(FromQuery));
			// Checked a second way, with a raw query instead of the table helper.
			Assert.True(SQLiteUtil.IsNotExists("SELECT * FROM test_rows_tx WHERE code = ?", new object[] { "x" }));
		}

		// A listener on 127.0.0.1 answering each API path with a packed response of the given data;
		// it keeps each path asked with the frame it was asked in.
		List<string> ServeApi(Dictionary<string, object> dataByPath, List<int> frames)
		{
			// Port 0 lets the system pick a free port. The probe is stopped at once so
			// HttpListener can bind that port.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			string host = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			HttpListener listener = m_listener = new HttpListener();
			listener.Prefixes.Add(host + "/");
			listener.Start();
			ServerInfo.APIHost = host;
			List<string> paths = new List<string>();
			// A background thread never keeps the test process alive. It serves requests one at a
			// time until the listener closes.
			new Thread(() =>
			{
				while (listener.IsListening)
				{
					HttpListenerContext context;
					try
					{
						context = listener.GetContext();
					}
					catch (Exception)
					{
						// GetContext throws once Dispose closes the listener, which ends this
						// loop.
						return;
					}
					string path = context.Request.Url.AbsolutePath;
					// The test thread reads paths and frames, so both are added under one lock to
					// keep their indexes paired.
					lock (paths)
					{
						paths.Add(path);
						// Time.frameCount lets the test tell which frame each request arrived in.
						frames.Add(Time.frameCount);
					}
					// Every reply carries the same head, status 1 and error_code 0, together with
					// the data given for its path.
					Dictionary<string, object> head = new Dictionary<string, object> { { "status", 1 }, { "error_code", 0 } };
					byte[] bytes = new ObjectPacker(true).Pack(new Dictionary<string, object> { { "head", head }, { "data", dataByPath[path] } });
					context.Response.OutputStream.Write(bytes, 0, bytes.Length);
					context.Response.Close();
				}
			}) { IsBackground = true }.Start();
			return paths;
		}

		[Fact]
		public void PartyListPromiseChainAsksInSequenceAndAnswersFromTheCacheAfterwards()
		{
			// Clears stored prefs and the unit list cache, so the first call must go to the
			// server.
			PlayerPrefs.DeleteAll();
			Player.Boot("LibraryTestsEmpty");
			DataManager.Instance.ClearUnitListCache();
			List<int> frames = new List<int>();
			List<string> paths = ServeApi(new Dictionary<string, object>
			{
				{ "/api/units/list.mpac", new Dictionary<string, object> { { "unit_list", new object[0] } } },
				{ "/api/weapons/equipped_list.mpac", new Dictionary<string, object> { { "weapons", new object[0] } } },
				{ "/api/parties/list.mpac", new[] { new PartyListResponse.PartyInfo { party_index = 1 }, new PartyListResponse.PartyInfo { party_index = 2 } } },
			}, frames);

			Party[] parties = null;
			// The chain asks for units, then equipped weapons, then parties, and resolves with the
			// parties.
			DataManager.Instance.GetPartyListAndUpdateUnitCache().Then(p => { parties = p; });
			// The test fails unless the chain resolves within the 10-second limit given.
			Assert.True(Player.RunUntil(() => parties != null, 10f));
			Assert.Equal(new[] { 1, 2 }, parties.Select(p => p.Index));
			Assert.Equal(new[] { "/api/units/list.mpac", "/api/weapons/equipped_list.mpac", "/api/parties/list.mpac" }, paths);
			// each step is asked only once the one before it has answered
			Assert.True(frames[0] < frames[1] && frames[1] < frames[2], string.Join(",", frames));

			parties = null;
			DataManager.Instance.GetPartyListAndUpdateUnitCache().Then(p => { parties = p; });
			Assert.True(Player.RunUntil(() => parties != null, 10f));
			Assert.Equal(new[] { 1, 2 }, parties.Select(p => p.Index));
			// Still three requests, because the second call is answered without asking the server
			// again.
			Assert.Equal(3, paths.Count);
		}
	}
}
