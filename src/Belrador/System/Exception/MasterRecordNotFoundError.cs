namespace Belrador.System.Exception
{
  /// <summary>
  /// 指定したコードのレコードがマスタテーブルに無いことを表す。
  /// </summary>
  public class MasterRecordNotFoundError : ApplicationError
  {
    /// <param name="code">見つからなかったコード</param>
    public MasterRecordNotFoundError(string code)
      : base("マスタレコードが見つかりません。 code: " + code) {
    }
  }
}
