// Stand-in for the namespace zenmetor.Metrics of the vendor's SDK: the game imports it but names no type of it.
namespace zenmetor.Metrics
{
	internal static class NamespaceMarker
	{
	}
}
