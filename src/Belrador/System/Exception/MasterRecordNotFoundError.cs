namespace Belrador.System.Exception
{
  /// <summary>
  /// 指定したコードのレコードがマスタテーブルに無いことを表す。
  /// </summary>
  public class MasterRecordNotFoundError : ApplicationError
  {
    private string m_code;

    /// <param name="code">見つからなかったコード</param>
    public MasterRecordNotFoundError(string code)
      : base("マスタレコードが見つかりません。 code: " + code) {
      m_code = code;
    }

    /// <summary>
    /// 見つからなかったコード
    /// </summary>
    public string Code { get { return m_code; } }
  }
}
