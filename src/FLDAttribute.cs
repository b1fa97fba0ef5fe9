/// <summary>
/// 属性の定数。AttributeData.Element の数値 (DefineList.ELEMENT_LIST と同じ番号)。
/// </summary>
public class FLDAttribute
{
	/// <summary>
	/// Same three values as CharacterData.ElementAttribute; both are cast from
	/// DefineList.ELEMENT_LIST.
	/// </summary>
	public static class Element
	{
		public const int FIRE = (int)DefineList.ELEMENT_LIST.FIRE;
		public const int WATER = (int)DefineList.ELEMENT_LIST.WATER;
		public const int THUNDER = (int)DefineList.ELEMENT_LIST.THUNDER;
	}
}
