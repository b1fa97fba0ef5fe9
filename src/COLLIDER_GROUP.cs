/// <summary>
/// タッチ判定の対象にするコライダーの種類
/// </summary>
public enum COLLIDER_GROUP
{
	/// <summary>すべて</summary>
	ALL,
	/// <summary>UI</summary>
	UI,
	/// <summary>ユニット</summary>
	UNIT,
}
