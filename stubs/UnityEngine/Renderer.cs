// Stand-in for Unity's Renderer: what a drawn object would be drawn with, kept as set; nothing is drawn.
namespace UnityEngine
{
	public class Renderer : Component
	{
		Material m_material;
		// Instance id of the renderer the material was made for: a copy (Instantiate) shares the reference, and
		// makes its own material on first use, as Unity does.
		int m_materialOwnerId;

		public Renderer()
		{
			enabled = true;
			sortingLayerName = "Default";
		}

		public bool enabled { get; set; }

		/// <summary>This renderer's own material, made on first use (a copy of the one it had) as Unity makes a per-renderer copy.</summary>
		public Material material
		{
			get
			{
				if (m_materialOwnerId != GetInstanceID())
				{
					m_material = m_material == null ? new Material() : new Material(m_material);
					m_materialOwnerId = GetInstanceID();
				}
				return m_material;
			}
			set
			{
				m_material = value;
				m_materialOwnerId = GetInstanceID();
			}
		}

		public string sortingLayerName { get; set; }

		public int sortingOrder { get; set; }
	}
}
