/*
 * Reads the room entries in convertedList through RefUtils.ReadAll when the reference is cached,
 * replacing the default empty list, and looks up each entry's room.
 */
using System.Collections.Generic;

namespace Zenmetor.ContractKiller3.Model
{
    public class BaseRoomSetRef : EntityRef
    {
        public string convertedList;
        public string group_id;

        public List<RoomWaveSet> roomSets = new List<RoomWaveSet>();

        public override void CacheReference(IReference reference)
        {
            base.CacheReference(reference);
            roomSets = RefUtils.ReadAll<RoomWaveSet>(convertedList);
            foreach (var roomSet in roomSets)
            {
                var roomRef = reference.Get<RoomRef>( roomSet.Room );
            }
        }
    }
}
