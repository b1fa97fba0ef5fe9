namespace Belrador.Native.Notification
{
	/// <summary>
	/// ネイティブの通知情報にアクセスするためのヘルパ
	/// このクラスではデバッグ用のstubを提供する。実機ではAndroidまたはiOS用の各ビルド設定フォルダにある同名のクラスが扱われる。
	/// </summary>
	public class NotificationHelper
	{
		/// <summary>
		/// iOS端末のデバイストークン。
		/// </summary>
		public static byte[] pushToken {
			get {
				return null;
			}
		}
	}
}
