// Stand-in for the Amobee analytics SDK: the game's scripts only import its namespace Amobee.Analytic, so it holds one placeholder type.
namespace Amobee.Analytic
{
	internal static class NamespaceMarker
	{
	}
}
