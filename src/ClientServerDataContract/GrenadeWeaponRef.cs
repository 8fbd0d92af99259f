/*
 * Throwable weapon record adding an affected radius and a type string.
 */
namespace Zenmetor.ContractKiller3.Model
{
    public class GrenadeWeaponRef : ThrowableWeaponRef, IAlwaysAddableRef, ICountableRef, ITypeRef
    {
        public float affected_radius;
        public string type { get; set; }
    }
}
