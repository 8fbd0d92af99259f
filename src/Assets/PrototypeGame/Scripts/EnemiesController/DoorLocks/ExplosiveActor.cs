using Zenmetor.ContractKiller3.Model;

namespace Zenmetor.ContractKiller3
{
	// An explosive object of the level (a door lock): takes its health from its reference and can be shot once activated.
	public class ExplosiveActor : Zenmetor.Actor.DestructibleActor
	{
		public void InitFromRef(ExplosiveObjectRef explosiveRef)
		{
			ExplosiveDestructible destructible = GetComponent<ExplosiveDestructible>();
			destructible.maxHP = explosiveRef.health;
			destructible.hp = destructible.maxHP;
		}

		public void Activate()
		{
			GetComponent<ExplosiveDestructible>().enabled = true;
		}
	}
}
