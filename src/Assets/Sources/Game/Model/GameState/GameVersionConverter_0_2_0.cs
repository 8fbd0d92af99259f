/*
 * Converts to 0.2.0: a state whose tutorial is unfinished or unreadable is swapped for a fresh
 * initial state from reference data, and any other state has both of its completed-mission lists
 * emptied.
 */
using Zenmetor.ContractKiller3.Model;

namespace Zenmetor.ContractKiller3.Game.Server
{
    public class GameVersionConverter_0_2_0 : IGameVersionConverter
    {
        public GameState Convert(GameState gameState, IReference reference)
        {
            if (GameVersionUtils.TutorialIsInProgressOrInUnknownState(gameState))
            {
                return GameStateFactory.CreateInitial(reference);
            }
            GameVersionUtils.ClearCompletedMissions(gameState);
            return gameState;
        }
    }
}
