/*
 * Back-button step with no HUD message that opens a story dialog with the store-return title and
 * text keys after the base start.
 */
using UnityEngine;

namespace Zenmetor.ContractKiller3
{
    public class TutorialStep_BackFromStore : TutorialStep_Back
    {
        public TutorialStep_BackFromStore() : base(null)
        {
        }

        protected override void OnStart()
        {
            base.OnStart();
            StoryDialog.Create("LID_STORY_BACK_FROM_STORE_TITLE", "LID_STORY_BACK_FROM_STORE_TEXT");
        }
    }
}
