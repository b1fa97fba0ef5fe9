// The game server's stand-in: the console entry. Listens at the port of the api_server that
// Resources/Config/Overrides.json names for its "use" environment (or the port given as the
// first argument) until Ctrl+C.
using System;
using System.IO;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public const int DEFAULT_PORT = 8300;

		public static int Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : ConfiguredPort();
			var server = new StandInServer();
			server.Start(port);
			Console.WriteLine("[GameServer] listening on http://127.0.0.1:{0}/ (master version {1})", port, server.Masters.MasterVersion);
			// 標準入力は読まない（"dotnet run --project stubs/GameServer &" で裏に回しても止まらないように）
			var stop = new ManualResetEvent(false);
			Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
			stop.WaitOne();
			server.Stop();
			return 0;
		}

		/// <summary>
		/// Overrides.json の "use" の環境の api_server のポート。ファイルがなければ
		/// ServerInfo.LoadConfigOverride が読む形で DEFAULT_PORT のものを作る。
		/// </summary>
		public static int ConfiguredPort()
		{
			var path = OverridesPath();
			if (!File.Exists(path))
			{
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				var host = "http://127.0.0.1:" + DEFAULT_PORT;
				File.WriteAllText(path, "{\n\t\"use\": \"local\",\n\t\"local\": {\n\t\t\"api_server\": \"" + host + "\",\n\t\t\"cdn_server\": \"" + host + "/\"\n\t}\n}\n");
				return DEFAULT_PORT;
			}
			var json = JsonNode.Parse(File.ReadAllText(path));
			var env = (string)json["use"];
			return new Uri((string)json[env]["api_server"]).Port;
		}

		/// <summary>
		/// リポジトリの Resources/Config/Overrides.json（上へ辿って探す）、なければ出力先のもの。
		/// </summary>
		private static string OverridesPath()
		{
			var relative = Path.Combine("Resources", "Config", "Overrides.json");
			for (var dir = new DirectoryInfo(Directory.GetCurrentDirectory()); dir != null; dir = dir.Parent)
			{
				if (File.Exists(Path.Combine(dir.FullName, "Game.csproj")))
				{
					return Path.Combine(dir.FullName, relative);
				}
			}
			return Path.Combine(AppContext.BaseDirectory, relative);
		}
	}
}
