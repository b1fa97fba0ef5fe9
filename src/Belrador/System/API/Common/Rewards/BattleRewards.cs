/*
 * All rewards of a finished quest in one object: gold, user experience, unit experience, and the
 * drop, special, one-time and clear reward lists, read straight from the JSON fields.
 */
namespace Belrador.System.API.Common.Rewards
{
	/// <summary>
	/// クエスト終了（クリア・敗北・リタイア）時の報酬一式
	/// </summary>
	public class BattleRewards
	{
		public int total_gold;
		public int total_user_exp;
		/// <summary>
		/// パーティの各ユニットに同じだけ入る経験値
		/// </summary>
		public int total_unit_exp;
		public Drop[] drops;
		public Special[] specials;
		public SoleReward sole_reward;
		public QuestReward[] quest_rewards;

		public override string ToString()
		{
			// Arrays are printed as counts, 0 when null.
			return string.Format( "[BattleRewards: total_gold={0}, total_user_exp={1}, total_unit_exp={2}, drops={3}, specials={4}, sole_reward={5}, quest_rewards={6}]",
				total_gold, total_user_exp, total_unit_exp, drops == null ? 0 : drops.Length, specials == null ? 0 : specials.Length, sole_reward, quest_rewards == null ? 0 : quest_rewards.Length );
		}
	}
}
