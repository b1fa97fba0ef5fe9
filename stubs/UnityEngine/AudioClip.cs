// Stand-in for Unity's AudioClip: a sound asset; a blank placeholder (there is no audio output).
namespace UnityEngine
{
	public class AudioClip : Object
	{
	}
}
