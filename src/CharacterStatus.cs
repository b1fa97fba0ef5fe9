/// <summary>
/// キャラクター状態の定数。Status.GetBadState の番号と Status.Look の向き。
/// </summary>
public class CharacterStatus
{
	/// 状態異常の番号 (DefineList.BAD_STATE_LIST の並び)
	public static class BadState
	{
		/// 気絶
		public const int MENTALBREAK = (int)DefineList.BAD_STATE_LIST.Vague;
	}

	/// 向き
	public static class LookAt
	{
		public const Status.LOOK LEFT = Status.LOOK.LEFT;
	}
}
