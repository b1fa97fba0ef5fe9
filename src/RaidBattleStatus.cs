/// <summary>
/// 共同戦闘の状態（RaidBattleBaseInfo.BattleStatus の値）
/// </summary>
public static class RaidBattleStatus
{
	/// <summary>
	/// Each constant is the int value of a BattleStatusEnum member, so it can be compared directly
	/// with the integer BattleStatus field.
	/// </summary>
	public const int BEFORE = (int)Belrador.System.API.Common.RaidBattleBaseInfo.BattleStatusEnum.Wait;
	public const int BATTLE = (int)Belrador.System.API.Common.RaidBattleBaseInfo.BattleStatusEnum.Fighting;
	public const int WIN = (int)Belrador.System.API.Common.RaidBattleBaseInfo.BattleStatusEnum.Defeated;
	public const int TIMEOUT = (int)Belrador.System.API.Common.RaidBattleBaseInfo.BattleStatusEnum.Timeout;
}
