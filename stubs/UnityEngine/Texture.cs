// Stand-in for Unity's Texture: the base of image assets; a blank placeholder is 0 x 0.
namespace UnityEngine
{
	public class Texture : Object
	{
	}
}
