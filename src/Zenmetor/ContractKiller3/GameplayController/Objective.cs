using Zenmetor.ContractKiller3.GameplayController;
using Zenmetor.ContractKiller3.Model;

namespace Zenmetor.ContractKiller3
{
	// A mission objective: won when the mission's enemies are all dead (a boss objective: when the boss dies);
	// lost by forfeit, the player's death or the timer. Result stays None unless the objective was lost.
	public class Objective : MessageUnitDied.ISubscriber, MessageInput.ISubscriber
	{
		public const string BOSS_CLASS = "boss";

		public ObjectiveResult Result { get; protected set; }

		public bool Completed { get; protected set; }

		public ObjectiveType? Type { get; set; }

		public bool Ended
		{
			get { return Completed || Result != ObjectiveResult.None; }
		}

		public virtual void Start()
		{
			GameMessenger.Get<MessageUnitDied>().Subscribe(this);
			GameMessenger.Get<MessageInput>().Subscribe(this);
		}

		public void Stop()
		{
			GameMessenger.UnsubscribeFromAll(this);
		}

		public void Fail(ObjectiveResult result)
		{
			if (!Ended)
			{
				Result = result;
			}
		}

		// All rooms of the mission are cleared of enemies.
		public virtual void OnAllRoomsCleared()
		{
			if (!Ended)
			{
				Completed = true;
			}
		}

		public virtual void OnUnitDied(Unit unit, Destructible.IWeapon weapon, Destructible.Hitable hitable)
		{
			if (unit is PlayerUnit)
			{
				Fail(ObjectiveResult.PlayerDied);
			}
			else if (unit.enemyClass == BOSS_CLASS && !Ended && (Type == ObjectiveType.KillBoss || Type == ObjectiveType.KillBossOnly || Type == ObjectiveType.KillBossWithHeadshot))
			{
				Completed = true;
			}
		}

		public void OnInput(MessageInput.Type inputType, bool pressed)
		{
			if (pressed && inputType == MessageInput.Type.Exit)
			{
				Fail(ObjectiveResult.Forfeit);
			}
		}
	}
}
