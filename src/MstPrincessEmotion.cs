/// <summary>
/// 姫さまの表情演出の種類。src は入れ子の3種の型名だけを使い (DailyWordMain の using 別名)、
/// 値も表も読まないので、ここにはその型だけを置く。
/// </summary>
public class MstPrincessEmotion
{
	/// 色の変化
	public class ColorVariation
	{
	}

	/// 動きの変化
	public class DynamicVariation
	{
	}

	/// 表情の変化
	public class EmotionVariation
	{
	}
}
