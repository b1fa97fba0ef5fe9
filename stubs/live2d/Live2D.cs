// Stand-in for the Live2D Cubism 2 SDK's Live2D class: the SDK's start-up call.
namespace live2d
{
	public static class Live2D
	{
		/// <summary>
		/// Starts the SDK. Nothing is drawn here, so there is nothing to set up.
		/// </summary>
		public static void init()
		{
		}
	}
}
