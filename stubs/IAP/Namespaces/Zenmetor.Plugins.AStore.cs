// Stand-in for the namespace Zenmetor.Plugins.AStore of the store plug-in: the game imports it but names no type of it.
namespace Zenmetor.Plugins.AStore
{
	internal static class NamespaceMarker
	{
	}
}
