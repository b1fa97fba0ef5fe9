/// <summary>
/// プリンセスの装備
/// </summary>
public class PrincessEquipment
{
	/// <summary>
	/// Item ids per equipment slot. Null means no id was recorded for that slot, which is the state
	/// of every slot after the parameterless constructor.
	/// </summary>
	private int? earing;
	private int? necklace;
	private int? hairband;
	private int? glasses;
	private int? headband;
	private int? broach;
	private int? hairstyle;
	private int? dress;
	private int? oparts;

	public PrincessEquipment ()
	{
	}

	/// <summary>
	/// Copies the ItemId of each slot the princess has filled. Hairstyle and Dress on Princess fall
	/// back to defaults with ItemId -1, so for a princess made by its public constructor those two
	/// fields get -1 rather than null when nothing is worn. A null pri throws on the first property
	/// read.
	/// </summary>
	public PrincessEquipment (Princess pri)
	{
		if (pri.Earing != null) {
			this.earing = pri.Earing.ItemId;
		}
		if (pri.Necklace != null) {
			this.necklace = pri.Necklace.ItemId;
		}
		if (pri.Hairband != null) {
			this.hairband = pri.Hairband.ItemId;
		}
		if (pri.Glasses != null) {
			this.glasses = pri.Glasses.ItemId;
		}
		if (pri.Headband != null) {
			this.headband = pri.Headband.ItemId;
		}
		if (pri.Broach != null) {
			this.broach = pri.Broach.ItemId;
		}
		if (pri.Hairstyle != null) {
			this.hairstyle = pri.Hairstyle.ItemId;
		}
		if (pri.Dress != null) {
			this.dress = pri.Dress.ItemId;
		}
		if (pri.Ooparts != null) {
			this.oparts = pri.Ooparts.ItemId;
		}
	}

	/**
	 * イヤリング
	 */
	public int? Earing {
		get {
			return this.earing;
		}
		set {
			this.earing = value;
		}
	}
	/**
	 * ネックレス
	 */
	public int? Necklace {
		get {
			return this.necklace;
		}
		set {
			this.necklace = value;
		}
	}
	/**
	 * 髪飾り
	 */
	public int? Hairband {
		get {
			return this.hairband;
		}
		set {
			this.hairband = value;
		}
	}
	/**
	 * メガネ
	 */
	public int? Glasses {
		get {
			return this.glasses;
		}
		set {
			this.glasses = value;
		}
	}
	/**
	 * カチューシャ
	 */
	public int? Headband {
		get {
			return this.headband;
		}
		set {
			this.headband = value;
		}
	}
	/**
	 * 胸飾り
	 */
	public int? Broach {
		get {
			return this.broach;
		}
		set {
			this.broach = value;
		}
	}
	/**
	 * 髪型
	 */
	public int? Hairstyle {
		get {
			return this.hairstyle;
		}
		set {
			this.hairstyle = value;
		}
	}
	/**
	 * 服装
	 */
	public int? Dress {
		get {
			return this.dress;
		}
		set {
			this.dress = value;
		}
	}
	/**
	 * オーパーツ
	 */
	public int? Oparts {
		get {
			return this.oparts;
		}
		set {
			this.oparts = value;
		}
	}

	/// <summary>
	/// Null slots appear as empty text in the output, because string.Format writes null arguments
	/// as empty strings.
	/// </summary>
	public override string ToString ()
	{
		return string.Format ("[PrincessEquipment: earing={0}, necklace={1}, hairband={2}, glasses={3}, headband={4}, broach={5}, hairstyle={6}, dress={7}, oparts={8}]", earing, necklace, hairband, glasses, headband, broach, hairstyle, dress, oparts);
	}
}
