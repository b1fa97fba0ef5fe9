/// <summary>
/// 進化素材とその数（所持数、またはレシピの必要数）
/// </summary>
public class EvolveMaterial
{
	/// <summary>
	/// Public fields sit beside read-only properties; num is not checked for its range.
	/// </summary>
	public string mst_evolve_material_code;
	public int num;

	public EvolveMaterial()
	{
	}

	public EvolveMaterial( string mst_evolve_material_code, int num )
	{
		this.mst_evolve_material_code = mst_evolve_material_code;
		this.num = num;
	}

	public string MstEvolveMaterialCode { get { return mst_evolve_material_code; } }
	public int Num { get { return num; } }

	/// <summary>
	/// マスタ
	/// </summary>
	public MstEvolveMaterial MstEvolveMaterial
	{
		// Looks up the master on every read; global:: is needed because the type has the same name
		// as this property.
		get { return global::MstEvolveMaterial.FindByCode( mst_evolve_material_code ); }
	}

	public override string ToString()
	{
		return string.Format( "[EvolveMaterial: mst_evolve_material_code={0}, num={1}]", mst_evolve_material_code, num );
	}
}
