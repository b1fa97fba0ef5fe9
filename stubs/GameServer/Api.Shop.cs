// The game server's stand-in: gachas/*, shops/*, present_boxes/* — what is paid for and what
// comes in.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;
using Belrador.System.API;
using Belrador.System.API.Common;
using Belrador.System.Crypt;

namespace GameServer
{
	public partial class Api
	{
		/// <summary>
		/// レアリティごとの出やすさ（1〜4）
		/// </summary>
		private static readonly int[] RARITY_WEIGHTS = { 0, 50, 30, 15, 5 };

		/// <summary>
		/// 年齢区分（MstShop.AgeRange）ごとの月の購入上限（円、0 は上限なし）
		/// </summary>
		private static readonly int[] MONTHLY_LIMITS = { 0, 5000, 10000, 0 };

		private void AddGachaShopRoutes()
		{
			foreach (var type in new[] { global::Server.GACHA_TYPE_UNIT, global::Server.GACHA_TYPE_FRIEND, global::Server.GACHA_TYPE_WEAPON, global::Server.GACHA_TYPE_EVENT, global::Server.GACHA_TYPE_SPECIAL })
			{
				On<GachaRequest, GachaResponse>("gachas/" + type, Gacha);
			}
			On<GachasPrizeRateMapRequest, GachasPrizeRateMapResponse>("gachas/prize_rate_map", r => {
				var pool = Pool(FindGacha(r.mst_gacha_code));
				var total = (double)pool.Sum(p => RARITY_WEIGHTS[p.Item2]);
				return new { rate_map = pool.GroupBy(p => p.Item2).OrderBy(g => g.Key).Select(g => new { rarity = g.Key, rate = g.Sum(p => RARITY_WEIGHTS[p.Item2]) / total * 100 }).ToArray() };
			});
			// 箱の中の景品を1つずつ（引かれたものは obtain）
			On<GachasBoxPrizeListRequest, GachasBoxPrizeListResponse>("gachas/box_prize_list", r =>
				Pool(FindGacha(r.mst_gacha_code)).Select((p, i) => new { prize_type = p.Item3, prize_code = p.Item1, obtain = Gained(r.mst_gacha_code, i) }).ToArray());
			// 箱を元に戻す
			On<GachasBoxPrizeResetRequest, GachasResetGainedBoxPrizesResponse>("gachas/reset_gained_box_prizes", r => {
				FindGacha(r.mst_gacha_code);
				State.box_prizes.RemoveAll(b => b.mst_gacha_code == r.mst_gacha_code);
				return null;
			});

			On<ShopsListResponse>("shops/list", () => Masters.Rows("mst_shops").Select(s => new {
				code = Masters.Str(s, "code"), name = Masters.Str(s, "name"), description = Masters.Str(s, "description"),
				sale_type = Masters.Int(s, "sale_type"), price = Masters.Int(s, "price"), sale_num = Masters.Int(s, "sale_num"),
				mst_item_code = Masters.Str(s, "mst_item_code"), mst_princess_code = Masters.Str(s, "mst_princess_code"),
				sale_end_at = Masters.Str(s, "sale_end_at"), discount_sale_end_at = Masters.Str(s, "discount_sale_end_at"), sort_order = Masters.Int(s, "sort_order"),
			}).ToArray());
			// クリスタルで買う: 上限の拡張、AP の全回復、アイテム
			On<ShopsPurchaseRequest, ShopsPurchaseResponse>("shops/purchase", r => {
				var shop = Masters.Find("mst_shops", r.mst_shop_code);
				Require(shop != null && Masters.Int(shop, "sale_type") != (int)ShopItem.SaleTypes.Crystal, ERR_BAD_REQUEST, "クリスタルで買えない商品です: " + r.mst_shop_code);
				SpendCrystal(Masters.Int(shop, "price"));
				var num = Math.Max(1, Masters.Int(shop, "sale_num"));
				switch ((ShopItem.SaleTypes)Masters.Int(shop, "sale_type"))
				{
				case ShopItem.SaleTypes.UnitExpansion: State.user.max_units += num; break;
				case ShopItem.SaleTypes.WeaponExpansion: State.user.max_weapons += num; break;
				case ShopItem.SaleTypes.FriendExpansion: State.user.max_friends += num; break;
				case ShopItem.SaleTypes.StaminaRecover: State.SetStamina(Math.Max(State.Stamina(), State.user.max_stamina)); break;
				default:
					var code = Masters.Str(shop, "mst_item_code");
					Grant(Masters.Int(MstItem(code), "item_type") == (int)global::MstItem.Type.Weapon ? (int)Reward.Types.Weapon : (int)Reward.Types.NormalItem, code, num);
					break;
				}
				return null;
			});
			// 課金の前の確認: 年齢区分の月の上限を超えるなら 610。
			On<ShopsPreparePaymentRequest, ShopsPreparePaymentResponse>("shops/prepare_payment", r => {
				var shop = Masters.Find("mst_shops", r.mst_shop_code);
				Require(shop != null && Masters.Int(shop, "sale_type") == (int)ShopItem.SaleTypes.Crystal, ERR_BAD_REQUEST, "クリスタルの商品ではありません: " + r.mst_shop_code);
				var limit = r.age >= 0 && r.age < MONTHLY_LIMITS.Length ? MONTHLY_LIMITS[r.age] : 0;
				var month = DateTime.Now.ToString("yyyy-MM");
				var spent = State.user.payment_month == month ? State.user.payment_total : 0;
				Require(limit == 0 || spent + Masters.Int(shop, "price") <= limit, ERR_LIMIT_OVER, string.Format("今月の購入の上限（{0}円）を超えます。", limit));
				return null;
			});
			// ストアで支払い済みの購入: 送られた zip（パスワードはユーザートークン）の商品のクリスタルを入れる。
			On<ShopsAfterPaymentRequest, ShopsAfterPaymentResponse>("shops/after_payment", r => {
				var entries = new Dictionary<string, string>();
				Unzip(r.zipped_data, State.user_token, (name, bytes) => entries[name] = Encoding.UTF8.GetString(bytes));
				string code;
				entries.TryGetValue("mst_shop_code", out code);
				var shop = code == null ? null : Masters.Find("mst_shops", code);
				Require(shop != null && Masters.Int(shop, "sale_type") == (int)ShopItem.SaleTypes.Crystal, ERR_BAD_REQUEST, "購入を確かめられません。");
				var month = DateTime.Now.ToString("yyyy-MM");
				State.user.payment_total = (State.user.payment_month == month ? State.user.payment_total : 0) + Masters.Int(shop, "price");
				State.user.payment_month = month;
				State.user.crystal += Masters.Int(shop, "sale_num");
				return null;
			});

			// 受け取り済みも消すまで残る（クライアントは暗く出し、削除だけできる）
			On<PresentBoxesListResponse>("present_boxes/list", () => State.presents.ToArray());
			On<PresentBoxesReceiveRequest, PresentBoxesReceiveResponse>("present_boxes/receive", r => Receive(State.presents.FirstOrDefault(p => p.id == r.id && p.received_at == null)));
			// 新しいものから最大10件。団員枠か武器枠がいっぱいで入らない団員・武器のところで止まる（1件ずつの受け取りと同じ判定）。
			On<PresentBoxesBulkReceiveFromLatestResponse>("present_boxes/bulk_receive_from_latest", () =>
				State.presents.Where(p => p.received_at == null).OrderByDescending(p => p.id).Take(10)
					.TakeWhile(p => !(p.reward_type == (int)Reward.Types.Unit && State.units.Count >= State.user.max_units) && !(p.reward_type == (int)Reward.Types.Weapon && State.weapons.Count >= State.user.max_weapons))
					.Select(Receive).ToArray());
			On<PresentBoxesRemoveRequest, PresentBoxesRemoveResponse>("present_boxes/remove", r => {
				Require(State.presents.RemoveAll(p => p.id == r.id) > 0, ERR_BAD_REQUEST, "プレゼントがありません: " + r.id);
				return null;
			});
			// 受け取り済みのものをすべて消す
			On<PresentBoxesRemoveAllResponse>("present_boxes/remove_all", () => {
				var ids = State.presents.Where(p => p.received_at != null).Select(p => p.id).ToArray();
				State.presents.RemoveAll(p => ids.Contains(p.id));
				return new { ids = ids };
			});
		}

		private JsonObject FindGacha(string code)
		{
			var gacha = Masters.Find("mst_gachas", code);
			Require(gacha != null, ERR_BAD_REQUEST, "ガチャがありません: " + code);
			return gacha;
		}

		/// <summary>
		/// ガチャの景品（コード, レアリティ, 報酬の種類）。prize_codes の列（カンマ区切り）があればその団員・武器を
		/// 並べた数だけ（箱ガチャの箱の中身）、なければ武器ガチャ（gacha_type 4）はすべての武器、ほかはすべての団員。
		/// </summary>
		private List<Tuple<string, int, int>> Pool(JsonObject gacha)
		{
			var weapon = Masters.Int(gacha, "gacha_type") == (int)global::MstGacha.GachaTypeEnum.Weapon;
			var rows = weapon
				? Masters.Rows("mst_item").Where(i => Masters.Int(i, "item_type") == (int)global::MstItem.Type.Weapon)
				: Masters.Rows("mst_unit").AsEnumerable();
			var codes = Masters.Str(gacha, "prize_codes");
			if (!string.IsNullOrEmpty(codes))
			{
				var byCode = rows.ToDictionary(row => Masters.Str(row, "code"));
				rows = codes.Split(',').Where(byCode.ContainsKey).Select(code => byCode[code]);
			}
			return rows.Select(row => Tuple.Create(Masters.Str(row, "code"), Math.Max(1, Math.Min(4, Masters.Int(row, "rarity"))), weapon ? (int)Reward.Types.Weapon : (int)Reward.Types.Unit)).ToList();
		}

		/// <summary>
		/// 引く: draw_type 1 は1回、2 は chain_count 回。フレンドガチャ（1）はフレンドポイント（その日の最初の
		/// 1回は無料）、イベントガチャ（2）と use_item はチケット（trade_item_code、集中は10倍）、
		/// ほかはクリスタル。足りなければ 701。引いた団員・武器は所持に入る。箱ガチャ（lottery_type 2）は
		/// 箱に残った景品から引き、足りなければ引けない。
		/// </summary>
		private object Gacha(GachaRequest r)
		{
			var gacha = FindGacha(r.mst_gacha_code);
			var now = PlayerState.Now();
			Require(string.Compare(Masters.Str(gacha, "sale_start_at") ?? "", now, StringComparison.Ordinal) <= 0 && string.Compare(now, Masters.Str(gacha, "sale_end_at") ?? "9999", StringComparison.Ordinal) <= 0, ERR_BAD_REQUEST, "販売期間外です。");
			var chain = r.draw_type == 2;
			var count = chain ? Math.Max(1, Masters.Int(gacha, "chain_count")) : 1;
			var price = chain ? Masters.Int(gacha, "chain_price") : Masters.Int(gacha, "price");
			var campaign = Masters.Rows("mst_gacha_campaigns").FirstOrDefault(c => Masters.Str(c, "mst_gacha_code") == r.mst_gacha_code && Masters.Int(c, "gacha_campaign_type") == 2
				&& string.Compare(Masters.Str(c, "period_start_at") ?? "", now, StringComparison.Ordinal) <= 0 && string.Compare(now, Masters.Str(c, "period_end_at") ?? "9999", StringComparison.Ordinal) <= 0);
			if (campaign != null)
			{
				price = chain ? Masters.Int(campaign, "chain_price") : Masters.Int(campaign, "price");
			}
			var type = Masters.Int(gacha, "gacha_type");
			if (type == (int)global::MstGacha.GachaTypeEnum.Friend)
			{
				if (!chain && !State.user.gacha_free_once_day.Contains(r.mst_gacha_code))
				{
					State.user.gacha_free_once_day.Add(r.mst_gacha_code);
				}
				else
				{
					Require(State.user.friend_point >= price, ERR_NO_CRYSTAL, "フレンドポイントが足りません。");
					State.user.friend_point -= price;
				}
			}
			else if (type == (int)global::MstGacha.GachaTypeEnum.Event || r.use_item)
			{
				var tickets = Masters.Int(gacha, "trade_item_num") * (chain ? 10 : 1);
				Require(State.items.Count(i => i.mst_item_code == Masters.Str(gacha, "trade_item_code")) >= tickets, ERR_NO_CRYSTAL, "チケットが足りません。");
				for (var i = 0; i < tickets; i++)
				{
					UseItem(Masters.Str(gacha, "trade_item_code"));
				}
			}
			else
			{
				SpendCrystal(price);
			}
			var pool = Pool(gacha);
			var box = Masters.Int(gacha, "lottery_type") == 2;
			var left = Enumerable.Range(0, pool.Count).Where(i => !box || !Gained(r.mst_gacha_code, i)).ToList();
			Require(left.Count >= (box ? count : 1), ERR_BAD_REQUEST, "景品がありません。");
			var prizes = new List<object>();
			for (var i = 0; i < count; i++)
			{
				var index = Draw(pool, left);
				var prize = pool[index];
				if (box)
				{
					left.Remove(index);
					State.box_prizes.Add(new GainedBoxPrize { mst_gacha_code = r.mst_gacha_code, index = index });
				}
				Grant(prize.Item3, prize.Item1, 1);
				prizes.Add(new { prize_type = prize.Item3, prize_code = prize.Item1, prize_num = 1, rarity = prize.Item2, is_send_box = false });
			}
			Progress("gacha");
			return new { gacha_prizes = prizes, bonus_prizes = new object[0] };
		}

		/// <summary>
		/// candidates（pool の位置）からレアリティの重みで1つ選び、その位置を返す。
		/// </summary>
		private static int Draw(List<Tuple<string, int, int>> pool, List<int> candidates)
		{
			var roll = s_random.Next(candidates.Sum(i => RARITY_WEIGHTS[pool[i].Item2]));
			foreach (var i in candidates)
			{
				roll -= RARITY_WEIGHTS[pool[i].Item2];
				if (roll < 0)
				{
					return i;
				}
			}
			return candidates[candidates.Count - 1];
		}

		/// <summary>
		/// 箱ガチャの箱の index 番目の景品がもう引かれたか
		/// </summary>
		private bool Gained(string gachaCode, int index)
		{
			return State.box_prizes.Any(b => b.mst_gacha_code == gachaCode && b.index == index);
		}

		/// <summary>
		/// プレゼントを受け取る: 報酬が入り、受け取り日時がつく。
		/// </summary>
		private PresentRecord Receive(PresentRecord present)
		{
			Require(present != null, ERR_BAD_REQUEST, "受け取れるプレゼントがありません。");
			if (present.reward_type > 0)
			{
				Grant(present.reward_type, present.reward_code, present.reward_num);
			}
			present.received_at = PlayerState.Now();
			return present;
		}

		/// <summary>
		/// パスワードつき zip の各エントリ
		/// </summary>
		private static void Unzip(byte[] zipped, string password, Action<string, byte[]> each)
		{
			Require(zipped != null, ERR_BAD_REQUEST, "データがありません。");
			using (var stream = new System.IO.MemoryStream(zipped))
			using (var zip = new ICSharpCode.SharpZipLib.Zip.ZipInputStream(stream))
			{
				zip.Password = password;
				ICSharpCode.SharpZipLib.Zip.ZipEntry entry;
				while ((entry = zip.GetNextEntry()) != null)
				{
					using (var output = new System.IO.MemoryStream())
					{
						zip.CopyTo(output);
						each(entry.Name, output.ToArray());
					}
				}
			}
		}
	}
}
