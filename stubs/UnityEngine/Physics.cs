// Stand-in for UnityEngine.Physics (Unity engine): nothing is simulated; a ray hits the nearest placed collider (its
// bounds) that is enabled on a shown object of a layer in the mask.
namespace UnityEngine
{
	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				float d;
				if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && Enters(ray, c.bounds, out d) && d <= distance && (hitInfo.collider == null || d < hitInfo.distance))
				{
					hitInfo.collider = c;
					hitInfo.distance = d;
					hitInfo.point = ray.GetPoint(d);
				}
			}
			return hitInfo.collider != null;
		}

		// Where the ray enters the box, by its slabs on the three axes.
		static bool Enters(Ray ray, Bounds b, out float enter)
		{
			enter = 0f;
			float exit = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				float o = ray.origin[i], dir = ray.direction[i], min = b.min[i], max = b.max[i];
				if (dir == 0f)
				{
					if (o < min || o > max)
					{
						return false;
					}
					continue;
				}
				float t1 = (min - o) / dir, t2 = (max - o) / dir;
				enter = Mathf.Max(enter, Mathf.Min(t1, t2));
				exit = Mathf.Min(exit, Mathf.Max(t1, t2));
			}
			return enter <= exit;
		}
	}
}
