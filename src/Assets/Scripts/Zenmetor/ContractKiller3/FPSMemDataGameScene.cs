/*
 * Adds a "scene" entry to an FPS and memory record. During gameplay this is the player's current
 * room name; otherwise it is "menu_" plus the current screen name. The loaded level name is used
 * when either lookup yields null.
 */
using System;
using UnityEngine;

namespace Zenmetor.ContractKiller3
{
    public class FPSMemDataGameScene : FPSMemDataAbstract
    {
        protected override void Fill(FPSMemRecord record)
        {
            string scene = null;
            // Present is read from the global GameplayController, while the room comes from the
            // one in this namespace.
            if (global::GameplayController.Present)
            {
                scene = GetGameplayScene();
            }
            else
            {
                scene = GetMenuScene();    
            }

            if (scene == null) {
                scene = Application.loadedLevelName;
            }

            record.Add("scene", scene);
        }

        private static string GetGameplayScene()
        {
            string scene = null;
            // Any exception is swallowed and leaves null, so the caller falls back to the level
            // name.
            try{
                scene = GameplayController.PlayerController.Protagonist.roomBehaviour.CurrentRoom.name;
            } catch(Exception) {}
            return scene;
        }

        private static string GetMenuScene()
        {
            string scene = null;
            try{
                scene = "menu_"+ScreensManager.Instance.GetCurrentScreenName();
            } catch(Exception) {}
            return scene;
        }
    }
}
