// Stand-in for UnityEngine.Physics (Unity engine): nothing is simulated here, so rays hit nothing.
namespace UnityEngine
{
	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			return false;
		}
	}
}
