/*
 * Starts the mission held in Mission, which must be set before Start is called. After an online
 * restart check, PvP and walled-garden missions may return to the PvP landing screen instead. The
 * level loads only after queued network operations have flushed, and a modal wait dialog is shown
 * until then.
 */
using System;
using UnityEngine;
using Zenmetor;
using Zenmetor.SoundManager;
using Zenmetor.Data;
using Zenmetor.ReferenceManagement;
using Zenmetor.UtilitiesBasic;
using Zenmetor.ContractKiller3;
using Zenmetor.ContractKiller3.Model;

namespace Zenmetor.ContractKiller3
{
    public static class PrototypeGame
    {
        public static MissionDescriptor Mission = null;

        public static void Start()
        {
            if (Mission.IsPVP || Mission.IsWalledGarden)
            {
                if (Env.CheckOnlineRestart())
                {
                    ScreensManager.Instance.SwitchTo<PVPLandingScreen>(screenObjectIsAboutToBeDestroyed: true);
                    return;
                }
            }

            Analytics.Calculator.OnGameplayStarted();

            UnityEngine.Random.seed = System.Environment.TickCount;

            // Only a PvP mission outside the walled garden skips StartMission.
            if (!Mission.IsPVP || Mission.IsWalledGarden) {
                Env.play.StartMission(Mission.Ref.id);
            }

            DialogWait.ShowModal();
            Env.netflow.FlushOperationsQueue(() => 
            {
                DialogWait.HideModal();

                SoundManager.SoundManager.Instance.PauseSoundSystem(1f, AudioType.MenusMusic);

                LevelLoader.Load();
            });
        }
    }
}
