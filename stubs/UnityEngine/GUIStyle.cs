// Stand-in for Unity's GUIStyle and GUIStyleState: the look of an immediate-mode GUI element, kept as set.
namespace UnityEngine
{
	public class GUIStyle
	{
		readonly GUIStyleState m_normal = new GUIStyleState();

		public GUIStyleState normal
		{
			get { return m_normal; }
		}
	}

	public class GUIStyleState
	{
		public Texture2D background { get; set; }
	}
}
