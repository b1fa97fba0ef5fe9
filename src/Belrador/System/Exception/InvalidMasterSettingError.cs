/*
 * Exception raised when master data holds an unexpected value. It carries only a message.
 */
namespace Belrador.System.Exception
{
  /// <summary>
  /// マスタデータの値が想定外（未定義の種別など）であることを表す。
  /// </summary>
  public class InvalidMasterSettingError : ApplicationError
  {
    public InvalidMasterSettingError(string message) : base(message) {
    }
  }
}
