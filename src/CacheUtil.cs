/*
 * Wraps Unity's Caching: Init raises the cache disk limit, and the other members clean the cache
 * or report limit, used and free space.
 */
using UnityEngine;


/// <summary>
/// キャッシュファイルの検索
/// </summary>
public class CacheUtil
{
  static bool m_isInitialized = false;

  public static void Init()
  {
    // A repeated call only logs a warning and still applies the limit again.
    if (m_isInitialized) {
      Debug.LogWarning("キャッシュは既に初期化済みです");
    }

    // キャッシュ領域を4Gにする
    Caching.maximumAvailableDiskSpace = 1024L * 1024L * 1024L * 4;
    m_isInitialized = true;
  }

  public static void CleanCache()
  {
    Caching.CleanCache();
  }

  public static long MaximumSize
  {
    get { return Caching.maximumAvailableDiskSpace; }
  }

  public static long SpaceOccupied
  {
    get { return Caching.spaceOccupied; }
    
  }

  public static long SpaceFree
  {
    get { return Caching.spaceFree; }
  }

} // class CacheUtil
