// Stand-in for Unity's Sprite: an image asset for SpriteRenderer; a blank placeholder.
namespace UnityEngine
{
	public class Sprite : Object
	{
	}
}
