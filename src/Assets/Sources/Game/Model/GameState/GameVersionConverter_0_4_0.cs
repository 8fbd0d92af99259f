/*
 * Converts to 0.4.0: any active duel gets an opponent room set, and a state with an unfinished
 * tutorial is restarted. Otherwise the completed-mission lists are rebuilt from the tutorial
 * mission set in reference data, and the active and last played mission ids are cleared.
 */
using System.Linq;
using Zenmetor.ContractKiller3.Model;

namespace Zenmetor.ContractKiller3.Game.Server
{
    public class GameVersionConverter_0_4_0 : IGameVersionConverter
    {
        private const string TUTORIAL_MISSIONS_REF = "tutorial_missions";

        public GameState Convert(GameState gameState, IReference reference)
        {
            if (gameState.ActiveDuelData != null)
            {
                // Takes the first room set in reference data; First throws if there is none. This
                // runs before the tutorial check, so a state that is then replaced does not keep
                // it.
                gameState.ActiveDuelData.opponentRoomSetId = reference.GetAll<BaseRoomSetRef>().First().id;
            }

            if (GameVersionUtils.TutorialIsInProgressOrInUnknownState(gameState))
            {
                return GameStateFactory.CreateInitial(reference);
            }

            // This must run before CompleteTutorialMissions, or the entries that method adds to
            // CompletedMissions_02 would be wiped.
            GameVersionUtils.ClearCompletedMissions(gameState);
            CompleteTutorialMissions(gameState, reference);
            ClearActiveAndLastPlayedMissions(gameState);
            return gameState;
        }

        private void CompleteTutorialMissions(GameState gameState, IReference reference)
        {
            GameStateRef gameStateRef = reference.Get<GameStateRef>(TUTORIAL_MISSIONS_REF);
            foreach (string mission in gameStateRef.GetCompletedMissions())
            {
                gameState.PlayerData.CompletedMissions_02.Add(new CompletedMissionData(mission));
            }
        }

        private void ClearActiveAndLastPlayedMissions(GameState gameState)
        {
            gameState.LastPlayedMissionID = null;
            gameState.ActiveMissionID = null;
        }
    }
}
