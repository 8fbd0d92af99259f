/*
 * Throwable weapon record that adds only an affected radius value.
 */
namespace Zenmetor.ContractKiller3.Model
{
    public class LawRocketWeaponRef : ThrowableWeaponRef, IAlwaysAddableRef, ICountableRef
    {
        public float affected_radius;
    }
}
