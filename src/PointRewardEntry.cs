/// <summary>
/// Carries one point-reward milestone: the point total to reach, whether it has been received, and
/// the rewards tied to it. All fields are plain settable properties, and ToString joins the nested
/// entries' own ToString output into one debug line.
/// </summary>
public class PointRewardEntry 
{
	private int achieve_point;
	private bool received;
	private PointReward[] rewards;
	
	public PointRewardEntry() {}

	public int AchievePoint
	{
		get { return this.achieve_point; }
		set { this.achieve_point = value; }
	}

	public bool Received
	{
		get { return this.received; }
		set { this.received = value; }
	}

	public PointReward[] PointRewards
	{
		get { return this.rewards; }
		set { this.rewards = value; }
	}

	public override string ToString ()
	{
		return string.Format ("[ResponseData: AchievePoint={0}, Received={1}, PointRewards={2}]", AchievePoint, Received, PointRewards.ToStrings().Join(","));
	}

    /// <summary>
    /// One reward within a milestone, identified by ID and by its position RewardIndex, with a
    /// type, a code and a count that are left to the caller to interpret.
    /// </summary>
    public class PointReward
	{
		private int id;
		private int reward_index;
		private int reward_type;
		private string reward_code;
		private int reward_num;

		public PointReward() {}

		public int ID
		{
			get { return this.id; }
			set { this.id = value; }
		}

		public int RewardIndex
		{
			get { return this.reward_index; }
			set { this.reward_index = value; }
		}

		public int RewardType
		{
			get { return this.reward_type; }
			set { this.reward_type = value; }
		}

		public string RewardCode
		{
			get { return this.reward_code; }
			set { this.reward_code = value; }
		}

		public int RewardNum
		{
			get { return this.reward_num; }
			set { this.reward_num = value; }
		}

		public override string ToString ()
		{
			return string.Format ("[RankingPointReward: ID={0}, RewardIndex={1}, RewardType={2}, RewardCode={3}, RewardNum={4}]", ID, RewardIndex, RewardType, RewardCode, RewardNum);
		}
	}
}
