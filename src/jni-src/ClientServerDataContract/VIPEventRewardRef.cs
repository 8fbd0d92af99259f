
/*
 * Reward record for VIP events adding goal, level, progress, exclusivity and two lid strings;
 * caching only defers to RewardRef.
 */
namespace Zenmetor.ContractKiller3.Model
{
    public class VIPEventRewardRef : RewardRef
    {
        public int hc_goal;
        public int level;
        public float progress;
        public bool exclusive;
        public string lid_badge;
        public string lid_level;

        public override void CacheReference(IReference iReference)
        {
            base.CacheReference(iReference);
        }
    }
}
