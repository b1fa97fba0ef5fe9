// Stand-in for Unity's Light: its intensity, kept as set; nothing is lit.
namespace UnityEngine
{
	public class Light : Behaviour
	{
		public Light()
		{
			intensity = 1f;
		}

		public float intensity { get; set; }
	}
}
