// Stand-in for the namespace Zenmetor.Plugins.ApplicationReview of the vendor's Android plug-ins: the game imports it but names no type of it.
namespace Zenmetor.Plugins.ApplicationReview
{
	internal static class NamespaceMarker
	{
	}
}
