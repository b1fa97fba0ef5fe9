namespace Belrador.System.Exception
{
  /// <summary>
  /// DebugCommon.Assert の条件が満たされなかったことを表す。
  /// </summary>
  public class AssertFailure : ApplicationError
  {
    public AssertFailure() {
    }

    public AssertFailure(string message) : base(message) {
    }

    public AssertFailure(string message, global::System.Exception innerException)
      : base(message, innerException) {
    }
  }
}
