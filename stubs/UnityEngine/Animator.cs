// Stand-in for Unity's Animator: there is nothing to animate, so playing a state does nothing.
namespace UnityEngine
{
	public class Animator : Behaviour
	{
		public void Play(string stateName)
		{
		}
	}
}
