/*
 * Shows the weapon-type icon that matches the plate's weapon. Init records the type, activates the
 * matching icon and deactivates the other three. An icon that is not assigned is skipped, so a
 * plate may leave icons out. Init is virtual so subclasses can extend it.
 */
using Zenmetor.ContractKiller3.Model;
using UnityEngine;

namespace Zenmetor.ContractKiller3
{
    public class BaseWeaponPlate : MonoBehaviour
    {
        public GameObject IconAssault;
        public GameObject IconSniper;
        public GameObject IconHeavy;
        public GameObject IconEnergy;

        public WeaponType WeaponType { get; private set; }

        public virtual void Init(WeaponType type)
        {
            WeaponType = type;

            if (IconAssault != null)
            {
                IconAssault.SetActive(WeaponType == WeaponType.Assault);
            }
            if (IconSniper != null)
            {
                IconSniper.SetActive(WeaponType == WeaponType.Sniper);
            }
            if (IconHeavy != null)
            {
                IconHeavy.SetActive(WeaponType == WeaponType.Heavy);
            }
            if (IconEnergy != null)
            {
                IconEnergy.SetActive(WeaponType == WeaponType.Energy);
            }
        }
    }
}
