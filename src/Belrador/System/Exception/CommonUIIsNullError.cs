namespace Belrador.System.Exception
{
  /// <summary>
  /// CommonUI シーンを読み込んだのに CommonUIMain のインスタンスが見つからないことを表す。
  /// </summary>
  public class CommonUIIsNullError : ApplicationError
  {
    public CommonUIIsNullError() : base("CommonUIMain is null.") {
    }
  }
}
