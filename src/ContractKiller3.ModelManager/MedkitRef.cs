/*
 * Countable, always-addable item record holding health and cooldown values.
 */
namespace Zenmetor.ContractKiller3.Model
{
    public class MedkitRef : EntityRef, IAlwaysAddableRef, ICountableRef
    {
        public float health;
        public float cooldown;

    }
}
