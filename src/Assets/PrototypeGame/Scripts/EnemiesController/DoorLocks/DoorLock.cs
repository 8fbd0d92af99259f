/*
 * Door lock component that sets up its explosive actor from reference data, switches its
 * destructibility and optional visual on or off, and exposes its destructible actor to the room
 * controller.
 */
using System;
using Zenmetor.ContractKiller3.Model;
using UnityEngine;


namespace Zenmetor.ContractKiller3
{
    public class DoorLock : MonoBehaviour
    {
        /// <summary>
        /// Compared with ExplosiveObjectRef.type when the room controller picks the reference used
        /// for locks.
        /// </summary>
        public const string Type = "DoorLock";

        public GameObject VisibleWhenEnabled;

        // ************************ PROPERTIES INITIALIZATION ************************ //

        public void SetPropertiesFromRef(ExplosiveObjectRef lockRef)
        {
            var actor = GetComponent<ExplosiveActor>();
            // The actor is initialized from the reference before it is activated.
            actor.InitFromRef(lockRef);
            actor.Activate();
        }

        // ************************ GAMEOBJECT METHODS ************************ //

        public void SetEnabled(bool enabled)
        {
            // Disabling ExplosiveDestructible turns off destruction while the lock is disabled;
            // VisibleWhenEnabled is optional and may be left unset.
            GetComponent<ExplosiveDestructible>().enabled = enabled;
            if (VisibleWhenEnabled != null)
            {
                VisibleWhenEnabled.SetActive(enabled);
            }
        }

	    public Zenmetor.Actor.DestructibleActor GetActor()
	    {
		    return this.GetComponent<Zenmetor.Actor.DestructibleActor>();
	    }

	    // ************************ ORDINARY UNITY METHODS ************************ //

        private void Awake()
        {

        }

        private void Start()
        {
        }

        private void Update()
        {

        }

        // ************************ LOGGING ************************ //

		public class Logger : LoggerSingleton<Logger>
		{
			public Logger() { SetLoggerName("DoorLocks.DoorLock"); }
		}
    }
}
