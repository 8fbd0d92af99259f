using System;
using System.Collections.Generic;

namespace Zenmetor.ContractKiller3.Model
{
    public class CVAOfferRef : EntityRef
    {
        /// <summary>
        /// Values are powers of two, so they combine as masks. None is 1, not 0: it is a bit of its
        /// own, and an empty mask matches no member.
        /// </summary>
        [Flags]
        public enum MissionType
        {
            None = 1,

            PVE = 2,
            PVELong = 4,
            PVEShort = 8,

            PVP = 16,
            PVPLong = 32,
            PVPShort = 64
        }

        /// <summary>
        /// Here None is 0, so a field that was never set reads as None.
        /// </summary>
        public enum MissionResultType
        {
            None,
            Lose,
            Win
        }

        public enum EnergyEventType
        {
            None,
            FullLost,
            EveryTime,
            FullLostRepeat
        }

        public int periodInHours; // value in hours to limit the amount of displaying
        public MissionType missionType; // mission type witch offers should be ignored
        public MissionResultType missionResult; // mission result type witch offers should be ignored
        public EnergyEventType energyEventType; // event with lost energy will be ignored

        public string rewardItemId; // special reward item id (InventoryItem type will be checked)

        public List<string> adColonyZoneIds; // only those providing certain ad colony zone ids

        public string lid_titleOffer;
        public string lid_text1Offer;
        public string lid_text2Offer;
    }
}
