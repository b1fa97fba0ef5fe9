/// <summary>
/// Tutorial phases in play order.
/// </summary>
public static class Tutorial
{
    /// <summary>
    /// None is 0, so No01_Home is 1 and No26_Home is 26; new phases go after No26_Home and before
    /// the end marker.
    /// </summary>
    public enum Phase
    {
        None,

        // 下記に追記してくこと！
        No01_Home,
        No02_Quest,
        No03_Battle,
        No04_Home,
        No05_PartyMenu,
        No06_Organization,
        No07_Quest,
        No08_Battle,
        No09_Home,
        No10_PartyMenu,
        No11_MemberPiceStrange,
        No12_MemberPiceStrange,
        No13_PartyMenu,
        No14_MemberStrange,
        No15_MemberStrange,
        No16_MemberQuest,
        No17_Battle,
        No18_Home,
        No19_LoginBonus,
        No20_Home,
        No21_MessageBox,
        No22_MessageBox,
        No23_Gacha,
        No24_ProScoutGacha,
        No25_ProScoutGacha,
        /// <summary>
        /// No999_MAX is fixed at 999 to mark the end, so it stays apart from any phase added before
        /// it.
        /// </summary>
        No26_Home,

        // チュートリアル終了ダミー（ここまで）
        No999_MAX = 999,
    }
}
