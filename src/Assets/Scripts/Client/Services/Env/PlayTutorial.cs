/*
 * Moves the tutorial to a new step and applies that step's local side effects. SetStep records the
 * step in the play rules and runs the pre-step effects at once. It then sends the step to the
 * server and runs the post-step effects only from the response callback. Pre-step effects grant
 * tutorial rewards, such as an assault weapon or a weapon upgrade, and report the matching store
 * item to analytics. Post-step effects handle the cheat steps by restarting the tutorial and then
 * the environment.
 */
using Zenmetor.ContractKiller3;
using Zenmetor.ContractKiller3.Game.Server;
using Zenmetor.ContractKiller3.Model;
using UnityEngine;

namespace Services
{
	public static class PlayTutorial
	{
		/// <summary>
		/// The order matters: the rules and local grants change before the request goes out, while
		/// anything in SetPostStepLocal waits for the server response.
		/// </summary>
		public static void SetStep( PlayRules rules, TutorialData.Step tutorialStep )
		{
			rules.SetTutorialStep( tutorialStep );

			SetPreStepLocal( tutorialStep );

			Env.cgs.SendCmd_setTutorialStep( new Cmd_setTutorialStep.Request.Parameters() { step = tutorialStep }, ( Cmd_setTutorialStep.Response s ) =>
			                                {
				SetPostStepLocal( tutorialStep );
			} );
		}

		/// <summary>
		/// Steps without a case here have no immediate local effect.
		/// </summary>
		public static void SetPreStepLocal( TutorialData.Step tutorialStep )
		{
			switch( tutorialStep )
			{
				case TutorialData.Step.After_Mission_001_WithAssault:
					After_Mission_001_WithAssault();
					break;
				
				case TutorialData.Step.After_Mission_003_WithUpgrade:
					After_Mission_003_WithUpgrade();
					break;

          case TutorialData.Step.BaseWithUpgrade:
            BaseWithUpgrade();
            break;

				default:
					break;
			}

		}

		/// <summary>
		/// Both cheat steps share one handler, and every other step does nothing after the
		/// response.
		/// </summary>
		public static void SetPostStepLocal( TutorialData.Step tutorialStep )
		{
			switch( tutorialStep )
			{
				case TutorialData.Step.Cheat_BeforePVP:
				case TutorialData.Step.Cheat_All:
					Cheat();
					break;

				default:
					break;
			}
		}

		private static void After_Mission_001_WithAssault()
		{
			AddWeapon( WeaponType.Assault );
			// Reports to analytics the store item whose item_id equals the tutorial assault weapon
			// id, as the source of the granted weapon.
			Env.gameAnalytics.ECO__ITEM_SOURCE( Env.play.rules.reference.GetAll<StoreItemRef>().Find( ( StoreItemRef item ) =>
				                                                                                      {
				return item.item_id == PlayRulesTutorial.GetAssaultWeaponId( Env.play.rules.reference );
			} ) );
		}

		private static void After_Mission_003_WithUpgrade()
		{
			AddWeaponUpgrade( PlayRulesTutorial.GetWeaponUpgradeRef( Env.play.reference ) );
			Env.gameAnalytics.ECO__ITEM_SOURCE( Env.play.rules.reference.GetAll<StoreItemRef>().Find( ( StoreItemRef item ) =>
				                                                                                      {
				return item.item_id == PlayRulesTutorial.GetWeaponUpgradeRef( Env.play.rules.reference ).id;
			} ) );
		}
		
		private static void BaseWithUpgrade()
		{
			AddBaseUpgrade( PlayRulesTutorial.GetBaseUpgradeRef( Env.play.reference ) );
			Env.gameAnalytics.ECO__ITEM_SOURCE( Env.play.rules.reference.GetAll<StoreItemRef>().Find( ( StoreItemRef item ) =>
				                                                                                      {
				return item.item_id == PlayRulesTutorial.GetBaseUpgradeRef( Env.play.rules.reference ).id;
			} ) );
		}

		/// <summary>
		/// Restarts the tutorial first, then passes Env.Restart as the callback of the flush, so
		/// the environment restart waits until the queued network operations have been flushed.
		/// </summary>
		private static void Cheat()
		{
      Env.tutorial.Restart();
      Env.netflow.FlushOperationsQueue(() => Env.Restart() );
		}

		private static void ClearWeapons()
		{
			Env.player.ClearWeapons();
		}

		private static void AddWeapon( WeaponType weaponType )
		{
			// Grants the weapon of this type that the rules report as equipped.
			Env.player.AddWeapon( Env.play.reference, Env.play.rules.GetEquippedWeaponByType( weaponType ) );
		}
		
		private static void AddWeaponUpgrade( WeaponUpgradeRef upgradeRef )
		{
			GameMessenger.Get<MessageWeaponUpgradeBought>().Send( upgradeRef );
		}
		
		private static void AddBaseUpgrade( BaseUpgradeRef upgradeRef )
		{
		}
		
		private static void AddAllEquipedWeapons()
		{
			foreach( var weaponId in Env.play.rules.gameState.Inventory.GetEquippedWeaponIds() )
			{
				Env.player.AddWeapon( Env.play.reference, Env.play.reference.Get<WeaponRef>( weaponId ) );
			}
		}
	}//end class
}//end namespace
