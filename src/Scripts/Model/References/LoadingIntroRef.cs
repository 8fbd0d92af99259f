/*
 * One loading-intro line with its tag, lid, speaker and order value.
 */
namespace Zenmetor.ContractKiller3.Model
{
    public class LoadingIntroRef : EntityRef
    {
        public enum Speaker
        {
            Girl,
            Man
        }

        public string tag; // <-- some naming convention should be ok
        public string lid_text;
        public Speaker speaker;
        public int order;
    }
}
