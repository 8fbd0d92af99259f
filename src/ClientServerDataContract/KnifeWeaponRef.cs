/*
 * Throwable weapon record that adds no fields to ThrowableWeaponRef.
 */
namespace Zenmetor.ContractKiller3.Model
{
    public class KnifeWeaponRef : ThrowableWeaponRef, IAlwaysAddableRef, ICountableRef
    {
    }
}
