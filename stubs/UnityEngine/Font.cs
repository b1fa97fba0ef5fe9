// Stand-in for Unity's Font: a font asset; a blank placeholder.
namespace UnityEngine
{
	public class Font : Object
	{
	}
}
