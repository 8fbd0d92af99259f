// Stand-in for the namespace Zenmetor.Plugins.ABTesting of the vendor's Android plug-ins: the game imports it but names no type of it.
namespace Zenmetor.Plugins.ABTesting
{
	internal static class NamespaceMarker
	{
	}
}
