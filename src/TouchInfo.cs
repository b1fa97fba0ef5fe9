/// <summary>
/// タッチの情報
/// </summary>
public class TouchInfo
{
	/// <summary>
	/// タッチの段階。GameTouch の GetTouch(int) などに int で渡す。
	/// </summary>
	public enum PHASE
	{
		/// <summary>押された瞬間</summary>
		BEGAN = 0,
		/// <summary>離された瞬間</summary>
		ENDED = 1,
		/// <summary>押されている間</summary>
		MOVED = 2,
	}
}
