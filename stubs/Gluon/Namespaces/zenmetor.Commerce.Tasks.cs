// Stand-in for the namespace zenmetor.Commerce.Tasks of the vendor's SDK: the game imports it but names no type of it.
namespace zenmetor.Commerce.Tasks
{
	internal static class NamespaceMarker
	{
	}
}
