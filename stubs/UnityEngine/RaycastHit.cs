// Stand-in for UnityEngine.RaycastHit (Unity engine): what a ray hit.
namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;

		public Transform transform
		{
			get { return collider != null ? collider.transform : null; }
		}
	}
}
