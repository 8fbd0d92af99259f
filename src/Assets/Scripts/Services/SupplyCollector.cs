/*
 * Tracks how much supply the player can collect and notifies listeners when it changes. Outside
 * gameplay, Update periodically asks the play rules for the supply available at server time. It
 * sends MessageSupplyChanged whenever the count differs. The check interval comes from the
 * equipped base's hourly generation rate. PauseServiceOnWaitingCollect stops these checks until
 * Collect reloads the count from player data.
 */
using Zenmetor.ContractKiller3;

namespace Services
{
	public class SupplyCollector : Service
	{
		private int _suppliedCheckedCount;
		private float _timeFromLastCheck;
		private float _timeThreshold = 1.0f;
		private bool _waitCollect = false;
		private BaseDescriptor _baseDescriptor = null;
		
		public int collectedCount {get{return _suppliedCheckedCount;}}

		/// <summary>
		/// These properties read the base descriptor, which is null until StartUp calls
		/// UpdateBaseDescriptor; for example, 30 supplied with a cap of 120 gives 0.25.
		/// </summary>
		public float supplyPercent {get{return _suppliedCheckedCount / (float)_baseDescriptor.supply_cap;}}
		public float supplyRestoreSpeed {get{return _baseDescriptor.tc_generation_per_hour;}}
		public int supplyCap {get{return _baseDescriptor.supply_cap;}}
		public int maxVaultForSupply {get{return _baseDescriptor.vault_cap;}}
		public bool full {get{return _suppliedCheckedCount >= _baseDescriptor.supply_cap;}}
		/// <summary>
		/// Collecting needs at least one unit and a vault cap above the current ThirdCurrency
		/// amount.
		/// </summary>
		public bool canCollect {get{return _suppliedCheckedCount > 0 && _baseDescriptor.vault_cap > Env.play.rules.gameState.Inventory.ThirdCurrency;}}
		
		public SupplyCollector()
		{
			
		}

		public override void StartUp()
		{
			base.StartUp();
			
			_suppliedCheckedCount = Env.play.rules.gameState.PlayerData.SupplyCount;
			UpdateBaseDescriptor();
		}

		public override void ShutDown()
		{
			base.ShutDown();
		}
		
		public override void Update()
		{
			// During active gameplay nothing runs, not even the elapsed-time accumulation.
			if(GameplayController.isGameplayActive)
			{
				return;
			}

			base.Update();
			
			if(!SkipUpdate())
			{
				UpdateSupply();
			}
			
			_timeFromLastCheck += Env.realTime.Delta;
		}

		public override void OnApplicationPause(bool pause)
		{
			base.OnApplicationPause (pause);
			if(!pause)
			{
				// some update for notification when you was away
				_timeFromLastCheck = float.MaxValue;
			}
		}

		private bool SkipUpdate()
		{
			if(_waitCollect)
			{
				return true;
			}
			
			if(Env.play.collectingSupplyInProcess)
			{
				return true;
			}
			
			if(GameplayController.Present)
			{
				return true;
			}
			
			if(full)
			{
				return true;
			}
			
			if(!Env.serverTime.HasValidServerTime)
			{
				return true;
			}
			
			return false;
		}
		
		private void UpdateSupply()
		{
			if(Boot.online == false)
				return;

			if(!Env.Online)
				return;

			if (GlucnUpdate.Instance.Update)
				return;

			if(_timeFromLastCheck > _timeThreshold)
			{
				// Runs only once more time has passed than the generation interval of one unit.
				var updatedSupplyCount = Env.play.rules.GetAvailableSupply(Env.serverTime.UtcNow);
				if(updatedSupplyCount != _suppliedCheckedCount)
				{
					_suppliedCheckedCount = updatedSupplyCount;
					GameMessenger.Get<MessageSupplyChanged>().Send();
				}
				
				// The elapsed time restarts from the seconds since the last collect rather than
				// from zero.
				_timeFromLastCheck = (float)(Env.serverTime.UtcNow - Env.play.rules.gameState.PlayerData.LastTimeOfCollectSupply).TotalSeconds;
			}
		}
		
		public void PauseServiceOnWaitingCollect()
		{
			_waitCollect = true;
		}
		
		public void Collect()
		{
			_waitCollect = false;
			UpdateSupplyCount();
			GameMessenger.Get<MessageSupplyChanged>().Send();
		}

		public void UpdateBaseDescriptor()
		{
			_baseDescriptor = Env.play.GetEquippedBaseDescriptor();
			UpdateSupplyCount();
			// Seconds per generated unit: 120 per hour gives 3600 / 120 = 30 s, and a rate of 0
			// gives an infinite threshold, so the timed check never fires.
			_timeThreshold = (1f * 3600f) / _baseDescriptor.tc_generation_per_hour;
			GameMessenger.Get<MessageBaseUpgraded>().Send();
		}
		
		public void UpdateSupplyCount()
		{
			_suppliedCheckedCount = Env.play.rules.gameState.PlayerData.SupplyCount;
			_timeFromLastCheck = float.MaxValue;
		}
	}

}
