using System.Text.Json;

/// <summary>
/// 通信と配信データに使う鍵とパスワード。Resources の Config/EncryptedData（JSON）から読む。
/// 中身はこのプロジェクト用に作った平文の値で、復号はしない。サーバのスタンドインも同じファイルを読む。
/// </summary>
public class EncryptedDataStore
{
	/// <summary>
	/// EncryptKey から渡されるキー。ストアは平文なので読み込みには使わない。
	/// </summary>
	public static string key;

	/// <summary>
	/// リクエストの暗号化に使う公開鍵（PEM, "PUBLIC KEY"）
	/// </summary>
	public string PublicKeyForRequest { get; set; }

	/// <summary>
	/// レスポンスの復号に使う鍵ペア（PEM, "RSA PRIVATE KEY"）
	/// </summary>
	public string SecretKeyForResponse { get; set; }

	/// <summary>
	/// contents.csv.zip のパスワード
	/// </summary>
	public string CsvPass { get; set; }

	/// <summary>
	/// マスタの zip のパスワード
	/// </summary>
	public string MasterPass { get; set; }

	/// <summary>
	/// JSON から読む。知らない項目は無視する。
	/// </summary>
	public static EncryptedDataStore FromJson(string json)
	{
		return JsonSerializer.Deserialize<EncryptedDataStore>(json);
	}
}
