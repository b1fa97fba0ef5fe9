/// <summary>
/// 救援要請一覧での自分との関係（RaidBattleInfo.RescueListType の値）
/// </summary>
public static class RaidRescueListType
{
	/// <summary>
	/// 参加済みで、自分も参加者数に数えられている
	/// </summary>
	public const int NEED_BATTLE = (int)Belrador.System.API.Common.RaidBattleInfo.RescueListTypeEnum.Joined;
}
