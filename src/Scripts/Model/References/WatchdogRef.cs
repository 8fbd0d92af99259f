/*
 * Reference record holding one duration value under its id.
 */
namespace Zenmetor.ContractKiller3.Model
{
    public class WatchdogRef : EntityRef
    {
        public float duration;
    }
}
