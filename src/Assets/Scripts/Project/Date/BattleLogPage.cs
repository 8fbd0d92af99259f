/*
 * Shows one page of the player's battle mail as a stacked list of attack and defense rows, and
 * lets the player start a revenge duel from a lost defense. GetMailPage clears the grid and waits
 * until the mail service is ready. It then requests one page filtered to three tags.
 * OnMailReceived sorts the messages newest first, builds rows, attaches brag texts to defense
 * rows, stacks the rows and updates the paging controls. A revenge goes through FindOpponent, then
 * StartDuel on the server, then the local PVP mission start. Init must supply the scroll view and
 * grid before the component is enabled.
 */
using UnityEngine;
using System.Collections.Generic;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.ContractKiller3.Game.Server;
using Zenmetor.Localization;
using zenmetor.Gluon;

namespace Zenmetor.ContractKiller3
{
    public class BattleLogPage : MonoBehaviour
    {
        public GameObject loadingPlate;
        public GameObject errorPlate;
        public GameObject pagesSwitch;
        public GameObject nextPage;
        public GameObject prevPage;
        public LabelLocalization pagesLabel;
        /// <summary>
        /// Absolute offset for the bottom anchor of the scroll panel. It is applied after each page
        /// is built.
        /// </summary>
        public int ScrollBottomOffset;

        private UIScrollView _scrollView;
        private UIGrid _uiGrid;
        /// <summary>
        /// Zero-based index of the page last requested. The next and previous buttons step from it.
        /// </summary>
        private int _page;

        /// <summary>
        /// Every enable reloads from the first page. This uses _uiGrid and _scrollView, so Init has
        /// to have run first.
        /// </summary>
        private void OnEnable()
        {
            GetMailPage(0);
        }

        private void OnDestroy()
        {
        }

        public void Init(UIScrollView scrollView, UIGrid uiGrid)
        {
            _scrollView = scrollView;
            _uiGrid = uiGrid;
        }

        /// <summary>
        /// Works on a copy of the list, so each defense row can take at most one brag. A second
        /// brag for the same mail id finds no row and is ignored. Afterwards, lost defenses that
        /// got no brag show the "nothing" text, and won defenses are left untouched. When bragging
        /// is disabled in the game settings, no row is changed.
        /// </summary>
        public static void AddBragMessages(List<DefenseLogPlate> defensePlates, List<MailMessage> bragMessagesList) 
        {
            if(!Env.play.rules.gameState.gameSettingsData.BraggingEnabled)
                return;
            
            var availableBragsPlates = new List<DefenseLogPlate>(defensePlates);

            foreach(var mail in bragMessagesList)
            {
                var body = Zenmetor.JSON.JSONCodec.Decode<DefenseBragBody>(mail.body);
                var plate = availableBragsPlates.Find(p => p.Message.id == body.defenseMailId);
                if(plate != null)
                {
                    plate.SetBragText(body.text);
                    availableBragsPlates.Remove(plate);
                }
            }

            var nothingString = Strings.GetString("LID_NOTHING");
            foreach(var plate in availableBragsPlates)
            {
                if(!plate.DefenseWon)
                {
                    plate.SetBragText(nothingString);
                }
            }
        }

        /// <summary>
        /// Stacks rows downward from y = 0, each centred on its own height, with a 10-unit gap.
        /// With heights 80 and 160 at scale 1, the first centre is at -40 and the offset becomes
        /// -90. The second centre is then at -90 - 80 = -170.
        /// </summary>
        public static void RepositionLogPlates(IEnumerable<BaseLogPlate> plates)
        {
            float yAccumulatedOffset = 0f;
            foreach(var it in plates)
            {
                var height = it.GetHeight() * it.transform.localScale.y;
                it.transform.SetLocalPosition(0, yAccumulatedOffset - height / 2f, 0);
                yAccumulatedOffset -= height + 10;
            }
        }

        void GetMail()
        {
            GetMailPage(0);
        }

        /// <summary>
        /// Clears the previous rows and resets the scroll before the request is made, so the
        /// loading plate is the only thing visible. The ActionSequence defers GetMail until
        /// IsReadyToGetMail returns true. The tag list limits the reply to the three subjects that
        /// OnMailReceived handles.
        /// </summary>
        void GetMailPage(int page)
        {
            Env.CheckOnlineRestart();
            _page = page;
            _uiGrid.transform.DestroyChilds();
            _scrollView.ResetPosition();
            loadingPlate.SetActive(true);
            errorPlate.SetActive(false);
            pagesSwitch.SetActive(false);
            var tags = new List<string> { "DefenseBrag", "Attack", "Defense" };
            new ActionSequence(new ActionTrigger(() => Env.mail.IsReadyToGetMail()),
                           new ActionCall(() => Env.mail.GetMail(OnMailReceived, OnMailReceiveFailed, page, false, tags))).Start();
        }

        public void OnMailReceiveFailed()
        {
            loadingPlate.SetActive(false);
            errorPlate.SetActive(true);
            pagesSwitch.SetActive(false);
        }

        /// <summary>
        /// The `this == null` test uses Unity's overloaded equality, which is true for a destroyed
        /// component. A reply that arrives after the page is gone is dropped.
        /// </summary>
        public void OnMailReceived(zenmetor.Gluon.GetMailResponse response)
        {
            if(this == null || this.gameObject == null)
                return;

            if(response == null)
            {
                OnMailReceiveFailed();
                return;
            }

            // When the object is inactive, no rows are built and mail is not marked as read, but
            // the paging controls below are still updated.
            if(response != null && response.messages != null && this.gameObject.activeInHierarchy)
            {
                var sortedMessages = new List<MailMessage>(response.messages);
                // Compares m2 to m1, so the newest message comes first.
                sortedMessages.Sort((MailMessage m1, MailMessage m2) => m2.createDate.CompareTo(m1.createDate));
                
                var bragMessagesList = new List<MailMessage>();
                var defensePlates = new List<DefenseLogPlate>();
                var allPlates = new List<BaseLogPlate>();

                foreach (var it in sortedMessages)
                {
                    // Attack and Defense messages become rows immediately. Brag messages are
                    // collected and applied once every defense row exists. Any other subject is
                    // skipped.
                    switch (it.subject)
                    {
                        case "Attack":
                            {
                                var plate = AttackLogPlate.Create(_uiGrid.transform, it, _scrollView);
                                allPlates.Add(plate);
                            }
                            break;
                        case "Defense":
                            {
                                var plate = DefenseLogPlate.Create(_uiGrid.transform, it, Env.play.rules.gameState.RevengedMails, OnRevenge, _scrollView);
                                defensePlates.Add(plate);
                                allPlates.Add(plate);
                            }
                            break;
                        case "DefenseBrag":
                            bragMessagesList.Add(it);
                            break;
                    }
                    
                }

                AddBragMessages(defensePlates, bragMessagesList);
                RepositionLogPlates(allPlates);

                _scrollView.panel.bottomAnchor.absolute = ScrollBottomOffset;
                _scrollView.ResetPosition();

                Env.mailDispatcher.MarkAllAsRead();
            }

            loadingPlate.SetActive(false);
            errorPlate.SetActive(false);
            pagesSwitch.SetActive(true);

            // The page number is zero-based. With page 0 of 3, next is shown, previous is hidden
            // and the label is formatted with 1 and 3.
            nextPage.SetActive(response.page < response.totalPages - 1);
            prevPage.SetActive(response.page > 0);
            pagesLabel.nonLocalizedText = Strings.GetStringFormat("LID_BATTLELOG_PAGES", response.page + 1, response.totalPages);
        }

        /// <summary>
        /// Energy is checked locally before any server call. When it is lacking, the energy dialog
        /// opens instead. Otherwise the auto resolver is disabled and a modal wait covers the
        /// FindOpponent request. Its callback hides the modal and passes an empty room set id when
        /// the response has no duel data.
        /// </summary>
        void OnRevenge(MailMessage message)
        {
            Env.gameAnalytics.PROG__MATCH_MAKING(true);
            if (Env.play.rules.CanConsumeEnergy() == false)
            {
                Env.gameAnalytics.PROG__MATCH_MAKING_FAIL(Analytics.Calculator.FindOpponentFailReason.NO_ENERGY);
                EnergyDialog.Create();
            }
            else
            {
                Env.netflow.DisableAutoResolver();
                DialogWait.ShowModal();
                Env.play.FindOpponent(message.fromPlayerInfo.playerId, Model.CountableItem.Type.hc, 0, false, (Cmd_findOpponent.Response response) =>
                {
                    DialogWait.HideModal();
                    OnOpponentDataReceived(message, response.opponentStats, response.locked, 
                        response.duelData != null ? response.duelData.opponentRoomSetId : string.Empty);
                });
            }
        }

        /// <summary>
        /// A locked or missing opponent shows a dialog and turns the auto resolver back on. In the
        /// success path the resolver stays disabled while the server registers the duel against
        /// this mail's id, and only then does the local mission start.
        /// </summary>
        void OnOpponentDataReceived(MailMessage message, OpponentStats opponentStats, bool locked, string opponentRoomSetId)
        {
            if (locked || opponentStats == null)
            {
                Env.gameAnalytics.PROG__MATCH_MAKING_FAIL(locked ? Analytics.Calculator.FindOpponentFailReason.LOCKED : Analytics.Calculator.FindOpponentFailReason.EMPTY);
                StandardDialog.CreateOK(Strings.GetString("LID_CANNOT_REVENGE_TITLE"), Strings.GetString("LID_OPPONENT_IS_ONLINE"), null);
                Env.netflow.EnableAutoResolver();
            }
            else
            {
                Env.netflow.DisableAutoResolver();
                DialogWait.ShowModal();
                Env.play.StartDuel(message.id, () =>
                {
                    DialogWait.HideModal();
                    StartDuel(opponentStats, opponentRoomSetId);
                });
            }
        }

        public void OnNextPage()
        {
            GetMailPage(_page + 1);
        }

        public void OnPrevPage()
        {
            GetMailPage(_page - 1);
        }

        /// <summary>
        /// Resolves the opponent's stored upgrade ids against the reference data, within the
        /// opponent's unit set.
        /// </summary>
        private List<Model.BaseUpgradeRef> GetOpponentBaseUpgrades(OpponentStats stats)
        {
            return Model.InventoryUtils.GetUpgradesRef<Model.BaseUpgradeRef>(Env.play.reference, stats.baseData.Upgrades, stats.baseData.UnitSetId);
        }

        /// <summary>
        /// The opponent name and the mission must be set before PrototypeGame.Start, which launches
        /// the PVP match against the opponent's base, level and weapons.
        /// </summary>
        void StartDuel(OpponentStats opponentStats, string opponentRoomSetId)
        {
            Env.staticData.OpponentName = opponentStats.name;
            PrototypeGame.Mission = MissionDescriptor.CreatePVP(
                new BaseDescriptor(opponentRoomSetId, opponentStats.baseData.UnitSetId, GetOpponentBaseUpgrades(opponentStats), opponentStats.level),
                opponentStats.weapons,
                opponentStats.weaponUpgrades, 
				true);

            Env.gameAnalytics.PROG__MISSION_STARTED__PVP(opponentStats.victoryPoints);

            PrototypeGame.Start();
        }
    }
}
