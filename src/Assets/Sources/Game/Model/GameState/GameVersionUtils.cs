/*
 * Helpers shared by the version converters: a tutorial check that treats any failure as an
 * unfinished tutorial, and a wipe of both completed-mission lists.
 */
using System;
using Zenmetor.ContractKiller3.Game.Server;

namespace Zenmetor.ContractKiller3
{
    public static class GameVersionUtils
    {
        public static bool TutorialIsInProgressOrInUnknownState(GameState gameState)
        {
            bool result = false;
            try
            {
                result = gameState.TutorialData.InProgress();
            }
            catch (Exception)
            {
                // Any exception counts as in progress, such as a missing TutorialData or a step
                // name that Enum.Parse rejects, so the converters then reset the state.
                result = true;
            }

            return result;
        }

        public static void ClearCompletedMissions(GameState gameState)
        {
            gameState.PlayerData.CompletedMissions.Clear();
            gameState.PlayerData.CompletedMissions_02.Clear();
        }
    }
}
