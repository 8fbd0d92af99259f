/*
 * Reference data giving the door lock count for one base upgrade tier.
 */
namespace Zenmetor.ContractKiller3.Model
{
    public class DoorLocksCountRef : EntityRef
    {
        public int baseUpgradeTier;
        public int doorLocksCount;
    }
}
