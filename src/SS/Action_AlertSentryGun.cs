/*
 * Wakes the sentry gun placed on Node, if there is one. The search covers units in the room the
 * player is currently in, not the element's own room, and wakes the first gun found on that node.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.ContractKiller3;
using Zenmetor.ContractKiller3.SentryGun;

namespace SS
{
	public class Action_AlertSentryGun : Action
	{
		public EnemySpawnNode Node;
		
		public override void Perform()
		{
			SentryGun sentryGun = GetSentryGunOnNode(Node);
			if (sentryGun != null)
				sentryGun.WakeUp();
		}
		
		private static SentryGun GetSentryGunOnNode(EnemySpawnNode node)
		{
			Room room = Zenmetor.ContractKiller3.GameplayController.PlayerController.Protagonist.roomBehaviour.CurrentRoom;

			// Keeps only the units that are sentry guns, using a type test.
			List<SentryGun> sentryGuns = room.UnitController.Units
			    .FindAll(unit => unit as SentryGun != null)
				.ConvertAll(unit => (unit as SentryGun));
			
			foreach(SentryGun sentryGun in sentryGuns) {
				if(sentryGun.placingBehaviour.CurrentNode == node) {
					return sentryGun;
				}
			}

			return null;
		}
	}
}
