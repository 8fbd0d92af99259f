/*
 * Plain data shapes exchanged with the game server: notification bodies for attacks, defenses,
 * currency gains, offers and PVP events, duel setup with per-side win and lose rewards, opponent
 * stats, leaderboard windows and watchdog expirations. Three types have behaviour. MissionResult
 * tallies consumed items per id, while RewardData and WatchdogItem format themselves as text.
 */
using System;
using System.Collections.Generic;
using Zenmetor.ContractKiller3.Model;

namespace Zenmetor.ContractKiller3.Game.Server
{

[Serializable]
public class AttackBody
{
    public RewardData data;
    public string botId;
}

[Serializable]
public class CVAOfferNotifyBody
{
    public List<string> offersIds;
}

[Serializable]
public class CurrencyNotifyBody
{
    public int gainHc;
}

[Serializable]
public class DefenseBody
{
    public bool hadAttackedByRevenge;
    public bool hadWin;
    public int vp;
    public int tcVaultStolen;
    public int tcSupplyStolen;
}

[Serializable]
public class DefenseBragBody
{
    public string defenseMailId;
    public string text;
}

[Serializable]
public class DuelData
{
    public string opponentId;
    public string revengeMailId;
    public string opponentRoomSetId;
    public int tcReward;
    /// <summary>
    /// Holds the reward figures for this player; resultOpponent holds the same figures for the
    /// opponent.
    /// </summary>
    public DuelResultData resultSelf;
    public DuelResultData resultOpponent;
}

[Serializable]
public class DuelResultData
{
    public int victoryPointsOnWin;
    public int victoryPointsOnLose;
    public int experienceLose;
    public int experienceWin;
    public int eventRatingRewardWin;
    public int eventRatingRewardLose;
    public int tcVaultRewardWin;
    public int tcVaultRewardLose;
    public int tcSupplyRewardWin;
    public int tcSupplyRewardLose;
}

[Serializable]
public class LeaderboardInfo
{
    public DateTime start;
    public DateTime end;
    public string leaderboard;
    public string leaderboardZenmetorOnName;
}

public class MissionResult
{
    public bool win = false;
    public float armorSufferedDamage;
    /// <summary>
    /// Starts empty and only grows, since ItemConsumed never removes entries.
    /// </summary>
    public List<Consumable> consumables = new List<Consumable>();

    /// <summary>
    /// Looks up the entry by exact id, creating one at count 0 when it is missing, then increments
    /// it. Calling with "medkit" twice yields a single entry with count 2.
    /// </summary>
    public void ItemConsumed(string itemId)
    {
        // A linear search, so the cost grows with the number of distinct items.
        Consumable consumable = consumables.Find(m => (m.id.Equals(itemId)));
        if (consumable == null)
        {
            consumable = new Consumable { id = itemId };
            consumables.Add(consumable);
        }
        consumable.count++;
    }

    public class Consumable
    {
        public string id = null;
        public int count = 0;
    }
}

public class OpponentBase
{
    public string UnitSetId;
    public List<string> Upgrades;
}

[Serializable]
public class OpponentStats
{
    public string id;
    public string name;
    public int level;
    public int victoryPoints;
    public OpponentBase baseData;
    public List<string> weapons;
    public List<string> weaponUpgrades;
}

[Serializable]
public class PVPEventFinishedBody
{
    public string leaderboard;
    public long leaderboardRank;
}

[Serializable]
public class PVPEventLostDuelBody
{
    public string eventName;
}

public class RewardData
{
    public bool Win = false;
    public int Experience = 0;
    public int SoftCurrency = 0;
    public int ThirdCurrency = 0;
    public int ThirdCurrencyVault = 0;
    public int ThirdCurrencySupply = 0;
    public int VictoryPoints = 0;

    public int AP = 0;

    public override string ToString()
    {
        // The three third-currency amounts are summed into one tc figure: ThirdCurrency 5, vault 3
        // and supply 2 print as tc=10.
        return string.Format("{0}, xp={1}, sc={2}, tc={3}, r={4}, ap={5}", Win ? "win" : "lose", Experience, SoftCurrency,
                             ThirdCurrency + ThirdCurrencyVault + ThirdCurrencySupply, VictoryPoints, AP);
    }
}

[Serializable]
public class WatchdogItem
{
    public string Id;
    public DateTime ExpirationTime;

    public override string ToString()
    {
        // ExpirationTime uses DateTime.ToString with no format, so the output follows the current
        // culture.
        return string.Format("id = {0}, expirationTime = {1}", Id, ExpirationTime.ToString());
    }
}


}
