/*
 * Back-button step with no HUD message that opens a story dialog with the upgrade-return title and
 * text keys after the base start.
 */
using UnityEngine;

namespace Zenmetor.ContractKiller3
{
    public class TutorialStep_BackFromWeaponUpgrade : TutorialStep_Back
    {

        public TutorialStep_BackFromWeaponUpgrade() : base(null)
        {
        }

        protected override void OnStart()
        {
            base.OnStart();
            StoryDialog.Create("LID_STORY_BACK_FROM_UPGRADE_TITLE", "LID_STORY_BACK_FROM_UPGRADE_TEXT");
        }
    }
}
