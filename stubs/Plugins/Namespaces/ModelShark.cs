// Stand-in for ModelShark Studio's tools: the game's scripts only import its namespace ModelShark, so it holds one placeholder type.
namespace ModelShark
{
	internal static class NamespaceMarker
	{
	}
}
