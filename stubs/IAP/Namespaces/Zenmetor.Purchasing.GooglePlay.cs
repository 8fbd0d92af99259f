// Stand-in for the namespace Zenmetor.Purchasing.GooglePlay of the store plug-in: the game imports it but names no type of it.
namespace Zenmetor.Purchasing.GooglePlay
{
	internal static class NamespaceMarker
	{
	}
}
