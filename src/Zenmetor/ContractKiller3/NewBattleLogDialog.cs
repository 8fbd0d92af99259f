/*
 * Lists unread battle-log mail in a modal scroll view. Defense reports become plates, and brag
 * messages are passed to BattleLogPage together with those plates. The dialog turns off the base
 * scale-in animation. It closes itself on the first frame Env.isBattleLog is set, then clears that
 * flag.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using zenmetor.Gluon;

namespace Zenmetor.ContractKiller3
{
    public class NewBattleLogDialog : ModalDialogContent
    {
        private const string RESOURCE_PATH = "GUI/Menu/Prefabs/NewBattleLogDialog";
        public UIScrollView UIScrollView;
        public UIGrid UIGrid;

        public override bool IsScaleAnimationEnabled()
        {
            return false;
        }

        public static NewBattleLogDialog Create(IEnumerable<MailMessage> newMails)
        {
            NewBattleLogDialog newBattleLogDialog = ModalDialog.CreateFrom(RESOURCE_PATH) as NewBattleLogDialog;

            newBattleLogDialog.Init(newMails);

            return newBattleLogDialog;
        }

        public void Init(IEnumerable<MailMessage> newMails)
        {   
            Init();
            // Cap on how many defense plates are created, read from reference data.
            int limit = Zenmetor.ContractKiller3.Model.RefUtils.GetInt(Env.play.reference, "max_battlelog_messages_count");
            List<MailMessage> brags = new List<MailMessage>();
            List<DefenseLogPlate> defenses = new List<DefenseLogPlate>();
            // Mail is walked newest first, so when the cap is reached the older unread defenses
            // are the ones dropped. Example: with a limit of 2 and three unread defenses, the two
            // latest get plates. Once the cap is hit the loop stops, so older brags are not
            // collected either.
            foreach (MailMessage message in newMails.OrderByDescending(m => m.createDate))
            {
                if (limit <= 0) break;
                // Read mail is skipped. Only Defense messages count toward the limit; brags do
                // not.
                if (message.isRead) continue;
                switch (message.subject)
                {
                    case "Defense":
                        DefenseLogPlate newDefense = DefenseLogPlate.Create(UIGrid.transform, message, null, null, UIScrollView);
                        newDefense.transform.localScale = Vector3.one * 0.75f;
                        limit--;
                        defenses.Add(newDefense);
                        break;
                    case "DefenseBrag":
                        brags.Add(message);
                        break;
                    default:
                        break;
                }
            }
            BattleLogPage.AddBragMessages(defenses, brags);
            BattleLogPage.RepositionLogPlates(defenses.Cast<BaseLogPlate>());
            UIGrid.enabled = false;
            UIScrollView.ResetPosition();
        }

        private void Update()
        {
            // Closes on the first frame the flag is set, then clears it so the flag is acted on
            // once.
            if (Env.isBattleLog)
            { 
                Destroy();
                Env.isBattleLog = false;
            }
        }
    }
}
