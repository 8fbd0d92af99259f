using System.Collections.Generic;
using UnityEngine;

namespace Zenmetor.ContractKiller3
{
	// Switches off the touch colliders (all, or under one object) so only what a tutorial step enables can be tapped.
	public static class TutorialColliders
	{
		public static object Disable()
		{
			return Disable(Object.FindObjectsOfType<Collider>());
		}

		public static object Disable(GameObject root)
		{
			return Disable(root.GetComponentsInChildren<Collider>());
		}

		public static void Restore(object state)
		{
			List<Collider> disabled = state as List<Collider>;
			if (disabled == null)
				return;
			foreach (Collider c in disabled)
			{
				if (c != null)
					c.enabled = true;
			}
		}

		private static object Disable(Collider[] colliders)
		{
			List<Collider> disabled = new List<Collider>();
			foreach (Collider c in colliders)
			{
				if (c.enabled)
				{
					c.enabled = false;
					disabled.Add(c);
				}
			}
			return disabled;
		}
	}
}
