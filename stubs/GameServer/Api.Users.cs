// The game server's stand-in: users/*, princesses/*, tutorials/*, options/*, transfers/* —
// the player's own record.
using System;
using System.Linq;
using Belrador.System.API;
using Belrador.System.API.Common;
using Belrador.System.Crypt;

namespace GameServer
{
	public partial class Api
	{
		private void AddUserRoutes()
		{
			// 登録したプレイヤーの端末からならそのトークンを返す。ほかの端末や登録前なら new_play。
			On<EmptyRequest, UserInitResponse>("users/init", r => {
				var known = State.registered && m_clientId == State.device_id;
				return new {
					new_play = !known,
					user_token = known ? RSA.encrypt(State.user_token) : null,
					url = Urls(),
					fixed_number = new { sub_party_unit_uprate = 5, sub_party_job_uprate = 20, ext_lv_count_max = 10 },
				};
			});
			// 新しいプレイに新しいトークンを発行する。登録済みのプレイヤーがほかの端末のものなら残し（引き継ぎで渡せる）、
			// この端末が登録したときに代える。そうでなければ seed の状態から始める。
			On<EmptyRequest, UserNewPlayResponse>("users/new_play", r => {
				var token = Guid.NewGuid().ToString("N");
				if (State.registered && m_clientId != State.device_id)
				{
					State.new_play_token = token;
				}
				else
				{
					State.Reset();
					State.user_token = token;
				}
				return new { user_token = RSA.encrypt(token) };
			});
			On<UserRegistRequest, UserRegistResponse>("users/regist", r => {
				Require(!string.IsNullOrEmpty(r.name), ERR_BAD_REQUEST, "騎士団長名を入力してください。");
				Require(!State.registered || m_clientId != State.device_id, ERR_BAD_REQUEST, "登録済みです。");
				if (State.registered)
				{
					// ほかの端末の新しいプレイ: サーバのプレイヤーは1人なので、前のプレイヤーに代わって seed から始める
					var token = State.new_play_token;
					State.Reset();
					State.user_token = token;
				}
				State.device_id = m_clientId;
				var princessCode = string.IsNullOrEmpty(r.mst_princess_code) ? State.princess.mst_princess_code : r.mst_princess_code;
				Require(Masters.Find("mst_princess", princessCode) != null, ERR_BAD_REQUEST, "姫さまがいません: " + princessCode);
				State.user.name = r.name;
				State.princess.mst_princess_code = princessCode;
				State.princess.created_at = PlayerState.Now();
				State.pmang_user_id = r.pmang_user_id;
				var inviter = State.players.FirstOrDefault(p => !string.IsNullOrEmpty(r.invite_code) && p.knights_id == r.invite_code);
				if (inviter != null)
				{
					State.user.inviter_user_id = inviter.user_id;
					inviter.friend = true;
				}
				State.registered = true;
				return null;
			});
			On<UserDeviceInfoRequest, EmptyResponse>("users/device_info", r => {
				State.pmang_user_id = r.pmang_user_id;
				return null;
			});
			On<UserInfoResponse>("users/info", () => {
				State.user.present_box_count = State.presents.Count(p => p.received_at == null);
				State.user.princess = State.princess;
				State.user.ranking = Ranking();
				return State.user;
			});
			On<UserLoginBonusResponse>("users/login_bonus", LoginBonus);
			On<UserUpdateRequest, EmptyResponse>("users/update", r => {
				Require(!string.IsNullOrEmpty(r.name), ERR_BAD_REQUEST, "騎士団長名を入力してください。");
				State.user.name = r.name;
				State.user.comment = r.comment;
				return null;
			});

			On<PrincessesLordResponse>("princesses/lord", () => State.princess);
			On<PrincessesStorehouseResponse>("princesses/storehouse", () =>
				State.items.Where(i => IsPrincessItem(i.mst_item_code)).Select(i => new { item_id = i.id, mst_item_code = i.mst_item_code, mst_skill_code = i.mst_skill_code, mst_skill_code2 = i.mst_skill_code2 }).ToArray());
			On<PrincessesEquipRequest, PrincessesEquipResponse>("princesses/equip", r => {
				var before = State.princess.Equipped().Count();
				var p = State.princess;
				p.earing = Accessory(r.earing);
				p.necklace = Accessory(r.necklace);
				p.hairband = Accessory(r.hairband);
				p.glasses = Accessory(r.glasses);
				p.headband = Accessory(r.headband);
				p.broach = Accessory(r.broach);
				p.hairstyle = Accessory(r.hairstyle);
				p.dress = Accessory(r.dress);
				var oparts = r.oparts.HasValue ? State.items.FirstOrDefault(i => i.id == r.oparts.Value) : null;
				p.oparts = oparts == null ? null : new OopartsRecord { item_id = oparts.id, mst_item_code = oparts.mst_item_code, mst_skill_code = oparts.mst_skill_code, mst_skill_code2 = oparts.mst_skill_code2, equip_princess_id = p.princess_id };
				return new { princess = p, coordination_diff = p.Equipped().Count() - before };
			});
			// ごきげん: 原因ごとに count 回、1ずつ上がる（0〜100）。[前, 後] を返す。
			On<PrincessesTemperRequest, PrincessesTemperResponse>("princesses/temper", r => {
				var before = State.princess.temper;
				State.princess.temper = Math.Max(0, Math.Min(100, before + r.count));
				return new { temper = new[] { before, State.princess.temper } };
			});

			On<TutorialsAddTicketRequest, TutorialsAddTicketResponse>("tutorials/add_ticket", r => {
				var ticket = Masters.Rows("mst_item").FirstOrDefault(i => (Masters.Str(i, "code") ?? "").Contains("TICKET"));
				if (ticket != null)
				{
					Grant((int)Reward.Types.NormalItem, Masters.Str(ticket, "code"), 1);
				}
				State.user.tutorial_phase = r.phase;
				return null;
			});
			On<TutorialsCompleteResponse>("tutorials/complete", () => {
				State.user.tutorial_completed = true;
				return null;
			});

			On<OptionsSerialCodeRequest, OptionsSerialCodeResponse>("options/serial_code", r => {
				var serial = State.serial_codes.FirstOrDefault(s => s.code == r.serial_code && !s.used);
				Require(serial != null, ERR_BAD_REQUEST, "シリアルコードが正しくありません。");
				serial.used = true;
				AddPresent(serial.reward, "シリアルコード", "シリアルコードの特典です。");
				return null;
			});
			On<OptionsPushRequest, OptionsPushResponse>("options/push", r => {
				State.user.push_require = r.push_require;
				return new { push_require = r.push_require };
			});
			// レビューのお礼: 1度だけ、クリスタルをメッセージボックスへ
			On<OptionsReviewRewardResponse>("options/review_reward", () => {
				var send = !State.user.review_rewarded;
				if (send)
				{
					State.user.review_rewarded = true;
					AddPresent(new RewardBaseInfo { reward_type = (int)Reward.Types.Crystal, reward_num = 5 }, "レビューのお礼", "レビューありがとうございました。");
				}
				return new { send = send };
			});

			On<TransfersInfoResponse>("transfers/info", () => new { exists = State.transfer_code != null, transfer_code = State.transfer_code });
			On<TransfersIssueRequest, TransfersIssueResponse>("transfers/issue", r => {
				Require(!string.IsNullOrEmpty(r.password), ERR_BAD_REQUEST, "パスワードを入力してください。");
				State.transfer_code = State.transfer_code ?? Guid.NewGuid().ToString("N").Substring(0, 10).ToUpperInvariant();
				State.transfer_password = r.password;
				return new { exists = true, transfer_code = State.transfer_code };
			});
			// 引き継ぎ: コードとパスワードが合えば、このプレイヤーを要求した端末のものにして、トークンを渡す。
			On<TransfersTransferRequest, TransfersTransferResponse>("transfers/transfer", r => {
				Require(State.transfer_code != null && r.transfer_code == State.transfer_code && r.password == State.transfer_password, ERR_BAD_REQUEST, "引き継ぎコードかパスワードが正しくありません。");
				State.device_id = m_clientId;
				State.new_play_token = null;
				return new { user_token = RSA.encrypt(State.user_token) };
			});
		}

		private object Urls()
		{
			const string site = "http://www.service.example/";
			return new {
				official = site, top = site + "top", announcement = site + "announcements", policy = site + "policy",
				faq = site + "faq", specific_rule = site + "rule", settlement = site + "settlement",
				gacha_proscout = site + "gacha/proscout", gacha_weapon = site + "gacha/weapon", gacha_event = site + "gacha/event",
				gacha_special = site + "gacha/special", apple_store = "https://itunes.apple.com/jp/app/sample-app/id000000000?mt=8",
				google_play_store = "https://play.google.com/store/apps/details?id=com.example.sampleapp",
				maintenance = site + "maintenance", ranking = site + "ranking",
			};
		}

		/// <summary>
		/// 1日1回: 通算日数を進めて、その日の Daily の報酬を入れる。7日ごとに Cycle の報酬も。
		/// 前にログインした日があれば、それからの協力のフレンドポイントも（reinforcement_point）。
		/// 受け取り済みの日は daily も cycle も false。
		/// </summary>
		private object LoginBonus()
		{
			var user = State.user;
			// 日付の変わり目は ClientInfo.DATE_CHANGE_OFFSET
			var today = (DateTime.Now - ClientInfo.DATE_CHANGE_OFFSET).ToString("yyyy-MM-dd");
			var dailies = Masters.Rows("mst_login_bonuses").Where(b => Masters.Int(b, "bonus_type") == (int)global::MstLoginBonus.BonusTypeEnum.Daily).OrderBy(b => Masters.Int(b, "num")).ToArray();
			var cycles = Masters.Rows("mst_login_bonuses").Where(b => Masters.Int(b, "bonus_type") == (int)global::MstLoginBonus.BonusTypeEnum.Cycle).OrderBy(b => Masters.Int(b, "num")).ToArray();
			var length = Math.Max(1, dailies.Length);
			if (user.login_bonus_date == today)
			{
				return new { bonus_day = (user.login_days - 1) % length + 1, cycle_num = (user.login_days - 1) / length, daily = false, cycle = false, bonuses = new string[0], reinforcement_point = new object[0] };
			}
			var points = new System.Collections.Generic.List<object>();
			if (user.login_bonus_date != null)
			{
				// 協力者を出しているほかのプレイヤーが、それぞれ1回こちらの協力者を連れて行った
				var helped = State.players.Where(p => p.unit != null).Sum(p => HelperFriendPoint(p));
				points.Add(new { friend_point = new[] { user.friend_point, user.friend_point + helped } });
				user.friend_point += helped;
			}
			user.login_bonus_date = today;
			user.login_days++;
			var day = (user.login_days - 1) % length + 1;
			var cycleNum = (user.login_days - 1) / length;
			var bonuses = new System.Collections.Generic.List<string>();
			var daily = dailies.FirstOrDefault(b => Masters.Int(b, "num") == day);
			if (daily != null)
			{
				Grant(Masters.Int(daily, "reward_type"), Masters.Str(daily, "reward_code"), Masters.Int(daily, "reward_num"));
				bonuses.Add(Masters.Str(daily, "code"));
			}
			var cycle = day == length && cycles.Length > 0 ? cycles[cycleNum % cycles.Length] : null;
			if (cycle != null)
			{
				Grant(Masters.Int(cycle, "reward_type"), Masters.Str(cycle, "reward_code"), Masters.Int(cycle, "reward_num"));
				bonuses.Add(Masters.Str(cycle, "code"));
			}
			Progress("login");
			return new { bonus_day = day, cycle_num = cycleNum, daily = daily != null, cycle = cycle != null, bonuses = bonuses, reinforcement_point = points };
		}

		/// <summary>
		/// 協力者を1回連れて行ったときのフレンドポイント（連れて行った側にも、連れて行かれた側にも。フレンドどうしなら多い）
		/// </summary>
		private static int HelperFriendPoint(OtherPlayer helper)
		{
			return helper.friend ? 10 : 5;
		}

		private bool IsPrincessItem(string mstItemCode)
		{
			var type = Masters.Int(Masters.Find("mst_item", mstItemCode), "item_type");
			return type == (int)global::MstItem.Type.Accessory || type == (int)global::MstItem.Type.PrincessParts || type == (int)global::MstItem.Type.Ooparts;
		}

		private AccessoryRecord Accessory(int? itemId)
		{
			if (!itemId.HasValue)
			{
				return null;
			}
			var item = State.items.FirstOrDefault(i => i.id == itemId.Value);
			Require(item != null, ERR_BAD_REQUEST, "アイテムを持っていません: " + itemId.Value);
			return new AccessoryRecord { item_id = item.id, mst_item_code = item.mst_item_code, equip_princess_id = State.princess.princess_id };
		}

		private void AddPresent(RewardBaseInfo reward, string title, string body)
		{
			State.presents.Add(new PresentRecord {
				id = State.NextId(), user_id = State.user.user_id, reward_type = reward.reward_type, reward_code = reward.reward_code,
				reward_num = reward.reward_num, title = title, body = body, created_at = PlayerState.Now(),
			});
		}
	}
}
