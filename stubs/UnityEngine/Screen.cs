// Stand-in for the Unity engine's Screen: a fixed display size of 1024x768.
namespace UnityEngine
{
	public static class Screen
	{
		// Cameras project over this size.
		public static int width { get { return 1024; } }
		public static int height { get { return 768; } }
	}
}
