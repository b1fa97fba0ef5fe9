namespace Belrador.System.Exception
{
  /// <summary>
  /// ゲーム内で発生するエラーの基底クラス。Server.ServerError と Server.RequestAborted もここから派生する。
  /// </summary>
  public class ApplicationError : global::System.Exception
  {
    public ApplicationError(string message) : base(message) {
    }
  }
}
