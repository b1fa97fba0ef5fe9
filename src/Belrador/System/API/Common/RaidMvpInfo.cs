/*
 * Read-only view over the JSON fields for the player who dealt the most damage in a joint battle,
 * including the unit that player lent as reinforcement.
 */
namespace Belrador.System.API.Common
{
	/// <summary>
	/// 共同戦闘でボスに一番ダメージを与えたプレイヤー
	/// </summary>
	public class RaidMvpInfo
	{
		public int user_id;
		public string name;
		/// <summary>
		/// Damage this player dealt to the boss.
		/// </summary>
		public int damage_point;
		public Reinforcement reinforcement_unit;

		public int UserId { get { return user_id; } }
		public string Name { get { return name; } }
		public int DamagePoint { get { return damage_point; } }
		public Reinforcement ReinforcementUnit { get { return reinforcement_unit; } }

		public override string ToString()
		{
			return string.Format( "[RaidMvpInfo: user_id={0}, name={1}, damage_point={2}, reinforcement_unit={3}]", user_id, name, damage_point, reinforcement_unit );
		}
	}
}
