// Stand-in for Unity's Material: a shader and its settings, kept as set; nothing is drawn.
namespace UnityEngine
{
	public class Material : Object
	{
		/// <summary>A blank placeholder material: white, the default render queue, no shader.</summary>
		public Material()
		{
			color = Color.white;
			renderQueue = 2000;
		}

		public Material(Material source)
		{
			shader = source.shader;
			color = source.color;
			renderQueue = source.renderQueue;
			name = source.name;
		}

		public Shader shader { get; set; }

		public Color color { get; set; }

		public int renderQueue { get; set; }
	}
}
