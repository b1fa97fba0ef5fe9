/// <summary>
/// Android 版アプリの情報（ビルド時に決まる値）
/// </summary>
public static class AndroidAppInfo
{
	/// <summary>
	/// アプリのバージョン。AndroidDevice.AppVersion としてサーバに送られる。
	/// </summary>
	public const string bundleVersion = "1.0.0";
}
