/*
 * Exception raised when a DebugCommon.Assert condition fails. It carries only a message.
 */
namespace Belrador.System.Exception
{
  /// <summary>
  /// DebugCommon.Assert の条件が満たされなかったことを表す。
  /// </summary>
  public class AssertFailure : ApplicationError
  {
    public AssertFailure(string message) : base(message) {
    }
  }
}
