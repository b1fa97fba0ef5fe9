/// <summary>
/// 状態異常の定数。Status.GetBadState に渡す番号 (DefineList.BAD_STATE_LIST の並び)。
/// </summary>
public class BadStatusInfo
{
	public static class STTYPE
	{
		/// スタン
		public const int XSTAN = (int)DefineList.BAD_STATE_LIST.Stun;
	}
}
