// Stand-in for UnityEngine.BoxCollider (Unity engine): keeps its centre and size; bounds in world space.
namespace UnityEngine
{
	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		public override Bounds bounds
		{
			get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(transform.lossyScale, size)); }
		}
	}
}
