/*
 * Renders one ranking entry as a row: name, level, comment, score with its unit, princess icon,
 * rank icon or rank text, and the entry's reinforcement unit icon. The owner sets RankerEntry and,
 * optionally, ScoreUnit, then calls SetRowParams, which reads both. When no unit is set, the
 * initial value of the field is used.
 */
using Belrador.System.API.Common;
using UnityEngine;

/// <summary>
/// ランキング行.
/// </summary>
public class RankingRow : MonoBehaviour
{
    /// <summary>
    /// 順位アイコン.
    /// </summary>
    private const string spriteNameChampion = "RABKING_RANK_001";
    /// <summary>
    /// Ranks 1 to 3 get their own sprites through GetRankIconName; every other rank uses the common
    /// sprite.
    /// </summary>
    private const string spriteNameRank1st = "RABKING_RANK_002";
    private const string spriteNameRank2nd = "RABKING_RANK_003";
    private const string spriteNameRank3rd = "RABKING_RANK_004";
    private const string spriteNameRankCommon = "RABKING_RANK_005";

    /// <summary>
    /// プリンセスアイコン名称.
    /// </summary>
    private static readonly string[] princessIconName =
    {
        "GarnetIcon",
        "LapisIcon",
        "RutileIcon"
    };

    /// <summary>
    /// 名前枠UIオブジェクト.
    /// </summary>
    [SerializeField]
    [AssertNotNull]
    private UIWidget m_nameFrame;

    /// <summary>
    /// 名前.
    /// </summary>
    [SerializeField]
    [AssertNotNull]
    private UILabel m_name;

    /// <summary>
    /// 騎士団レベル.
    /// </summary>
    [SerializeField]
    [AssertNotNull]
    private UILabel m_knightsLv;

    /// <summary>
    /// 騎士団コメント.
    /// </summary>
    [SerializeField]
    [AssertNotNull]
    private UILabel m_comment;

    /// <summary>
    /// プリンセスポイント.
    /// </summary>
    [SerializeField]
    [AssertNotNull]
    private UILabel m_princessPoint;

    /// <summary>
    /// ユニットアイコン.
    /// </summary>
    [SerializeField]
    [AssertNotNull]
    private UnitIcon m_unitIcon;

    /// <summary>
    /// プリンセスアイコン.
    /// </summary>
    [SerializeField]
    [AssertNotNull]
    private UISprite m_princessIcon;

    /// <summary>
    /// 順位アイコン.
    /// </summary>
    [SerializeField]
    [AssertNotNull]
    private UISprite m_rankIcon;

    /// <summary>
    /// 順位.
    /// </summary>
    [SerializeField]
    [AssertNotNull]
    private UILabel m_rankText;

    /// <summary>
    /// ランカー行表示情報.
    /// </summary>
    private RankerEntry m_rankerEntry;

    /// <summary>
    /// Point表示に付ける単位.
    /// </summary>
    private string m_scoreUnit = "ポイント";

    // Use this for initialization.
    private void Awake()
    {
    }

    /// <summary>
    /// ランカー行表示情報.
    /// </summary>
    public RankerEntry RankerEntry
    {
        get
        {
            return this.m_rankerEntry;
        }

        set
        {
            this.m_rankerEntry = value;
        }
    }

    /// <summary>
    /// Point表示に付ける単位.
    /// </summary>
    public string ScoreUnit
    {
        get
        {
            return this.m_scoreUnit;
        }

        set
        {
            this.m_scoreUnit = value;
        }
    }

    /// <summary>
    /// 行の表示項目を設定.
    /// </summary>
    public void SetRowParams()
    {
        // RankerEntry must be set and carry a User before this call; the user's reinforcement unit
        // is read further down.
        m_name.text = m_rankerEntry.User.Name;
        m_knightsLv.text = string.Format("Lv.{0}", m_rankerEntry.User.UserLv.ToString());
        m_comment.text = m_rankerEntry.User.Comment;
        // Points and unit are joined with a space; for example, 1200 with the unit pt gives "1200
        // pt".
        m_princessPoint.text = string.Format("{0} {1}", m_rankerEntry.Point, m_scoreUnit);

        // 順位表示
        m_princessIcon.spriteName = GetPrincessIconName(m_rankerEntry.MstPrincessCode);
        m_rankIcon.spriteName = GetRankIconName(m_rankerEntry.Rank);
        // Ranks 1 to 3 are shown by icon alone, with empty text, while rank 5 becomes "5位". Ranks
        // of 0 or below also get empty text and the common icon.
        m_rankText.text = m_rankerEntry.Rank >= 4 ? string.Format("{0}位", m_rankerEntry.Rank) : string.Empty;

        // ユニットアイコン
        m_unitIcon.IconSource = m_rankerEntry.User.ReinforcementUnit.ToUnit();
        // The unit icon is for display only, with its lock and button displays turned off.
        m_unitIcon.LockButtonDisp = false;
        m_unitIcon.ButtonDisp = false;

        // 名前欄の上にユニットアイコンを表示
        NGUIUtility.AdjustUIDepth(m_unitIcon.gameObject, m_nameFrame.gameObject);
    }

    /// <summary>
    /// プリンセスアイコン名を取得
    /// </summary>
    /// <param name="mstPrincessCode">プリンセスコード </param>
    /// <returns>成功・・・アイコン名を返す、失敗・・・string.Empty</returns>
    private string GetPrincessIconName(string mstPrincessCode)
    {
        //プリンセスのインデックスを取得
        int index = Princess.GetPrincessNumberByCode(mstPrincessCode);

        // プリンセスのインデックスチェック
        if (0 <= index && index < princessIconName.Length)
        {
            // Princess numbers 0, 1 and 2 map to the three icon names in order.
            return princessIconName[index];
        }

        // Any other number, such as -1, gives an empty sprite name.
        return string.Empty;
    }

    /// <summary>
    /// 順位アイコンを取得
    /// </summary>
    /// <returns>成功・・・アイコン名を返す、失敗・・・string.Empty</returns>
    private string GetRankIconName(int rank)
    {
        // For example, rank 2 gives the second-place sprite and rank 10 the common sprite.
        switch (rank)
        {
            case 1:
                return spriteNameRank1st;
            case 2:
                return spriteNameRank2nd;
            case 3:
                return spriteNameRank3rd;
            default:
                return spriteNameRankCommon;                
        }
    }
}
