// Stand-in for the namespace zenmetor.UI of the vendor's SDK: the game imports it but names no type of it.
namespace zenmetor.UI
{
	internal static class NamespaceMarker
	{
	}
}
