/*
 * Expires the watchdog items kept in the game state once server time passes their expiration time,
 * and offers lookups by id or by reference type. Each expiry removes the item, lets play finish
 * its watchdog and broadcasts the item id in MessageWatchdogItemExpired.
 */
using System;
using System.Collections.Generic;
using Zenmetor.ContractKiller3;
using Zenmetor.ContractKiller3.Game.Server;
using Zenmetor.ContractKiller3.Model;

namespace Services
{
    public class Watchdog : Service
    {
        public class Logger : LoggerSingleton<Logger>
        {
			public Logger()
			{
                SetLoggerName("GlobalLogger.Watchdog");
			}
        }

        public Watchdog()
        {
        }

        /// <summary>
        /// Compares the exact runtime type of each item's reference entity, not subclasses, and
        /// returns the first match in list order or null.
        /// </summary>
        public WatchdogItem GetItemOfType(Type itemType)
        {
            foreach (WatchdogItem item in Env.play.rules.gameState.WatchdogItems)
            {
                EntityRef itemRef = Env.play.reference.Get<EntityRef>(item.Id);
                
                if(itemRef.GetType() == itemType)
                {
                    return item;
                }
            }

            return null;
        }

        public WatchdogItem GetItem(string id)
        {
            WatchdogItem item = Env.play.rules.gameState.WatchdogItems.Find(w => w.Id == id);
            return item;
        }

        public override void StartUp()
        {
            base.StartUp();
        }

        public override void ShutDown()
        {
            base.ShutDown();
        }

        public override void Update()
        {
            base.Update();

            // Walking backwards lets Remove delete entries without skipping the next item.
            for (int i = Env.play.rules.gameState.WatchdogItems.Count - 1; i >= 0; i--)
            {
                WatchdogItem item = Env.play.rules.gameState.WatchdogItems[i];

                // Uses ServerTime.UtcNow, which is device time when offline.
                if (Env.serverTime.UtcNow > item.ExpirationTime)
                {
                    Remove(item);
                }
            }
        }

        private void Remove(WatchdogItem item)
        {
            Env.play.rules.gameState.WatchdogItems.Remove(item);
            Env.play.FinishWatchdogForItem(item);
            GameMessenger.Get<MessageWatchdogItemExpired>().Send(item.Id);
        }
    }
}
