// Stand-in for the namespace Zenmetor.Plugins.AZenmetor of the vendor's Android plug-ins: the game imports it but names no type of it.
namespace Zenmetor.Plugins.AZenmetor
{
	internal static class NamespaceMarker
	{
	}
}
