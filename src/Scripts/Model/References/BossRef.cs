/*
 * Boss reference that adds nothing to GuardRef's settings.
 */
namespace Zenmetor.ContractKiller3.Model
{
    public class BossRef : GuardRef
    {
    }
}
