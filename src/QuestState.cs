/// <summary>
/// クエストの状態
/// </summary>
public class QuestState
{
	/// <summary>
	/// フィールド上のプレイヤー。The equipment screens import the name only; nothing is read from
	/// it yet.
	/// </summary>
	public class FieldPlayer
	{
	}
}
