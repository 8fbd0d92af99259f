/*
 * Manages one room's door locks. Setup trims the list to the count set for the mission's base
 * upgrade tier and applies the explosive reference for the door lock level. Init disables every
 * lock and records how many exist, and EnableAllLocks turns them on and broadcasts
 * MessageDoorLocksEnabled for the room. FixedUpdate then polls the list and sets AllLocksDestroyed
 * once no lock remains. Setup has to come before Init, because Init counts the list that Setup
 * trims.
 */
using System;
using System.Collections.Generic;
using Zenmetor.Actor;
using Zenmetor.ContractKiller3.Model;
using UnityEngine;

namespace Zenmetor.ContractKiller3
{
    public class RoomDoorLocksController : MonoBehaviour
    {
        public List<DoorLock> DoorLocks;

        /// <summary>
        /// Builds a controller with no locks on a new GameObject; Setup skips trimming and property
        /// setup for it. Its count stays 0, so FixedUpdate never sets AllLocksDestroyed.
        /// </summary>
        public static RoomDoorLocksController CreateEmpty()
        {
            var go = new GameObject("EmptyRoomDoorLocksController");
            var rdlc = go.AddComponent<RoomDoorLocksController>();
            rdlc._empty = true;
            rdlc.DoorLocks = new List<DoorLock>();
            return rdlc;
        }

        // Must be called when DoorLocksController is instantiated
        public void Setup(Room room)
        {
            _room = room;
            if (!_empty)
            {
                SetDoorLocksCountBasedOnBaseUpgradeTier();
                SetDoorLocksProperties();
            }
        }

        public void Init()
        {
            // Clearing the flag and recounting lets a set of locks start a new round.
            _allLocksDestroyed = false;
            _activeLocksCount = GetActiveLocksCount();
            SetAllLocksEnabled(false);
        }

        public void EnableAllLocks()
        {
            SetAllLocksEnabled(true);
            GameMessenger.Get<MessageDoorLocksEnabled>().Send(_room);
        }

        public bool AllLocksDestroyed { get { return _allLocksDestroyed; } }

	    /// <summary>
	    /// Passes the DestructibleActor of each surviving lock to action, skipping destroyed locks.
	    /// </summary>
	    public void ForEachLockActor(Action<DestructibleActor> action)
	    {
		    foreach (var d in DoorLocks)
		    {
				if (d != null)
		        {
			        action(d.GetActor());
		        }
		    }
	    }

        private void FixedUpdate()
        {
            // Polling only while locks remain means AllLocksDestroyedAction runs once, on the
            // first frame the count reaches zero.
            if (_activeLocksCount > 0)
            {
                _activeLocksCount = GetActiveLocksCount();
                if (_activeLocksCount == 0)
                {
                    AllLocksDestroyedAction();
                }
            }
        }

        // ************************ CHANGING DOOR LOCKS COUNT, PROPERTIES ************************ //

        private void SetDoorLocksCountBasedOnBaseUpgradeTier()
        {
            var baseUpgradeTier = PrototypeGame.Mission.BaseUpgradeTier;
            var doorLockCount = GetDoorLockCountFromBaseTier(baseUpgradeTier);

            // Removes locks from the end until the list matches the configured count. With 5 locks
            // and a count of 3, two are deleted; a count at or above the list length deletes none,
            // and locks are never added.
            for (var i = DoorLocks.Count - doorLockCount; i > 0; --i)
            {
                DeleteLastLock();
            }
        }

        private void DeleteLastLock()
        {
            var lockToDestroy = DoorLocks[DoorLocks.Count - 1];
            // Removing from the list before Destroy matters because Destroy takes effect only
            // later in the frame, so counts taken right after already leave this lock out.
            DoorLocks.Remove(lockToDestroy);
            Destroy(lockToDestroy.gameObject);
        }

        private static int GetDoorLockCountFromBaseTier(int baseUpgradeTier)
        {
            var refs = Env.play.reference.GetAll<DoorLocksCountRef>();
            // Uses the first reference with a matching tier.
            var countRef = refs.Find(r => r.baseUpgradeTier == baseUpgradeTier);
            return countRef.doorLocksCount;
        }

        private void SetDoorLocksProperties()
        {
            List<ExplosiveObjectRef> refs = Env.play.reference.GetAll<ExplosiveObjectRef>();
            int doorLockLevel = PrototypeGame.Mission.GetEnemyLevel(UpgradableType.door_lock);
            // One reference, the first of type DoorLock.Type at the mission's door lock level, is
            // shared by all locks.
            ExplosiveObjectRef lockRef = refs.Find(r => r.type == DoorLock.Type && r.level == doorLockLevel);
            foreach (var doorLock in DoorLocks)
            {
                doorLock.SetPropertiesFromRef(lockRef);
            }
        }

        // ********************************* DOOR LOCKS ENABLING ********************************* //

        private void SetAllLocksEnabled(bool enabled)
        {
            foreach (var doorLock in DoorLocks)
            {
                if (doorLock != null)
                {
                    doorLock.SetEnabled(enabled);                    
                }
            }
        }

        // ********************************* LOCKS COUNTING ********************************* //

        private int GetActiveLocksCount()
        {
            var lockCount = DoorLocks.Count;
            foreach (DoorLock doorLock in DoorLocks)
            {
                // Destroyed Unity objects compare equal to null, so this counts only locks still
                // alive.
                if (doorLock == null)
                {
                    --lockCount;
                }
            }
            return lockCount;
        }

        private void AllLocksDestroyedAction()
        {
            _allLocksDestroyed = true;
        }

        // ********** VARIABLES ********** //

        private bool _empty;
        private Room _room;
        private int _activeLocksCount;
        private bool _allLocksDestroyed;

        // ********** LOGGING ********** //

        public class Logger : LoggerSingleton<Logger>
        {
            public Logger() { SetLoggerName("DoorLocks.RoomDoorLockController"); }
        }
    }
}
