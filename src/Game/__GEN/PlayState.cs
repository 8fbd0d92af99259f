/*
 * Play state type holding only a nickname string.
 */
namespace Zenmetor.ContractKiller3
{
    public class PlayState
    {
        public string nickname;
    }
}
