// The game server's stand-in: the request dispatcher. A table maps each API path that Server
// calls to its request class, its response class and a short handler; the handlers (Api.*.cs)
// build the data part from the player's state and change the state as the request says.
using System;
using System.Collections.Generic;
using System.Linq;
using Belrador.System.API;
using Belrador.System.API.Common;
using Belrador.System.API.Internal;
using Belrador.System.Crypt;
using MsgPack;

namespace GameServer
{
	/// <summary>
	/// 要求を満たせないとき、Server の定めるエラーコードで答える。
	/// </summary>
	public class ApiError : Exception
	{
		public int Code;

		public ApiError(int code, string message) : base(message)
		{
			Code = code;
		}
	}

	public partial class Api
	{
		// Server の定めるエラーコード
		public const int ERR_NO_CRYSTAL = 701;
		public const int ERR_AP_NOT_SUFFICIENT = global::Server.ERR_AP_NOT_SUFFICIENT;
		public const int ERR_NOT_FOUND = 406;
		public const int ERR_LIMIT_OVER = 610;
		// Server が特に扱わないもの（再試行・中断のダイアログになる）
		public const int ERR_BAD_REQUEST = 400;
		public const int ERR_BAD_SIGNATURE = 403;
		public const int ERR_INVITE_CODE = 404;
		public const int ERR_SHORT = 705;

		private class Route
		{
			public Type Request;
			public Type Response;
			public Func<APIRequest, object> Handle;
		}

		private Dictionary<string, Route> m_routes = new Dictionary<string, Route>();
		private ObjectPacker m_packer = new ObjectPacker(true);

		public PlayerState State { get; private set; }
		public Masters Masters { get; private set; }

		/// <summary>
		/// 答えている要求を送った端末の ID（X-Client-Id ヘッダ）
		/// </summary>
		private string m_clientId;

		public Api(PlayerState state, Masters masters)
		{
			State = state;
			Masters = masters;
			AddUserRoutes();
			AddItemRoutes();
			AddUnitRoutes();
			AddQuestRoutes();
			AddRankingRoutes();
			AddRaidRoutes();
			AddGachaShopRoutes();
			AddSocialRoutes();
			AddOtherRoutes();
		}

		/// <summary>
		/// path（"users/info" など）の要求 body に、端末 clientId からのものとして答える。知らない path は null。
		/// </summary>
		public byte[] Answer(string path, byte[] body, string clientId = null)
		{
			Route route;
			if (!m_routes.TryGetValue(path, out route))
			{
				return null;
			}
			var request = (APIRequest)m_packer.Unpack(route.Request, body);
			var response = new Dictionary<string, object>();
			lock (State)
			{
				m_clientId = clientId;
				// エラーなら途中までの変更を捨てる
				var snapshot = State.Snapshot();
				try
				{
					CheckSignature(request);
					response["data"] = route.Handle(request);
					response["head"] = Head(1, 0, null);
				}
				catch (ApiError e)
				{
					State.Restore(snapshot);
					response["head"] = Head(0, e.Code, e.Message);
					response["data"] = null;
				}
				catch (Exception)
				{
					State.Restore(snapshot);
					throw;
				}
				// クライアントの応答クラスに通してから送る（クラスに無いキーは落ちる）。
				// data が状態のオブジェクトそのものでも、ここで写しになる。
				var typed = m_packer.Unpack(route.Response, m_packer.Pack(response));
				return m_packer.Pack(typed);
			}
		}

		private object Head(int status, int errorCode, string message)
		{
			return new {
				status = status,
				error_code = errorCode,
				message = message,
				server_time = PlayerState.Now(),
				version = new { master_version = Masters.MasterVersion, period_master_version = Masters.PeriodMasterVersion },
			};
		}

		/// <summary>
		/// 署名つきの要求は、署名をレスポンス用の鍵（秘密鍵）で復号し、発行したトークンと比べる。
		/// 登録だけは、ほかの端末の new_play に発行したトークンでもよい。
		/// </summary>
		private void CheckSignature(APIRequest request)
		{
			var signed = request as APIRequestWithSign;
			if (signed == null)
			{
				return;
			}
			string token = null;
			try
			{
				token = signed.signature == null ? null : RSA.decrypt(signed.signature);
			}
			catch (Exception)
			{
			}
			if (token == null || (token != State.user_token && !(request is UserRegistRequest && token == State.new_play_token)))
			{
				throw new ApiError(ERR_BAD_SIGNATURE, "署名が正しくありません。");
			}
		}

		private void On<TReq, TRes>(string path, Func<TReq, object> handle) where TReq : APIRequest where TRes : APIResponse
		{
			m_routes[path] = new Route { Request = typeof(TReq), Response = typeof(TRes), Handle = r => handle((TReq)r) };
		}

		/// <summary>
		/// 引数のない署名つきの要求
		/// </summary>
		private void On<TRes>(string path, Func<object> handle) where TRes : APIResponse
		{
			On<EmptyRequestWithSign, TRes>(path, r => handle());
		}

		/// <summary>
		/// 条件を満たさなければ code のエラーにする。
		/// </summary>
		private static void Require(bool condition, int code, string message)
		{
			if (!condition)
			{
				throw new ApiError(code, message);
			}
		}
	}
}
