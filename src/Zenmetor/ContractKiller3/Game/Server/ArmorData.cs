/*
 * Serializable record of an armor id and the damage it has taken. Reset zeroes the damage and
 * keeps the id.
 */
using System;
using UnityEngine;

namespace Zenmetor.ContractKiller3.Game.Server
{
	#region ArmorData

	[Serializable]
	public class ArmorData
	{
		public string Id;
		public float SufferedDamage;

		public void Reset()
		{
			SufferedDamage = 0.0f;
		}
	}
	#endregion
}
