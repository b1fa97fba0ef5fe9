namespace Belrador.System
{
  /// <summary>
  /// Extensions.X(...) と静的に呼ばれる補助（using Extensions = Belrador.System.Extensions; など）。
  /// 拡張メソッドとしての FormatWith などはグローバルの ExtensionMethods にある。
  /// </summary>
  public static class Extensions
  {
    public static string FormatWith(string format, params object[] args) {
      return string.Format(format, args);
    }

    /// <summary>
    /// UTF-8 でのMD5ハッシュ（小文字16進）。ExtensionMethods.ToMD5 と同じ。
    /// </summary>
    public static string ToMD5(string source) {
      return ExtensionMethods.ToMD5(source);
    }

    /// <summary>
    /// 同じ値を count 個並べた配列
    /// </summary>
    public static T[] Repeat<T>(T value, int count) {
      var result = new T[count];
      for (int i = 0; i < count; ++i) {
        result[i] = value;
      }
      return result;
    }
  }
}
