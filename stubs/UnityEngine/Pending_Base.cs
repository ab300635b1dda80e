// Stand-in for the Unity engine (UnityEngine.Screen): the size of the screen, pending the merge with
// the engine part (which has the full Screen).
namespace UnityEngine
{
	public sealed class Screen
	{
		public static int width { get; set; } = 1080;
		public static int height { get; set; } = 1920;
	}
}
