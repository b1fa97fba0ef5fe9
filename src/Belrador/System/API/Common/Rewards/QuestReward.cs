namespace Belrador.System.API.Common.Rewards
{
	/// <summary>
	/// クエストクリア報酬
	/// </summary>
	public class QuestReward
	{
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
			return string.Format( "[QuestReward: reward_type={0}, code={1}, num={2}, is_send_box={3}]", reward_type, code, num, is_send_box );
		}
	}
}
