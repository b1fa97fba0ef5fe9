/*
 * Response shapes for what an enhancement changed. EnhanceLevelUps carries whether levels rose and
 * the parameters for each new level, and EnhanceLimitBreaks carries the limit-break count before
 * and after. The lowercase fields are the names the JSON fills, and the properties only read them.
 */
namespace Belrador.System.API.Common
{
	/// <summary>
	/// 強化（ユニット・武器）によるレベルアップ
	/// </summary>
	public class EnhanceLevelUps
	{
		public bool level_up;
		/// <summary>
		/// 上がったレベルごとのパラメータ（最後の要素が最終レベル）
		/// </summary>
		public LevelUpParam[] level_up_params;

		public bool LevelUp { get { return level_up; } }
		public LevelUpParam[] LevelUpParams { get { return level_up_params; } }

		/// <summary>
		/// レベルアップ後のパラメータ
		/// </summary>
		public class LevelUpParam
		{
			public int lv;
			public int hp;
			public int attack;

			public int Lv { get { return lv; } }
			public int Hp { get { return hp; } }
			public int Attack { get { return attack; } }

			public override string ToString()
			{
				return string.Format( "[LevelUpParam: lv={0}, hp={1}, attack={2}]", lv, hp, attack );
			}
		}

		public override string ToString()
		{
			// Prints only how many level parameters there are, 0 when the array is null, not their
			// contents.
			return string.Format( "[EnhanceLevelUps: level_up={0}, level_up_params={1}]", level_up, level_up_params == null ? 0 : level_up_params.Length );
		}
	}

	/// <summary>
	/// 強化（ユニット・武器）による限界突破。起きなければレスポンスでは null。
	/// </summary>
	public class EnhanceLimitBreaks
	{
		/// <summary>
		/// 限界突破数（[0] 変化前, [1] 変化後）
		/// </summary>
		public int[] ext_lv_count;

		public int[] ExtLvCount { get { return ext_lv_count; } }
	}
}
