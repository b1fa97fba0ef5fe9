// Stand-in for Unity's Shader: a named shader; every name is found, nothing is compiled or drawn.
namespace UnityEngine
{
	public class Shader : Object
	{
		/// <summary>A shader of that name (a blank one: any name exists here).</summary>
		public static Shader Find(string name)
		{
			Shader shader = new Shader();
			shader.name = name;
			return shader;
		}
	}
}
