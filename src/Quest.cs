/*
 * Tracks a player's record for one quest code and derives availability, remaining time, discounted
 * cost and list order from the master quest and its event term. Both are looked up by code on
 * first use and cached. Behavior branches on QuestType: type 1 is always available and shows no
 * remaining time, type 2 is limited to a weekday within its term, and type 3 is limited to a time
 * slot within its term. Any other type makes RemainTime throw.
 */
using Belrador.System;
public class Quest : System.IComparable<Quest>
{
	private string mst_quest_code;
	private int cleared_times;

	private bool fresh;
	private bool oparts;

	private bool m_isOpened;
	
	private MstQuest m_mstQuest;
	private MstQuestEventTerm m_mstQuestTerm;

	public Quest (string mst_quest_code, int cleared_times, bool fresh, bool oparts, bool is_opened)
	{
		this.mst_quest_code = mst_quest_code;
		this.cleared_times = cleared_times;
		this.oparts = oparts;
		this.fresh = fresh;
		this.m_isOpened = is_opened;
	}

	public MstQuest mstQuest {
		get {
			if (m_mstQuest != null) {
				return m_mstQuest;
			}

			m_mstQuest = MstQuest.FindByCode (mst_quest_code);
			return m_mstQuest;
		}
	}
	
	public MstQuestEventTerm MstQuestEventTerm
	{
		get {
			if (m_mstQuestTerm == null) {
				m_mstQuestTerm = MstQuestEventTerm.FindByCode(mst_quest_code);
			}
			return m_mstQuestTerm;
		}
	}
	
	public string MstQuestCode {
		get {
			return this.mst_quest_code;
		}
	}

	public int ClearedTimes
	{
		get {
			return this.cleared_times;
		}
	}

	public bool Fresh
	{
		get {
			return this.fresh;
		}
	}

	public bool Oparts
	{
		get {
			return this.oparts;
		}
	}
	
	public string RemainTime
	{
		get	{
			if (this.mstQuest.QuestType == 1) {
				return string.Empty;
			}
			
			if (! this.IsAvailable) {
				return "終了しました";
			}
			
			System.DateTime endDate;
			if (this.mstQuest.QuestType == 2) {
				System.TimeSpan nowTime = ServerDate.Now.TimeOfDay;
				System.TimeSpan dateChangeTime = ClientInfo.DATE_CHANGE_OFFSET;
				
				// Type 2 ends at the next date change. If the offset were 4:00, a read at 02:00
				// would end today at 4:00, and a read at 10:00 would end tomorrow at 4:00.
				if (new System.TimeSpan(0,0,0) <= nowTime && nowTime < ClientInfo.DATE_CHANGE_OFFSET) {
					var now = ServerDate.Now;
					endDate = new System.DateTime(now.Year, now.Month, now.Day, dateChangeTime.Hours, dateChangeTime.Minutes, dateChangeTime.Minutes);
				} else {
					var tomorrow = ServerDate.Now.AddDays(1);
					endDate = new System.DateTime(tomorrow.Year, tomorrow.Month, tomorrow.Day, dateChangeTime.Hours, dateChangeTime.Minutes, dateChangeTime.Minutes);
				}
			} else if (this.mstQuest.QuestType == 3) {
				endDate = this.MstQuestEventTerm.PeriodEndAt.ToDateTime ();
			} else {
				throw new System.ApplicationException("サポートしていないクエストタイプ: " + this.mstQuest.QuestType);
			}
			
			return "あと" + DateUtil.GetRelativeDateString(endDate, string.Empty, string.Empty);
		}
	}

	public bool IsOpened
	{
		get { return this.m_isOpened; }
		set { this.m_isOpened = value; }
	}
	
	public bool IsGuerrilla
	{
		get {
			// A type 2 quest counts as guerrilla unless its time slot spans the whole day, from
			// hour 0 to 24.
			return mstQuest.QuestType == 2 &&
				! (this.MstQuestEventTerm.TimeSlotStartHour == 0 && this.MstQuestEventTerm.TimeSlotEndHour == 24);
		}
	}
	
	public bool IsAvailable {
		get {
			if (this.mstQuest.QuestType == 1) {
				return true;
			}
			
			// Every non-story type must fall within its event term. Type 2 also needs the term's
			// weekday to match ServerDate.OffsetWday, and type 3 also needs the current time to be
			// inside its slot.
			if (! this.MstQuestEventTerm.IsWithin(ServerDate.Now)){
				return false;
			}
			
			if (this.mstQuest.QuestType == 2) {
				if (this.MstQuestEventTerm.Wday != ServerDate.OffsetWday) {
					return false;
				}
			}
			
			if (this.mstQuest.QuestType == 3) {
				if(! this.MstQuestEventTerm.IsWithinTimeSlot (ServerDate.Now)){
					return false;
				}
			}
			
			return true;
		}
	}
	
	public MstQuestCampaign[] GetCampaignes ()
	{
		return MstQuestCampaign.FindByCode (this.MstQuestCode);
	}
	
	public int CostWithCampaign ()
	{
		return CalcQuestCost(this.mstQuest.Cost);
	}

	public int RaidRescueCostWithCampaign ()
	{
		return CalcQuestCost(this.mstQuest.RaidRescueCost);
	}

	private int CalcQuestCost (int originalCost)
	{
		int cost = originalCost;
		float discountRate = 0;
		// Only the first campaign of type 1 applies, with CampaignValue taken as a percent off.
		// For example, cost 15 at 30 gives 15 × 0.7 = 10.5, which becomes 11. Without such a
		// campaign, the original cost is returned.
		foreach (var campaign in GetCampaignes()) {
			if (campaign.QuestCampaignType == 1) {
				discountRate = campaign.CampaignValue;
				// 切り上げ
				cost = (int)System.Math.Ceiling (originalCost * ((100 - discountRate) / 100));
				break;
			}
		}
		return cost;
	}

	public override string ToString ()
	{
		return string.Format ("[Quest: mst_quest_code={0}, cleared_times={1}, m_mstQuest={2}, m_mstQuestTerm={3}]", mst_quest_code, cleared_times, m_mstQuest, m_mstQuestTerm);
	}

	public int CompareTo (Quest other)
	{
		// story quest
		if (this.mstQuest.QuestType == 1)
		{
			// Packs chapter, section and subsection into one number (for example, 2, 3, 4 gives
			// 20304) and compares other to this, so later story quests sort first. Ties fall to
			// ModeOrder in ascending order.
			int s1 = this.mstQuest.Chapter * 10000 + this.mstQuest.Section * 100 + this.mstQuest.SubSection;
			int s2 = other.mstQuest.Chapter * 10000 + other.mstQuest.Section * 100 + other.mstQuest.SubSection;
			
			int diff = s2.CompareTo(s1);
			if (diff != 0) {
				return diff;
			}
			
			return this.mstQuest.ModeOrder.CompareTo(other.mstQuest.ModeOrder);
		}
		
		// Non-story quests group by sort tag: type 3 first, then guerrilla type 2, then other type
		// 2. Any remaining type gets tag 0 and sorts before all of them.
		int typeTag = Quest.QuestTypeToSortOrder(this).CompareTo(Quest.QuestTypeToSortOrder(other));
		if (typeTag != 0) {
			return typeTag;
		}
		
		// quest event
		string x = this.MstQuestEventTerm.PeriodEndAt.ToDateTime ().ToString("yyyyMMddHHmmss");
		string y = other.MstQuestEventTerm.PeriodEndAt.ToDateTime ().ToString("yyyyMMddHHmmss");
		
		int timeDiff = x.CompareTo(y);
		if (timeDiff != 0) {
			return timeDiff;
		}

		return this.mstQuest.ModeOrder.CompareTo(other.mstQuest.ModeOrder);
	}
	
	private static string QuestTypeToSortOrder (Quest q) 
	{
		switch (q.mstQuest.QuestType) {
		case 3:
			return "1";
			
		case 2:
			if (q.IsGuerrilla) {
				return "2";
			} else {
				return "3";
			}
			
		default:
			return "0";
		}
	}
}
