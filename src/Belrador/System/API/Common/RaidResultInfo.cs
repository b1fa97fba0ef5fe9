/*
 * The joint-battle outcome that comes with a quest's end: which battle it was, whether this player
 * found it or landed the final blow, and the participation and defeat rewards, all read-only.
 */
namespace Belrador.System.API.Common
{
	/// <summary>
	/// クエスト終了時の共同戦闘の結果
	/// </summary>
	public class RaidResultInfo
	{
		public int raid_battle_id;
		/// <summary>
		/// 自分が発見者か
		/// </summary>
		public bool founder;
		/// <summary>
		/// 自分がとどめを刺したか
		/// </summary>
		public bool final_attacked;
		/// <summary>
		/// 参加報酬
		/// </summary>
		public RewardBaseInfo[] join_rewards;
		/// <summary>
		/// 討伐報酬
		/// </summary>
		public RewardBaseInfo[] final_rewards;

		public int RaidBattleId { get { return raid_battle_id; } }
		public bool Founder { get { return founder; } }
		public bool FinalAttacked { get { return final_attacked; } }
		public RewardBaseInfo[] JoinRewards { get { return join_rewards; } }
		public RewardBaseInfo[] FinalRewards { get { return final_rewards; } }

		public override string ToString()
		{
			// Prints only the id and the two flags; the reward arrays are left out.
			return string.Format( "[RaidResultInfo: raid_battle_id={0}, founder={1}, final_attacked={2}]", raid_battle_id, founder, final_attacked );
		}
	}
}
