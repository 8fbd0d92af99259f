using System.Collections.Generic;
using Zenmetor.ContractKiller3.Model;

namespace Zenmetor.ContractKiller3
{
	// The mission about to be played: a campaign mission, a duel against another player's base,
	// or a duel against a walled-garden bot (a mission of its own).
	public class MissionDescriptor
	{
		private MissionRef _ref;
		private BaseDescriptor _base;
		private bool _isPVP;
		private bool _isWalledGarden;

		private MissionDescriptor()
		{
		}

		public static MissionDescriptor CreatePVE(MissionRef mission)
		{
			MissionDescriptor result = new MissionDescriptor();
			result._ref = mission;
			return result;
		}

		public static MissionDescriptor CreatePVP(BaseDescriptor opponentBase, List<string> weapons, List<string> weaponUpgrades, bool revenge)
		{
			MissionDescriptor result = new MissionDescriptor();
			result._base = opponentBase;
			result._isPVP = true;
			return result;
		}

		public static MissionDescriptor CreatePVPWalledGarden(BaseDescriptor botBase, List<string> weapons, List<string> weaponUpgrades, string botId)
		{
			MissionDescriptor result = new MissionDescriptor();
			result._base = botBase;
			result._ref = Env.play.reference.Get<MissionRef>(botId);
			result._isPVP = true;
			result._isWalledGarden = true;
			return result;
		}

		public bool IsPVP
		{
			get { return _isPVP; }
		}

		public bool IsWalledGarden
		{
			get { return _isWalledGarden; }
		}

		// The mission played (none for a duel against a player).
		public MissionRef Ref
		{
			get { return _ref; }
		}

		// The bot whose boss defends a walled-garden duel.
		public MissionRef pvpBossData
		{
			get { return _isWalledGarden ? _ref : null; }
		}

		// The tier of the attacked base; a campaign mission counts as the starting base tier.
		public int BaseUpgradeTier
		{
			get { return _base != null ? _base.Tier : Env.play.reference.GetInitBaseTier(new List<string>()); }
		}

		public int GetEnemyLevel(UpgradableType type)
		{
			if (_isWalledGarden && _ref is PVPWalledGardenBotRef)
			{
				return ((PVPWalledGardenBotRef)_ref).level;
			}
			if (_isPVP)
			{
				return _base.Tier;
			}
			return UnityEngine.Random.Range(_ref.enemies_level_min, _ref.enemies_level_max + 1);
		}
	}
}
