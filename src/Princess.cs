/*
 * Models one princess owned by a user: ids, a temper value, eight accessory slots and an optional
 * ooparts item. The master records for the princess and her skills are looked up by code on first
 * use and cached. Most dialogue getters follow the same path: they ask MstPrincessWord for
 * candidate words, return null when there are none, pick one through PickRandomWord, and then
 * resolve the princess-specific line with MstPrincessWordDetail. The picked code is written to
 * ClientInfo, so all picks share one memory of the last line shown.
 */
using Belrador.System;
using Belrador.System.Exception;

using Random = UnityEngine.Random;
using Debug = UnityEngine.Debug;

/// <summary>
/// プリンセス
/// </summary>
public class Princess
{
	public static readonly int TouchCountResetInterval = 7200; //< 2時間(秒)
	public static readonly int TouchCountCap = 10;

	protected int princess_id;
	protected string mst_princess_code;
	private int user_id;
	protected int temper;
	private string created_at;

	private AccessoryInfo earing;
	private AccessoryInfo necklace;
	private AccessoryInfo hairband;
	private AccessoryInfo glasses;
	private AccessoryInfo headband;
	private AccessoryInfo broach;
	private AccessoryInfo hairstyle;
	private AccessoryInfo dress;

	private OopartsInfo oparts;

	/// <summary>
	/// Fallbacks for Hairstyle and Dress. They are built once in the constructor from the master
	/// record, with -1 as both the item id and the princess id.
	/// </summary>
	private AccessoryInfo m_defaultHairStyle;
	private AccessoryInfo m_defaultDress;

	protected Princess ()
	{
	}

	/// <summary>
	/// An equipped accessory, stored as an item id, a master item code and the id of the princess
	/// wearing it; ToItem copies only the first two into a new Item.
	/// </summary>
	public class AccessoryInfo
	{
		private int item_id;
		private string mst_item_code;
		private int equip_princess_id;

		public AccessoryInfo (int item_id, string mst_item_code, int equip_princess_id)
		{
			this.item_id = item_id;
			this.mst_item_code = mst_item_code;
			this.equip_princess_id = equip_princess_id;
		}

		public int ItemId {
			get {
				return this.item_id;
			}
		}

		public string MstItemCode {
			get {
				return this.mst_item_code;
			}
		}

		public int EquipPrincessId {
			get {
				return this.equip_princess_id;
			}
		}

		public override string ToString ()
		{
			return string.Format ("[AccessoryInfo: item_id={0}, mst_item_code={1}, equip_princess_id={2}]", item_id, mst_item_code, equip_princess_id);
		}

		public Item ToItem()
		{
			return new Item {
				Id = ItemId,
				MstItemCode = MstItemCode
			};
		}
	}

	private MstPrincess m_princess;

	/// <summary>
	/// An ooparts item with up to two skill codes; the first feeds Bless and the second feeds
	/// BlessSupport. Its master item is looked up by code on first access and cached in m_mstItem.
	/// </summary>
	public class OopartsInfo
	{
		private int item_id;
		private string mst_item_code;
		private string mst_skill_code;
		private string mst_skill_code2;
		private int equip_princess_id;

		private MstItem m_mstItem;

		public OopartsInfo (int item_id, string mst_item_code, string mst_skill_code, string mst_skill_code2, int equip_princess_id)
		{
			this.item_id = item_id;
			this.mst_item_code = mst_item_code;
			this.mst_skill_code = mst_skill_code;
			this.mst_skill_code2 = mst_skill_code2;
			this.equip_princess_id = equip_princess_id;
		}

		public int ItemId {
			get {
				return this.item_id;
			}
			set {
				m_mstItem = null;
			}
		}

		public string MstItemCode {
			get {
				return this.mst_item_code;
			}
		}

		public string MstSkillCode2 {
			get {
				return this.mst_skill_code2;
			}
		}

		public string MstSkillCode {
			get {
				return this.mst_skill_code;
			}
		}

		public int EquipPrincessId {
			get {
				return this.equip_princess_id;
			}
		}

		public MstItem MstItem {
			get {
				if (m_mstItem == null) {
					m_mstItem = MstItem.FindByCode (mst_item_code);
				}
				return m_mstItem;
			}
		}

		public override string ToString ()
		{
			return string.Format ("[OopartsInfo: item_id={0}, mst_item_code={1}, mst_skill_code={2}, mst_skill_code2={3}, equip_princess_id={4}]", item_id, mst_item_code, mst_skill_code, mst_skill_code2, equip_princess_id);
		}
	}

	private MstSkill m_mstSkill;
	private MstSkill m_mstSupportSkill;
    	
	public enum PRINCESS_LIST : int
	{
		GARNET = 0,
		LAPIS,
		RUTILE,
		MAX
	};
	
	/// <summary>
	/// A code's position in this array is the princess number. The three codes line up numerically
	/// with PRINCESS_LIST, whose MAX equals the code count.
	/// </summary>
	private static string[] PrincessCodeName = new string[] {
		"PRI_000",
		"PRI_001",
		"PRI_002"
	};
	    
	/// <summary>
	/// Buckets the time since ClientInfo.LastPlayAt, measured against server time, by total hours.
	/// The upper bounds 2, 6, 48 and 96 are inclusive. For example, 5 hours gives LoginInterval02,
	/// exactly 48 gives LoginInterval03, and 100 gives LoginInterval05.
	/// </summary>
	static public MstPrincess.FluctuationCause GetTemperFluctuationByLogin ()
	{
		AppConfig<System.DateTime> lastPlayAt = ClientInfo.LastPlayAt;
		System.DateTime currentAt = ServerDate.Now;
        System.TimeSpan span = currentAt - (System.DateTime)lastPlayAt;
		if (span.TotalHours <= 2) {
			return MstPrincess.FluctuationCause.LoginInterval01;
		}
		if (span.TotalHours <= 6) {
			return MstPrincess.FluctuationCause.LoginInterval02;
		}
		if (span.TotalHours <= 48) {
			return MstPrincess.FluctuationCause.LoginInterval03;
		}
		if (span.TotalHours <= 96) {
			return MstPrincess.FluctuationCause.LoginInterval04;
		}
		return MstPrincess.FluctuationCause.LoginInterval05;
    }
        
	/// <summary>
	/// 「姫さまに贈る」のムービーcodeを取得
	/// </summary>
	/// <param name="princessCode"></param>
	public static string IntroductionMovie (string princessCode)
	{
		// A null or empty code throws; any other code gets a fixed suffix, so PRI_001 becomes
		// PRI_001_introduction.
		if (string.IsNullOrEmpty (princessCode)) {
			throw new System.NotSupportedException ("選択中の姫さまの情報が取得できませんでした。");
		}
		return string.Format ("{0}_introduction", princessCode);
	}

	public Princess(
		int princess_id              ,
		string mst_princess_code     ,
		int user_id                  ,
		int temper                   ,
		string created_at            ,
		AccessoryInfo earing         ,
		AccessoryInfo necklace       ,
		AccessoryInfo hairband       ,
		AccessoryInfo glasses        ,
		AccessoryInfo headband       ,
		AccessoryInfo broach         ,
		AccessoryInfo hairstyle      ,
		AccessoryInfo dress          ,
		OopartsInfo oparts)
	{
		this.princess_id = princess_id;
		this.mst_princess_code = mst_princess_code;
		this.user_id = user_id;
		this.temper = temper;
		this.created_at = created_at;
		this.earing = earing;
		this.necklace = necklace;
		this.hairband = hairband;
		this.glasses = glasses;
		this.headband = headband;
		this.broach = broach;
		this.hairstyle = hairstyle;
		this.dress = dress;
		this.oparts = oparts;

		// Reading MstPrincess here runs the master lookup, so master princess data must be loaded
		// before constructing. If the lookup yields null, this line throws.
		this.m_defaultHairStyle = new AccessoryInfo (-1, this.MstPrincess.HairstyleCode, -1);
		this.m_defaultDress = new AccessoryInfo (-1, this.MstPrincess.DressCode, -1);
	}
	
	public int PrincessId {
		get {
			return princess_id;
		}
	}
	
	public int Temper {
		get {
			return temper;
		}
		set {
			temper = value;
		}
	}
	
	public AccessoryInfo Earing {
		get {
			return earing;
		}
	}
	public AccessoryInfo Necklace {
		get {
			return necklace;
		}
	}
	public AccessoryInfo Hairband {
		get {
			return hairband;
		}
	}
	public AccessoryInfo Glasses {
		get {
			return glasses;
		}
	}
	public AccessoryInfo Headband {
		get {
			return headband;
		}
	}
	public AccessoryInfo Broach {
		get {
			return broach;
		}
	}
	/// <summary>
	/// For a princess made by the public constructor, this never returns null: with nothing
	/// equipped it returns the default hairstyle, whose ItemId is -1.
	/// </summary>
	public AccessoryInfo Hairstyle {
		get {
			if (hairstyle == null) {
				return m_defaultHairStyle;
			} else {
				return hairstyle;
			}
		}
	}
	/// <summary>
	/// Same fallback as Hairstyle, but using the master dress code.
	/// </summary>
	public AccessoryInfo Dress {
		get {
			if (dress == null) {
				return m_defaultDress;
			} else {
				return dress;
			}
		}
	}

	public OopartsInfo Ooparts {
		get {
			return oparts;
		}
	}

	public string MstPrincessCode {
		get {
			return mst_princess_code;
		}
	}
    
	/// <summary>
	/// 姫の識別番号を取得(0開始)
	/// </summary>
	public int GetPrincessNumber ()
	{
		// Linear search over PrincessCodeName: PRI_002 gives 2, and a code not in the list gives
		// -1. GetPrincessNumberByCode does the same for any code.
		int index = 0;
		foreach (var code in PrincessCodeName) {
			if (this.MstPrincessCode == code) {
				return index;
			}
			++index;
		}
		return -1;
	}
	
	public string Name {
		get {
			return this.MstPrincess.Name;
		}
	}

	public MstPrincess MstPrincess {
		get {
			// Cached after the first lookup. If the lookup yields null, the cache stays null and
			// the search runs again on the next read.
			if (m_princess == null) {
				m_princess = MstPrincess.FindByCode (this.MstPrincessCode);
			}
			return m_princess;
		}
	}
	
	public MstSkill Bless {
		get {
			// Cached after the first read. It holds the ooparts' first skill when that code is
			// non-empty, and otherwise MstSkill.NULL, so a princess without ooparts gets that
			// placeholder instead of null.
			if (m_mstSkill == null) {
				if (oparts != null && oparts.MstSkillCode.Length > 0 ) {
					m_mstSkill = MstSkill.FindByCode (oparts.MstSkillCode);
				} else {
					m_mstSkill = MstSkill.NULL;
				}
			}
			return m_mstSkill;
		}
	}
	
	public MstSkill BlessSupport {
		get {
			// When ooparts exist but their second skill code is null, this block is skipped and
			// the property returns null rather than MstSkill.NULL. Without ooparts, it caches
			// MstSkill.NULL.
			if (m_mstSupportSkill == null && (oparts == null || oparts.MstSkillCode2 != null)) { 
				if ( oparts != null && oparts.MstSkillCode2.Length > 0) {
					m_mstSupportSkill = MstSkill.FindByCode (oparts.MstSkillCode2);
				} else {
					m_mstSupportSkill = MstSkill.NULL;
				}
			}
			return m_mstSupportSkill;
		}
	}
	
	public string BlessAssetBundleUrl {
		get {
			// Follows Bless, so without ooparts this is the bundle URL of MstSkill.NULL.
			return this.Bless.BundleUrl;
		}
	}

	public MstPrincessWordDetail GetLoginWord ()
	{
        // Candidates depend on the last-login bucket and the current time slot. The chosen word is
        // then resolved to this princess's own line.
        MstPrincessWord.LastLoginEnum lastLoginEnum = MstPrincessWord.GetLoginEnum ();
        MstPrincessWord.TimeSlotEnum timeSlot = MstPrincessWord.GetTimeSlot ();
		MstPrincessWord[] candidates = MstPrincessWord.FindByLastLoginAndTimeSlot (lastLoginEnum, timeSlot);
		// PickRandomWord throws on an empty candidate list, so an empty list gives null here.
		if (candidates.Length == 0) {
			return null;
		}
		var word = PickRandomWord(candidates);
		return MstPrincessWordDetail.FindByWordAndPrincessCode(word.Code, this.MstPrincessCode);
	}

	/// <summary>
	/// PrincessWordの日付セリフ
	/// </summary>
	public MstPrincessWordDetail GetRoomWordByDate()
	{
		// Takes a single date-matched word with no random pick, so ClientInfo.LastPrincessWord is
		// left untouched.
		var word = MstPrincessWord.FindByDateTimeAndPrincessCode(ServerDate.Now, this.MstPrincessCode);
		
		if (null != word) {
			return MstPrincessWordDetail.FindByWordAndPrincessCode(word.Code, this.MstPrincessCode);
		}
		
		return null;
	}

	/// <summary>
	/// 姫さまのご機嫌値
	/// </summary>
	public MstPrincessWord.FeelingsEnum FeelingsEnum {
		get {
			// nomal  100 <=  < 150
			// good   150 <= 
			
			if (this.temper < 100) {
				return MstPrincessWord.FeelingsEnum.Bad;
			
			} else if ( 100 <= temper && temper < 150 ) {
				return MstPrincessWord.FeelingsEnum.Normal;
			
			} else if ( 150 <= temper ) {
				return MstPrincessWord.FeelingsEnum.Good;
			
			} else {
				throw new ApplicationError("想定外のご機嫌値");
			}
		}
	}


	/// <summary>
	/// PrincessWordのご機嫌値とその時間帯の部屋セリフ
	/// </summary>
	public MstPrincessWordDetail GetRoomWordByFeelings()
    {
		var feelings = this.FeelingsEnum;
		var timeSlot = MstPrincessWord.GetTimeSlot ();
		var candidates = MstPrincessWord.FindByFeelingsAndTimeSlot(feelings, timeSlot);

		// Unlike the other word getters, this one logs an error both when no candidate exists and
		// when the princess has no line for the picked word. In either case the caller gets null.
		if (candidates.Length == 0) {
			Debug.LogError("*** 姫さまのセリフ(ご機嫌値による)が取得できませんでした。 feelings: {0}, timeSlot: {1}".FormatWith(feelings, timeSlot));
            return null;
		}

		var word = this.PickRandomWord(candidates);
		var detail = MstPrincessWordDetail.FindByWordAndPrincessCode(word.Code, this.MstPrincessCode);

		if (detail == null) {
			Debug.LogError("*** 姫さまのセリフ(ご機嫌値による)が定義されていません。");
		}

		return detail;
	}
	
	public MstPrincessWordDetail GetTouchingWord(MstPrincessWord.TouchPartEnum part, int temper) 
	{
		// Uses the temper passed in, not this princess's stored temper, to choose the feeling
		// range.
		var range = MstPrincessWord.GetTemperRange(temper);
		var candidates = MstPrincessWord.FindByTouchPartAndFeeling(part, range);

		if (candidates.Length == 0) {
			return null;
		}

		var word = this.PickRandomWord(candidates);
		return MstPrincessWordDetail.FindByWordAndPrincessCode(word.Code, this.MstPrincessCode);
	}

	public MstPrincessWordDetail GetBlessWord(string code)
    {
        MstPrincessWord[] candidates = MstPrincessWord.FindByBlessCode(code);

        if (candidates.Length == 0)
        {
            return null;
        }

        var word = this.PickRandomWord(candidates);
        return MstPrincessWordDetail.FindByWordAndPrincessCode(word.Code, this.MstPrincessCode);
    }

	/// <summary>
	/// 世話妖精のキャラ設定
	/// </summary>
	public MstPrincessWordDetail GetCurationWord(MstPrincessWord.CuratorEnum curator)
    {
		MstPrincessWord[] candidates = MstPrincessWord.FindByCurator(curator);
		
		if (candidates.Length == 0) {
			return null;
		}
		
		var word = this.PickRandomWord(candidates);
		return MstPrincessWordDetail.FindByWordAndPrincessCode(word.Code, this.MstPrincessCode);
    }

	/// <summary>
	/// 着せ替えの結果
	/// </summary>
	public MstPrincessWordDetail GetDressupWord(int coordinationDiff)
	{
		// coordinationDiff is mapped to a feeling first, and only dress-up words for that feeling
		// become candidates.
		MstPrincessWord.FeelingsEnum feeling = MstPrincessWord.GetFeelingByDiffValue(coordinationDiff);
		MstPrincessWord[] candidates = MstPrincessWord.FindByDressupFeeling(feeling);
		
		if (candidates.Length == 0) {
			return null;
		}
		
		var word = this.PickRandomWord(candidates);
		return MstPrincessWordDetail.FindByWordAndPrincessCode(word.Code, this.MstPrincessCode);
	}

	/// <summary>
	/// 戦闘シーンで使われるトリガー
	/// </summary>
	public MstPrincessWordDetail GetBattleTriggerWord(MstPrincessWord.BattleTriggerEnum trigger)
	{
		MstPrincessWord[] candidates = MstPrincessWord.FindByBattleTrigger (trigger);
		if (candidates.Length == 0) {
			return null;
		}
		var word = this.PickRandomWord (candidates);
		return MstPrincessWordDetail.FindByWordAndPrincessCode (word.Code, this.MstPrincessCode);
	}

    /// <summary>
    /// ミッション結果呼ばれるトリガー
    /// </summary>
    public MstPrincessWordDetail GetMissionWord(MstPrincessWord.WordPattern pattern, MstPrincessWord.ProgressEnum progress)
    {
        MstPrincessWord[] candidates = MstPrincessWord.FindByPatternAndProgress(pattern, progress);
        if (candidates.Length == 0)
        {
            return null;
        }
        var word = this.PickRandomWord(candidates);
        return MstPrincessWordDetail.FindByWordAndPrincessCode(word.Code, this.MstPrincessCode);
    }

	/// <summary>
	/// With two or more candidates, words whose code equals the last shown word are dropped so the
	/// same line does not appear twice in a row. For example, with A, B and C, and B shown last,
	/// the pick is from A and C. A single candidate is kept even if it repeats.
	/// </summary>
	private MstPrincessWord PickRandomWord(MstPrincessWord[] wordCandidates)
	{
		if (wordCandidates.Length > 1) {
			var lastWordCode = (string)ClientInfo.LastPrincessWord;

			wordCandidates = System.Array.FindAll(wordCandidates, w => w.Code != lastWordCode);
		}

		// Random.Range with int bounds excludes the upper bound, so each remaining index can be
		// picked.
		var pickedIndex = Random.Range(0, wordCandidates.Length);
		MstPrincessWord pickedWord = wordCandidates[pickedIndex];

		ClientInfo.LastPrincessWord.Value = pickedWord.Code;

		return pickedWord;
	}

	public static int GetPrincessNumberByCode (string mstPrincessCode)
	{
		int index = 0;
		foreach (var code in PrincessCodeName) {
			if (mstPrincessCode == code) {
				return index;
			}
			++index;
		}
		return -1;
	}
	public override string ToString ()
	{
		return string.Format ("[Princess: princess_id={0}, mst_princess_code={1}, user_id={2}, temper={3}, created_at={4}, earing={5}, necklace={6}, hairband={7}, glasses={8}, headband={9}, broach={10}, hairstyle={11}, dress={12}, oparts={13}, m_princess={14}, m_mstSkill={15}]", princess_id, mst_princess_code, user_id, temper, created_at, earing, necklace, hairband, glasses, headband, broach, hairstyle, dress, oparts, m_princess, m_mstSkill);
	}
}
