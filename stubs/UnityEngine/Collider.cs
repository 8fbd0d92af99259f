// Stand-in for UnityEngine.Collider (Unity engine): an enabled flag and bounds at the transform; no physics.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;

		public virtual Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.zero); }
		}
	}
}
