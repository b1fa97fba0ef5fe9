/*
 * Parses a server-status JSON document with MiniJSON into a client hash and a nested server block.
 * The block's numeric "status" value is cast to Statuses. DefaultServerStatus reads only the
 * "server" block, so its clientHash stays null.
 */
namespace Belrador.System.ServerStatus
{
	public class ServerStatus
	{
		public enum Statuses
		{
			Maintenance = 0,    // メンテナンス中
			Running = 1,        // 稼働中
			InReview = 2,       // レビュー中
		}

		public string clientHash;

		public ServerStatusInfo server;

		public ServerStatus()
		{
		}

		/// <summary>
		/// The dictionary indexer is used directly, so a missing "client-hash" or "server" key
		/// throws, as does JSON that is not an object.
		/// </summary>
		public ServerStatus(string json)
		{
			var data = MiniJSON.Json.Deserialize(json) as global::System.Collections.Generic.Dictionary<string, object>;

			clientHash = data["client-hash"] as string;
			server = new ServerStatusInfo(data["server"]);
		}

		public class ServerStatusInfo
		{
			public Statuses status;

			public ServerStatusInfo()
			{
			}

			public ServerStatusInfo(object obj)
			{
				var data = obj as global::System.Collections.Generic.Dictionary<string, object>;
				// The boxed number is unboxed as long before the enum cast. For example, a status
				// of 2 becomes InReview.
				status = (Statuses)(long)data["status"];
			}
		}
	}

	public class DefaultServerStatus : ServerStatus
	{
		public DefaultServerStatus(string json)
		{
			var data = MiniJSON.Json.Deserialize(json) as global::System.Collections.Generic.Dictionary<string, object>;			
			server = new DefaultServerStatusInfo(data["server"]);
		}

		public class DefaultServerStatusInfo : ServerStatusInfo
		{
			public DefaultServerStatusInfo(object obj)
			{
				var data = obj as global::System.Collections.Generic.Dictionary<string, object>;
				status = (Statuses)(long)data["status"];
			}
		}
	}
}
