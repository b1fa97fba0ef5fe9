using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 噂クエスト機能キャッシュ.
/// </summary>
public class RumorQuestCache
{
    // key : <chapter>#<section> (int.ToString())
    // value : Quest[]
    private Dictionary<string, Quest[]> m_cache = new Dictionary<string, Quest[]>();
    
    public RumorQuestCache() {
		DebugCommon.Trace("**** Initialize RumorQuestCache");
    }

    /// <summary>
    /// chapter, section に対応するキャッシュがあれば true.
    /// </summary>
    /// <returns><c>true</c>, if exist was cached, <c>false</c> otherwise.</returns>
    /// <param name="chapter">Chapter.</param>
    /// <param name="section">Section.</param>
    public bool Exist(int chapter, int section)
    {
        string key = GetKey(chapter, section);
		bool exist = m_cache.ContainsKey(key);
		DebugCommon.Trace("cache exist ("+key+"):" + exist);
		return exist;
    }

    /// <summary>
    /// キャッシュが存在すれば true
    /// </summary>
    /// <returns><c>true</c>, if exist was cached, <c>false</c> otherwise.</returns>
    public bool Exist()
    {
        return this.m_cache != null && this.m_cache.Count > 0;
    }

    /// <summary>
    /// 噂クエスト情報をキャッシュする.
    /// </summary>
    /// <param name="allQuests">All quests.</param>
    public void Save(Quest[] allQuests)
    {
        // Each group is keyed by its first quest's chapter and section, so a group with no quests
        // would fail here. Saving a key that already exists replaces it, with only a warning.
        foreach(Quest[] section in allQuests.SectionEnumerator())
        {
            Quest q = section[0];
            var key = GetKey(q.mstQuest.Chapter, q.mstQuest.Section);
			if ( m_cache.ContainsKey(key) )
			{
				Debug.LogWarning("cache override : key = " + key + " value = " + section.ToStrings().Join(","));
			}
			m_cache[key] = section;
        }
    }

    /// <summary>
    /// キャッシュから読み込み.
    /// </summary>
    /// <param name="chapter">Chapter.</param>
    /// <param name="section">Section.</param>
    public Quest[] Load(int chapter, int section)
    {
        string key = GetKey(chapter, section);
		// Read without a presence check, so this throws for a missing key. Call Exist(chapter,
		// section) first.
		DebugCommon.Trace("load (" + key + ") => " + m_cache[key]);
        return m_cache[key];
    }

    /// <summary>
    /// Joins every cached section into one array. Dictionary order is not guaranteed, so the
    /// sections can come back in any order.
    /// </summary>
    public Quest[] Load()
    {
        List<Quest> all = new List<Quest>();
        foreach(Quest[] section in m_cache.Values){
            all.AddRange(section);
        }
        return all.ToArray();
    }

    public void Clear()
    {
		DebugCommon.Trace("cache clear!!!!!");
        m_cache.Clear();
    }

    /// <summary>
    /// key 取得.
    /// </summary>
    /// <returns>The key.</returns>
    /// <param name="chapter">Chapter.</param>
    /// <param name="section">Section.</param>
    private string GetKey(int chapter, int section)
    {
        // Pads each number to two digits, so chapter 3 and section 7 give "03#07". Larger numbers
        // are not cut, so 123 gives "123".
        return string.Format("{0:00}#{1:00}", chapter, section);
    }

}
