/// <summary>
/// マスタの文字列値の定数。
/// </summary>
public class MASTER_DATA
{
	/// 属性のかけらの報酬コード (OtherItem の Element* と同じコード)
	public static class STR_ELEMENT_VALUE
	{
		public const string FIRE = "ELEMENT_FIRE";
		public const string WATER = "ELEMENT_WATER";
		public const string THUNDER = "ELEMENT_THUNDER";
		public const string LIGHT = "ELEMENT_LIGHT";
		public const string DARK = "ELEMENT_DARK";
	}
}
