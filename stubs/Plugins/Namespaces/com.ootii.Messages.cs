// Stand-in for the ootii Message Dispatcher: the game's scripts only import its namespace com.ootii.Messages, so it holds one placeholder type.
namespace com.ootii.Messages
{
	internal static class NamespaceMarker
	{
	}
}
