/*
 * Upgrades a saved GameState step by step to the newest format. Versions is an ordered table that
 * pairs each version string with the converter producing it. ConvertToNewest finds the state's
 * current row, then runs every later converter in order and stamps the version after each one. A
 * new format is added by appending a constant and a row at the end, because table order is upgrade
 * order.
 */
using System.Collections.Generic;
using Zenmetor.ContractKiller3.Model;

namespace Zenmetor.ContractKiller3.Game.Server
{
    public static class GameStateVersioning
    {
        public const string VERSION_0_2_0 = "0.2.0";
        public const string VERSION_0_3_0 = "0.3.0";
        public const string VERSION_0_4_0 = "0.4.0";
        public const string VERSION_0_4_1 = "0.4.1";
        public const string VERSION_1_0_0 = "1.0.0";
        public const string VERSION_1_0_1 = "1.0.1";
        public const string VERSION_1_1_0 = "1.1.0";

        private struct VersionRecord
        {
            public string version;
            public IGameVersionConverter converter;
        }

        /// <summary>
        /// Index 0 is an empty placeholder with a null version and a null converter; it never runs,
        /// since conversion starts one past the matched index.
        /// </summary>
        private static List<VersionRecord> Versions = new List<VersionRecord>()
        {
            new VersionRecord(),
            new VersionRecord { version = VERSION_0_2_0, converter = new GameVersionConverter_0_2_0() },
            new VersionRecord { version = VERSION_0_3_0, converter = new GameVersionConverter_0_3_0() },
            new VersionRecord { version = VERSION_0_4_0, converter = new GameVersionConverter_0_4_0() },
            new VersionRecord { version = VERSION_0_4_1, converter = new GameVersionConverter_0_4_1() },
            new VersionRecord { version = VERSION_1_0_0, converter = new GameVersionConverter_1_0_0() },
            new VersionRecord { version = VERSION_1_0_1, converter = new GameVersionConverter_1_0_1() },
            new VersionRecord { version = VERSION_1_1_0, converter = new GameVersionConverter_1_1_0() }
        };

        public static GameState ConvertToNewest(GameState gameState, IReference reference)
        {
            int index = GetVersionIndex(gameState.version);
            // Example: version 0.4.0 matches index 3, so the loop runs rows 4 to 7 (0.4.1, 1.0.0,
            // 1.0.1, 1.1.0). A state already at 1.1.0 matches index 7 and runs nothing.
            index += 1;
            for (; index < Versions.Count; index++) {
                gameState = Versions[index].converter.Convert(gameState, reference);
                // The version is stamped after every step, so a state that a converter replaced
                // with a fresh initial one still leaves the loop marked newest.
                gameState.version = Versions[index].version;
            }
            return gameState;
        }

        private static int GetVersionIndex(string version)
        {
            for (int i = 0; i < Versions.Count; i++) {
                if (Versions[i].version == version) {
                    return i;
                }
            }
            // A null or unrecognised version falls back to the placeholder, so every converter
            // from 0.2.0 onward runs.
            return 0;
        }

        #region logger

        public class Logger : LoggerSingleton<Logger>
        {
            public Logger()
            {
                SetLoggerName("GameStateVersioning");
            }
        }

        #endregion logger
    }
}
