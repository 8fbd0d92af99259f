using System.Collections.Generic;
using UnityEngine;
using Zenmetor.Actor;

namespace Zenmetor.ContractKiller3.HUD
{
	// The HUD plate over a destructible: shows the parts asked for, hidden when none is left.
	public class UnitPlate : MonoBehaviour
	{
		public enum PlateType
		{
			Health
		}

		private DestructibleActor _actor;
		private readonly HashSet<PlateType> _parts = new HashSet<PlateType>();

		public void Init(DestructibleActor actor)
		{
			_actor = actor;
		}

		public void Reset()
		{
			_actor = null;
			_parts.Clear();
			gameObject.SetActive(false);
		}

		public void DrawPart(PlateType plateType)
		{
			_parts.Add(plateType);
			gameObject.SetActive(_actor != null);
		}

		public void HidePart(PlateType plateType)
		{
			_parts.Remove(plateType);
			gameObject.SetActive(_parts.Count > 0);
		}
	}
}
