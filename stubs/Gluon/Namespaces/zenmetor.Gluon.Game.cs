// Stand-in for the namespace zenmetor.Gluon.Game of the vendor's SDK: the game imports it but names no type of it.
namespace zenmetor.Gluon.Game
{
	internal static class NamespaceMarker
	{
	}
}
