// Stand-in for Unity's GUIUtility: only the clipboard, an in-memory string (non-public, as the game reaches it by reflection).
namespace UnityEngine
{
	public class GUIUtility
	{
		internal static string systemCopyBuffer { get; set; } = string.Empty;
	}
}
