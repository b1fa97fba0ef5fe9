/*
 * Loads the key store from the Config/EncryptedData text asset the first time store is read and
 * keeps it in a static field. If the asset is missing it throws ApplicationError.
 */
using UnityEngine;
using Belrador.System.Exception;

/// <summary>
/// 鍵とパスワードの置き場所。最初に使うときに Resources の Config/EncryptedData を読む。
/// </summary>
public static class EncryptedData
{
	public const string RESOURCE_PATH = "Config/EncryptedData";

	private static EncryptedDataStore s_store;

	public static EncryptedDataStore store
	{
		get
		{
			if (s_store == null)
			{
				var asset = Resources.Load<TextAsset>(RESOURCE_PATH);
				if (asset == null)
				{
					throw new ApplicationError("Failed to load `" + RESOURCE_PATH + "`.");
				}
				s_store = EncryptedDataStore.FromJson(asset.text);
			}
			return s_store;
		}
	}
}
