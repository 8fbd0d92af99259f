/*
 * Serializable record carrying one string identifier, Id.
 */
using System;

namespace Zenmetor.ContractKiller3.Game.Server
{
    [Serializable]
    public class RevengedMailData
    {
        public string Id;
    }
}
