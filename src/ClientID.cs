/*
 * Returns a client id persisted in ClientInfo.ClientId. When the stored id is empty, it generates
 * a GUID, formats its 16 bytes as 32 lowercase hex characters and stores that. Reset deletes the
 * id, so the next GetUUID call makes a new one.
 */
using System.Text;

using UnityEngine;

/// <summary>
/// クライアント ID を取得するクラス
/// </summary>
/// <remarks>
/// このクラスから取得した ID は、ユーザのアカウントに関連付けられません。
/// アプリケーションの初回起動時から変更されず、機種変更時に引き継がれます。
/// </remarks>
public class ClientID
{
  public static string GetUUID()
  {
    var clientId = ClientInfo.ClientId.Value;

    if (!string.IsNullOrEmpty(clientId)) {
      return clientId;
    }
    
    var guidBytes = System.Guid.NewGuid().ToByteArray();

    // 16 GUID bytes × 2 hex digits each gives 32 characters.
    StringBuilder builder = new StringBuilder(32);

    foreach (byte b in guidBytes) {
      builder.Append(b.ToString("x2"));
    }

    var newClientId = builder.ToString();
    ClientInfo.ClientId.Value = newClientId;

    return newClientId;
  }

  public static void Reset()
  {
    ClientInfo.ClientId.Delete();
  }
}
