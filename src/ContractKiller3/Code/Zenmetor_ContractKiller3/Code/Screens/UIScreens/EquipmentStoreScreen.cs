/*
 * Adds nothing to BigPlatesStoreScreen and uses its behaviour unchanged.
 */
using Zenmetor;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.UIAnimation;
using UnityEngine;

namespace Zenmetor.ContractKiller3
{
    public class EquipmentStoreScreen : BigPlatesStoreScreen
    {
    }
}
