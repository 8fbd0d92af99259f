/*
 * Asset listing room ids, loaded from Resources by a path such as the two set constants; Load
 * returns null if that path holds no RoomSet.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Zenmetor.ContractKiller3
{
    public class RoomSet : ScriptableObject
    {
        public const string SET_01_FILENAME = "Prototype/RoomSets/room_set_01";
        public const string SET_02_FILENAME = "Prototype/RoomSets/room_set_02";

        public List<string> RoomIDs;

        public static RoomSet Load(string filename)
        {
            return Resources.Load(filename) as RoomSet;
        }
    }
}
