namespace Belrador.System.API.Common.Rewards
{
	/// <summary>
	/// 特別報酬（クリスタル）
	/// </summary>
	public class Special
	{
		/// <summary>
		/// 1 と 2 で結果画面の出し方が変わる
		/// </summary>
		public int special_reward_type;
		public string description;
		/// <summary>
		/// 獲得クリスタル数（表示用）
		/// </summary>
		public string crystal;

		public override string ToString()
		{
			return string.Format( "[Special: special_reward_type={0}, description={1}, crystal={2}]", special_reward_type, description, crystal );
		}
	}
}
