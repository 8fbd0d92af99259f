/*
 * Base request body; Cmd.BuildRequest fills id from a shared counter.
 */
using Zenmetor.JSON;

namespace Zenmetor.ContractKiller3.Game.Server
{
    public class CmdRequest
    {
        public int id;
    }
}
