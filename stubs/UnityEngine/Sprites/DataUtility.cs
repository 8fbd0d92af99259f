// Stand-in for UnityEngine.Sprites (Unity engine): the namespace the game imports; nothing in it is called.
namespace UnityEngine.Sprites
{
	public sealed class DataUtility
	{
	}
}
