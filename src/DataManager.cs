/*
 * Keeps the game's server data in memory so that screens read it here instead of calling the
 * server each time. Each cache is a field that is null, or absent for a page, until the first
 * request fills it. Callback getters hand cached data on through CallLater, and promise getters
 * resolve with it. The unit list has many UpdateUnitListCache overloads that apply a server
 * response to a cloned array and then swap the clone in. Clear methods null a field so that the
 * next getter fetches again, and some clear only when a reward response holds a given prize type.
 * The unit cache and the party info cache are cleared together and updated together.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Belrador.System.API;
using Belrador.System.API.Common;
using Belrador.Extensions;

/// <summary>
/// 基本的な問い合わせ対象は必ずこのクラスを経由させる。
/// API等でのサーバへの問い合わせもここを途中で挟む事でキャッシュなどを行えるように。
/// </summary>
public class DataManager : MonoBehaviour
{
    /// <summary>
    /// Singleton backing field, filled on first access to Instance.
    /// </summary>
    static private DataManager m_instance;
    /// <summary>
    /// Latest merged user, null until ReloadUser has completed once.
    /// </summary>
    private User m_user;
    /// <summary>
    /// For this field and the cache fields after it, null means not loaded, so the matching getter
    /// fetches from the server on its next call.
    /// </summary>
    private ItemListResponse.ItemInfo[] m_itemCache;
    private EvolveMaterial[] m_evolveMaterialsCache;
    private PrincessesStorehouseResponse.PrincessItemInfo[] m_princessStorehouseCache;
    private Unit[] m_unitsWithWeaponCache;
    private PartyListResponse.PartyInfo[] m_partyInfoCache;
    private Weapon[] m_weaponListCache;
    /// <summary>
    /// Created with the field, so the rumor quest methods call it without a null check and ask it
    /// whether data exists.
    /// </summary>
    private RumorQuestCache m_rumorQuestCache = new RumorQuestCache();
    private FriendsFreshUserCountResponse.ResponseData m_friendOfferCache;
    /// <summary>
    /// Mission responses keyed by page number. The dictionary itself is null until the first
    /// mission request or after a clear.
    /// </summary>
    private Dictionary<int, MissionsListResponse> m_missionListProgressCache;
    private Dictionary<int, MissionsListResponse> m_missionListClearedCache;


    private DataManager()
    {
    }

    /// <summary>
    /// Lazily resolves the singleton. A DataManager already in the scene is reused, and one is
    /// created only when none exists.
    /// </summary>
    static public DataManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                // An instance found in the scene is stored as is, so DontDestroyOnLoad is applied
                // only to the generated object below.
                m_instance = GameObject.FindObjectOfType<DataManager>();
                if (m_instance == null)
                {
                    var obj = new GameObject("_DataManager (Generated)");      // インスタンスを持っていないときは生成する
                    m_instance = obj.AddComponent<DataManager>();
                    DontDestroyOnLoad(obj);                               // シーン切替で破壊されない
                }
                DebugCommon.Trace("DataManager instance: " + m_instance);
            }
            return m_instance;
        }
    }

    /// <summary>
    /// Works on the local tables, not on the in-memory fields. Tables are dropped first so that
    /// CreateAllTables rebuilds them empty.
    /// </summary>
    public void ClearCacheTables()
    {
        LocalTableManager.Instance.DropAllTables();
        LocalTableManager.Instance.CreateAllTables();
    }

    public User User
    {
        get { return m_user; }
    }

    /// <summary>
    /// User情報を取得する。
    /// </summary>
    /// <param name="callback"></param>
    /// <param name="abortFunc"></param>
    /// <param name="withPrincess"></param>
    public void ReloadUser(System.Action<User> callback, System.Action abortFunc = null, bool withPrincess = false)
    {
        // Chains the requests: user info, then princess info if asked for, then the item list. The
        // callback runs only at the end of the chain, and the same abortFunc is passed to every
        // step.
        Server.Instance.UserInfo((UserInfoResponse userRes) => {
            // UpdateInfo receives the previous m_user, which is null on the first load, along with
            // the new data.
            m_user = User.UpdateInfo(m_user, userRes.Data);
            Debug.Log("*** Updated user : " + m_user);

            if (!withPrincess) {
                // The item list is loaded only for its side effect on m_itemCache and the items
                // argument is ignored. If the cache is already full, no new item request is made.
                GetItemList((items) => callback(m_user), abortFunc);
                return;
            }

            // The princess data is written onto the merged user before the item step, so the
            // callback sees it.
            Server.Instance.PrincessesLord((PrincessesLordResponse res) => {
                Debug.Log("*** User's Princess : " + res.Data);
                m_user.Princess = res.Data;
                GetItemList((items) => callback(m_user), abortFunc);
            }, abortFunc);

        }, abortFunc);
    }


    #region "Item関連"
    public void ClearItemCache()
    {
        m_itemCache = null;
    }


    /// <summary>
    /// キャッシュがあればキャッシュを
    /// なければAPIコールを行いキャッシュしてからデータを返します。
    /// </summary>
    /// <param name="callback">データ呼出し完了後に呼び出すコールバック</param>
    /// <param name="abortFunc">[Option] 指定した場合はデータ取得失敗時に実行される</param>
    public void GetItemList(System.Action<ItemListResponse.ItemInfo[]> callback, System.Action abortFunc = null)
    {
        if (m_itemCache == null)
        {
            // On a miss, the response data is stored before the callback, so the callback and
            // later callers see the same array. abortFunc runs only if the request fails.
            Server.Instance.ItemList((ItemListResponse itemRes) => {
                m_itemCache = itemRes.Data;
                callback(m_itemCache);
            }, abortFunc);

            return;
        }

        // キャッシュがあってもコールバックは必ず１フレーム待つ。
        this.CallLater(() => callback(m_itemCache));
    }

    /// <summary>
    /// Counts the cache entries whose MstItemCode equals code, not any quantity field. With three
    /// matching entries it returns 3. It returns 0 when the cache is not loaded and also when
    /// nothing matches.
    /// </summary>
    public int GetTicketsCount(string code)
    {
        if (m_itemCache == null) return 0;

        var ticket = System.Array.FindAll(m_itemCache, i => i.MstItemCode == code);
        return ticket.Length;
    }

    /// <summary>
    /// Synchronous view of the cache. It expects the callback version of GetItemList to have filled
    /// m_itemCache first.
    /// </summary>
    public Item[] GetItemList()
    {
        return m_itemCache.ToItems();
    }
    #endregion


    #region "クオリティアップ素材一覧" Item.Kind == ItemKind.Q_UPGRADE

    public void ClearEvolveMaterialsCache()
    {
        m_evolveMaterialsCache = null;
    }

    /// <summary>
    /// Clears only when at least one gacha prize or bonus prize has PrizeType 9. Otherwise the
    /// cached list is kept.
    /// </summary>
    public void ClearEvolveMaterialsCache(GachaResponse res)
    {
        bool hit = res.Data.Gacha_prizes.Any((prize => prize.PrizeType == 9)) ||
                   res.Data.Bonus_prizes.Any((bonus => bonus.PrizeType == 9));
        if (hit) {
            m_evolveMaterialsCache = null;
        }
    }


    /// <summary>
    /// キャッシュがあればキャッシュを
    /// なければAPIコールを行いキャッシュしてからデータを返します。
    /// </summary>
    /// <param name="callback">データ呼出し完了後に呼び出すコールバック</param>
    /// <param name="abortFunc">[Option] 指定した場合はデータ取得失敗時に実行される</param>
    public void GetEvolveMaterialList(System.Action<EvolveMaterial[]> callback, System.Action abortFunc = null)
    {
        // Same miss and hit pattern as GetItemList: fetch, store, callback, or else a deferred
        // callback with the cached array.
        if (m_evolveMaterialsCache == null) {
            Server.Instance.ItemsEvolveMaterials((ItemEvolveMaterialsResponse res) => {
                m_evolveMaterialsCache = res.Data;
                callback(m_evolveMaterialsCache);
            }, abortFunc);

            return;
        }

        this.CallLater(() => callback(m_evolveMaterialsCache));
    }

    #endregion


    #region "プリンセスストレージ"

    public void ClearPrincessStorehouseCache()
    {
        m_princessStorehouseCache = null;
    }


    public void SetPrincessStorehouseCache(PrincessesStorehouseResponse.PrincessItemInfo[] items)
    {
        m_princessStorehouseCache = items;
    }


    /// <summary>
    /// On a miss, the server result goes straight to the callback and is not stored. The field is
    /// filled only through SetPrincessStorehouseCache. No abort callback is passed to the request.
    /// </summary>
    public void GetPrincessStorehouse(System.Action<PrincessesStorehouseResponse.PrincessItemInfo[]> callback)
    {
        if (m_princessStorehouseCache == null)
        {
            Server.Instance.PrincessesStorehouse((PrincessesStorehouseResponse res) => callback(res.Data), null);
            return;
        }

        this.CallLater(() => callback(m_princessStorehouseCache));
    }
    #endregion


    #region "武器を装備した状態のキャラクター一覧" Unit.Weaponが指定された状態で取得する

    /// <summary>
    /// キャッシュがあればキャッシュを
    /// 無ければサーバから
    /// </summary>
    /// <returns></returns>
    public RSG.IPromise<Unit[]> GetUnitsWithWeaponList()
    {
        var t0 = DebugCommon.StartTimer("DataMember.GetUnitsWithWeaponList", string.Empty);

        // On a miss, the caller receives the same array that is now held in the cache. On a hit,
        // each caller gets new Unit objects instead.
        if (m_unitsWithWeaponCache == null)
        {
            var promise = GetUnitsWithWeaponList_from_Server().Then<Unit[]>(units => {
                m_unitsWithWeaponCache = units;
                return RSG.Promise<Unit[]>.Resolved(m_unitsWithWeaponCache);
            }
            );
            return promise;
        }
        else
        {
            var promise = new RSG.Promise<Unit[]>();
            // Resolution is deferred through CallLater, and the copies are built inside the
            // deferred action, so they reflect the cache as it is when the action runs.
            this.CallLater(() => {
                var cashClonedUnits = new Unit[m_unitsWithWeaponCache.Length];
                for( var i = 0; i < m_unitsWithWeaponCache.Length; ++i)
                {
                    cashClonedUnits[i] = new Unit(m_unitsWithWeaponCache[i], true);
                }
                promise.Resolve(cashClonedUnits);
            }
            );
            return promise;
        }
    }


    /// <summary>
    /// キャッシュから
    /// </summary>
    /// <param name="unitId"></param>
    /// <returns></returns>
    public Unit GetCachedUnit(int unitId) {
        // First throws when no cached unit has this ID, and LINQ throws on a null cache, so call
        // this only after the unit list is loaded.
        var result = m_unitsWithWeaponCache.First(u => u.ID == unitId);
        return result;
    }

    /// <summary>
    /// キャッシュされているUnit一覧を新パーティーのUnit一覧に上書きする。
    /// </summary>
    /// <param name="newParty"></param>
    public void UpdateUnitListCache(Party newParty)
    {
        // With no cache loaded there is nothing to patch. The party info cache is not touched in
        // this case either.
        if( m_unitsWithWeaponCache == null)
        {
            return;
        }

        // Array.Clone makes a new array of the same references. Edits go into the clone and
        // replace whole entries, and the field is switched to the clone only at the end.
        var clonedUnits = m_unitsWithWeaponCache.Clone() as Unit[];

        //まずもともと新パーティーに入っていたキャラ達の情報をからにしてしまう。
        var inPartyCacheUnits = clonedUnits.Where(u => u.PartyIndex == newParty.Index).ToArray();
        // Runs before the new members are placed. A unit that left the party then keeps PartyIndex
        // 0, and a unit that stays gets its new values from the second loop.
        for( var i = 0; i < inPartyCacheUnits.Length; ++i)
        {
            var newInPartyCacheUnitClear = new Unit(inPartyCacheUnits[i], true);
            newInPartyCacheUnitClear.PartyIndex = 0;
            newInPartyCacheUnitClear.OrderInParty = 0;

            clonedUnits.ReplaceFirst(u => u.ID == newInPartyCacheUnitClear.ID,
                                     newInPartyCacheUnitClear);
        }

        var partyUnits = newParty.GetMember();
        // Empty slots are skipped, so a unit that was cleared above and is not in the new party
        // stays at index 0.
        for (var i = 0; i < partyUnits.Count; ++i)
        {
            if (partyUnits[i] == null)
                continue;


            // The lookup runs on the clone, so a unit that stays in the party is rebuilt from its
            // already-cleared entry. First throws if a member is not in the cache.
            var currentCacheUnit = clonedUnits.First(u => u.ID == partyUnits[i].ID);
            var newInPartyCacheUnit = new Unit(currentCacheUnit, true);
            newInPartyCacheUnit.PartyIndex = newParty.Index;
            // For example, the member in slot 0 gets order 1 and the member in slot 2 gets order
            // 3.
            newInPartyCacheUnit.OrderInParty = i + 1; // Orderは1はじまり

            clonedUnits.ReplaceFirst(u => u.ID == newInPartyCacheUnit.ID,
                                     newInPartyCacheUnit);
        }

        m_unitsWithWeaponCache = clonedUnits;

        // パーティー情報のキャッシュも上書き更新する。
        // 更新しないと、一時的にパーティー変更などで古い情報が残り、パネルが反映されない事があったので。
        UpdatePartyInfo(newParty);
    }

    /// <summary>
    /// キャッシュされているUnit一覧に渡されたレスポンスを反映する。
    /// </summary>
    /// <param name="unitLevelUps"></param>
    /// <param name="rewards"></param>
    public void UpdateUnitListCache(Belrador.System.API.Common.LevelUps.Unit[] unitLevelUps, Belrador.System.API.Common.Rewards.BattleRewards rewards)
    {
        // Applies battle results to the cached units named in unitLevelUps. Units that are not
        // listed, and IDs that are not cached, are ignored.
        if( m_unitsWithWeaponCache == null) {
            return;
        }
        var clonedUnits = m_unitsWithWeaponCache.Clone() as Unit[];

        var unitIds = unitLevelUps.Select(lv => lv.unit_id).ToArray();
        var clonedUnitsAfterUpdate = clonedUnits.Where(u => unitIds.Contains(u.ID)).ToArray();

        foreach (var unit in clonedUnitsAfterUpdate)
        {
            var cashedChangedUnit = new Unit(unit, true);

            // Every listed unit receives the same total_unit_exp from the rewards, not an amount
            // of its own.
            cashedChangedUnit.Exp += rewards.total_unit_exp;

            var unitLevel = unitLevelUps.First(lv => lv.unit_id == cashedChangedUnit.ID);
            if (unitLevel.level_up) {
                // Only the final entry counts. For two level-ups in one battle, with params for
                // level 11 and then level 12, the unit ends at level 12 with that entry's HP and
                // attack.
                var lastLevelUpParams = unitLevel.level_up_params.Last();
                cashedChangedUnit.Parameter.Level = lastLevelUpParams.lv;
                cashedChangedUnit.Parameter.MaxHitPoint = lastLevelUpParams.hp;
                cashedChangedUnit.Parameter.Attack = lastLevelUpParams.attack;
            }

            clonedUnits.ReplaceFirst(u => u.ID == cashedChangedUnit.ID,
                                     cashedChangedUnit);
        }

        m_unitsWithWeaponCache = clonedUnits;
    }

    /// <summary>
    /// 指定したキャラの武器情報をWeaponResponseの結果で上書きする
    /// </summary>
    /// <param name="res"></param>
    public void UpdateUnitListCache(UnitEquipResponse res)
    {
        if (m_unitsWithWeaponCache == null) {
            return;
        }
        var clonedUnits         = m_unitsWithWeaponCache.Clone() as Unit[];
        // The target is looked up in the current cache. First throws if the unit from the response
        // is not cached.
        var targetCachedChara   = m_unitsWithWeaponCache.First(u => u.ID == res.Data.Unit.Id);

        var newCachedChara = new Unit(targetCachedChara, true);
        // The cast to object makes this a plain reference check against the WeaponInfo.NULL
        // sentinel, bypassing any overloaded ==. When the sentinel comes back, the cached weapon
        // is removed.
        if( (object)WeaponInfo.NULL != (object)res.Data.Unit.WeaponInfo)
        {// 武器装備時
            newCachedChara.Weapon = res.Data.Unit.WeaponInfo.ToWeapon();
        }
        else
        {
            newCachedChara.Weapon = null;
        }
        clonedUnits.ReplaceFirst(u => u.ID == newCachedChara.ID,newCachedChara);

        m_unitsWithWeaponCache = clonedUnits;
    }


    /// <summary>
    /// キャッシュされているUnit一覧に渡されたレスポンスを反映する。
    /// </summary>
    /// <param name="enhanceRes"></param>
    /// <param name="materialUnitIds"></param>
    public void UpdateUnitListCache(UnitEnhanceResponse enhanceRes, int[] materialUnitIds = null)
    {
        if( m_unitsWithWeaponCache == null) {
            return;
        }
        // Exp is added, level stats come from the last level-up entry, and skill and limit-break
        // data are applied only when present. The updated unit then replaces the old one and the
        // material units are removed.
        var enhanceTargetUnit = m_unitsWithWeaponCache.First(u => u.ID == enhanceRes.Data.Unit.Id);

        var newEnhanceUnit = new Unit(enhanceTargetUnit, true);
        newEnhanceUnit.Exp += enhanceRes.Data.TotalExp;

        var levelUpInfo = enhanceRes.Data.LevelUps;
        if (levelUpInfo.LevelUp) {
            var lastLevelUpParams = levelUpInfo.LevelUpParams.Last();
            newEnhanceUnit.Parameter.Level     = lastLevelUpParams.Lv;
            newEnhanceUnit.Parameter.MaxHitPoint = lastLevelUpParams.Hp;
            newEnhanceUnit.Parameter.Attack      = lastLevelUpParams.Attack;
        }

        var levelUpSkill = enhanceRes.Data.Skilllevelups;
        if(levelUpSkill != null)
        {
            // The element at index 1 of the skill level-up array is used, so that array needs at
            // least two entries.
            newEnhanceUnit.EntrySkill.SetSpecialSkill(levelUpSkill[1]);
        }

        var limitBreakInfo = enhanceRes.Data.LimitBreaks;
        if (limitBreakInfo != null) {
            // As with the skill data, the limit-break count is read from index 1, and the new cap
            // comes from the response unit's RealMaxLv.
            newEnhanceUnit.ExtLevelCount     = limitBreakInfo.ExtLvCount[1];
            newEnhanceUnit.LevelMax = enhanceRes.Data.Unit.RealMaxLv;
        }

        var clonedUnits = m_unitsWithWeaponCache.Clone() as Unit[];
        clonedUnits.ReplaceFirst(u => u.ID == enhanceRes.Data.Unit.Id,newEnhanceUnit);

        // 合成素材情報が指定されていれば、ここで削除してしまう。
        if( materialUnitIds != null) {
            // Material units are filtered out of the clone by ID. For example, materialUnitIds [5,
            // 8] removes the units with IDs 5 and 8. With null, the list keeps its length.
            clonedUnits = clonedUnits.Where(u => !materialUnitIds.Contains(u.ID)).ToArray();
        }

        m_unitsWithWeaponCache = clonedUnits;
    }


    /// <summary>
    /// 引退レスポンスのIDを削除する
    /// </summary>
    /// <param name="res"></param>
    public void UpdateUnitListCache(UnitRetireResponse res)
    {
        if(m_unitsWithWeaponCache == null) {
            return;
        }

        // Where builds a new array without the retired IDs. Retired IDs that are not cached have
        // no effect.
        var retireUnitIDs = res.Data.Retire_units.Select(ret => ret.Unit_id).ToArray();
        var clonedUnits = m_unitsWithWeaponCache.Where(u => !retireUnitIDs.Contains(u.ID)).ToArray();

        m_unitsWithWeaponCache = clonedUnits;
    }


    /// <summary>
    /// キャラが進化したもよう
    /// </summary>
    /// <param name="res"></param>
    public void UpdateUnitListCache(UnitEvolveResponse res)
    {
        if (m_unitsWithWeaponCache == null) {
            return;
        }

        var clonedUnits = m_unitsWithWeaponCache.Clone() as Unit[];
        var target      = clonedUnits.First(u => u.ID == res.Data.Target.Id);
        var newTarget   = new Unit(target, true);

        // Apply is given the target data from the evolve response and runs on the new Unit, not on
        // the entry still held in the cache.
        newTarget.Apply(res.Data.Target);

        clonedUnits.ReplaceFirst(u => u.ID == newTarget.ID, newTarget);
        m_unitsWithWeaponCache = clonedUnits;
    }

    public void UpdateUnitListCache(UnitProtectResponse res)
    {
        if (m_unitsWithWeaponCache == null) {
            return;
        }

        var clonedUnits = m_unitsWithWeaponCache.Clone() as Unit[];
        // Each target is looked up in the original cache and not in the clone. If one unit appears
        // twice in the response, the last entry's Protect value is the one kept.
        foreach (var updateInfo in res.Data) {
            var target = m_unitsWithWeaponCache.First(u => u.ID == updateInfo.UnitId);
            var newTarget = new Unit(target, true);
            newTarget.Locked = updateInfo.Protect;

            clonedUnits.ReplaceFirst(u => u.ID == newTarget.ID, newTarget);
        }

        m_unitsWithWeaponCache = clonedUnits;
    }

    /// <summary>
    /// 武器レベルアップ情報を反映させる。
    /// </summary>
    /// <param name="res"></param>
    /// <param name="materialIds"></param>
    public void UpdateUnitListCache(WeaponsEnhanceResponse res, int[] materialIds = null)
    {
        if (m_unitsWithWeaponCache == null) {
            return;
        }

        var clonedUnits = m_unitsWithWeaponCache.Clone() as Unit[];
        // FirstOrDefault is used here, so a weapon whose UnitId matches no cached unit makes the
        // method return without changing anything.
        var target = clonedUnits.FirstOrDefault(u => u.ID == res.Data.Weapon.UnitId);
        if(target == null){
            return;
        }

        var newTarget  = new Unit(target, true);
        var newWeapon  = res.Data.Weapon.ToWeapon();
        newTarget.Weapon = newWeapon;

        // The replacement matches on the new weapon's UnitId, which is the ID the target was found
        // by above.
        clonedUnits.ReplaceFirst(u => u.ID == newWeapon.UnitId, newTarget);
        m_unitsWithWeaponCache = clonedUnits;
    }


    /// <summary>
    /// キャッシュをクリアする。
    /// </summary>
    public void ClearUnitListCache()
    {
        m_unitsWithWeaponCache = null;
        // The party info cache is dropped together with the units, so the next
        // GetPartyListAndUpdateUnitCache loads both from the server.
        ClearPartyInfoCache();
    }


    /// <summary>
    /// 特定条件なら、キャロットが予期せず獲得したキャラをキャッシュから削除する。
    /// </summary>
    /// <param name="res"></param>
    public void ClearUnitListCache(GachaResponse res)
    {
        // Clears only if a gacha or bonus prize has PrizeType 7 and Is_send_box false. A type 7
        // prize with Is_send_box true leaves the cache as it is.
        bool hit = res.Data.Gacha_prizes.Any(prize => prize.PrizeType == 7 && prize.Is_send_box == false ) ||
                    res.Data.Bonus_prizes.Any(prize => prize.PrizeType == 7 && prize.Is_send_box == false);

        if (hit) {
            ClearUnitListCache();
        }
    }

    /// <summary>
    /// 特定条件なら、キャロットが予期せず獲得したキャラをキャッシュから削除する。
    /// </summary>
    /// <param name="res"></param>
    public void ClearUnitListCache(PresentBoxesReceiveResponse res)
    {
        // A single received present clears the unit cache only when its RewardType is 7.
        bool hit = ( res.Data.RewardType == 7 );

        if (hit) {
            ClearUnitListCache();
        }
    }

    /// <summary>
    /// 特定条件なら、キャロットが予期せず獲得したキャラをキャッシュから削除する。
    /// </summary>
    /// <param name="res"></param>
    public void ClearUnitListCache(PresentBoxesBulkReceiveFromLatestResponse res)
    {
        // A bulk receive clears the cache if any one of its entries has RewardType 7.
        bool hit = res.Data.Any(r => r.RewardType == 7);

        if (hit) {
            ClearUnitListCache();
        }
    }


    private RSG.IPromise<Unit[]> GetUnitsWithWeaponList_from_Server()
    {
        var units = new Unit[0];

        // Sequence runs the two steps in order. The equipped-weapon step can therefore loop over
        // the units that the first step placed in the captured array.
        var promise = RSG.Promise
            .Sequence(
                ()=>
                {
                    return Server.Instance.UnitList().Then(
                        (UnitListResponse res) =>
                        {
                            units = res.Data.UnitList.ToUnits();
                            return RSG.Promise.Resolved();
                        }
                    );
                },
                ()=>
                {
                    return Server.Instance.WeaponsEquippedList().Then(
                        (WeaponsEquippedListResponse equippedRes) =>
                        {
                            foreach (var unit in units)
                            {
                                // Array.Find takes the first equipped weapon whose UnitId matches.
                                // A unit with no match keeps the Weapon value that ToUnits gave
                                // it.
                                var w = System.Array.Find(equippedRes.Data.Weapons, ww => ww.UnitId == unit.ID);
                                if (w != null)
                                    unit.Weapon = w.ToWeapon();
                            }
                            return RSG.Promise.Resolved();
                        }
                    );
                })
            .Then(()=>RSG.Promise<Unit[]>.Resolved(units));

        return promise;
    }

    #endregion


    #region "パーティー一覧(Unitに紐付ける)"

    /// <summary>
    /// パーティー一覧を取得し、取得したパーティー中のユニットによりUnitのキャッシュを更新する。
    /// </summary>
    public RSG.IPromise<Party[]> GetPartyListAndUpdateUnitCache()
    {
        var t0 = DebugCommon.StartTimer("DataManager.GetPartyList", string.Empty);

        var units = new Unit[0];
        var parties = new Party[0];

        // Units are loaded first, from the cache or the server, and party info second.
        // GetPartiesAndUpdatePartyUnits then builds the parties from those units.
        var promise = RSG.Promise
            .Sequence(
                () => {
                    return GetUnitsWithWeaponList()
                    .Then((res) => {
                        units = res;
                        return RSG.Promise.Resolved();
                    }
                    );
                },
                () => {
                    return GetPartyInfo()
                    .Then((partyInfo) => {
                        parties = partyInfo.GetPartiesAndUpdatePartyUnits(units);
                        return RSG.Promise.Resolved();
                    }
                    );
                })
            .Then(() => RSG.Promise<Party[]>.Resolved(parties));

        return promise;
    }


    private RSG.IPromise<PartyListResponse.PartyInfo[]> GetPartyInfo()
    {
        // Unlike the callback getters, a cache hit here resolves at once and is not deferred.
        if( m_partyInfoCache == null )
        {
            var promise = Server.Instance.PartyList().Then<PartyListResponse.PartyInfo[]>(
                (PartyListResponse partyyListRes) =>
                {
                    m_partyInfoCache = partyyListRes.Data;
                    return RSG.Promise<PartyListResponse.PartyInfo[]>.Resolved(m_partyInfoCache);
                }
            );

            return promise;
        }
        else
        {
            return RSG.Promise<PartyListResponse.PartyInfo[]>.Resolved(m_partyInfoCache);
        }
    }

    /// <summary>
    /// 渡されたパーティー情報でキャッシュを更新します。
    /// </summary>
    /// <param name="newParty"></param>
    private void UpdatePartyInfo(Party newParty)
    {
        // First throws if no cached entry has this party index. The entry found receives the
        // member IDs by slot.
        var cachedPartyInfo = m_partyInfoCache.First(p => p.PartyIndex == newParty.Index);

        var firstMember = newParty.GetMemberByIndex(0);
        // Slot 0 is read without a null check, so the party must have a first member.
        cachedPartyInfo.Order1 = firstMember.ID;

        var secondMember = newParty.GetMemberByIndex(1);
        // Empty slots write 0. For example, members 12, empty, 40 give Order1 12, Order2 0 and
        // Order3 40.
        if (secondMember != null) {
            cachedPartyInfo.Order2 = secondMember.ID;
        }
        else {
            cachedPartyInfo.Order2 = 0;
        }

        var thirdMember = newParty.GetMemberByIndex(2);
        if (thirdMember != null) {
            cachedPartyInfo.Order3 = thirdMember.ID;
        }
        else {
            cachedPartyInfo.Order3 = 0;
        }
    }

    /// <summary>
    /// パーティー情報キャッシュをクリアします。
    /// </summary>
    private void ClearPartyInfoCache()
    {
        m_partyInfoCache = null;
    }
    #endregion


    #region "武器一覧"

    /// <summary>
    /// 武器一覧を取得します
    /// </summary>
    public RSG.IPromise<Weapon[]> GetWeaponList()
    {
        // Inventory weapons are fetched first and equipped weapons second. The cache is written
        // only in the second step, after both have arrived.
        if( m_weaponListCache == null)
        {
            var weaponsInInventory = new Weapon[0];
            System.Func<RSG.IPromise> getWeaponsInInventory = () =>
            {
                return Server.Instance.WeaponsList().Then(
                    (WeaponsListResponse res) =>
                    {
                        weaponsInInventory = res.Data.Weapons.Convert<WeaponInfo, Weapon>(weaponInfo => weaponInfo.ToWeapon() );
                        return RSG.Promise.Resolved();
                    }
                );
            };

            System.Func<RSG.IPromise> getWeaponsEquipped = () =>
            {
                return Server.Instance.WeaponsEquippedList().Then(
                    (WeaponsEquippedListResponse res2) =>
                    {
                        var weaponsEquipped = res2.Data.Weapons.Convert<WeaponInfo, Weapon>(weaponInfo => weaponInfo.ToWeapon() );

                        // 結果を合成してメンバにキャッシュする
                        var weaponList = new List<Weapon>(weaponsInInventory.Length + weaponsEquipped.Length);
                        weaponList.AddRange(weaponsInInventory);
                        weaponList.AddRange(weaponsEquipped);
                        m_weaponListCache = weaponList.ToArray();

                        return RSG.Promise.Resolved();
                    }
                );
            };

            return RSG.Promise
                .Sequence(getWeaponsInInventory, getWeaponsEquipped)
                .Then(() => RSG.Promise<Weapon[]>.Resolved(m_weaponListCache));
        }
        else
        {
            // A hit resolves immediately with the cached array itself.
            return RSG.Promise<Weapon[]>.Resolved(m_weaponListCache);
        }
    }

    /// <summary>
    /// 武器一覧キャッシュをクリアする
    /// </summary>
    public void ClearWeaponListCache()
    {
        m_weaponListCache = null;
    }
    #endregion


    #region "噂クエスト"
    /// <summary>
    /// 噂クエストのキャッシュが存在するかどうか
    /// </summary>
    /// <returns></returns>
    public bool IsRumorQuestCacheExist()
    {
        return m_rumorQuestCache.Exist();
    }


    public Quest[] GetRumorQuestCache()
    {
        return m_rumorQuestCache.Load();
    }


    /// <summary>
    /// 噂クエストのキャッシュをクリアする。
    /// </summary>
    public void ClearRumorQuestCache()
    {
        m_rumorQuestCache.Clear();
    }


    /// <summary>
    /// 噂クエストのキャッシュからクエスト一覧を取得する。
    /// </summary>
    /// <param name="chapterIndex"></param>
    /// <param name="sectionIndex"></param>
    /// <param name="callback"></param>
    /// <exception cref="Belrador.System.Exception.ApplicationError">クエストをキャッシュから取得できなかった場合に発生する例外</exception>
    public void GetOriginalRumorQuestList(int chapterIndex, int sectionIndex, System.Action<int, int, Quest[]> callback)
    {
        // The missing-cache check throws at once, before anything is deferred, so the caller sees
        // the exception at the call site and not in the callback.
        if( !m_rumorQuestCache.Exist(chapterIndex, sectionIndex) )
        {
            throw new Belrador.System.Exception.ApplicationError("クエスト一覧のキャッシュが取得できませんでした。");
        }

        this.CallLater(
            () => {
                Debug.Log("*** load from chace");
                var quests = m_rumorQuestCache.Load(chapterIndex, sectionIndex);
                // Array.Sort sorts the loaded array in place, using Quest's own ordering, before
                // it is split into subsections.
                System.Array.Sort(quests);
                var filteredQuests = new List<Quest>();
                // Each group from SubSectionEnumerator is kept or dropped as a whole, depending on
                // its HasOpened result.
                foreach (var subsectionQuests in quests.SubSectionEnumerator()) {
                    if (subsectionQuests.HasOpened()) {
                        filteredQuests.AddRange(subsectionQuests);
                    }
                }
                callback(chapterIndex, sectionIndex, filteredQuests.ToArray());
            }
        );
    }

    /// <summary>
    /// 噂クエスト一覧       に必要な情報を取得する
    /// キャッシュが存在しない場合はサーバーから取得する
    /// </summary>
    /// <param name="callback"></param>
    public void GetRumorQuestSectionList(System.Action<QuestSection[]> callback)
    {
        // Both paths end the same way: collect quest codes, find the available sections, match the
        // quests into them, and then call the callback. Only the cache path is deferred.
        if (m_rumorQuestCache.Exist() == true ) {
            this.CallLater(
                ()=>
                {
                    Debug.Log("*** load from chace");
                    var quests      = m_rumorQuestCache.Load();
                    var questCodes  = quests.Convert(q => q.MstQuestCode);
                    var sections    = MstQuest.FindAvailableSections(questCodes);
                    
                    sections.Matching(quests);
                    callback(sections);
                }
            );
        }
        else {
            Server.Instance.CurrentQuestList(QuestListType.Rumor,
                                             (QuestListResponse res) => {
                                                 Debug.Log("*** load from API");

                                                 var quests = res.Data.Quests;
                                                 foreach (var q in quests) {
                                                     // Every quest returned by the server is marked
                                                     // opened before the master-only quests are added.
                                                     // The added quests are left as FindUnavailableQuests
                                                     // returns them.
                                                     q.IsOpened = true;
                                                 }
                                                 var unavailableQuests = MstQuest.FindUnavailableQuests(quests);

                                                 // mstにはあるがAPIから未入手のクエストを今回は受け取ったクエストに追加する。
                                                 var allQuests = new List<Quest>();
                                                 allQuests.AddRange(quests);
                                                 allQuests.AddRange(unavailableQuests);

                                                 // The combined list is what gets saved, so a later
                                                 // cache hit sees the same quests, opened and
                                                 // unopened, as this call does.
                                                 m_rumorQuestCache.Save(allQuests.ToArray());

                                                 var questCodes = allQuests.ConvertAll(q => q.MstQuestCode).ToArray();
                                                 var sections = MstQuest.FindAvailableSections(questCodes);

                                                 sections.Matching(allQuests.ToArray());
                                                 callback(sections);
                                             },
                                             null);
        }
    }

    #endregion


    #region "通常・ランキング，イベントクエストの情報取得"

    /// <summary>
    /// イベントクエスト一覧に必要な情報を取得する
    /// サーバーからのレスポンスのみのため キャッシュはしない
    /// </summary>
    /// <param name="callback"></param>
    public void GetEventQuestList(System.Action<QuestSubSection[]> callback)
    {
        // The Event, Half and Ranking lists are fetched in turn, each request nested in the
        // previous callback. The callback runs only after all three have answered, and nothing is
        // cached.
        Server.Instance.CurrentQuestList(QuestListType.Event,
                                         (QuestListResponse resEv) => {
                                             var quests = new List<Quest>(resEv.Data.Quests);
                                             Server.Instance.CurrentQuestList(QuestListType.Half,
                                                                              (QuestListResponse resDaily) => {
                                                                                  quests.AddRange(resDaily.Data.Quests);
                                                                                  Server.Instance.CurrentQuestList(QuestListType.Ranking,
                                                                                                                   (QuestListResponse resRanking) => {
                                                                                                                       quests.AddRange(resRanking.Data.Quests);
                                                                                                                       // Only quests that came from the server are marked
                                                                                                                       // opened. The unavailable quests from the master
                                                                                                                       // data are added afterwards.
                                                                                                                       foreach (var q in quests) {
                                                                                                                           q.IsOpened = true;
                                                                                                                       }
                                                                                                                       var unavailableQuests = MstQuest.FindUnavailableEventQuests(quests.ToArray());

                                                                                                                       // mstにはあるがAPIから未入手のクエストを今回は受け取ったクエストに追加する。
                                                                                                                       quests.AddRange(unavailableQuests);

                                                                                                                       var subsections = MstQuest.FindAvailableEventSubSections(quests.ToArray());
                                                                                                                       subsections.Matching(quests.ToArray());
                                                                                                                       callback(subsections.ToArray());
                                                                                                                   },
                                                                                                                   null);
                                                                              },
                                                                              null);
                                         },
                                         null);
    }

    public void GetRankingQuestList(System.Action<QuestSubSection[]> callback)
    {
        // Same steps as GetEventQuestList, using only the Ranking list.
        Server.Instance.CurrentQuestList(QuestListType.Ranking, (QuestListResponse res) => {
            var quests = new List<Quest>(res.Data.Quests);
            foreach (var q in quests) {
                q.IsOpened = true;
            }
            var unavailableQuests = MstQuest.FindUnavailableEventQuests(quests.ToArray());

            quests.AddRange(unavailableQuests);
            var subsections = MstQuest.FindAvailableEventSubSections(quests.ToArray());
            subsections.Matching(quests.ToArray());
            callback(subsections.ToArray());

        }, null);
    }


    [System.Obsolete("callbackはAction<QuestSubSection[]>に変更")]
    public void GetEventQuestList(System.Action<Quest[]> callback)
    {
        // Older form that combines Event and Half quests and sorts them. It adds no master-data
        // quests and does not set IsOpened.
        Server.Instance.CurrentQuestList(QuestListType.Event,
                                        (QuestListResponse resEv) => {
                                            var quests = new List<Quest>(resEv.Data.Quests);
                                            Server.Instance.CurrentQuestList(QuestListType.Half,
                                                                             (QuestListResponse resDaily) => {
                                                                                 quests.AddRange(resDaily.Data.Quests);
                                                                                 quests.Sort();
                                                                                 callback(quests.ToArray());
                                                                             },
                                                                             null);
                                        },
                                        null);
    }


    #endregion




    #region "フレンドオファー"

    /// <summary>
    /// フレンドオファーのキャッシュをクリアする。
    /// </summary>
    public void ClearFriendOfferCache()
    {
        m_friendOfferCache = null;
    }


    /// <summary>
    /// フレンドオファー件数取得
    /// </summary>
    /// <param name="callback"></param>
    /// <param name="abortFunc"></param>
    public void GetFriendOffers(System.Action<FriendsFreshUserCountResponse.ResponseData> callback, System.Action abortFunc)
    {
        // Same miss and hit pattern as GetItemList. Here abortFunc has no default value.
        if (m_friendOfferCache == null)
        {
            Server.Instance.FriendsFreshFriendOfferedCount((FriendsFreshUserCountResponse res) => {
                m_friendOfferCache = res.Data;
                callback(m_friendOfferCache);
            }, abortFunc);

            return;
        }

        this.CallLater(() => callback(m_friendOfferCache));
    }

    #endregion


    #region "ミッション情報"

    public RSG.IPromise<MissionsListResponse> GetMissionProgressList(int page)
    {
        // Each page is cached on its own. For example, with page 2 cached, asking for page 2
        // resolves later from the cache, while page 3 goes to the server.
        if (m_missionListProgressCache != null && m_missionListProgressCache.ContainsKey(page)) {
            RSG.Promise<MissionsListResponse> cache = new RSG.Promise<MissionsListResponse>();
            this.CallLater(() => { cache.Resolve(m_missionListProgressCache[page]); });
            return cache;
        }
        // The dictionary is created before the request, so a failed request leaves it empty but
        // not null.
        if (m_missionListProgressCache == null) {
            m_missionListProgressCache = new Dictionary<int, MissionsListResponse>();
        }
        return Server.Instance.MissionsProgress(page)
            .Then<MissionsListResponse>(res => {
                m_missionListProgressCache[page] = res;
                return RSG.Promise<MissionsListResponse>.Resolved(res);
            });
    }

    public void ClearMissionProgressCache()
    {
        // Clearing and then setting the field to null means the next request starts a new
        // dictionary.
        if (m_missionListProgressCache != null) {
            m_missionListProgressCache.Clear();
            m_missionListProgressCache = null;
        }
    }

    public RSG.IPromise<MissionsListResponse> GetMissionClearedList(int page)
    {
        // Same per-page pattern as GetMissionProgressList, using the cleared-missions request and
        // its own dictionary.
        if (m_missionListClearedCache != null && m_missionListClearedCache.ContainsKey(page)) {
            RSG.Promise<MissionsListResponse> cache = new RSG.Promise<MissionsListResponse>();
            this.CallLater(() => { cache.Resolve(m_missionListClearedCache[page]); });
            return cache;
        }
        if (m_missionListClearedCache == null) {
            m_missionListClearedCache = new Dictionary<int, MissionsListResponse>();
        }
        return Server.Instance.MissionsCleared(page)
            .Then<MissionsListResponse>(res => {
                m_missionListClearedCache[page] = res;
                return RSG.Promise<MissionsListResponse>.Resolved(res);
            });
    }

    public void ClearMissionClearedCache()
    {
        if (m_missionListClearedCache != null) {
            m_missionListClearedCache.Clear();
            m_missionListClearedCache = null;
        }
    }
    #endregion

    public int PreviousTutorialPhase { get; set; }

}
