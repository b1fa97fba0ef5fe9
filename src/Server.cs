using UnityEngine;
using System;
using System.Linq;
using System.IO;
using System.Net;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using RSG;
using Belrador.System.API;
using Belrador.System.API.Common;
using Belrador.System.API.Internal;
using Belrador.System.Exception;
using MsgPack;
using Debug = UnityEngine.Debug;
using Belrador.System;

/// <summary>	APIサーバとの通信を担うクラス。	</summary>
public class Server : MonoBehaviour
{
	//*********************************************************************************
	//  定数
	//*********************************************************************************
	// API　エラーコード
	// スタミナが足りない
	public const int ERR_AP_NOT_SUFFICIENT = 702;
	// 内部エラー
	public const int ERR_MY_SQL_CONNECTION_FAILED = 1000;

	//*********************************************************************************
	//  レイド関連
	//*********************************************************************************
	public const int ERR_RAID_INVALID = 1100;				// 出撃できないレイドである
	public const int ERR_RAID_ALREADY_DEFEATED = 1101;		// レイドはすでに討伐済み
	public const int ERR_RAID_TIMEOVER = 1102;				// レイドの出撃期間を過ぎている
	public const int ERR_RAID_MEMBER_FULL = 1103;			// レイドの参加メンバーが上限を超えている
	public const int ERR_RAID_ALREADY_REQUESTED_TO_FRIEND = 1104;	// フレンドに救助申請済み
	public const int ERR_RAID_ALREADY_REQUESTED_TO_ALL = 1105;		// 全体に救助申請済み
	public const int ERR_RAID_REQUEST_NOT_FOUND = 1106;		// 救助申請が見つからない
	/// <summary>
	/// QuestsStart uses ERR_RAID_INVALID and ERR_RAID_BATTLE_NOT_JOINED as the bounds of one
	/// inclusive range, so every code from 1100 to 1107 rejects its promise. A new raid code
	/// outside those bounds would get the retry/abort dialog instead.
	/// </summary>
	public const int ERR_RAID_BATTLE_NOT_JOINED = 1107;		// レイドバトルに参加していない

	//*********************************************************************************
	//  ガチャタイプ
	//*********************************************************************************
	/// <summary>	ユニット・ガチャ。	</summary>
	public const string GACHA_TYPE_UNIT = "unit";
	/// <summary>	フレンドガチャ。	</summary>
	public const string GACHA_TYPE_FRIEND = "friend";
	/// <summary>	武器ガチャ。	</summary>
	public const string GACHA_TYPE_WEAPON = "weapon";
	/// <summary>	イベントガチャ。	</summary>
	public const string GACHA_TYPE_EVENT = "event";
	/// <summary>	特殊ガチャ。	</summary>
	public const string GACHA_TYPE_SPECIAL = "special";

	/// <summary>	接続エラーか、サーバーエラーが発生したことを表す。	</summary>
	public class ServerError : ApplicationError{
		/// <summary>
		/// Holds the error_code from the response head, as passed to the error function, so promise
		/// consumers can branch on values such as ERR_AP_NOT_SUFFICIENT after a QuestsStart
		/// rejection.
		/// </summary>
		public int errorCode;

		public ServerError(string message, int code) : base(message){
			this.errorCode = code;
		}
	}

	/// <summary>
	/// One shared instance serves every endpoint that sends no parameters; no endpoint sets fields
	/// on it.
	/// </summary>
	private readonly EmptyRequest EMPTY_REQUEST = new EmptyRequest();
	/// <summary>
	/// The signed empty request is shared too. SendRequest calls SetSignature on a request only
	/// when it is an APIRequestWithSign, and it does so on every send, so each call signs this
	/// object again before packing.
	/// </summary>
	private readonly EmptyRequestWithSign EMPTY_REQUEST_WITH_SIGN = new EmptyRequestWithSign();

	/// <summary>	Server.Instanceをset可能にしたtype。	</summary>
	protected Server(){
	}

	/// <summary>	Serverシングルトンクラスのインスタンス。	</summary>
	private static Server m_instance;

	/// <summary>
	/// The static constructor runs once, before the first access to any Server member, so
	/// SQLiteUtil.Init has completed before an instance is found or created.
	/// </summary>
	static Server(){
		SQLiteUtil.Init();
	}

	/// <summary>	Serverシングルトンクラスのインスタンスを取得する(GameObjectに付加することを期待する)。	</summary>
	public static Server Instance{
		get{
			// Resolution order is the cached field, then any Server already in the loaded scenes,
			// then a newly generated GameObject. Only the generated container is marked
			// DontDestroyOnLoad, so it and the coroutines running on it outlive scene loads; a
			// Server found in a scene keeps that scene's lifetime.
			if(m_instance == null){
				m_instance = FindObjectOfType<Server>();

				if(m_instance == null){
					// This exact name is what SetInstance searches for, so renaming it here breaks
					// SetInstance.
					GameObject container = new GameObject("_Server (Generated)");
					m_instance = container.AddComponent<Server>();
					UnityEngine.Object.DontDestroyOnLoad(container);
				}
				DebugCommon.Trace("Server instance: " + m_instance);
			}
			return m_instance;
		}
	}

	/// <summary>	Serverのインスタンスを指定する。	</summary>
	/// <remarks>
	///		Server.Instanceするとデフォルトで生成されるので、開発中はEditorかテストコードのAwakeなどのタイミングで使用する。
	///	</remarks>
	public static void SetInstance<T>() where T : Server{
		// GameObject.Find needs the container that Instance generated, so Instance must have been
		// read first. The T component is added beside the existing Server, and m_instance then
		// points at the new one, so later calls reach T's overrides such as SendRequest.
		var container = GameObject.Find("_Server (Generated)");
		m_instance = container.AddComponent<T>();
	}

	/// <summary>	/users/initをPostする。	</summary>
	public IPromise<UserInitResponse> UsersInit(){
		// The promise resolves with the whole response. No connecting panel appears because the
		// request is sent with silently set to true.
		var promise = new global::RSG.Promise<UserInitResponse>();
		// On a server error, DefaultErrorFunc's dialog OK runs a brand-new UsersInit and pipes its
		// outcome into this same promise. The caller therefore sees only the result of the last
		// attempt, and nothing in this method rejects the promise directly.
		var cr = SendRequest<EmptyRequest, UserInitResponse>(
			path: "/api/users/init.mpac",
			param: EMPTY_REQUEST,
			callback: res =>
			{
				if(!res.data.new_play)
				{
					// 新規ユーザーでないならユーザートークンを設定する。
					// 新規ユーザーの場合にここでユーザートークンを更新してしまうと他のアカウントを引き継げないため、ユーザートークンは更新しない。
					ClientInfo.UserToken.Value = res.data.DecryptedUserToken;
					DebugCommon.Trace("user_token updated");
				}
				// The promise resolves for new and returning players alike; callers read
				// res.data.new_play to choose the next step, and the token has only been stored in
				// the returning case.
				promise.Resolve(res);
			},
			errorFunc: DefaultErrorFunc(() => { UsersInit().Then(r => promise.Resolve(r)).Catch(e => promise.Reject(e)); }),
			silently: true);
		// SendRequest does not reach its first callback before yielding on the WWW download, so
		// the returned promise is still pending when this method returns.
		StartCoroutine(cr);
		return promise;
	}

	/// <summary>	/users/new_playをpostする。	</summary>
	public IPromise<UserNewPlayResponse> UserNewPlay(){
		var promise = new RSG.Promise<UserNewPlayResponse>();
		var cr = SendRequest<EmptyRequest, UserNewPlayResponse>(
			path: "/api/users/new_play.mpac",
			param: EMPTY_REQUEST,
			callback: res =>
			{
				// Unlike UsersInit, new_play stores its decrypted token unconditionally, replacing
				// whatever ClientInfo.UserToken held before the promise resolves.
				ClientInfo.UserToken.Value = res.data.DecryptedUserToken;
				promise.Resolve(res);
			},
			errorFunc: DefaultErrorFunc(() => { this.UserNewPlay().Then(r => promise.Resolve(r)).Catch(e => promise.Reject(e)); }),
			silently: true);
		StartCoroutine(cr);
		return promise;
	}

	/// <summary>	/usr/registをPostする。	</summary>
	public IPromise<UserRegistResponse> UserRegist(string name, string mstPrincessCode, string inviteCode, string pmangUserId){
		var promise = new RSG.Promise<UserRegistResponse>();
		var req = new UserRegistRequest();
		// SetParam packs the name, the master princess code, the invite code and the user id into
		// the request model in that order.
		req.SetParam(name, mstPrincessCode, inviteCode, pmangUserId);
		var cr = SendRequest<UserRegistRequest, UserRegistResponse>(
			path:"/api/users/regist.mpac",
			param:req,
			callback: (response) => {
				promise.Resolve(response);
			},
			errorFunc: (errorMsg, errCode) => {
				// Server errors are not retried here: the promise is rejected with a ServerError
				// carrying the message and code, and the caller decides what to show. Connection
				// failures still go through SendRequest's own dialog, whose retry reuses these
				// same callbacks.
				promise.Reject(new ServerError(errorMsg, errCode));
			},
			silently:false);
		StartCoroutine(cr);
		return promise;
	}

	/// <summary>	/users/device_infoをPostする。	</summary>
	public void UserDeviceInfo(string pmangUserId, Action<EmptyResponse> callbackFunc, Action abortFunc){
		var req = new UserDeviceInfoRequest();
		req.SetParam(pmangUserId);
		// This is the common pattern for callback-style endpoints. RetryOrAbortFunc turns any
		// server error into a retry/abort dialog. Retry calls this same method again with the
		// original arguments, building a fresh request and coroutine, and abort runs abortFunc as
		// passed by the caller.
		var cr = SendRequest<UserDeviceInfoRequest, EmptyResponse>(
			path: "/api/users/device_info.mpac",
			param: req,
			callback: callbackFunc,
			errorFunc: RetryOrAbortFunc(() => { this.UserDeviceInfo(pmangUserId, callbackFunc, abortFunc); }, abortFunc),
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/users/infoをpostする。	</summary>
	public void UserInfo(Action<UserInfoResponse> callbackFunc, Action abortFunc = null){
		DebugCommon.Trace("*** UserStatus");
		// Before the caller sees the response, the success handler calls PrepareStaminaCalc on its
		// data, so code inside callbackFunc can rely on the stamina values already being set up.
		var cr = SendRequest<EmptyRequestWithSign, UserInfoResponse>(
			path: "/api/users/info.mpac",
			param: EMPTY_REQUEST_WITH_SIGN,
			callback: (res) => {
					// 体力回復量計算に必要な値をセット
					res.Data.PrepareStaminaCalc();

					// Userデータを元にclientInfoを更新
					callbackFunc(res);
				},
			errorFunc: RetryOrAbortFunc(() => { this.UserInfo(callbackFunc, abortFunc); }, abortFunc),
			silently: false);

		StartCoroutine(cr);
	}

	/// <summary>	/users/login_bonusをpostする。	</summary>
	public void UserLoginBonus(Action<UserLoginBonusResponse> callbackFunc, Action abortFunc = null)
	{
		// The princess storehouse cache is cleared before callbackFunc runs, so anything the
		// callback reads from that cache is loaded again instead of using counts from before the
		// bonus.
		var cr = SendRequest<EmptyRequestWithSign, UserLoginBonusResponse>(
			path:"/api/users/login_bonus.mpac",
			param:EMPTY_REQUEST_WITH_SIGN,
			callback:(res) => {
				// キャッシュのプリンセス数等が減っているかもしれないのでクリアする
				DataManager.Instance.ClearPrincessStorehouseCache();

				// Userデータを元にclientInfoを更新
				callbackFunc(res);
			},
			errorFunc: RetryOrAbortFunc(() => { this.UserLoginBonus(callbackFunc, abortFunc);}, abortFunc),
			silently: false);

		StartCoroutine(cr);
	}

	/// <summary>	/users/updateをpostする。	</summary>
	public void UserUpdate(string userName, string userComment, Action<EmptyResponse> callbackFunc, Action abortFunc = null){
		var req = new UserUpdateRequest();
		req.SetParam(userName, userComment);
		// The request carries both the name and the comment on every call; SetParam receives them
		// together even when only one of them changed.
		var cr = SendRequest<UserUpdateRequest, EmptyResponse>(
			path: "/api/users/update.mpac",
			param: req,
			callback: callbackFunc,
			errorFunc: RetryOrAbortFunc(() => { this.UserUpdate(userName, userComment, callbackFunc, abortFunc); }, abortFunc),
			silently: false);

		StartCoroutine(cr);
	}

	/// <summary>	/princess/lordをpostする。	</summary>
	public void PrincessesLord(Action<PrincessesLordResponse> callbackFunc, Action abortFunc = null){
		// The response is passed straight through; no cache is touched on success.
		var cr = SendRequest<EmptyRequestWithSign, PrincessesLordResponse>(
			path: "/api/princesses/lord.mpac",
			param: EMPTY_REQUEST_WITH_SIGN,
			callback: callbackFunc,
			errorFunc: RetryOrAbortFunc(() => { this.PrincessesLord(callbackFunc, abortFunc); }, abortFunc),
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/princesses/storehouseをpostする。	</summary>
	public void PrincessesStorehouse(Action<PrincessesStorehouseResponse> callbackFunc, Action abortFunc = null){
		var cr = SendRequest<EmptyRequestWithSign, PrincessesStorehouseResponse>(
			path: "/api/princesses/storehouse.mpac",
			param: EMPTY_REQUEST_WITH_SIGN,
			callback: res => {
				// EquipmentHistory is seeded from the storehouse only while it is empty. Example:
				// history empty and the response lists items A and B, so AddEquipped receives [A,
				// B]; a later fetch listing A, B and C adds nothing because Count is no longer 0.
				if (EquipmentHistory.Count == 0) {
					var codes = Array.ConvertAll(res.Data, (PrincessesStorehouseResponse.PrincessItemInfo info) => info.MstItemCode);
					EquipmentHistory.AddEquipped(codes);
				}
				// The storehouse cache is replaced with the fresh data after the history seeding
				// and before callbackFunc, so the callback reads the new list from DataManager.
				DataManager.Instance.SetPrincessStorehouseCache(res.Data);
				callbackFunc(res);
			},
			errorFunc: RetryOrAbortFunc(() => { this.PrincessesStorehouse(callbackFunc, abortFunc); }, abortFunc),
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/princess/equipをpostする。	</summary>
	public void PrincessesEquip(PrincessEquipment equipment, Action<PrincessesEquipResponse> callbackFunc, Action abortFunc = null){
		var req = new PrincessesEquipRequest();
		req.SetParam(equipment);
		var cr = SendRequest<PrincessesEquipRequest, PrincessesEquipResponse>(
			path: "/api/princesses/equip.mpac",
			param: req,
			callback: res => {
				// The cached user's Princess is replaced with the server copy before the callback,
				// so callbackFunc sees the equipped state. This assumes DataManager.Instance.User
				// is already loaded.
				DataManager.Instance.User.Princess = res.Data.Princess;
				callbackFunc(res);
			},
			errorFunc: RetryOrAbortFunc(() => { this.PrincessesEquip(equipment, callbackFunc, abortFunc); }, abortFunc),
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/princess/temperをpostする。	</summary>
	public void PrincessTemper(MstPrincess.FluctuationCause cause, int count, Action<PrincessesTemperResponse> callbackFunc, Action abortFunc = null){
		var req = new PrincessesTemperRequest();
		// The cause enum value and the count are sent as they are; the server returns the
		// resulting temper in res.Data.Temper.
		req.SetParam(cause, count);
		var cr = SendRequest<PrincessesTemperRequest, PrincessesTemperResponse>(
			path: "/api/princesses/temper.mpac",
			param: req,
			callback: res => {
				// The cached temper update is skipped when no user or princess is loaded yet, but
				// callbackFunc still runs. The stored value is index 1 of the returned Temper
				// array, which therefore needs at least two entries.
				if(DataManager.Instance.User != null && DataManager.Instance.User.Princess != null){
					DataManager.Instance.User.Princess.Temper = res.Data.Temper[1];
				}
				callbackFunc(res);
			},
			errorFunc: RetryOrAbortFunc(() => { this.PrincessTemper(cause, count, callbackFunc, abortFunc); }, abortFunc),
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/items/listをpostする。	</summary>
	public void ItemList(Action<ItemListResponse> callbackFunc, Action abortFunc = null){
		// The item list is returned to the caller without being written to any DataManager cache
		// here.
		var cr = SendRequest<EmptyRequestWithSign, ItemListResponse>(
			path: "/api/items/list.mpac",
			param: EMPTY_REQUEST_WITH_SIGN,
			callback: callbackFunc,
			errorFunc: RetryOrAbortFunc(() => { this.ItemList(callbackFunc, abortFunc); }, abortFunc),
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/items/element_piecesをpostする。	</summary>
	public void ItemsElementPieces(Action<ItemElementPiecesResponse> callbackFunc, Action abortFunc = null){
		var cr = SendRequest<EmptyRequestWithSign, ItemElementPiecesResponse>(
			path: "/api/items/element_pieces.mpac",
			param: EMPTY_REQUEST_WITH_SIGN,
			callback: callbackFunc,
			errorFunc: RetryOrAbortFunc(() => { this.ItemsElementPieces(callbackFunc, abortFunc); }, abortFunc),
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/items/evolve_materialsをpostする。	</summary>
	public void ItemsEvolveMaterials(Action<ItemEvolveMaterialsResponse> callbackFunc, Action abortFunc = null)
	{
		var cr = SendRequest<EmptyRequestWithSign, ItemEvolveMaterialsResponse>(
			path: "/api/items/evolve_materials.mpac",
			param: EMPTY_REQUEST_WITH_SIGN,
			callback: callbackFunc,
			errorFunc: RetryOrAbortFunc(() => { this.ItemsEvolveMaterials(callbackFunc, abortFunc); }, abortFunc),
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/items/use_itemをpostする。	</summary>
	public void ItemsUseItem(string code, Action<ItemsUseItemResponse> callbackFunc, Action abortFunc = null){
		var req = new ItemsUseItemRequest();
		req.SetParam(code);
		var cr = SendRequest<ItemsUseItemRequest, ItemsUseItemResponse>(
			path: "/api/items/use_item.mpac",
			param: req,
			callback: res => {
				// Using an item changes the inventory, so the item cache is cleared before
				// callbackFunc rather than updated from the response.
				DataManager.Instance.ClearItemCache();
				callbackFunc(res);
			},
			errorFunc: RetryOrAbortFunc(() => { this.ItemsUseItem(code, callbackFunc, abortFunc); }, abortFunc),
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/units/job_skill_evolveをpostする。	</summary>
	public void SkillItemsUseItem(int unit_id, string material_code, Action<UnitJobSkillEvolveResponse> callbackFunc, Action abortFunc = null){
		var req = new UnitJobSkillEvolveRequest();
		req.SetParam(unit_id, material_code);
		var cr = SendRequest<UnitJobSkillEvolveRequest, UnitJobSkillEvolveResponse>(
			path: "/api/units/job_skill_evolve.mpac",
			param: req,
			callback: res => {
				// Job skill evolution consumes a material item and changes the unit, so both the
				// item cache and the unit list cache are cleared before the callback.
				DataManager.Instance.ClearItemCache();
				DataManager.Instance.ClearUnitListCache();
				callbackFunc(res);
			},
			errorFunc: RetryOrAbortFunc(() => { this.SkillItemsUseItem(unit_id, material_code, callbackFunc, abortFunc); }, abortFunc),
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/units/limit_breakをPostする。	</summary>
	public void LimitBreakUseItem(int unit_id, string material_code, Action<UnitLimitBreakResponse> callbackFunc, Action abortFunc = null){
		var req = new UnitLimitBreakRequset();
		req.SetParam(unit_id, material_code);
		var cr = SendRequest<UnitLimitBreakRequset, UnitLimitBreakResponse>(
			path: "/api/units/limit_break.mpac",
			param: req,
			callback: res =>
			{
				// Limit break consumes a material the same way, so it clears the same two caches
				// in the same order as SkillItemsUseItem.
				DataManager.Instance.ClearItemCache();
				DataManager.Instance.ClearUnitListCache();
				callbackFunc(res);
			},
			errorFunc: RetryOrAbortFunc(() => { this.LimitBreakUseItem(unit_id, material_code, callbackFunc, abortFunc); }, abortFunc),
			silently: false);
		StartCoroutine(cr);
	}


	/// <summary>	/masters.mpacをGETする。	</summary>
	/// <param name="prepareFunc">準備完了時のコールバック。</param>
	/// <param name="callbackFunc">全体に対するコールバック。</param>
	/// <param name="progressFunc">各フェーズごとの進捗度コールバック。</param>
	public void Master(Action prepareFunc, Action<MasterResponse> callbackFunc, Action<string, float> progressFunc = null){
		RuntimeInfo.Init();	// マスタ格納してない状態でこれやらないと、-1扱いになる。
		// The success path has three stages. prepareFunc runs on the main thread inside
		// SendRequest's callback. Unzip and MasterManager.Load run on a background thread through
		// Loom.RunAsync, and progress reports and the final bookkeeping are queued back with
		// Loom.QueueOnMainThread, so ClientInfo and the caller's callback run on the main thread.
		Action<MasterResponse> callback = res => {
			prepareFunc();
			// unzipだけ非同期になるようにする
			Loom.RunAsync(() =>
			{
				DebugCommon.Trace("*** start unzip");
				var unzipped = res.Data.Unzip();
				DebugCommon.Trace("*** finish unzip");
				// Each progress report is queued separately, and the null check on progressFunc
				// happens inside the queued action, so passing no progressFunc is allowed.
				MasterManager.Instance.Load(unzipped, (string title, float progress) =>
				{
					Loom.QueueOnMainThread(() =>
					{
						if(progressFunc != null) {
							progressFunc(title, progress);
						}
					});
				});
				DebugCommon.Trace("**** DataAfter load master");
				Loom.QueueOnMainThread(() =>
				{
					DebugCommon.Trace("**** Queue main thread ");
					// マスターデータに打刻されたバージョンをPlayerPrefsに格納する
					// versionがないことがあるので、その場合は処理しない。
					if(res.head.version != null) {
						// The guard tests the version in the response head, but the value stored
						// is the version read from the unzipped data.
						ClientInfo.MasterVersion.Value = unzipped.Version;
					}
					// The downloaded flag is set whether or not a version was stored, and
					// callbackFunc runs last, so it sees both ClientInfo values already written.
					ClientInfo.IsMasterDownloaded.Value = true;

					callbackFunc(res);
				});
			});
		};

		// DefaultErrorFunc offers only OK, which re-runs Master with the same three callbacks,
		// including RuntimeInfo.Init again; there is no abort path for master download errors.
		var cr = SendRequest<EmptyRequestWithSign, MasterResponse>(
			path: "/api/masters.mpac",
			param: EMPTY_REQUEST_WITH_SIGN,
			callback: callback,
			errorFunc: DefaultErrorFunc(() => { this.Master(prepareFunc, callbackFunc, progressFunc); }),
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/period_masters.mpacをGETする。	</summary>
	/// <param name="prepareFunc">準備完了時のコールバック。</param>
	/// <param name="callbackFunc">全体に対するコールバック。</param>
	/// <param name="progressFunc">各フェーズごとの進捗度コールバック。</param>
	public void PeriodMaster(Action prepareFunc, Action<PeriodMasterResponse> callbackFunc, Action<string, float> progressFunc = null){
		// This follows the same unzip-off-thread, finish-on-main-thread flow as Master, but it
		// skips RuntimeInfo.Init and loads into PeriodMasterManager instead.
		Action<PeriodMasterResponse> callback = res => {
			prepareFunc();
			// unzipだけ非同期になるようにする
			Loom.RunAsync(() =>{
				DebugCommon.Trace("*** start unzip");
				var unzipped = res.Data.Unzip();
				DebugCommon.Trace("*** finish unzip");
				PeriodMasterManager.Instance.Load(unzipped, (string title, float progress) => {
						Loom.QueueOnMainThread(() => {
								if(progressFunc != null) {
									progressFunc(title, progress);
								}
						});
				});
				DebugCommon.Trace("**** DataAfter load master");
				// Unlike Master, the period master version is written without checking
				// res.head.version, and IsMasterDownloaded is not touched.
				Loom.QueueOnMainThread(() => {
					DebugCommon.Trace("**** Queue main thread ");
					// マスターデータに打刻されたバージョンをPlayerPrefsに格納する
					ClientInfo.PeriodMasterVersion.Value = unzipped.Version;
					callbackFunc(res);
				});
			});
		};
		var cr = SendRequest<EmptyRequestWithSign, PeriodMasterResponse>(
			path: "/api/period_masters.mpac",
			param: EMPTY_REQUEST_WITH_SIGN,
			callback: callback,
			errorFunc: DefaultErrorFunc(() => { this.PeriodMaster(prepareFunc, callbackFunc, progressFunc); }),
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/quests/listをpostする。	</summary>
	public void CurrentQuestList(int type, Action<QuestListResponse> callbackFunc, Action abortFunc = null){
		var req = new QuestCurrentListRequest();
		// The quest type is passed as a raw int; the method does not check it.
		req.SetParam(type);
		var cr = SendRequest<QuestCurrentListRequest, QuestListResponse>(
			path: "/api/quests/list.mpac",
			param: req,
			callback: callbackFunc,
			errorFunc: RetryOrAbortFunc(() => { this.CurrentQuestList(type, callbackFunc, abortFunc); }, abortFunc),
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/quests/startをpostする。	</summary>
	public IPromise<QuestStartResponse> QuestsStart(string questCode, int partyIndex, int reinforcementUserId, int? raidId = null){
		var promise = new global::RSG.Promise<QuestStartResponse>();
		var req = new QuestStartRequest();
		req.SetParam(questCode, partyIndex, reinforcementUserId, raidId);
		// Errors are split by code. Codes in the inclusive ranges [702, 702] and [1100, 1107]
		// reject the promise with a ServerError so the caller can handle stamina and raid states.
		// Any other server error shows the retry/abort dialog, where retry chains a new
		// QuestsStart into this promise and abort rejects it with RequestAborted. Example: code
		// 1103 falls in 1100 to 1107 and is rejected as ServerError(message, 1103).
		var cr = SendRequest<QuestStartRequest, QuestStartResponse>(
			path: "/api/quests/start.mpac",
			param: req,
			callback: (res) => {
				promise.Resolve(res);
			},
			errorFunc: RetryOrAbortFunc(() => { this.QuestsStart(questCode, partyIndex, reinforcementUserId, raidId).Then(r => promise.Resolve(r)).Catch(e => promise.Reject(e)); }, () => {  promise.Reject(new RequestAborted()); },
				(string message, int code) => {
						promise.Reject(new ServerError(message, code));
				},
				new int[][]{
						 // スタミナ不足
						 new int[] {  ERR_AP_NOT_SUFFICIENT,  ERR_AP_NOT_SUFFICIENT },
						 // レイド関連
						 new int[] { ERR_RAID_INVALID, ERR_RAID_BATTLE_NOT_JOINED },
				}),
			silently: false);
		StartCoroutine(cr);
		return promise;
	}

	/// <summary>	/quests/endをpostする。	</summary>
	public void QuestsEnd(int battleHistoryId, bool bonusSpeed, bool bonusNoDie, bool bonusMassDefeat, bool bonusSkillFinish, int clearedTime, string[] defeatedEnemies, int remainHp, Action<QuestEndResponse> callbackFunc, Action abortFunc)
	{
		var req = new QuestEndRequest();
		// Bonus flags, cleared time, defeated enemy codes and remaining HP are forwarded in the
		// order SetParam takes them.
		req.SetParam(battleHistoryId, bonusSpeed, bonusNoDie, bonusMassDefeat, bonusSkillFinish, clearedTime, defeatedEnemies, remainHp);
		var cr = SendRequest<QuestEndRequest, QuestEndResponse>(
			path: "/api/quests/end.mpac",
			param: req,
			callback: res =>
			{
				// Clears every cache the quest result can change before the callback: units, rumor
				// quests, princess storehouse, weapons, items and evolve materials.
				DataManager.Instance.ClearUnitListCache();
				DataManager.Instance.ClearRumorQuestCache();
				DataManager.Instance.ClearPrincessStorehouseCache();
				DataManager.Instance.ClearWeaponListCache();
				DataManager.Instance.ClearItemCache();
				DataManager.Instance.ClearEvolveMaterialsCache();
				callbackFunc(res);
			},
			errorFunc: RetryOrAbortFunc(() => { this.QuestsEnd(battleHistoryId, bonusSpeed, bonusNoDie, bonusMassDefeat, bonusSkillFinish, clearedTime, defeatedEnemies, remainHp, callbackFunc, abortFunc); }, abortFunc),
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/quests/statusをpostする。	</summary>
	public void QuestsStatus(Action<QuestStatusResponse> callbackFunc, Action abortFunc = null){
		var cr = SendRequest<EmptyRequestWithSign, QuestStatusResponse>(
			path: "/api/quests/status.mpac",
			param: EMPTY_REQUEST_WITH_SIGN,
			callback: callbackFunc,
			errorFunc: RetryOrAbortFunc(() => { this.QuestsStatus(callbackFunc, abortFunc); }, abortFunc),
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/quests/retireをpostする。	</summary>
	public void QuestsRetire(int battleHistoryId, bool exp , Action<QuestsRetireResponse> callbackFunc, Action abortFunc)
	{
		var req = new QuestsBattleHistoryRequest();
		// The exp flag is forwarded as the second field of the shared battle-history request,
		// which resume, reset, continue and lose also use.
		req.SetParam(battleHistoryId, exp);
		var cr = SendRequest<QuestsBattleHistoryRequest, QuestsRetireResponse>(
			path: "/api/quests/retire.mpac",
			param: req,
			callback: res =>
			{
				// Retire updates the unit list cache in place from the level-up units and rewards
				// instead of clearing it. The other four caches are cleared, and the rumor quest
				// cache is left alone, unlike QuestsEnd.
				DataManager.Instance.UpdateUnitListCache(res.data.level_ups.unit, res.data.rewards);
				DataManager.Instance.ClearPrincessStorehouseCache();
				DataManager.Instance.ClearWeaponListCache();
				DataManager.Instance.ClearItemCache();
				DataManager.Instance.ClearEvolveMaterialsCache();
				callbackFunc(res);
			},
			errorFunc: RetryOrAbortFunc(() => { this.QuestsRetire(battleHistoryId, exp, callbackFunc, abortFunc); }, abortFunc),
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/quests/resumeをpostする。	</summary>
	public void QuestsResume(int battleHistoryId, Action<QuestsContinueResponse> callbackFunc, Action abortFunc = null){
		var req = new QuestsBattleHistoryRequest();
		// Resume sends false in the flag slot that QuestsRetire fills with exp.
		req.SetParam(battleHistoryId, false);
		var cr = SendRequest<QuestsBattleHistoryRequest, QuestsContinueResponse>(
			path: "/api/quests/resume.mpac",
			param: req,
			callback: callbackFunc,
			errorFunc: RetryOrAbortFunc(() => { this.QuestsResume(battleHistoryId, callbackFunc, abortFunc); }, abortFunc),
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/quests/abortをpostする。	</summary>
	public void QuestsAbort(Action<EmptyResponse> callbackFunc, Action abortFunc = null){
		// Aborting a quest sends only the signed empty request and clears no cache on success.
		var cr = SendRequest<EmptyRequestWithSign, EmptyResponse>(
			path: "/api/quests/abort.mpac",
			param: EMPTY_REQUEST_WITH_SIGN,
			callback: callbackFunc,
			errorFunc: RetryOrAbortFunc(() => { this.QuestsAbort(callbackFunc, abortFunc); }, abortFunc),
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/quests/resetをpostする。	</summary>
	public void QuestsReset(int battleHistoryId, Action<QuestsResetResponse> callbackFunc, Action abortFunc = null){
		var req = new QuestsBattleHistoryRequest();
		// Reset sends the same request shape as resume: battle history id plus false.
		req.SetParam(battleHistoryId, false);
		var cr = SendRequest<QuestsBattleHistoryRequest, QuestsResetResponse>(
			path: "/api/quests/reset.mpac",
			param: req,
			callback: callbackFunc,
			errorFunc: RetryOrAbortFunc(() => { this.QuestsReset(battleHistoryId, callbackFunc, abortFunc); }, abortFunc),
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/quests/continueをpostする。	</summary>
	// コンティニューはエラーを除外する為に独自システムを作成
	public void QuestsContinue(int battleHistoryId, Action<QuestsContinueResponse> callbackFunc, Action notCrystalFunc, Action abortFunc = null){
		var req = new QuestsBattleHistoryRequest();
		req.SetParam(battleHistoryId, false);
		var cr = SendRequest<QuestsBattleHistoryRequest, QuestsContinueResponse>(
			path: "/api/quests/continue.mpac",
			param: req,
			callback: callbackFunc,
			errorFunc: RetryOrAbortFunc(() => { this.QuestsContinue(battleHistoryId, callbackFunc, notCrystalFunc, abortFunc); }, abortFunc, notCrystalFunc, 701),
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/quests/loseをpostする。	</summary>
	public void QuestsLose(int battleHistoryId, int remainHp,  Action<QuestsLoseResponse> callbackFunc, Action abortFunc)
	{
		var req = new QuestsBattleHistoryRequest();
		// Lose uses the three-argument SetParam so that remaining HP is added to the
		// battle-history request.
		req.SetParam(battleHistoryId, false, remainHp);
		var cr = SendRequest<QuestsBattleHistoryRequest, QuestsLoseResponse>(
			path: "/api/quests/lose.mpac",
			param: req,
			callback: res =>
			{
				// Handled like QuestsRetire: the unit list cache is patched from level-ups and
				// rewards, and the storehouse, weapon, item and evolve material caches are cleared
				// before the callback.
				DataManager.Instance.UpdateUnitListCache(res.data.level_ups.unit, res.data.rewards);
				DataManager.Instance.ClearPrincessStorehouseCache();
				DataManager.Instance.ClearWeaponListCache();
				DataManager.Instance.ClearItemCache();
				DataManager.Instance.ClearEvolveMaterialsCache();
				callbackFunc(res);
			},
			errorFunc: RetryOrAbortFunc(() => { this.QuestsLose(battleHistoryId,remainHp, callbackFunc, abortFunc); }, abortFunc),
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/quests/section_completeをpostする。	</summary>
	public void QuestsSectionComplete(Action<QuestsSectionCompleteResponse> callbackFunc, Action abortFunc = null){
		// Section completion clears no cache on success.
		var cr = SendRequest<EmptyRequestWithSign, QuestsSectionCompleteResponse>(
			path: "/api/quests/section_complete.mpac",
			param: EMPTY_REQUEST_WITH_SIGN,
			callback: callbackFunc,
			errorFunc: RetryOrAbortFunc(() => { this.QuestsSectionComplete(callbackFunc, abortFunc); }, abortFunc),
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/parties/listをPostする。	</summary>
	public IPromise<PartyListResponse> PartyList(){
		// Promise-style endpoints follow this shape: success resolves, retry chains a new call
		// into the same promise, and abort rejects with RequestAborted so awaiting code is not
		// left pending after the user gives up.
		var promise = new RSG.Promise<PartyListResponse>();
		var cr = SendRequest<EmptyRequestWithSign, PartyListResponse>(
			path: "/api/parties/list.mpac",
			param: EMPTY_REQUEST_WITH_SIGN,
			callback: (res) => {
				promise.Resolve(res);
			},
			errorFunc: RetryOrAbortFunc(() => { this.PartyList().Then(r => promise.Resolve(r)).Catch(e => promise.Reject(e)); }, () => {
				promise.Reject(new RequestAborted());
			}),
			silently: false);
		StartCoroutine(cr);
		return promise;
	}

	/// <summary>	/parties/organizeをPostする。	</summary>
	public void PartyOrganize(Party party, Action<PartyOrganizeResponse> callbackFunc, Action abortFunc = null){
		var req = new PartyOrganizeRequest();
		// Only the party index and member ids are sent; the rest of the Party object stays on the
		// client.
		req.SetParam(party.Index, party.GetMemberIDs());

		var cr = SendRequest<PartyOrganizeRequest, PartyOrganizeResponse>(
			path: "/api/parties/organize.mpac",
			param: req,
			callback: res => {
					callbackFunc(res);
					// Here the unit list cache is cleared only after callbackFunc returns, the
					// reverse of the order most handlers use.
					DataManager.Instance.ClearUnitListCache();
				},
			errorFunc: RetryOrAbortFunc(() => { this.PartyOrganize(party, callbackFunc, abortFunc); }, abortFunc),
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/units/listをPostする。レスポンスをPromiseで返す。	</summary>
	public IPromise<UnitListResponse> UnitList(){
		// Same promise pattern as PartyList, resolving with the unit list response.
		var promise = new RSG.Promise<UnitListResponse>();
		var cr = SendRequest<EmptyRequestWithSign, UnitListResponse>(
			path: "/api/units/list.mpac",
			param: EMPTY_REQUEST_WITH_SIGN,
			callback: (res) => {
				promise.Resolve(res);
			},
			errorFunc: RetryOrAbortFunc(() => { this.UnitList().Then(r => promise.Resolve(r)).Catch(e => promise.Reject(e)); }, () => {
				promise.Reject(new RequestAborted());
			}),
			silently: false);
		StartCoroutine(cr);
		return promise;
	}

	/// <summary>	/units/equipをPostする。	</summary>
	public void UnitEquip(int unitId, int itemId, Action<UnitEquipResponse> callbackFunc, Action abortFunc = null){
		var req = new UnitEquipRequest();
		req.SetParam(unitId, itemId);
		var cr = SendRequest<UnitEquipRequest, UnitEquipResponse>(
			path: "/api/units/equip.mpac",
			param: req,
			callback: res => {
					UnitInfo unit = res.Data.Unit;
					// If the equipped weapon comes back with UnitId <= 0, it is stamped with the
					// unit's own Id. A unit Id <= 0 throws ApplicationError inside the callback,
					// so neither the cache update nor callbackFunc runs. Example: unit Id 42 with
					// weapon UnitId 0 calls UpdateUnitId(42).
					if (unit.WeaponInfo.UnitId <= 0) {
						if (unit.Id <= 0) {
							throw new ApplicationError("ユニットIDが取得できませんでした。 id: " + unit.Id);
						}
						unit.WeaponInfo.UpdateUnitId(unit.Id);
					}

					// The unit list cache is patched from the response, and the weapon list cache
					// is cleared because the weapon's owner changed.
					DataManager.Instance.UpdateUnitListCache(res);
					DataManager.Instance.ClearWeaponListCache();
					callbackFunc(res);
				},
			errorFunc: RetryOrAbortFunc(() => { this.UnitEquip(unitId, itemId, callbackFunc, abortFunc); }, abortFunc),
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/units/equipをPostする。	</summary>
	public void UnitUnequip(int unitId, Action<UnitEquipResponse> callbackFunc, Action abortFunc = null){
		var req = new UnitEquipRequest();
		// Unequip reuses the equip endpoint and request with a null item id; unlike UnitEquip, it
		// does not check the returned weapon's UnitId.
		req.SetParam(unitId, null);
		var cr = SendRequest<UnitEquipRequest, UnitEquipResponse>(
			path: "/api/units/equip.mpac",
			param: req,
			callback: res => {
					DataManager.Instance.UpdateUnitListCache(res);
					DataManager.Instance.ClearWeaponListCache();
					callbackFunc(res);
				},
			errorFunc: RetryOrAbortFunc(() => { this.UnitUnequip(unitId, callbackFunc, abortFunc); }, abortFunc),
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/units/enhanceをPostする。	</summary>
	public void UnitEnhanceWithUnits(int targetUnitID, int[] materialUnitIDs, Action<UnitEnhanceResponse> callbackFunc, Action abortFunc = null)
	{
		var req = new UnitEnhanceRequest();
		// Enumの関係で直接数値で指定
		req.SetParam(targetUnitID, 1, materialUnitIDs, null);
		// The second SetParam argument picks the enhancement source: 1 here with material unit ids
		// and no pieces, and 2 in UnitEnhanceWithElements with null ids and element pieces.
		var cr = SendRequest<UnitEnhanceRequest, UnitEnhanceResponse>(
			path: "/api/units/enhance.mpac",
			param: req,
			callback: res =>
			{
					// The material ids are handed to the cache update together with the response.
					DataManager.Instance.UpdateUnitListCache(res, materialUnitIDs);
					callbackFunc(res);
				},
			errorFunc: RetryOrAbortFunc(() => { this.UnitEnhanceWithUnits(targetUnitID, materialUnitIDs, callbackFunc, abortFunc); }, abortFunc),
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/units/enhanceをPostする。	</summary>
	public void UnitEnhanceWithElements(int targetUnitID, ElementPieces elements, Action<UnitEnhanceResponse> callbackFunc, Action abortFunc = null)
	{
		var req = new UnitEnhanceRequest();
		// Enumの関係で直接数値で指定
		req.SetParam(targetUnitID, 2, null, elements);
		var cr = SendRequest<UnitEnhanceRequest, UnitEnhanceResponse>(
			path: "/api/units/enhance.mpac",
			param: req,
			callback: res =>
			{
					// The cast picks the int[] overload of UpdateUnitListCache; a bare null would
					// be ambiguous if another overload also takes a reference type in that
					// position.
					DataManager.Instance.UpdateUnitListCache(res, (int[])null);
					callbackFunc(res);
				},
			errorFunc: RetryOrAbortFunc(() => { this.UnitEnhanceWithElements(targetUnitID, elements, callbackFunc, abortFunc); }, abortFunc),
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/units/retireをPostする。	</summary>
	public void UnitRetire(int[] retireUnitIDs, int gold, Action<UnitRetireResponse> callbackFunc, Action abortFunc = null){
		var req = new UnitRetireRequest();
		// The gold value computed by the caller is sent with the unit ids.
		req.SetParam(retireUnitIDs, gold);
		var cr = SendRequest<UnitRetireRequest, UnitRetireResponse>(
			path: "/api/units/retire.mpac",
			param: req,
			callback: res => {
				DataManager.Instance.UpdateUnitListCache(res);
				callbackFunc(res);
			},
			errorFunc: RetryOrAbortFunc(() => { this.UnitRetire(retireUnitIDs, gold, callbackFunc, abortFunc); }, abortFunc),
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/units/evolveをpostする。	</summary>
	public void UnitEvolve(int unitId, string mstEvolveRecipeCode, Action<UnitEvolveResponse> callbackFunc, Action abortFunc = null){
		var req = new UnitEvolveRequest();
		req.SetParam(unitId, mstEvolveRecipeCode);
		var cr = SendRequest<UnitEvolveRequest, UnitEvolveResponse>(
			path: "/api/units/evolve.mpac",
			param: req,
			callback: res =>
			{
				// Evolution patches the unit list cache from the response and clears the evolve
				// materials cache, because the recipe consumed materials.
				DataManager.Instance.UpdateUnitListCache(res);
				DataManager.Instance.ClearEvolveMaterialsCache();
				callbackFunc(res);
			},
			errorFunc: RetryOrAbortFunc(()=> { this.UnitEvolve(unitId, mstEvolveRecipeCode, callbackFunc, abortFunc); }, abortFunc),
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/units/protectをpostする。	</summary>
	public void UnitProtect(int unitId, bool isProtect, Action<UnitProtectResponse> callbackFunc, Action abortFunc = null){
		var req = new UnitProtectRequest();
		req.SetParam(unitId, isProtect);
		var cr = SendRequest<UnitProtectRequest, UnitProtectResponse>(
			path: "/api/units/protect.mpac",
			param: req,
			callback: res => {
					// Protect toggling updates the cached unit list from the response before the
					// callback.
					DataManager.Instance.UpdateUnitListCache(res);
					callbackFunc(res);
				},
			errorFunc: RetryOrAbortFunc(() => { this.UnitProtect(unitId, isProtect, callbackFunc, abortFunc); }, abortFunc),
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/reinforcements/listをpostする。	</summary>
	public void ReinforcementsList(Action<ReinforcementsListResponse> callbackFunc, Action abortFunc = null){
		// Reinforcement data is not cached here; each call reaches the server.
		var cr = SendRequest<EmptyRequestWithSign, ReinforcementsListResponse>(
			path: "/api/reinforcements/list.mpac",
			param: EMPTY_REQUEST_WITH_SIGN,
			callback: callbackFunc,
			errorFunc: RetryOrAbortFunc(() => { this.ReinforcementsList(callbackFunc, abortFunc); }, abortFunc),
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/reinforcements/histories.mpacをpostする。	</summary>
	public void ReinforcementsHistories(Action<ReinforcementsHistoriesResponse> callbackFunc, Action abortFunc = null){
		var cr = SendRequest<EmptyRequestWithSign, ReinforcementsHistoriesResponse>(
			path: "/api/reinforcements/histories.mpac",
			param: EMPTY_REQUEST_WITH_SIGN,
			callback: callbackFunc,
			errorFunc: RetryOrAbortFunc(() => { this.ReinforcementsHistories(callbackFunc, abortFunc); }, abortFunc),
			silently: false);
		StartCoroutine(cr);
	}


	/// <summary>	/reinforcements/setをPostする。	</summary>
	public void ReinforcementsSet(int unitId, Action<ReinforcementsSetResponse> callbackFunc, Action abortFunc = null){
		var req = new ReinforcementsSetRequest();
		// Only the unit id is set; the second request parameter is sent as null.
		req.SetParam(unitId, null);
		var cr = SendRequest<ReinforcementsSetRequest, ReinforcementsSetResponse>(
			path: "/api/reinforcements/set.mpac",
			param: req,
			callback: callbackFunc,
			errorFunc: RetryOrAbortFunc(() => { this.ReinforcementsSet(unitId, callbackFunc, abortFunc); }, abortFunc),
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/reinforcements/protectをpostする。	</summary>
	public void ReinforcementsProtect(int supportUserId, bool isProtect, Action<ReinforcementsProtectResponse> callbackFunc, Action abortFunc = null){
		var req = new ReinforcementsProtectRequest();
		// The supporting user's id and the protect flag are sent together.
		req.SetParam(supportUserId, isProtect);
		var cr = SendRequest<ReinforcementsProtectRequest, ReinforcementsProtectResponse>(
			path: "/api/reinforcements/protect.mpac",
			param: req,
			callback: callbackFunc,
			errorFunc: RetryOrAbortFunc(() => { this.ReinforcementsProtect(supportUserId, isProtect, callbackFunc, abortFunc); }, abortFunc),
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/weapons/listを呼ぶ。レスポンスを返すPromiseを返す。	</summary>
	public IPromise<WeaponsListResponse> WeaponsList(){
		// Same promise pattern as PartyList, resolving with the weapon list response.
		var promise = new RSG.Promise<WeaponsListResponse>();
		var cr = SendRequest<EmptyRequestWithSign, WeaponsListResponse>(
			path: "/api/weapons/list.mpac",
			param: EMPTY_REQUEST_WITH_SIGN,
			callback: (res) => {
					promise.Resolve(res);
				},
			errorFunc: RetryOrAbortFunc(() => { this.WeaponsList().Then(r => promise.Resolve(r)).Catch(e => promise.Reject(e)); }, () => {
				promise.Reject(new RequestAborted());
			}),
			silently: false);
		StartCoroutine(cr);
		return promise;
	}

	/// <summary>	/weapons/equipped_listをPostする。	</summary>
	public IPromise<WeaponsEquippedListResponse> WeaponsEquippedList(){
		// Same promise pattern again, for the list of equipped weapons.
		var promise = new RSG.Promise<WeaponsEquippedListResponse>();
		var cr = SendRequest<EmptyRequestWithSign, WeaponsEquippedListResponse>(
			path: "/api/weapons/equipped_list.mpac",
			param: EMPTY_REQUEST_WITH_SIGN,
			callback: (res) => {
					promise.Resolve(res);
				},
			errorFunc: RetryOrAbortFunc(() => { this.WeaponsEquippedList().Then(r => promise.Resolve(r)).Catch(e => promise.Reject(e)); }, () => {
				promise.Reject(new RequestAborted());
			}),
			silently: false);
		StartCoroutine(cr);
		return promise;
	}

	/// <summary>	/weapons/enhanceをpostする。	</summary>
	public void WeaponsEnhanceWithWeapons(int targetWeaponID, int[] materialWeaponIDs, Action<WeaponsEnhanceResponse> callbackFunc, Action abortFunc = null)
	{
		var req = new WeaponsEnhanceRequest();
		// Enumの関係で直接数値で指定
		req.SetParam(targetWeaponID, 1, materialWeaponIDs, null);
		var cr = SendRequest<WeaponsEnhanceRequest, WeaponsEnhanceResponse>(
			path: "/api/weapons/enhance.mpac",
			param: req,
			callback: res =>
			{
					// callbackFunc runs first here, and the unit list update and weapon cache
					// clear follow it, so the callback still sees the caches from before the
					// enhancement.
					callbackFunc(res);
					DataManager.Instance.UpdateUnitListCache(res, materialWeaponIDs);
					DataManager.Instance.ClearWeaponListCache();
				},
			errorFunc: RetryOrAbortFunc(() => { this.WeaponsEnhanceWithWeapons(targetWeaponID, materialWeaponIDs, callbackFunc, abortFunc); }, abortFunc),
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/weapons/enhanceをpostする。	</summary>
	public void WeaponsEnhanceWithElements(int targetWeaponID, ElementPieces elementPieces, Action<WeaponsEnhanceResponse> callbackFunc, Action abortFunc = null)
	{
		var req = new WeaponsEnhanceRequest();
		// Enumの関係で直接数値で指定
		req.SetParam(targetWeaponID, 2, null, elementPieces);
		var cr = SendRequest<WeaponsEnhanceRequest, WeaponsEnhanceResponse>(
			path: "/api/weapons/enhance.mpac",
			param: req,
			callback: res =>
			{
					// As with WeaponsEnhanceWithWeapons, the cache work runs after the callback;
					// the (int[])null cast selects the same UpdateUnitListCache overload as the
					// units path.
					callbackFunc(res);
					DataManager.Instance.UpdateUnitListCache(res, (int[])null);
					DataManager.Instance.ClearWeaponListCache();
				},
			errorFunc: RetryOrAbortFunc(() => { this.WeaponsEnhanceWithElements(targetWeaponID, elementPieces, callbackFunc, abortFunc); }, abortFunc),
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/weapons/sellをpostする。	</summary>
	public void WeaponsSell(int[] targetWeaponIDs, int gold, Action<WeaponsSellResponse> callbackFunc, Action abortFunc = null){
		var req = new WeaponsSellRequest();
		req.SetParam(targetWeaponIDs, gold);
		var cr = SendRequest<WeaponsSellRequest, WeaponsSellResponse>(
			path: "/api/weapons/sell.mpac",
			param: req,
			callback: res =>
			{
					// Selling clears the weapon list cache before the callback, so reads inside
					// the callback do not return the sold weapons from the cache.
					DataManager.Instance.ClearWeaponListCache();
					callbackFunc(res);
				},
			errorFunc: RetryOrAbortFunc(() => { this.WeaponsSell(targetWeaponIDs, gold, callbackFunc, abortFunc); }, abortFunc),
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/gachas/[gachaType].mpacをpostする。	</summary>
	public void Gacha(
		string gachaType,
		string mstGachaCode,
		int drawType,
		int request_price,
		bool useItem,
		Action<GachaResponse> callbackFunc,
		Action notCrystalFunc,
		Action abortFunc = null
	){
		var req = new GachaRequest();
		req.SetParam(mstGachaCode, drawType, request_price, useItem);
		// The gacha type becomes the endpoint name. Example: GACHA_TYPE_WEAPON gives
		// /api/gachas/weapon.mpac.
		string path = string.Format("/api/gachas/{0}.mpac", gachaType);

        var cr = SendRequest<GachaRequest, GachaResponse>(
            path: path, param: req,
            callback: res =>
            {
                // callbackFunc runs before the caches are touched. The unit and weapon caches are
                // then cleared, the item cache only when useItem was set, and the evolve materials
                // cache with the response passed in.
                callbackFunc(res);
				DataManager.Instance.ClearUnitListCache(res);
				DataManager.Instance.ClearWeaponListCache();
                if (useItem)
                {
                    DataManager.Instance.ClearItemCache();
           		}
                DataManager.Instance.ClearEvolveMaterialsCache(res);
            },
            errorFunc: RetryOrAbortFunc(() => { this.Gacha(gachaType, mstGachaCode, drawType, request_price, useItem, callbackFunc, notCrystalFunc, abortFunc); }, abortFunc, notCrystalFunc, 701),
            silently: false);

		StartCoroutine(cr);
	}

	/// <summary>	/gachas/prize_rate_map.mpacをpostする。	</summary>
	public void GachasPrizeRateMap(string gachaCode, Action<GachasPrizeRateMapResponse> callbackFunc, Action abortFunc = null)
	{
		var req = new GachasPrizeRateMapRequest();
		req.SetParam(gachaCode);

		// Looks up the rate map for a single gacha code; nothing is cached.
		var cr = SendRequest<GachasPrizeRateMapRequest, GachasPrizeRateMapResponse>(
			path: "/api/gachas/prize_rate_map.mpac",
			param: req,
			callback: callbackFunc,
			errorFunc: RetryOrAbortFunc(() => { this.GachasPrizeRateMap(gachaCode, callbackFunc, abortFunc); }, abortFunc),
			silently: false
			);

		StartCoroutine(cr);
	}

	/// <summary>	/gachas/box_prize_list.mpacをpostする。	</summary>
	public void GachasBoxPrizeList(string gachaCode, Action<GachasBoxPrizeListResponse> callbackFunc, Action abortFunc = null)
	{
		var req = new GachasBoxPrizeListRequest();
		req.SetParam(gachaCode);

		// Box prize list read for one gacha code; passed through untouched.
		var cr = SendRequest<GachasBoxPrizeListRequest, GachasBoxPrizeListResponse>(
			path: "/api/gachas/box_prize_list.mpac",
			param: req,
			callback: callbackFunc,
			errorFunc: RetryOrAbortFunc(() => { this.GachasBoxPrizeList(gachaCode, callbackFunc, abortFunc); }, abortFunc),
			silently: false
			);

		StartCoroutine(cr);
	}

	/// <summary>	/gachas/reset_gained_box_prizes.mpacをPostする。	</summary>
	public void GachasResetGainedBoxPrize(string gachaCode, Action<GachasResetGainedBoxPrizesResponse> callbackFunc, Action abortFunc = null)
	{
		var req = new GachasBoxPrizeResetRequest();
		req.SetParam(gachaCode);

		// Resetting gained box prizes clears no local cache, so callers refetch the box list
		// themselves if they show it.
		var cr = SendRequest<GachasBoxPrizeResetRequest, GachasResetGainedBoxPrizesResponse>(
			path: "/api/gachas/reset_gained_box_prizes.mpac",
			param: req,
			callback: callbackFunc,
			errorFunc: RetryOrAbortFunc(() => { this.GachasResetGainedBoxPrize(gachaCode, callbackFunc, abortFunc); }, abortFunc),
			silently: false
			);

		StartCoroutine(cr);
	}

	/// <summary>	/friends/friendsをpostする。	</summary>
	public void FriendsFriends(Action<FriendsFriendsResponse> callbackFunc, Action abortFunc = null){
		// The friend list response goes straight to the caller.
		var cr = SendRequest<EmptyRequestWithSign, FriendsFriendsResponse>(
			path: "/api/friends/friends.mpac",
			param: EMPTY_REQUEST_WITH_SIGN,
			callback: callbackFunc,
			errorFunc: RetryOrAbortFunc(() => { this.FriendsFriends(callbackFunc, abortFunc); }, abortFunc),
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/friends/offeredsをpostする。	</summary>
	public void FriendsOffereds(Action<FriendsOfferedsResponse> callbackFunc, Action abortFunc = null){
		var cr = SendRequest<EmptyRequestWithSign, FriendsOfferedsResponse>(
			path: "/api/friends/offereds.mpac",
			param: EMPTY_REQUEST_WITH_SIGN,
			callback: callbackFunc,
			errorFunc: RetryOrAbortFunc(() => { this.FriendsOffereds(callbackFunc, abortFunc); }, abortFunc),
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/friends/send_friend_offerをpostする。	</summary>
	public void FriendsSendFriendOffer(int targetUserId, Action<FriendsSendFriendOfferResponse> callbackFunc, Action abortFunc = null){
		var req = new FriendsActionRequest();
		req.SetParam(targetUserId);
		// The same FriendsActionRequest carrying one user id serves send, approve, reject-offer
		// and reject-friend; only the path differs.
		var cr = SendRequest<FriendsActionRequest, FriendsSendFriendOfferResponse>(
			path: "/api/friends/send_friend_offer.mpac",
			param: req,
			callback: callbackFunc,
			errorFunc: RetryOrAbortFunc(() => { this.FriendsSendFriendOffer(targetUserId, callbackFunc, abortFunc); }, abortFunc),
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/friends/approve_offerをpostする。	</summary>
	public void FriendsApproveOffer(int offeredUserId, Action<FriendsApproveOfferResponse> callbackFunc, Action abortFunc = null){
		var req = new FriendsActionRequest();
		req.SetParam(offeredUserId);
		var cr = SendRequest<FriendsActionRequest, FriendsApproveOfferResponse>(
			path: "/api/friends/approve_offer.mpac",
			param: req,
			callback: callbackFunc,
			errorFunc: RetryOrAbortFunc(() => { this.FriendsApproveOffer(offeredUserId, callbackFunc, abortFunc); }, abortFunc),
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/friends/reject_offerをpostする。	</summary>
	public void FriendsRejectOffer(int offeredUserId, Action<FriendsRejectOfferResponse> callbackFunc, Action abortFunc = null){
		var req = new FriendsActionRequest();
		req.SetParam(offeredUserId);
		var cr = SendRequest<FriendsActionRequest, FriendsRejectOfferResponse>(
			path: "/api/friends/reject_offer.mpac",
			param: req,
			callback: callbackFunc,
			errorFunc: RetryOrAbortFunc(() => { this.FriendsRejectOffer(offeredUserId, callbackFunc, abortFunc); }, abortFunc),
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/friends/reject_friendをpostする。	</summary>
	public void FriendsRejectFriend(int friendUserId, Action<FriendsRejectFriendResponse> callbackFunc, Action abortFunc = null){
		var req = new FriendsActionRequest();
		req.SetParam(friendUserId);
		var cr = SendRequest<FriendsActionRequest, FriendsRejectFriendResponse>(
			path: "/api/friends/reject_friend.mpac",
			param: req,
			callback: callbackFunc,
			errorFunc: RetryOrAbortFunc(() => { this.FriendsRejectFriend(friendUserId, callbackFunc, abortFunc); }, abortFunc),
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/friends/searchをPostする。	</summary>
	public void FriendsSearch(string knightsId, Action<FriendsSearchResponse> callbackFunc, Action notFoundFunc, Action abortFunc = null){
		var req = new FriendsSearchRequest();
		req.SetParam(knightsId);
		// Error code 406 goes straight to notFoundFunc. Any other code builds a RetryOrAbortFunc
		// handler on the spot and invokes it immediately with the same message and code.
		var cr = SendRequest<FriendsSearchRequest, FriendsSearchResponse>(
			path: "/api/friends/search.mpac",
			param: req,
			callback: res => {
				// On success, the user id is copied from the reinforcement unit onto the response
				// data before the callback, so callers can read it from res.Data.UserId.
				res.Data.UserId = res.Data.ReinforcementUnit.UserId;
				callbackFunc(res);
			},
			errorFunc: (errMsg, errCode) => {
				// プレイヤー情報が見つからない場合
				if (errCode == 406) {
					notFoundFunc();
				} else {
					RetryOrAbortFunc(() => { this.FriendsSearch(knightsId, callbackFunc, notFoundFunc, abortFunc); }, abortFunc)(errMsg, errCode);
				}
			},
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/friends/protectをPostする。	</summary>
	public void FriendsProtect(int friendUserId, bool isProtect, Action<FriendsProtectResponse> callbackFunc, Action abortFunc = null){
		var req = new FriendsProtectRequest();
		req.SetParam(friendUserId, isProtect);
		var cr = SendRequest<FriendsProtectRequest, FriendsProtectResponse>(
			path: "/api/friends/protect.mpac",
			param: req,
			callback: callbackFunc,
			errorFunc: RetryOrAbortFunc(() => { this.FriendsProtect(friendUserId, isProtect, callbackFunc, abortFunc); }, abortFunc),
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/friends/invite_codeをPostする。	</summary>
	public void FriendsInviteCode(string inviteCode, Action<EmptyResponse> callbackFunc, Action<string, int> notFoundFunc, Action abortFunc = null){
		var req = new FriendsInviteCodeRequest();
		req.SetParam(inviteCode);
		// Codes 400 through 499 inclusive go to notFoundFunc with the message and code, and the
		// rest get the retry dialog. Example: 404 calls notFoundFunc; 500 opens the dialog.
		var cr = SendRequest<FriendsInviteCodeRequest, EmptyResponse>(
			path: "/api/friends/invite_code.mpac",
			param: req,
			callback: callbackFunc,
			errorFunc: (errMsg, errCode) => {
				// 招待コードが受け付けられなかった場合
				if (400 <= errCode && errCode <= 499) {
					notFoundFunc(errMsg, errCode);
				} else {
					RetryOrAbortFunc(() => { this.FriendsInviteCode(inviteCode, callbackFunc, notFoundFunc, abortFunc); }, abortFunc)(errMsg, errCode);
				}
			},
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/friends/fresh_user_countをpostする。	</summary>
	public void FriendsFreshUserCount(Action<FriendsFreshUserCountResponse> callbackFunc, Action abortFunc = null){
		var cr = SendRequest<EmptyRequestWithSign, FriendsFreshUserCountResponse>(
			path: "/api/friends/fresh_user_count.mpac",
			param: EMPTY_REQUEST_WITH_SIGN,
			callback: callbackFunc,
			errorFunc: RetryOrAbortFunc(() => { this.FriendsFreshUserCount(callbackFunc, abortFunc); }, abortFunc),
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/friends/fresh_user_countをfriend_offeredsでpostする。	</summary>
	public void FriendsFreshFriendOfferedCount(Action<FriendsFreshUserCountResponse> callbackFunc, Action abortFunc = null){
		var req = new FriendsFreshFriendCountRequest();
		// Same path as FriendsFreshUserCount, but the request names the friend_offereds category
		// instead of sending an empty signed body.
		req.SetParam("friend_offereds");
		var cr = SendRequest<FriendsFreshFriendCountRequest, FriendsFreshUserCountResponse>(
			path: "/api/friends/fresh_user_count.mpac",
			param: req,
			callback: callbackFunc,
			errorFunc: RetryOrAbortFunc(() => { this.FriendsFreshFriendOfferedCount(callbackFunc, abortFunc); }, abortFunc),
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/present_box/listをpostする。	</summary>
	public void PresentBoxesList(Action<PresentBoxesListResponse> callbackFunc, Action abortFunc = null){
		var cr = SendRequest<EmptyRequestWithSign, PresentBoxesListResponse>(
			path: "/api/present_boxes/list.mpac",
			param: EMPTY_REQUEST_WITH_SIGN,
			callback: callbackFunc,
			errorFunc: RetryOrAbortFunc(() => { this.PresentBoxesList(callbackFunc, abortFunc); }, abortFunc),
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/present_box/receiveをpostする。	</summary>
	public void PresentBoxesReceive(int presentId, Action<PresentBoxesReceiveResponse> callbackFunc, Action abortFunc = null)
	{
		var req = new PresentBoxesReceiveRequest();
		req.SetParam(presentId);
		var cr = SendRequest<PresentBoxesReceiveRequest, PresentBoxesReceiveResponse>(
			path: "/api/present_boxes/receive.mpac",
			param: req,
			callback: res => {
					// Unit, storehouse and weapon caches are cleared on every receive. The item
					// cache is cleared only for RewardType 2 and the evolve materials cache only
					// for RewardType 9.
					DataManager.Instance.ClearUnitListCache(res);
					DataManager.Instance.ClearPrincessStorehouseCache();	// キャッシュのプリンセス数等が減っているかもしれないのでクリアする
					DataManager.Instance.ClearWeaponListCache();

					// アイテムキャッシュをクリア。
					if(res.Data.RewardType == 2){
						DataManager.Instance.ClearItemCache();
					}
					// 進化素材キャッシュをクリア。
					if(res.Data.RewardType == 9){
						DataManager.Instance.ClearEvolveMaterialsCache();
					}

					callbackFunc(res);
				},
			errorFunc: RetryOrAbortFunc(() => { this.PresentBoxesReceive(presentId, callbackFunc, abortFunc); }, abortFunc),
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/present_box/removeをpostする。	</summary>
	public void PresentBoxesRemove(int presentId, Action<PresentBoxesRemoveResponse> callbackFunc, Action abortFunc = null)
	{
		var req = new PresentBoxesRemoveRequest();
		req.SetParam(presentId);
		var cr = SendRequest<PresentBoxesRemoveRequest, PresentBoxesRemoveResponse>(
			path: "/api/present_boxes/remove.mpac",
			param: req,
			callback: callbackFunc,
			errorFunc: RetryOrAbortFunc(() => { this.PresentBoxesRemove(presentId, callbackFunc, abortFunc); }, abortFunc),
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/present_box/bulk_receive_from_latestをpostする。	</summary>
	public void PresentBoxesBulkReceiveFromLatest(Action<PresentBoxesBulkReceiveFromLatestResponse> callbackFunc, Action abortFunc = null)
	{
		var cr = SendRequest<EmptyRequestWithSign, PresentBoxesBulkReceiveFromLatestResponse>(
			path: "/api/present_boxes/bulk_receive_from_latest.mpac",
			param: EMPTY_REQUEST_WITH_SIGN,
			callback: res => {
					// Bulk receive applies the single-receive rules across all received entries:
					// Any clears the item cache if at least one entry has RewardType 2, and the
					// evolve materials cache if at least one has RewardType 9.
					DataManager.Instance.ClearUnitListCache(res);
					DataManager.Instance.ClearPrincessStorehouseCache();	// キャッシュのプリンセス数等が減っているかもしれないのでクリアする
					DataManager.Instance.ClearWeaponListCache();

					// アイテムキャッシュをクリア。
					if(res.Data.Any(item => item.RewardType == 2))
					{
						DataManager.Instance.ClearItemCache();
					}
					// 進化素材キャッシュをクリア。
					if(res.Data.Any(item => item.RewardType == 9))
					{
						DataManager.Instance.ClearEvolveMaterialsCache();
					}
					callbackFunc(res);
				},
			errorFunc: RetryOrAbortFunc(() => { this.PresentBoxesBulkReceiveFromLatest(callbackFunc, abortFunc); }, abortFunc),
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/present_box/remove_allをpostする。	</summary>
	public void PresentBoxesRemoveAll(Action<PresentBoxesRemoveAllResponse> callbackFunc, Action abortFunc = null){
		// Removing all presents clears no cache, since no reward is granted.
		var cr = SendRequest<EmptyRequestWithSign, PresentBoxesRemoveAllResponse>(
			path: "/api/present_boxes/remove_all.mpac",
			param: EMPTY_REQUEST_WITH_SIGN,
			callback: callbackFunc,
			errorFunc: RetryOrAbortFunc(() => { this.PresentBoxesRemoveAll(callbackFunc, abortFunc); }, abortFunc),
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/shops/listをPostする。	</summary>
	public void ShopsList(Action<ShopsListResponse> callbackFunc, Action abortFunc = null){
		var cr = SendRequest<EmptyRequestWithSign, ShopsListResponse>(
			path: "/api/shops/list.mpac",
			param: EMPTY_REQUEST_WITH_SIGN,
			callback: callbackFunc,
			errorFunc: RetryOrAbortFunc(() => { this.ShopsList(callbackFunc, abortFunc); }, abortFunc),
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/shops/purchaseをpostする。	</summary>
	public void ShopsPurchase(string shopItemCode, Action<ShopsPurchaseResponse> callbackFunc, Action abortFunc = null)
	{
		var req = new ShopsPurchaseRequest();
		req.SetParam(shopItemCode);
		var cr = SendRequest<ShopsPurchaseRequest, ShopsPurchaseResponse>(
			path: "/api/shops/purchase.mpac",
			param: req,
			callback: res => {
					// キャッシュのプリンセス数等が減っているかもしれないのでクリアする
					DataManager.Instance.ClearPrincessStorehouseCache();
					// Both lookups run in the success handler against local master data. The item
					// cache is cleared only when the shop entry's SaleType is 5 and its item's
					// ItemType is 1. FindByCode must find both entries for the checks to run.
					MstShop obj = MstShop.FindByCode(shopItemCode);
					// サーバ側でアイテムを消費した時は、キャッシュをクリア
					if(obj.SaleType == 5) {
						MstItem itemObj = MstItem.FindByCode(obj.MstItemCode);
						if(itemObj.ItemType == 1) {
							DataManager.Instance.ClearItemCache();
						}
					}
					callbackFunc(res);
				},
			errorFunc: RetryOrAbortFunc(() => { this.ShopsPurchase(shopItemCode, callbackFunc, abortFunc); }, abortFunc),
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/shops/prepare_paymentをpostする。	</summary>
	public void ShopsPreparePayment(string mstShopCode, int age, Action<ShopsPreparePaymentResponse> callbackFunc, Action<string, int> limitOverFunc, Action abortFunc = null)
	{
		var req = new ShopsPreparePaymentRequest();
		req.SetParam(mstShopCode, age);
		// Error code 610 goes to limitOverFunc with the message and code, and every other code
		// gets the retry/abort dialog.
		var cr = SendRequest<ShopsPreparePaymentRequest, ShopsPreparePaymentResponse>(
			path: "/api/shops/prepare_payment.mpac",
			param: req,
			callback: callbackFunc,
			errorFunc: (errMsg, errCode) => {
				// 限界超過
				if (errCode == 610) {
					limitOverFunc(errMsg, errCode);
				} else {
					RetryOrAbortFunc(() => { this.ShopsPreparePayment(mstShopCode, age, callbackFunc, limitOverFunc, abortFunc); }, abortFunc)(errMsg, errCode);
				}
			},
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/shops/after_paymentをpostする。	</summary>
	public void ShopsAfterPayment(string mstShopCode, string purchaseToken, byte[] reciptDataIOS, string reciptDataAndroid, Action<ShopsAfterPaymentResponse> callbackFunc, Action abortFunc = null)
	{
		var req = new ShopsAfterPaymentRequest();
		// Both receipt forms are sent: the byte array and the string, with the purchase token and
		// shop code.
		req.SetParam(mstShopCode, purchaseToken, reciptDataIOS, reciptDataAndroid);
		var cr = SendRequest<ShopsAfterPaymentRequest, ShopsAfterPaymentResponse>(
			path: "/api/shops/after_payment.mpac",
			param: req,
			callback: callbackFunc,
			errorFunc: RetryOrAbortFunc(() => { this.ShopsAfterPayment(mstShopCode, purchaseToken, reciptDataIOS, reciptDataAndroid, callbackFunc, abortFunc); }, abortFunc),
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/transfers/infoをPostする。	</summary>
	public void TransfersInfo(Action<TransfersInfoResponse> callbackFunc, Action abortFunc = null){
		var cr = SendRequest<EmptyRequestWithSign, TransfersInfoResponse>(
			path: "/api/transfers/info.mpac",
			param: EMPTY_REQUEST_WITH_SIGN,
			callback: callbackFunc,
			errorFunc: RetryOrAbortFunc(() => { this.TransfersInfo(callbackFunc, abortFunc); }, abortFunc),
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/transfers/issueをPostする。	</summary>
	public void TransfersIssue(string password, Action<TransfersIssueResponse> callbackFunc, Action abortFunc = null){
		var req = new TransfersIssueRequest();
		req.SetParam(password);
		var cr = SendRequest<TransfersIssueRequest, TransfersIssueResponse>(
			path: "/api/transfers/issue.mpac",
			param: req,
			callback: callbackFunc,
			errorFunc: RetryOrAbortFunc(() => { this.TransfersIssue(password, callbackFunc, abortFunc); }, abortFunc),
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/transfers/transferをPostする。	</summary>
	public void TransfersTransfer(string transferCode, string password, Action<TransfersTransferResponse> callbackFunc , Action abortFunc = null){
		var req = new TransfersTransferRequest();
		req.SetParam(transferCode, password);
		// On success the token from the response replaces ClientInfo.UserToken before callbackFunc
		// runs, so any request the callback sends carries the transferred account's token.
		var cr = SendRequest<TransfersTransferRequest, TransfersTransferResponse>(
			path: "/api/transfers/transfer.mpac",
			param: req,
			callback: res => {
				UnityEngine.Debug.Log("*** Update UserToken");
				// この時点で新しいユーザートークンを取得して以降のセッションで使用する。
				ClientInfo.UserToken.Value = res.Data.UserToken;
				callbackFunc(res);
			},
			errorFunc: RetryOrAbortFunc(() => { this.TransfersTransfer(transferCode, password, callbackFunc, abortFunc); }, abortFunc),
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/options/serial_codeをPostする。	</summary>
	public void OptionsSerialCode(string serialCode, Action<OptionsSerialCodeResponse> callbackFunc, Action abortFunc = null){
		var req = new OptionsSerialCodeRequest();
		// The serial code is sent as typed; errors, including rejected codes, go through the
		// ordinary retry dialog.
		req.SetParam(serialCode);
		var cr = SendRequest<OptionsSerialCodeRequest, OptionsSerialCodeResponse>(
			path: "/api/options/serial_code.mpac",
			param: req,
			callback: callbackFunc,
			errorFunc: RetryOrAbortFunc(() => { this.OptionsSerialCode(serialCode, callbackFunc, abortFunc); }, abortFunc),
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/options/pushをPostする。	</summary>
	public void OptionsPush(bool isPushRequire, string pushToken, Action<OptionsPushResponse> callbackFunc, Action abortFunc = null){
		var req = new OptionsPushRequest();
		// The push flag and token are sent together, so disabling push still sends the current
		// token value.
		req.SetParam(isPushRequire, pushToken);
		var cr = SendRequest<OptionsPushRequest, OptionsPushResponse>(
			path: "/api/options/push.mpac",
			param: req,
			callback: callbackFunc,
			errorFunc: RetryOrAbortFunc(() => { this.OptionsPush(isPushRequire, pushToken, callbackFunc, abortFunc); }, abortFunc),
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/options/review_rewardをpostする。	</summary>
	public void OptionsReviewReward(Action<OptionsReviewRewardResponse> callbackFunc, Action abortFunc = null){
		var cr = SendRequest<EmptyRequestWithSign, OptionsReviewRewardResponse>(
			path:"/api/options/review_reward.mpac",
			param:EMPTY_REQUEST_WITH_SIGN,
			callback: callbackFunc,
			errorFunc: RetryOrAbortFunc(() => { this.OptionsReviewReward(callbackFunc, abortFunc); }, abortFunc),
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/tutorials/add_ticketをpostする。	</summary>
	public void TutorialsAddTicket(Tutorial.Phase phase, Action<TutorialsAddTicketResponse> callbackFunc, Action abortFunc = null) {
		var req = new TutorialsAddTicketRequest();
		req.SetParam(phase);
		var cr = SendRequest<TutorialsAddTicketRequest, TutorialsAddTicketResponse>(
			path: "/api/tutorials/add_ticket.mpac",
			param: req,
			callback: res => {
					// Adding a tutorial ticket clears the item cache before callbackFunc runs.
					DataManager.Instance.ClearItemCache();
					callbackFunc(res);
				},
			errorFunc: RetryOrAbortFunc(() => { this.TutorialsAddTicket(phase, callbackFunc, abortFunc); }, abortFunc),
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/tutorials/completeをpostする。	</summary>
	public void TutorialsComplete(Action<TutorialsCompleteResponse> callbackFunc, Action abortFunc = null){
		var cr = SendRequest<EmptyRequestWithSign, TutorialsCompleteResponse>(
			path: "/api/tutorials/complete.mpac",
			param: EMPTY_REQUEST_WITH_SIGN,
			callback: res => {
							// Completing the tutorial clears the rumor quest cache before the
							// callback.
							DataManager.Instance.ClearRumorQuestCache();
							callbackFunc(res);
						},
			errorFunc: RetryOrAbortFunc(() => { this.TutorialsComplete(callbackFunc, abortFunc); }, abortFunc),
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/rankings/quests/high_rankersをpostする。	</summary>
	public void RankingQuestHighRankers(string mst_event_code, Action<RankingQuestHighRankersResponse> callbackFunc, Action abortFunc = null){
		var req = new RankingQuestHighRankersRequest();
		req.SetParam(mst_event_code);
		// The event code selects which ranking is returned; the response is passed through
		// unchanged.
		var cr = SendRequest<RankingQuestHighRankersRequest, RankingQuestHighRankersResponse>(
			path: "/api/rankings/quests/high_rankers.mpac",
			param: req,
			callback: res => {
					callbackFunc(res);
				},
			errorFunc: RetryOrAbortFunc(() => { this.RankingQuestHighRankers(mst_event_code, callbackFunc, abortFunc); }, abortFunc),
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/rankings/quests/achieve_rewardsをpostする。	</summary>
	public void RankingQuestAchieveRewards(string mst_event_code, Action<RankingQuestAchieveRewardsResponse> callbackFunc, Action abortFunc = null){
		var req = new RankingQuestAchieveRewardsRequest();
		req.SetParam(mst_event_code);
		var cr = SendRequest<RankingQuestAchieveRewardsRequest, RankingQuestAchieveRewardsResponse>(
			path: "/api/rankings/quests/achieve_rewards.mpac",
			param: req,
			callback: res => {
					callbackFunc(res);
				},
			errorFunc: RetryOrAbortFunc(() => { this.RankingQuestAchieveRewards(mst_event_code, callbackFunc, abortFunc); }, abortFunc),
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/rankings/quests/histories.mpacをpostする。	</summary>
	public void RankingQuestHistories(int rankingType, Action<RankingQuestHistoriesResponse> callbackFunc, Action abortFunc = null){
		var req = new RankingQuestHistoriesRequest();
		req.SetParam(rankingType);
		// The ranking type is forwarded as a raw int.
		var cr = SendRequest<RankingQuestHistoriesRequest, RankingQuestHistoriesResponse>(
			path: "/api/rankings/quests/histories.mpac",
			param: req,
			callback: res => {
					callbackFunc(res);
				},
			errorFunc: RetryOrAbortFunc(() => { this.RankingQuestHistories(rankingType, callbackFunc, abortFunc); }, abortFunc),
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/rankings/jiiyas/list.mpacをPostする。	</summary>
	public void RankingJiiyaList(Action<RankingJiiyaListResponse> callbackFunc, Action abortFunc = null){
		var cr = SendRequest<EmptyRequestWithSign, RankingJiiyaListResponse>(
			path: "/api/rankings/jiiyas/list.mpac",
			param: EMPTY_REQUEST_WITH_SIGN,
			callback: res => {
					callbackFunc(res);
				},
			errorFunc: RetryOrAbortFunc(() => { this.RankingJiiyaList(callbackFunc, abortFunc); }, abortFunc),
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/raid/infoをpostする。	</summary>
	public void RaidInfo(bool reload, Action<RaidInfoResponse> callbackFunc, Action abortFunc = null){
		var req = new RaidInfoRequest();
		req.SetParam(reload);
		// On success the returned raid is flagged IsOwned = true before the callback, which
		// separates it from the raids RaidRescues marks false.
		var cr = SendRequest<RaidInfoRequest, RaidInfoResponse>(
			path: "/api/raid/info.mpac",
			param: req,
			callback: res => {
					// 自分のレイド
					res.Data.Raid.IsOwned = true;
					callbackFunc(res);
				},
			errorFunc: RetryOrAbortFunc(() => { this.RaidInfo(reload, callbackFunc, abortFunc); }, abortFunc),
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/raid/rescuesをPostする。	</summary>
	public void RaidRescues(Action<RaidRescuesResponse> callbackFunc, Action abortFunc = null){
		var cr = SendRequest<EmptyRequestWithSign, RaidRescuesResponse>(
			path: "/api/raid/rescues.mpac",
			param: EMPTY_REQUEST_WITH_SIGN,
			callback: res => {
				// 周りから救助求められている系のやつ
				foreach(var data in res.Data){
					// Every raid in the rescue list gets IsOwned = false, the opposite of the flag
					// RaidInfo sets.
					data.IsOwned = false;
				}
				callbackFunc(res);
			},
			errorFunc: RetryOrAbortFunc(() => { this.RaidRescues(callbackFunc, abortFunc); }, abortFunc),
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/raid/results.mpacをpostする。	</summary>
	public void RaidResults(int page, Action<RaidResultsResponse> callbackFunc, Action abortFunc = null){
		var req = new RaidResultsRequest();
		// The page number is forwarded without a range check.
		req.SetParam(page);
		var cr = SendRequest<RaidResultsRequest, RaidResultsResponse>(
			path: "/api/raid/results.mpac",
			param: req,
			callback: callbackFunc,
			errorFunc: RetryOrAbortFunc(() => { this.RaidResults(page, callbackFunc, abortFunc); }, abortFunc),
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/raid/request_rescueをPOSTする。	</summary>
	public void RaidRequestRescue(int raidBattleId, int target, Action<EmptyResponse> callbackFunc, Action abortFunc = null){
		var req = new RaidRequestRescueRequest();
		// The raid battle id and the target value are sent; duplicate requests come back as server
		// errors such as ERR_RAID_ALREADY_REQUESTED_TO_FRIEND and go to the retry dialog.
		req.SetParam(raidBattleId, target);

		var cr = SendRequest<RaidRequestRescueRequest, EmptyResponse>(
			path: "/api/raid/request_rescue.mpac",
			param: req,
			callback: callbackFunc,
			errorFunc: RetryOrAbortFunc(() => { this.RaidRequestRescue(raidBattleId, target, callbackFunc, abortFunc); }, abortFunc),
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/missions/checkをpostする。Server.Instance.MissionsCheck().Then(res => {...});で使う。	</summary>
	public IPromise<MissionsCheckResponse> MissionsCheck(){
		// Used as Server.Instance.MissionsCheck().Then(...), and follows the PartyList promise
		// pattern.
		var promise = new RSG.Promise<MissionsCheckResponse>();
		var cr = SendRequest<EmptyRequestWithSign, MissionsCheckResponse>(
			path: "/api/missions/check.mpac",
			param: EMPTY_REQUEST_WITH_SIGN,
			callback: (res) => {
				promise.Resolve(res);
			},
			errorFunc: RetryOrAbortFunc(() => { this.MissionsCheck().Then(r => promise.Resolve(r)).Catch(e => promise.Reject(e)); }, () => {
				promise.Reject(new RequestAborted());
			}),
			silently: false);
		StartCoroutine(cr);
		return promise;
	}

	/// <summary>	/missions/progressをpostする。	</summary>
	public IPromise<MissionsListResponse> MissionsProgress(int page){
		var promise = new RSG.Promise<MissionsListResponse>();

		var req = new MissionsListRequest();
		req.SetParam(page);

		// Progress and cleared lists share MissionsListRequest and MissionsListResponse, and
		// differ only in path.
		var cr = SendRequest<MissionsListRequest, MissionsListResponse>(
				path: "/api/missions/progress.mpac",
				param: req,
				callback: res => {
						promise.Resolve(res);
				},
				errorFunc: RetryOrAbortFunc(() => { this.MissionsProgress(page).Then(r => promise.Resolve(r)).Catch(e => promise.Reject(e)); }, () => {
						promise.Reject(new RequestAborted());
				}),
				silently: false);
		StartCoroutine(cr);
		return promise;
	}

	/// <summary>	/missions/clearedをpostする。	</summary>
	public IPromise<MissionsListResponse> MissionsCleared(int page){
		var promise = new RSG.Promise<MissionsListResponse>();

		var req = new MissionsListRequest();
		req.SetParam(page);

		var cr = SendRequest<MissionsListRequest, MissionsListResponse>(
				path: "/api/missions/cleared.mpac",
				param: req,
				callback: res => {
						promise.Resolve(res);
				},
				errorFunc: RetryOrAbortFunc(() => { this.MissionsCleared(page).Then(r => promise.Resolve(r)).Catch(e => promise.Reject(e)); }, () => {
						promise.Reject(new RequestAborted());
				}),
				silently: false);
		StartCoroutine(cr);
		return promise;
	}

	/// <summary>	/missions/receiveをpostする。	</summary>
	public IPromise<MissionsReceiveResponse> MissionsReceive(string mst_mission_code, RSG.Promise<MissionsReceiveResponse> promise = null){
		// The optional promise lets a retry pass the caller's original promise back in, so the
		// recursive call settles that promise directly instead of chaining a new one.
		if(promise == null){
			promise = new RSG.Promise<MissionsReceiveResponse>();
		}

		var req = new MissionsReceiveRequest();
		req.SetParam(mst_mission_code);

		var cr = SendRequest<MissionsReceiveRequest, MissionsReceiveResponse>(
				path: "/api/missions/receive.mpac",
				param: req,
				callback: res => {
						// ミッションのキャッシュをクリアする
						DataManager.Instance.ClearMissionProgressCache();
						DataManager.Instance.ClearMissionClearedCache();
						// Both mission caches are cleared before resolving, so Then handlers read
						// fresh progress and cleared lists.
						promise.Resolve(res);
				},
				errorFunc: RetryOrAbortFunc(() => { this.MissionsReceive(mst_mission_code, promise); }, () => {
						promise.Reject(new RequestAborted());
				}),
				silently: false);
		StartCoroutine(cr);
		return promise;
	}

	/// <summary>	/missions/receive_allをpostする。	</summary>
	public IPromise<MissionsReceiveAllResponse> MissionsReceiveAll(RSG.Promise<MissionsReceiveAllResponse> promise = null){
		// Same promise-reuse scheme as MissionsReceive for the receive-all endpoint.
		if(promise == null){
			promise = new RSG.Promise<MissionsReceiveAllResponse>();
		}
		var cr = SendRequest<EmptyRequestWithSign, MissionsReceiveAllResponse>(
				path: "/api/missions/receive_all.mpac",
				param: EMPTY_REQUEST_WITH_SIGN,
				callback: res =>
				{
					// ミッションのキャッシュをクリアする
					DataManager.Instance.ClearMissionProgressCache();
					DataManager.Instance.ClearMissionClearedCache();
					promise.Resolve(res);
				},
				errorFunc: RetryOrAbortFunc(
						() => { this.MissionsReceiveAll(promise); },
						() => { promise.Reject(new RequestAborted()); }),
				silently: false);
		StartCoroutine(cr);
		return promise;
	}

	/// <summary>	/missions/confirmをpostする。	</summary>
	public IPromise MissionsConfirm(string mst_mission_code){
		// A non-generic promise, resolved with no value after both mission caches are cleared.
		var promise = new RSG.Promise();

		var req = new MissionsReceiveRequest();
		req.SetParam(mst_mission_code);

		var cr = SendRequest<MissionsReceiveRequest, EmptyResponse>(
				path: "/api/missions/confirm.mpac",
				param: req,
				callback: res => {
						// ミッションのキャッシュをクリアする
						DataManager.Instance.ClearMissionProgressCache();
						DataManager.Instance.ClearMissionClearedCache();
						promise.Resolve();
				},
				errorFunc: RetryOrAbortFunc(() => { this.MissionsConfirm(mst_mission_code); }, () => {
						promise.Reject(new RequestAborted());
				}),
				silently: false);
		StartCoroutine(cr);
		return promise;
	}

	/// <summary>	/debugs/add_unitsをPostする。	</summary>
	public void DebugAddUnits(string unitCode, Action<DebugAddUnitsResponse> callbackFunc){
		var req = new DebugAddUnitsRequest();
		req.SetParam(unitCode);
		// Debug endpoints use no retry: any server error opens a plain error dialog with a null
		// retry callback, and callbackFunc is not called.
		var cr = SendRequest<DebugAddUnitsRequest, DebugAddUnitsResponse>(
			path: "/api/debugs/add_units.mpac",
			param: req,
			callback: callbackFunc,
			errorFunc: (msg, code) => { ErrorDialog.OpenErrorDialog(gameObject, "サーバーエラー", "ユニットが付与できませんでした。", null); },
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/debugs/add_itemsをPostする。	</summary>
	public void DebugAddItem(string itemCode, Action<DebugAddItemsResponse> callbackFunc){
		var req = new DebugAddItemsRequest();
		req.SetParam(itemCode);
		var cr = SendRequest<DebugAddItemsRequest, DebugAddItemsResponse>(
			path: "/api/debugs/add_items.mpac",
			param: req,
			callback: (res) => {
				// The callback runs before the weapon and item caches are cleared.
				callbackFunc(res);
				DataManager.Instance.ClearWeaponListCache();
				DataManager.Instance.ClearItemCache();
			},
			errorFunc: (msg, code) => { ErrorDialog.OpenErrorDialog(gameObject, "サーバーエラー", "Itemが付与できませんでした。", null); },
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/debugs/update_userをPostする。	</summary>
	public void DebugUpdateUser(int gold, int level, int stamina, int purchasedCrystal, int nonPurchasedCrystal, int eventPoint, int friendPoint, Action<DebugUpdateUserResponse> callbackFunc){
		var req = new DebugUpdateUserRequest();
		req.SetParam(gold, level, stamina, purchasedCrystal, nonPurchasedCrystal, eventPoint, friendPoint);
		var cr = SendRequest<DebugUpdateUserRequest, DebugUpdateUserResponse>(
			path: "/api/debugs/update_user.mpac",
			param: req,
			callback: callbackFunc,
			errorFunc: (msg, code) => { ErrorDialog.OpenErrorDialog(gameObject, "サーバーエラー", "ユーザ情報が更新できませんでした。", null); },
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/debugs/update_userをPostする。	</summary>
	public void DebugUpdateUserLoginBonus(int loginDays, Action<DebugUpdateUserResponse> callbackFunc){
		// Sends only the login day count, but to the same update_user endpoint as DebugUpdateUser
		// and reads the same response type.
		var req = new DebugUpdateUserLoginBonusRequest();
		req.SetParam(loginDays);
		var cr = SendRequest<DebugUpdateUserLoginBonusRequest, DebugUpdateUserResponse>(
			path: "/api/debugs/update_user.mpac",
			param: req,
			callback: callbackFunc,
			errorFunc: (msg, code) => { ErrorDialog.OpenErrorDialog(gameObject, "サーバーエラー", "ユーザ情報が更新できませんでした。", null); },
			silently: false);
		StartCoroutine(cr);
	}
	/// <summary>	/debugs/add_element_piecesをPostする。	</summary>
	public void DebugAddElementPieces(ElementPieces elementPieces, Action<EmptyResponse> callbackFunc){
		var req = new DebugAddElementPiecesRequest();
		req.SetParam(elementPieces);
		var cr = SendRequest<DebugAddElementPiecesRequest, EmptyResponse>(
			path: "/api/debugs/add_element_pieces.mpac",
			param: req,
			callback: callbackFunc,
			errorFunc: (msg, code) => { ErrorDialog.OpenErrorDialog(gameObject, "サーバーエラー", "属性のかけらが付与できませんでした。", null); },
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/debugs/open_all_questsをpostする。	</summary>
	public void DebugOpenAllQuests(int questType, Action<DebugOpenAllQuestsResponse> callbackFunc){
		var req = new DebugOpenAllQuestsRequest();
		req.SetParam(questType);
		var cr = SendRequest<DebugOpenAllQuestsRequest, DebugOpenAllQuestsResponse>(
			path: "/api/debugs/open_all_quests.mpac",
			param: req,
			callback: callbackFunc,
			errorFunc: (msg, code) => { ErrorDialog.OpenErrorDialog(gameObject, "サーバーエラー", "クエストが更新できませんでした。", null); },
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/debugs/set_units_lvをPostする。	</summary>
	public void DebugSetUnitsLv(int unitId, int level, Action<DebugSetUnitsLvResponse> callbackFunc){
		var req = new DebugSetUnitsLvRequest();
		req.SetParam(unitId, level);
		var cr = SendRequest<DebugSetUnitsLvRequest, DebugSetUnitsLvResponse>(
			path: "/api/debugs/set_units_lv.mpac",
			param: req,
			callback: (res) => { DataManager.Instance.ClearUnitListCache(); callbackFunc(res); },
			errorFunc: (msg, code) => { ErrorDialog.OpenErrorDialog(gameObject, "サーバーエラー", "クエストが更新できませんでした。", null); },
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/debugs/set_weapons_lvをpostする。	</summary>
	public void DebugSetWeaponsLv(int unitId, int level, Action<DebugSetWeaponsLvResponse> callbackFunc){
		var req = new DebugSetWeaponsLvRequest();
		req.SetParam(unitId, level);
		var cr = SendRequest<DebugSetWeaponsLvRequest, DebugSetWeaponsLvResponse>(
			path: "/api/debugs/set_weapons_lv.mpac",
			param: req,
			callback: (res) => { DataManager.Instance.ClearUnitListCache(); DataManager.Instance.ClearWeaponListCache(); callbackFunc(res); },
			errorFunc: (msg, code) => { ErrorDialog.OpenErrorDialog(gameObject, "サーバーエラー", "武器が更新できませんでした。", null); },
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/debugs/quest_startをpostする。	</summary>
	public void DebugQuestStart(string[] mstUnitCodes, string reinforcementCode, string mstQuestCode, Action<QuestStartResponse> callbackFunc){
		var req = new DebugQuestStartRequest();
		req.SetParam(mstUnitCodes, reinforcementCode, mstQuestCode);
		var cr = SendRequest<DebugQuestStartRequest, QuestStartResponse>(
			path: "/api/debugs/quest_start.mpac",
			param: req,
			callback: callbackFunc,
			errorFunc: (msg, code) => { ErrorDialog.OpenErrorDialog(gameObject, "サーバーエラー", "クエスト開始できませんでした。", null); },
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/debugs/add_evolve_recipe_materialsをpostする。	</summary>
	public void DebugAddEvolveRecipeMaterials(string mstEvolveRecipeCode, Action<EmptyResponse> callbackFunc){
		var req = new DebugAddEvolveRecipeMaterialsRequest();
		req.SetParam(mstEvolveRecipeCode);
		var cr = SendRequest<DebugAddEvolveRecipeMaterialsRequest, EmptyResponse>(
			path: "/api/debugs/add_evolve_recipe_materials.mpac",
			param: req,
			callback: (res) => { DataManager.Instance.ClearEvolveMaterialsCache(); callbackFunc(res); },
			errorFunc: (msg, code) => { ErrorDialog.OpenErrorDialog(gameObject, "サーバーエラー", "進化素材が付与できませんでした", null); },
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/debugs/add_evolve_materialsをpostする。	</summary>
	public void DebugAddEvolveMaterials(EvolveMaterials materials, Action<EmptyResponse> callbackFunc){
		var req = new DebugAddEvolveMaterialsRequest();
		req.SetParam(materials);
		var cr = SendRequest<DebugAddEvolveMaterialsRequest, EmptyResponse>(
			path: "/api/debugs/add_evolve_materials.mpac",
			param: req,
			callback: (res) => { DataManager.Instance.ClearEvolveMaterialsCache(); callbackFunc(res); },
			errorFunc: (msg, code) => { ErrorDialog.OpenErrorDialog(gameObject, "サーバーエラー", "進化素材が付与できませんでした", null); },
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	/debugs/change_tutorial_stateをpostする。	</summary>
	public void DebugChangeTutorialState(int phase, Action<EmptyResponse> callbackFunc){
		var req = new DebugChangeTutorialStateRequest();
		req.SetParam(phase);
		var cr = SendRequest<DebugChangeTutorialStateRequest, EmptyResponse>(
			path: "/api/debugs/change_tutorial_state.mpac",
			param: req,
			callback: callbackFunc,
			errorFunc: (msg, code) => { ErrorDialog.OpenErrorDialog(gameObject, "サーバーエラー", "チュートリアル進行状況を変更できませんでした", null); },
			silently: false);
		StartCoroutine(cr);
	}

	/// <summary>	エラー発生時にダイアログを開き、[OK]でretryFuncを呼ぶコールバックを取得する。	</summary>
	private Action<string, int> DefaultErrorFunc(Action retryFunc = null){
		// Builds the dialog text from the message and code. Example: message "x" and code 500 give
		// "x\n(コード: 500)". With a null retryFunc the dialog has nothing to call on OK.
		return (errorMessage, code) => {
			ErrorDialog.OpenErrorDialog(gameObject, "エラー", string.Format("{0}\n(コード: {1})", errorMessage, code), retryFunc);
		};
	}

	/// <summary>	エラー発生時にダイアログを開き、[リトライ][中断]で適切なハンドラを実行するコールバックを取得する。	</summary>
	private Action<string, int> RetryOrAbortFunc(Action retryFunc, Action abortFunc){
		// Every server error opens a retry/abort dialog, and the code is used only for the message
		// text.
		return (errorMessage, code) => {
			ErrorDialog.OpenRetryOrAbortDialog(gameObject, "エラー", string.Format("{0}\n(コード: {1})", errorMessage, code), retryFunc, abortFunc);
		};
	}

	/// <summary>	エラー発生時にダイアログを開き、[リトライ][中断]で適切なハンドラを実行するコールバックを取得する。	</summary>
	private Action<string, int> RetryOrAbortFunc(Action retryFunc, Action abortFunc, Action ErrorFunc, int errorno) {
		return (errorMessage, code) => {
			// Exactly one code is diverted. When code equals errorno, ErrorFunc runs with no
			// dialog, and all other codes get the retry/abort dialog.
			if (errorno == code) {
				ErrorFunc();
			} else {
				ErrorDialog.OpenRetryOrAbortDialog(gameObject, "エラー", string.Format("{0}\n(コード: {1})", errorMessage, code), retryFunc, abortFunc);
			}

		};
	}

	/// <summary>	エラー発生時にダイアログを開き、[リトライ][中断]or errorCodeRangesにある範囲に入っていたら指定されたハンドラを実行するコールバックを取得する	</summary>
	private Action<string, int> RetryOrAbortFunc(Action retryFunc, Action abortFunc, Action<string, int> ErrorFunc, int[][] errorCodeRanges) {
		return (errorMessage, code) => {
			// Each range is inclusive on both ends and must have at least two elements. Example:
			// with [[702,702],[1100,1107]], code 1105 matches the second range, while 703 matches
			// neither and opens the dialog. An empty range array sends every code to the dialog.
			if (errorCodeRanges.Any(range => range[0] <= code && code <= range[1])) {
				ErrorFunc(errorMessage, code);
			} else {
				ErrorDialog.OpenRetryOrAbortDialog(gameObject, "エラー", string.Format("{0}\n(コード: {1})", errorMessage, code), retryFunc, abortFunc);
			}
		};
	}

	/// <summary>	webサーバーにpostし、応答を待つコルーチンを返す。(HTTPErrorStatus対応版)	</summary>
	/// <param name="path">サーバーパス。</param>
	/// <param name="param">パラメーターをカプセル化したModelオブジェクト。</param>
	/// <param name="callback">正常終了時に呼ぶ関数。</param>
	/// <param name="errorFunc">異常終了時に呼ぶ関数</param>
	/// <param name="silently">通信中表示を出さない</param>
	protected virtual IEnumerator SendRequest<TReq, TRes>(string path, TReq param, Action<TRes> callback, Action<string, int> errorFunc, bool silently = false)
			where TReq : APIRequest where TRes : APIResponse
	{
		// The timer name includes the path and the request's ToString text; only the timer is
		// started, and its result is not read later.
		var timerName = "Server.SendRequest({0},{1})".FormatWith(path, param.ToString());
		var t0 = DebugCommon.StartTimer(timerName);

		// A silent request never shows the panel, and every later HideConnecting call is guarded
		// by the same flag.
		if(!silently) {
				ShowConnecting();
		}

		// The stack is captured before the first yield, so it still shows the StartCoroutine
		// caller; later frames would only show the coroutine scheduler. It is printed only when
		// the request fails.
		string callStackTrace = Environment.StackTrace;

		// Signing happens once per SendRequest run, before packing, so the signature is fixed for
		// the later network retries in this run.
		if (param is APIRequestWithSign) {
				(param as APIRequestWithSign).SetSignature();
		}

		// The body is packed once and reused byte for byte on every retry within this coroutine.
		var packer = new ObjectPacker(true);
		byte[] body = packer.Pack(param);
		var headers = new Dictionary<string, string>();
		// This is the content type for MsgPack bodies; every endpoint path ends in .mpac.
		headers["Content-Type"] = "application/x-mpac";
		// 端末の ID。サーバはこれで登録した端末とほかの端末を見分ける
		headers["X-Client-Id"] = ClientID.GetUUID();
		var baseURL = ServerInfo.APIHost;
		// APIHost is read once per run, so a host change takes effect on the next SendRequest
		// rather than mid-retry.
		var requestUrl = baseURL + path;
		byte[] bytes = null;

		var errorMsg = string.Empty;
		// errorCount counts failed attempts, and reaching MAX_ERROR_COUNT of 3 ends the loop. The
		// wait before each retry is 5*(errorCount-1) seconds: 0 after the first failure and 5
		// after the second, and the third failure breaks out without waiting.
		int errorCount = 0;
		var MAX_ERROR_COUNT = 3; // リトライ回数

		TRes res = null;
		while (true) {
				var t2 = DebugCommon.StartTimer("Server.SendRequest#www({0})".FormatWith(path));
				// A new WWW is created for each attempt and disposed when the using block ends.
				using (var www = new WWW(requestUrl, body, headers))
				{
						Debug.Log("API call url: " + requestUrl + ", param = " + headers);
						yield return www;

						// Guards against the yield returning before the download finishes by
						// yielding on the WWW again until isDone.
						while (!www.isDone)
						{
							DebugCommon.Trace("wait for http done.");
							yield return www;
						}

						// 接続エラー
						if (!string.IsNullOrEmpty(www.error)) {
								errorCount++;
								errorMsg = www.error;
								// Any transport error triggers a synchronous /alive probe. Status
								// 599 switches to the Maintenance scene and ends the coroutine
								// without calling errorFunc or callback.
								var status = GetHttpErrorStatus(www);
								if (status == 599) {
									// メンテナンス
									CommonUIMain.GotoNextScene("Maintenance", false, null, null);
									if(!silently) {
											HideConnecting();
									}
									yield break;
								}
								if (errorCount >= MAX_ERROR_COUNT) {
										break;
								}
								Debug.LogWarning("API Error(network) url: " + requestUrl + " error count: " + errorCount + " error msg: " + www.error);
								yield return new WaitForSeconds(5 * (errorCount - 1));
								continue;
						}
						// ここまでくれば成功はしているはず
						bytes = www.bytes;
						// SaveData is conditional on DEBUG, so in other builds this call and its
						// argument evaluation are removed.
						SaveData("res", path, bytes);

						// The same packer unpacks the bytes into the expected response type; any
						// response that gets this far has a head with status and error_code.
						res = packer.Unpack<TRes>(bytes);
						// MySQLへの接続に失敗した時は、処理を再送するようにする。
						if (res.head.status != 1 && res.head.error_code == ERR_MY_SQL_CONNECTION_FAILED) {
								// A server reply of ERR_MY_SQL_CONNECTION_FAILED with a status
								// other than 1 counts as a failed attempt, sharing the same
								// counter and back-off as transport errors.
								errorCount++;
								errorMsg = res.head.message;
								if (errorCount >= MAX_ERROR_COUNT) {
										break;
								}
								Debug.LogWarning("API Error(network) url: " + requestUrl + " error count: " + errorCount + " error msg: " + www.error);
								yield return new WaitForSeconds(5 * (errorCount - 1));
								continue;
						}
						// Reaching here means a usable response, either success or another server
						// error, and both leave the loop to be handled below.
						break;
				}
		}

		// After three failures the connection-error dialog is shown. Retry starts a whole new
		// SendRequest with a fresh counter and the same callbacks, and abort goes to the Title
		// scene; errorFunc is not called in either case.
		if (errorCount >= MAX_ERROR_COUNT) {
				UnityEngine.Debug.LogError(errorMsg);
				// debug情報
				var errorMessage = string.Format("*************************\n API URL  : {0}\n API Error : {1}\n************************\n", requestUrl, errorMsg);
				UnityEngine.Debug.LogError(errorMessage);
				print("stack trace: " + callStackTrace);
				if(!silently) {
						HideConnecting();
				}
				ErrorDialog.OpenRetryOrAbortDialog(gameObject, "通信エラー", "サーバーへ接続できませんでした。\n電波状況の良い環境で\nプレイしてください。",
						() => StartCoroutine(SendRequest(path, param, callback, errorFunc, silently)),
						() => CommonUIMain.GotoNextScene("Title", false, null, null));
				yield break;
		}

		// サーバエラー
		if (res.head.status != 1) {
				if(!silently) {
						HideConnecting();
				}
				var errMsx = string.Format("*************************\n API URL  : {0}\n status : {1}\n error_code : {2}\n message : {3}\n************************\n",
						requestUrl, res.head.status, res.head.error_code, res.head.message);
				print(errMsx);
				print("stack trace: " + callStackTrace);
				if (res.head.error_code == 801) {
						Application.OpenURL((string)ServerInfo.URLs.GooglePlayStore);
						CommonUIMain.GotoNextScene("Title", false, null, null);
						if(!silently) {
								HideConnecting();
						}
						yield break;
				}

				if (errorFunc != null) {
						errorFunc(res.head.message, res.head.error_code);
				} else {
						throw new APIError("サーバがエラーを返しました。 path: " + path);
				}
		} else {
			// On success the panel is hidden before any bookkeeping, so a callback that starts
			// another request can show it again.
			if(!silently) {
					HideConnecting();
			}
			// The local clock offset is adjusted only when the head carries server_time.
			if (res.head.server_time != null){
				ServerDate.Instance.Adjust(res.head.server_time.ToDateTime());
			}
			// API実行成功時にバージョン情報を格納する
			// これらの情報が取れない場合は、そのままにして置くことにした。
			if(res.head.version != null){
						// Versions are stored on ServerInfo after every successful call that
						// returns them; missing version info leaves the old values in place.
						ServerInfo.MasterVersion = res.head.version.master_version;
						ServerInfo.PeriodMasterVersion = res.head.version.period_master_version;
				}

				var subTimerName = timerName + ".callback";
				var t1 = DebugCommon.StartTimer(subTimerName);
				// The caller's callback runs last, after the clock and version updates.
				callback(res);
		}
	}

	/// <summary>
	/// Issues a blocking GET to /alive and returns its status code as converted by ToInteger. An
	/// HTTP error response still yields its status through the ProtocolError branch, other
	/// WebException kinds return -1, and other exception types propagate.
	/// </summary>
	private int GetHttpErrorStatus(WWW www) {
		// /aliveに問い合わせてHTTPステータスを取得する
		var requestUrl = ServerInfo.APIHost + "/alive";
		HttpWebRequest req = (HttpWebRequest)WebRequest.Create(requestUrl);
		req.Method = "GET";
		try {
			using (HttpWebResponse response = (HttpWebResponse)req.GetResponse()) {
				int status = response.StatusCode.ToString().ToInteger();
				Debug.Log("HTTP status code: " + status);
				return status;
			}
		} catch (System.Net.WebException ex) {
			if (ex.Status == WebExceptionStatus.ProtocolError) {
				int status = ((HttpWebResponse)ex.Response).StatusCode.ToString().ToInteger();
				Debug.Log("HTTP exception http status: " + status);
				return status;
			}
		}
		return -1;
	}

	[Conditional("DEBUG")]
	private void SaveData(string apiDirection, string apiName, byte[] data){
		// The path's slashes become underscores. Example: "res" with "/api/users/init.mpac" gives
		// res_api_users_init.mpac.bin under temporaryCachePath, and FileMode.Create overwrites the
		// previous dump for the same endpoint.
		var fileName = UnityEngine.Application.temporaryCachePath + "/" + (apiDirection) + (apiName.Replace("/","_")) + ".bin";
		DebugCommon.Trace("save data to : " + fileName);
		using (var fs = new FileStream(fileName, FileMode.Create)){
			fs.Write(data,0,data.Length);
			fs.Close();
		}
	}

	/// <summary>
	/// The connecting panel is created on the first non-silent request and then reused.
	/// </summary>
	GameObject m_connecting = null;

	/// <summary>	通信中であることを表示する。	</summary>
	private void ShowConnecting()
	{
			if(m_connecting == null) {
				// The panel is loaded from Resources and parented to the Server's GameObject, so
				// it lives as long as the Server container does.
				var prefab = UnityEngine.Resources.Load<GameObject>("UI/Common/Connecting/ConnectionPanel");
				m_connecting = Instantiate(prefab) as GameObject;
				m_connecting.transform.parent = gameObject.transform;
			}

			// PlayTween runs on every show, whether the panel was just created or reused after
			// HideConnecting deactivated it.
			TweenManager.PlayTween(m_connecting, true);
	}

	private void HideConnecting(){
		// The panel is deactivated rather than destroyed so the next ShowConnecting can reuse it;
		// this expects ShowConnecting to have created m_connecting.
		m_connecting.SetActive(false);
	}


	/// <summary>	APIリクエストが中断されたことを表す。	</summary>
	public class RequestAborted : ApplicationError{
		/// <summary>
		/// Unlike ServerError, there is no server code here, so errorCode stays -1.
		/// </summary>
		public int errorCode = -1;

		public RequestAborted() : base("API request aborted."){
		}
	}

	public enum TutorialPhaseEnum : int {
		Phase18 = 18,
		Phase23 = 23,
	}
}
