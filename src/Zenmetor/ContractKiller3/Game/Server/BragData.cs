/*
 * Holds the opponent id and mail id of a brag. It counts as empty when either id is null or empty,
 * and Reset clears both.
 */
using System;
using UnityEngine;
using Zenmetor.ContractKiller3.Model;

namespace Zenmetor.ContractKiller3.Game.Server
{
	[Serializable]
	public class BragData
	{
		public string opponentId;
		public string mailId;

		public bool IsEmpty()
		{
			return String.IsNullOrEmpty(opponentId) || String.IsNullOrEmpty(mailId);
		}

		public void Reset()
		{
			opponentId = null;
			mailId = null;
		}
	}
}
