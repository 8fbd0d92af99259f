/*
 * Converter for 0.4.1 that changes nothing; the versioning loop only stamps the new version on the
 * state.
 */
using Zenmetor.ContractKiller3.Model;

namespace Zenmetor.ContractKiller3.Game.Server
{
    public class GameVersionConverter_0_4_1 : IGameVersionConverter
    {
        public GameState Convert(GameState gameState, IReference reference)
        {
            return gameState;
        }
    }
} 
