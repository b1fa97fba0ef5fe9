namespace Belrador.System.API.Common.Rewards
{
	/// <summary>
	/// 敵からのドロップ報酬
	/// </summary>
	public class Drop
	{
		/// <summary>
		/// 宝箱の種類（0:なし 1:金 2:銀 3:銅）
		/// </summary>
		public int drop_type;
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
			return string.Format( "[Drop: drop_type={0}, reward_type={1}, code={2}, num={3}, is_send_box={4}]", drop_type, reward_type, code, num, is_send_box );
		}
	}
}
