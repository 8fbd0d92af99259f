// Stand-in for UnityEngine.AnimationClip (Unity engine): a named clip with a length (blank clips last 0 s).
namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public float length;
	}
}
