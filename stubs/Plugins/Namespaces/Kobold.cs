// Stand-in for the Kobold plugin: the game's scripts only import its namespace Kobold, so it holds one placeholder type.
namespace Kobold
{
	internal static class NamespaceMarker
	{
	}
}
