namespace Zenmetor.ContractKiller3.Game.Server
{
	// A set of debug changes applied to the game state by PlayRules.Cheat.
	public class Cheat
	{
		public int addSC;
		public int addHC;
		public int addTC;
		public int addExp;
		public int setAP;
		public int addTCSupply;
		public int setPvpWinPoints;
		public int setLoseStreak;
		public string purchaseIAP;
		public string finishMission;
		public bool deleteSave;
		public bool clearEnergy;
		public bool clearCurrency;
		public bool resetLoseStreak;
	}
}
