/*
 * One room entry of a wave list: a room, a node set, two weapon types and two consumable kinds,
 * with helpers that list the weapons and the distinct consumables.
 */
using System;

namespace Zenmetor.ContractKiller3.Model
{
    public class RoomWaveSet
    {
        public string Room;
        public string NodeSet;
        public WeaponType Weapon1;
        public WeaponType Weapon2;
        public CountableItem.Type Consumable1;
        public CountableItem.Type Consumable2;

        public RoomWaveSet()
        {
            Weapon2 = Weapon1 = default(WeaponType); 
        }

        public RoomWaveSet( string room, string nodeSet, WeaponType weapon1, WeaponType weapon2, CountableItem.Type consumable1, CountableItem.Type consumable2 ) : this()
        {
            Room = room;
            NodeSet = nodeSet;
            Weapon1 = weapon1;
            Weapon2 = weapon2;
            Consumable1 = consumable1;
            Consumable2 = consumable2;
        }

        public WeaponType[] GetAvailableWeapons()
        {
            // Both weapons are returned even when they are equal, unlike the consumables.
            return new WeaponType[] { Weapon1, Weapon2 };
        }

        public CountableItem.Type[] GetAvailableConsumables()
        {
            // For example, medkit and medkit give one entry, while medkit and knife give two.
            if ( Consumable1 == Consumable2 )
            {
                return new CountableItem.Type[] { Consumable1 };
            }
            return new CountableItem.Type[] { Consumable1, Consumable2 };
        }
    }
}
