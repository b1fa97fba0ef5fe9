/*
 * A plain holder that ties a mission code to its array of rewards, with read-write properties and
 * a ToString for logging.
 */
using Belrador.System.API.Common;


/// <summary>
/// ミッション報酬情報.
/// </summary>
public class MissionRewardInfo
{
	private string mst_mission_code;
	private RewardBaseInfo[] rewards;

	public string Mst_mission_code
	{
		get { return mst_mission_code; }
		set { mst_mission_code = value; }
	}

	public RewardBaseInfo[] Rewards
	{
		get { return rewards; }
		set { rewards = value; }
	}

	
    /// <summary>
    /// Each reward's string form is joined with commas through the ToStrings and Join extensions.
    /// </summary>
    public override string ToString ()
    {
    	return string.Format ("[MissionRewardInfo: mst_mission_code={0}, rewards={1}]", mst_mission_code, rewards.ToStrings ().Join (",")); 
    }
}
