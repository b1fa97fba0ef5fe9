/*
 * Four fixed rarity levels, each with a name and a retire gold rate, looked up by value.
 */
using System;

public class RarityInfo
{
	public int Value;
	public string Name;
	public int RetireGoldRate;

	public static RarityInfo Normal = new RarityInfo() { Value = 1, Name = "ノーマル", RetireGoldRate = 100 };
	public static RarityInfo Rare = new RarityInfo() { Value = 2, Name = "レア", RetireGoldRate = 200 };
	public static RarityInfo HighRare = new RarityInfo() { Value = 3, Name = "ハイレア", RetireGoldRate = 400 };
	public static RarityInfo SuperRare = new RarityInfo() { Value = 4, Name = "スーパーレア", RetireGoldRate = 500 };

	/// <summary>
	/// Declared after the four instances because static initializers run in textual order; placed
	/// earlier, it would hold nulls.
	/// </summary>
	private static RarityInfo[] rarities = new[] {Normal, Rare, HighRare, SuperRare};

	/// <summary>
	/// Example: 3 returns HighRare; 0 or 5 throws.
	/// </summary>
	public static RarityInfo FindByValue( int rarity )
	{
		var result = Array.Find( rarities, r => r.Value == rarity );
		if ( result == null )
		{
			throw new InvalidOperationException();
		}

		return result;
	}
}
