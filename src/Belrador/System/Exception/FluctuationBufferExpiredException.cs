/*
 * Exception raised when something is added to the mood-value fluctuation buffer after it has
 * expired. It carries only a message.
 */
namespace Belrador.System.Exception
{
  /// <summary>
  /// ご機嫌値の変動バッファの有効期限が切れた後に加算しようとしたことを表す。
  /// </summary>
  public class FluctuationBufferExpiredException : ApplicationError
  {
    public FluctuationBufferExpiredException(string message) : base(message) {
    }
  }
}
