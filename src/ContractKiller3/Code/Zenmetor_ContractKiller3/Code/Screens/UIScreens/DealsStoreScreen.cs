/*
 * Subclass of BigPlatesStoreScreen with no members of its own, so it behaves the same.
 */
using Zenmetor;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.UIAnimation;
using NGUIControlsLibrary;
using UnityEngine;

namespace Zenmetor.ContractKiller3
{
    public class DealsStoreScreen : BigPlatesStoreScreen
    {
    }
}
