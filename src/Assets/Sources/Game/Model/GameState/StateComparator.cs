/*
 * Checks whether a client GameState and a server GameState match by encoding both to JSON and
 * comparing the text. Before that, both inventories are sorted and three server fields are copied
 * onto the client so they never cause a mismatch. Both inputs are changed in place. On a mismatch,
 * both encodings are written to fixed file names in the files path, replacing any earlier pair.
 */
using System.IO;
using Zenmetor.JSON;

namespace Zenmetor.ContractKiller3.Game.Server
{
    public static class StateComparator
    {
        private const string CLIENT_STATE_FILENAME = "unsynced_CLIENT_State.txt";
        private const string SERVER_STATE_FILENAME = "unsynced_SERVER_State.txt";

        public static bool CompareStates(GameState clientState, GameState serverState)
        {
            PrepareStates(clientState, serverState);

            var clientStateStringed = JSONCodec.Encode(clientState, true);
            var serverStateStringed = JSONCodec.Encode(serverState, true);

            var statesEqual = (clientStateStringed == serverStateStringed);
            if (!statesEqual)
            {
                SaveStates(clientStateStringed, serverStateStringed);
            }

            return statesEqual;
        }

        private static void PrepareStates(GameState clientState, GameState serverState)
        {
            PrepareState(clientState);
            PrepareState(serverState);

            // The leaderboard sync time and the active and last played mission ids come from the
            // server, so any difference in them is ignored.
            clientState.PlayerData.LastLeaderboardSync = serverState.PlayerData.LastLeaderboardSync;
            clientState.LastPlayedMissionID = serverState.LastPlayedMissionID;
            clientState.ActiveMissionID = serverState.ActiveMissionID;
        }

        private static void PrepareState(GameState state)
        {
            // Without sorting, the same items in a different list order would encode differently
            // and compare unequal.
            state.Inventory.SortById();
        }

        private static void SaveStates(string clientStateStringed, string serverStateStringed)
        {
            using (StreamWriter writer = File.CreateText(AJavaTools.GameInfo.GetFilesPath() + "/" + CLIENT_STATE_FILENAME)) {
                writer.WriteLine(clientStateStringed);
            }

            using (StreamWriter writer = File.CreateText(AJavaTools.GameInfo.GetFilesPath() + "/" + SERVER_STATE_FILENAME)) {
                writer.WriteLine(serverStateStringed);
            }
        }
    }
}
