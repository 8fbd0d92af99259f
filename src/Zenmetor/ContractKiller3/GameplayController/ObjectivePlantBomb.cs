namespace Zenmetor.ContractKiller3
{
	// Plant the mission's bombs (objective_parameter of them): a bomb is planted once the player starts planting it.
	public class ObjectivePlantBomb : Objective, MessageBombPlantingStarted.ISubscriber
	{
		public int BombsPlanted { get; private set; }

		public int BombsRequired { get; set; }

		public override void Start()
		{
			base.Start();
			GameMessenger.Get<MessageBombPlantingStarted>().Subscribe(this);
		}

		public void OnBombPlantingStarted()
		{
			if (Ended)
			{
				return;
			}
			BombsPlanted++;
			GameMessenger.Get<MessageBombPlanted>().Send();
			if (BombsPlanted >= BombsRequired)
			{
				Completed = true;
			}
		}

		// Clearing the rooms is not enough: the bombs must be planted.
		public override void OnAllRoomsCleared()
		{
		}
	}
}
