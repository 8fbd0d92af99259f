// Stand-in for UnityEngine.SocialPlatforms (Unity engine): the namespace the game imports; nothing in it is called.
namespace UnityEngine.SocialPlatforms
{
	public enum UserScope
	{
		Global,
		FriendsOnly
	}
}
