/*
 * ScriptableObject holding a Key string; Instance loads the asset at Resources path "Config/Key"
 * and caches it, loading again while the result is null.
 */
using UnityEngine;

public class EncryptKey : ScriptableObject
{
  private static EncryptKey s_instance;
  public string Key = "abcd";

  public static EncryptKey Instance {
    get {
      if (null == s_instance) {
        s_instance = Resources.Load("Config/Key") as EncryptKey;
      }
      return s_instance;
    }
  }
}
