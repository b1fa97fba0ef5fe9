/// <summary>
/// エントリースキルの枠番号 (EntrySkill.GetEntrySkill の番号、DefineList.ENTRY_SKILL_LIST の並び)。
/// </summary>
public class FLDEntrySkill
{
	public static class JobCode_SkillCategory
	{
		/// ジョブごとの必殺技 (SP スキル) の枠
		public const int Normal = (int)DefineList.ENTRY_SKILL_LIST.SPECIAL;
		/// 隊長技の枠
		public const int Special = (int)DefineList.ENTRY_SKILL_LIST.LEADER;
	}
}
