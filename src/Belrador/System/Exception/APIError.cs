/*
 * Exception raised when an API call fails and the caller supplied no error handling. It passes the
 * message to ApplicationError.
 */
namespace Belrador.System.Exception
{
  /// <summary>
  /// APIがエラーを返し、呼び出し側にエラー処理が渡されていなかったことを表す。
  /// </summary>
  public class APIError : ApplicationError
  {
    public APIError(string message) : base(message) {
    }
  }
}
