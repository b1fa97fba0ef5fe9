/// <summary>
/// ポップアップで独自の戻る処理を実行するinterface
/// </summary>
public interface ICustomBack
{
    /// <summary>
    /// Called on back instead of the default back handling, with the current UI main.
    /// </summary>
    void OnBack(BelradorUIMain main);
}
