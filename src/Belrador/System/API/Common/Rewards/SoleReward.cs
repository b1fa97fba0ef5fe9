namespace Belrador.System.API.Common.Rewards
{
	/// <summary>
	/// 初回クリアなど一度だけの報酬。なければ exists が false。
	/// </summary>
	public class SoleReward
	{
		public bool exists;
		/// <summary>
		/// 報酬の種類（Reward.Types の値）
		/// </summary>
		public int reward_type;
		public string code;
		public int num;
		/// <summary>
		/// 枠がいっぱいでメッセージボックスに送られたか
		/// </summary>
		public bool is_send_box;

		public override string ToString()
		{
			return string.Format( "[SoleReward: exists={0}, reward_type={1}, code={2}, num={3}, is_send_box={4}]", exists, reward_type, code, num, is_send_box );
		}
	}
}
