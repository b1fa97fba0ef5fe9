// Stand-in for Unity's SpriteRenderer: the sprite and tint of a 2D object, kept as set.
namespace UnityEngine
{
	public class SpriteRenderer : Renderer
	{
		public SpriteRenderer()
		{
			color = Color.white;
		}

		public Sprite sprite { get; set; }

		public Color color { get; set; }
	}
}
