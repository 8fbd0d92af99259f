/*
 * Page-indicator dot for the bank dialog, with Transform marked and unmarked parts.
 */
using UnityEngine;
using NGUIControlsLibrary;

namespace Zenmetor.ContractKiller3
{
    public class BankDot : ProgressDot<Transform>
    {

    }
}
