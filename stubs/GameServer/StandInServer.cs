// The game server's stand-in: an HttpListener on 127.0.0.1 that answers the client's API posts
// (/api/<path>.mpac), /alive and the CDN paths, with one player's state kept in memory.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace GameServer
{
	/// <summary>
	/// サーバのスタンドイン。Start(port) で待ち受けを始め、Stop() で止める。
	/// テストは同じプロセスで new StandInServer().Start(0)（空いているポート）として使い、State を読む。
	/// </summary>
	public class StandInServer
	{
		private HttpListener m_listener;
		private Api m_api;
		private Cdn m_cdn;
		private int m_port;

		/// <summary>
		/// 実行ファイルの隣の seed.json と masters/ から始める。
		/// </summary>
		public StandInServer() : this(PlayerState.Load(Path.Combine(AppContext.BaseDirectory, "seed.json")), Masters.Load(Path.Combine(AppContext.BaseDirectory, "masters")))
		{
		}

		public StandInServer(PlayerState state, Masters masters)
		{
			m_api = new Api(state, masters);
			m_cdn = new Cdn();
		}

		/// <summary>
		/// プレイヤーの状態。応答を組み立てる間はこのオブジェクトをロックするので、
		/// 読む側も lock (State) すれば書きかけを見ない。
		/// </summary>
		public PlayerState State { get { return m_api.State; } }

		public Masters Masters { get { return m_api.Masters; } }

		public int Port { get { return m_port; } }

		/// <summary>
		/// 127.0.0.1:port で待ち受けを始め、そのポートを返す。0 なら空いているポートを選ぶ。
		/// </summary>
		public int Start(int port)
		{
			m_port = port > 0 ? port : FreePort();
			m_listener = new HttpListener();
			m_listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", m_port));
			m_listener.Start();
			var listener = m_listener;
			Task.Run(() => Listen(listener));
			return m_port;
		}

		public void Stop()
		{
			if (m_listener != null)
			{
				m_listener.Close();
				m_listener = null;
			}
		}

		private static int FreePort()
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			var port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		private async Task Listen(HttpListener listener)
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = await listener.GetContextAsync();
				}
				catch (Exception)
				{
					// Stop() で閉じた
					return;
				}
				var _ = Task.Run(() => Answer(context));
			}
		}

		private void Answer(HttpListenerContext context)
		{
			var response = context.Response;
			try
			{
				// "http://host:port//Bootstrap/..." のような重なった / は1つにする
				var path = context.Request.Url.AbsolutePath;
				while (path.Contains("//"))
				{
					path = path.Replace("//", "/");
				}
				byte[] body;
				using (var input = new MemoryStream())
				{
					context.Request.InputStream.CopyTo(input);
					body = input.ToArray();
				}
				byte[] output;
				string contentType;
				int status = 200;
				if (path == "/alive")
				{
					output = new byte[0];
					contentType = "text/plain";
				}
				else if (path.StartsWith("/api/") && path.EndsWith(".mpac"))
				{
					output = m_api.Answer(path.Substring("/api/".Length, path.Length - "/api/".Length - ".mpac".Length), body, context.Request.Headers["X-Client-Id"]);
					contentType = "application/x-mpac";
					if (output == null)
					{
						status = 404;
						output = new byte[0];
					}
				}
				else
				{
					output = m_cdn.Answer(path.TrimStart('/'), out contentType);
					if (output == null)
					{
						status = 404;
						output = new byte[0];
						contentType = "text/plain";
					}
				}
				Log(context.Request.HttpMethod + " " + path + " -> " + status);
				response.StatusCode = status;
				response.ContentType = contentType;
				response.ContentLength64 = output.Length;
				response.OutputStream.Write(output, 0, output.Length);
			}
			catch (Exception e)
			{
				Log("error: " + e);
				try
				{
					response.StatusCode = 500;
				}
				catch (Exception)
				{
				}
			}
			finally
			{
				try
				{
					response.Close();
				}
				catch (Exception)
				{
				}
			}
		}

		/// <summary>
		/// 受けた要求の記録。null なら書かない。
		/// </summary>
		public static TextWriter LogWriter = Console.Out;

		private static void Log(string line)
		{
			var writer = LogWriter;
			if (writer != null)
			{
				writer.WriteLine("[GameServer] " + line);
			}
		}
	}
}
