/// <summary>
/// 報酬1件（ミッション・共同戦闘などの報酬一覧で使われる）
/// </summary>
public class RewardBaseInfo
{
	/// <summary>
	/// 報酬の種類（Reward.Types の値）
	/// </summary>
	public int reward_type;
	public string reward_code;
	public int reward_num;

	/// <summary>
	/// Read-only access to reward_num; the public field itself can still be written.
	/// </summary>
	public int RewardNum { get { return reward_num; } }

	/// <summary>
	/// アイコン表示用の報酬アイテム
	/// </summary>
	public IIconSource ToRewardItem()
	{
		// Only the type and code choose the icon item; the count is not passed.
		return Reward.CreateRewardItem( reward_type, reward_code );
	}

	public override string ToString()
	{
		return string.Format( "[RewardBaseInfo: reward_type={0}, reward_code={1}, reward_num={2}]", reward_type, reward_code, reward_num );
	}
}
