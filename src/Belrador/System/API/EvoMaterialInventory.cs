/*
 * Adapts one owned evolve material to the IListItem shape that the item list shows. Icon, name and
 * description come from the material's master, the price is fixed at 0, and CanSubmit is always
 * false.
 */
namespace Belrador.System.API
{
	/// <summary>
	/// アイテム一覧の進化素材の1行
	/// </summary>
	public class EvoMaterialInventory : IListItem
	{
		private EvolveMaterial m_material;
		private int m_count;

		public EvoMaterialInventory( EvolveMaterial material )
		{
			m_material = material;
			// The count is copied once, so later changes through Count do not touch the material's
			// Num.
			m_count = material.Num;
		}

		public IIconSource IconSource { get { return m_material.MstEvolveMaterial; } }
		public string Name { get { return m_material.MstEvolveMaterial.Name; } }
		public string Description { get { return m_material.MstEvolveMaterial.Description; } }
		/// <summary>
		/// 進化素材は一覧から使えない
		/// </summary>
		public bool CanSubmit { get { return false; } }
		public int Count { get { return m_count; } set { m_count = value; } }
		public int Price { get { return 0; } }

		public override string ToString()
		{
			return string.Format( "[EvoMaterialInventory: material={0}, count={1}]", m_material, m_count );
		}
	}
}
