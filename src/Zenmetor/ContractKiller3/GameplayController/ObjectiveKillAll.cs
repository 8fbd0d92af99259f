namespace Zenmetor.ContractKiller3
{
	// Kill every enemy of the mission; counts the kills for the result dialog.
	public class ObjectiveKillAll : Objective
	{
		public int EnemiesKilled { get; private set; }

		public override void OnUnitDied(Unit unit, Destructible.IWeapon weapon, Destructible.Hitable hitable)
		{
			if (!(unit is PlayerUnit) && !Ended)
			{
				EnemiesKilled++;
			}
			base.OnUnitDied(unit, weapon, hitable);
		}
	}
}
