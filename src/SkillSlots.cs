/// <summary>
/// エントリースキルの枠番号 (EntrySkill.GetEntrySkill の番号)。
/// </summary>
public static class SkillSlots
{
	/// レベルを持つ必殺技 (SP スキル) の枠。EntrySkill.SetSpecialSkill が書き換える枠。
	public const int SLOT_LV5 = (int)DefineList.ENTRY_SKILL_LIST.SPECIAL;
}
