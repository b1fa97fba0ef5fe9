/// <summary>
/// キャラクターの属性値の定数。AttributeData の Element / RareRank / Job が持つ数値で、
/// DefineList の ELEMENT_LIST / RARE_LIST / JOB_LIST と同じ番号。
/// </summary>
public class CharacterData
{
	/// 属性
	public static class ElementAttribute
	{
		public const int FIRE = (int)DefineList.ELEMENT_LIST.FIRE;
		public const int WATER = (int)DefineList.ELEMENT_LIST.WATER;
		public const int THUNDER = (int)DefineList.ELEMENT_LIST.THUNDER;
	}

	/// レア度
	public static class RareRank
	{
		public const int N = (int)DefineList.RARE_LIST.NORMAL;
		public const int R = (int)DefineList.RARE_LIST.RARE;
		public const int HR = (int)DefineList.RARE_LIST.HIGHT_RARE;
		public const int SR = (int)DefineList.RARE_LIST.SUPER_RARE;
	}

	/// ジョブ (MstJob の id と同じ)
	public static class JobType
	{
		public const int FIG = (int)DefineList.JOB_LIST.FIGHTER;
		public const int KNI = (int)DefineList.JOB_LIST.KNIGHT;
		public const int CLE = (int)DefineList.JOB_LIST.CLERIC;
		public const int MAG = (int)DefineList.JOB_LIST.MAGICIAN;
		public const int ARC = (int)DefineList.JOB_LIST.ARCHER;
		public const int MAR = (int)DefineList.JOB_LIST.MARSHALLARTIST;
	}
}
