/*
 * Tests the client's Server API layer against a local HTTP server that answers with MessagePack.
 * Each test first builds a FakeApi whose Answer delegate chooses the reply from the request path
 * and body. It then calls Server.Instance and runs frames with Player.RunUntil until a callback,
 * dialog or scene appears. Finally it checks the recorded paths, the values stored in ClientInfo
 * and the UI. The constructor clears PlayerPrefs and boots an empty scene before any FakeApi
 * exists, and Dispose closes the listener that test opened.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Belrador.System;
using Belrador.System.API;
using Belrador.System.API.Common;
using Belrador.System.Crypt;
using MsgPack;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class ServerTests : IDisposable
	{
		// A server on 127.0.0.1 that answers each POST with the packed object Answer returns for its path and
		// body (an int answers that HTTP status with no body); ServerInfo.APIHost points at it.
		sealed class FakeApi : IDisposable
		{
			readonly HttpListener m_listener = new HttpListener();
			public readonly List<string> Paths = new List<string>();
			public Func<string, byte[], object> Answer;

			public FakeApi(Func<string, byte[], object> answer)
			{
				Answer = answer;
				// Binding port 0 makes the OS pick a free port; the probe is stopped so the
				// HttpListener can take that port.
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				string host = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
				m_listener.Prefixes.Add(host + "/");
				m_listener.Start();
				ServerInfo.APIHost = host;
				new Thread(Serve) { IsBackground = true }.Start();
			}

			/// <summary>
			/// Runs on its own background thread and handles one request at a time until the
			/// listener stops.
			/// </summary>
			void Serve()
			{
				while (m_listener.IsListening)
				{
					HttpListenerContext context;
					try
					{
						// Once Dispose closes the listener, GetContext throws and the loop ends
						// through the return below.
						context = m_listener.GetContext();
					}
					catch (Exception)
					{
						return;
					}
					MemoryStream body = new MemoryStream();
					context.Request.InputStream.CopyTo(body);
					string path = context.Request.Url.AbsolutePath;
					// The lock is needed because this thread adds paths while the test thread
					// reads them through Count.
					lock (Paths)
					{
						Paths.Add(path);
					}
					object answer;
					try
					{
						answer = Answer(path, body.ToArray());
					}
					catch (Exception)
					{
						// An exception thrown by a test's Answer delegate becomes an HTTP 500, so
						// the client still receives a reply.
						answer = 500;
					}
					if (answer is int)
					{
						context.Response.StatusCode = (int)answer;
					}
					else
					{
						byte[] bytes = new ObjectPacker(true).Pack(answer);
						context.Response.ContentType = "application/x-mpac";
						context.Response.OutputStream.Write(bytes, 0, bytes.Length);
					}
					// The response is closed whether or not a body was written, so the client is
					// never left waiting.
					context.Response.Close();
				}
			}

			public int Count(string path)
			{
				lock (Paths)
				{
					return Paths.FindAll(p => p == path).Count;
				}
			}

			public void Dispose()
			{
				m_listener.Close();
			}
		}

		FakeApi m_api;

		public ServerTests()
		{
			// Clearing PlayerPrefs keeps a token or flag stored by an earlier test from carrying
			// into this one.
			PlayerPrefs.DeleteAll();
			Player.Boot("ServerTestsEmpty");
		}

		public void Dispose()
		{
			if (m_api != null)
			{
				m_api.Dispose();
			}
			ServerInfo.SwitchEnv(null);
		}

		/// <summary>
		/// The head carries status, error_code, a message built from the code and server_time; for
		/// example, Response(0, 703, null) gives the message "error 703". Tests use status 1 with
		/// error 0 as success and status 0 with a code as failure.
		/// </summary>
		static Dictionary<string, object> Response(int status, int errorCode, object data, string serverTime = null)
		{
			Dictionary<string, object> head = new Dictionary<string, object>
			{
				{ "status", status }, { "error_code", errorCode }, { "message", "error " + errorCode }, { "server_time", serverTime },
			};
			return new Dictionary<string, object> { { "head", head }, { "data", data } };
		}

		// The common UI that every game scene loads over itself; scene changes go through it.
		static void LoadCommonUI()
		{
			CommonUIMain.IsSceneLoaded = false;
			CommonUIMain.LoadCommonScene();
			Assert.True(Player.RunUntil(() => UnityEngine.Object.FindObjectOfType<CommonUIMain>() != null, 5f));
		}

		static Dictionary<string, object> Ok(object data)
		{
			return Response(1, 0, data);
		}

		[Theory]
		[InlineData(false, "token-from-server")]
		[InlineData(true, "token-kept")]
		public void UsersInitStoresTheServersTokenOnlyForAReturningPlayer(bool newPlay, string expected)
		{
			// With new_play false the server's token ("token-from-server") replaces the kept
			// token, and with new_play true "token-kept" stays.
			ClientInfo.UserToken.Value = "token-kept";
			m_api = new FakeApi((path, body) => Ok(new Dictionary<string, object>
			{
				{ "new_play", newPlay }, { "user_token", RSA.encrypt("token-from-server") },
			}));
			bool resolved = false;
			Server.Instance.UsersInit().Then(res => { resolved = true; });
			Assert.True(Player.RunUntil(() => resolved, 10f));
			// Exactly one request is expected, which shows the call was not sent again.
			Assert.Equal(new[] { "/api/users/init.mpac" }, m_api.Paths);
			Assert.Equal(expected, ClientInfo.UserToken.Value);
		}

		[Fact]
		public void UserInfoIsSignedWithTheStoredTokenAndHandsTheUserToTheCallback()
		{
			ClientInfo.UserToken.Value = "stored-token";
			string signedBy = null;
			m_api = new FakeApi((path, body) =>
			{
				// The request body is unpacked as a signed empty request, and the decrypted
				// signature must equal the token stored in ClientInfo.
				EmptyRequestWithSign req = new ObjectPacker(true).Unpack<EmptyRequestWithSign>(body);
				signedBy = RSA.decrypt(req.signature);
				return Ok(new Dictionary<string, object> { { "user_id", 42 }, { "name", "Alice" } });
			});
			UserInfoResponse got = null;
			Server.Instance.UserInfo(res => { got = res; });
			Assert.True(Player.RunUntil(() => got != null, 10f));
			Assert.Equal("/api/users/info.mpac", m_api.Paths[0]);
			Assert.Equal("stored-token", signedBy);
			Assert.Equal("Alice", got.Data.Name);
			Assert.Equal(42, got.Data.UserId);
		}

		[Fact]
		public void MastersLoadAndReachTheCallbackWithoutAProgressCallback()
		{
			byte[] zipped = MasterData.Zip(new Dictionary<string, object[]> { { "mst_unit", new object[] { new { code = "UNIT_001" } } } });
			m_api = new FakeApi((path, body) => Ok(new Dictionary<string, object> { { "zipped_masters", zipped } }));
			MasterResponse got = null;
			StringWriter log = new StringWriter();
			TextWriter console = Console.Out;
			// Console output is captured so the test can check that no "[exception]" line was
			// written; the finally block restores it even when the wait fails.
			Console.SetOut(log);
			try
			{
				Server.Instance.Master(() => { }, res => { got = res; });
				Assert.True(Player.RunUntil(() => got != null, 10f));
			}
			finally
			{
				Console.SetOut(console);
			}
			Assert.Equal("UNIT_001", MstUnit.FindByCode("UNIT_001").Code);
			Assert.DoesNotContain("[exception]", log.ToString());
		}

		[Fact]
		public void ServerTimeInAResponseAdjustsServerDate()
		{
			// Syncing ServerDate to local time first means the only offset comes from server_time,
			// which is three days ahead, so ServerDate.Now should lead DateTime.Now by about 72
			// hours.
			ServerDate.Instance.Adjust(DateTime.Now);
			string serverTime = DateTime.Now.AddDays(3).ToString("yyyy-MM-ddTHH:mm:ss");
			m_api = new FakeApi((path, body) => Response(1, 0, new Dictionary<string, object> { { "new_play", true } }, serverTime));
			bool resolved = false;
			Server.Instance.UsersInit().Then(res => { resolved = true; });
			Assert.True(Player.RunUntil(() => resolved, 10f));
			Assert.InRange((ServerDate.Now - DateTime.Now).TotalHours, 71.9, 72.1);
		}

		[Fact]
		public void ApShortOnQuestStartReachesTheCallerWithItsCode()
		{
			m_api = new FakeApi((path, body) => Response(0, Server.ERR_AP_NOT_SUFFICIENT, null));
			Exception error = null;
			Server.Instance.QuestsStart("quest-1", 1, 0).Catch(e => { error = e; });
			Assert.True(Player.RunUntil(() => error != null, 10f));
			Server.ServerError serverError = Assert.IsType<Server.ServerError>(error);
			Assert.Equal(Server.ERR_AP_NOT_SUFFICIENT, serverError.errorCode);
			// An AP shortfall reaches the caller's Catch as a ServerError and shows no retry
			// dialog.
			Assert.Null(UnityEngine.Object.FindObjectOfType<YesNoDialog>());
		}

		[Fact]
		public void AnotherServerErrorOnQuestStartOffersARetryThatSendsAgain()
		{
			// Every reply is error 703, so the retry sends again and receives 703 once more; the
			// promise must then have neither resolved nor rejected.
			m_api = new FakeApi((path, body) => Response(0, 703, null));
			bool settled = false;
			Server.Instance.QuestsStart("quest-1", 1, 0).Then(res => { settled = true; }).Catch(e => { settled = true; });
			Assert.True(Player.RunUntil(() => UnityEngine.Object.FindObjectOfType<YesNoDialog>() != null, 10f));
			YesNoDialog dialog = UnityEngine.Object.FindObjectOfType<YesNoDialog>();
			Assert.Contains("703", dialog.Description);
			dialog.m_yesButton.gameObject.SendMessage("OnClick");
			Assert.True(Player.RunUntil(() => m_api.Count("/api/quests/start.mpac") == 2, 10f));
			Assert.False(settled);
		}

		[Theory]
		[InlineData(1, true)]
		[InlineData(3, false)]
		public void DatabaseErrorIsSentAgainUpToThreeTimes(int failures, bool reachesCallback)
		{
			int sent = 0;
			// Worked cases: with failures=1 the first reply fails and the second succeeds, giving
			// sent=2=min(2,3); with failures=3 all three fail, giving sent=3=min(4,3), and the
			// communication error dialog appears.
			m_api = new FakeApi((path, body) => ++sent <= failures
				? Response(0, Server.ERR_MY_SQL_CONNECTION_FAILED, null)
				: Ok(new Dictionary<string, object> { { "name", "Alice" } }));
			UserInfoResponse got = null;
			Server.Instance.UserInfo(res => { got = res; });
			Player.RunUntil(() => got != null || UnityEngine.Object.FindObjectOfType<YesNoDialog>() != null, 30f);
			Assert.Equal(Math.Min(failures + 1, 3), sent);
			Assert.Equal(reachesCallback, got != null);
			if (!reachesCallback)
			{
				Assert.Equal("通信エラー", UnityEngine.Object.FindObjectOfType<YesNoDialog>().Title);
			}
		}

		[Fact]
		public void MaintenanceAnswerFromAliveSendsThePlayerToTheMaintenanceScene()
		{
			// The alive check answers 599 and every other path answers 503.
			m_api = new FakeApi((path, body) => path == "/alive" ? 599 : 503);
			LoadCommonUI();
			Server.Instance.UserInfo(res => { });
			Assert.True(Player.RunUntil(() => Application.loadedLevelName == "Maintenance", 10f));
			// The info request is sent only once before the Maintenance scene loads.
			Assert.Equal(1, m_api.Count("/api/users/info.mpac"));
		}

		[Fact]
		public void StoreCodeSendsThePlayerToTheTitleWithoutTheCallback()
		{
			// Error 801 sends the player to the Title scene without a dialog and without calling
			// the caller's callback.
			m_api = new FakeApi((path, body) => Response(0, 801, null));
			LoadCommonUI();
			bool called = false;
			Server.Instance.UserInfo(res => { called = true; });
			Assert.True(Player.RunUntil(() => Application.loadedLevelName == "Title", 10f));
			Assert.False(called);
			Assert.Null(UnityEngine.Object.FindObjectOfType<YesNoDialog>());
		}
	}
}
