// Stand-in for the Fabric audio middleware (Tazman-Audio): the game's scripts only import its namespace Fabric, so it holds one placeholder type.
namespace Fabric
{
	internal static class NamespaceMarker
	{
	}
}
