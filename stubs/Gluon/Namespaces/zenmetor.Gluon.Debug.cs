// Stand-in for the namespace zenmetor.Gluon.Debug of the vendor's SDK: the game imports it but names no type of it.
namespace zenmetor.Gluon.Debug
{
	internal static class NamespaceMarker
	{
	}
}
