/*
 * Drives the PvP entry panel: the player's name and victory points, the opponent-search price, and
 * the search itself. OnFindMatch checks the online state, the _lockFind flag and energy, then
 * shows a modal wait and flushes queued network operations. The flush callback either reports
 * throttling or asks play to find an opponent. If a walled-garden bot is current, the opponent is
 * built locally; otherwise the server is asked, with the auto resolver disabled until the reply.
 * The reply opens the matchup screen or a not-found dialog.
 */
using System;

using Zenmetor.Localization;
using SimpleJSON;
using UnityEngine;

using GT = Zenmetor.ContractKiller3.GTexts.Ids;
using Zenmetor.ContractKiller3.Game.Server;
using Zenmetor.ContractKiller3.Model;
using Analytics;

namespace Zenmetor.ContractKiller3
{
    public class PVPPanel : MonoBehaviour
    {
        public LabelLocalization Name;
        public LabelLocalization PlayerVictoryPointsValue;

        public GameObject SCIcon;
        public GameObject HCIcon;
        public GameObject TCIcon;
        public LabelLocalization Price;

        public GameObject WithPrice;
        public GameObject WithoutPrice;

        private CountableItem.Type _currency;
        private int _price;
        private bool _lockFind;

        public void Init()
        {
            Name.nonLocalizedText = Utils.GetLimitedName(Env.play.rules.gameState.nickname);
            PlayerVictoryPointsValue.nonLocalizedText = Env.play.rules.gameState.pvpWinPoints.ToString();

            _currency = Env.play.rules.GetPvpFindCurrency();
            _price = Env.play.rules.GetPvpFindPrice();

            // A zero price shows the plain variant, with no currency icon or amount.
            if (_price == 0)
            {
                InitWithoutPrice();
            }
            else
            {
                InitWithPrice();
            }
        }

        public void OnFindMatch()
        {
            if (Env.CheckOnlineRestart()) return;
            // _lockFind blocks repeat taps from the moment the wait dialog opens until the search
            // starts, is throttled or is refused.
            if (_lockFind) return;

            Env.gameAnalytics.PROG__MATCH_MAKING(false);

            // Running out of energy opens the energy dialog before any lock or wait dialog is set,
            // so nothing has to be undone.
            if (!Env.play.rules.CanConsumeEnergy())
            {
                Env.gameAnalytics.PROG__MATCH_MAKING_FAIL(Calculator.FindOpponentFailReason.NO_ENERGY);
                EnergyDialog.Create();
                return;
            }

            _lockFind = true;
            DialogWait.ShowModal();

            Env.netflow.FlushOperationsQueue(OnMaintenanceUpdated);
        }

        private void OnMaintenanceUpdated()
        {
            // Throttling only applies outside the tutorial. The lock and wait dialog are cleared
            // so the player can try again.
            if (TutorialProps.InProgress == false && Env.pvpLockedByThrottle == true) 
            {
                _lockFind = false;
                DialogWait.HideModal();
                StandardDialog.CreateOK(Strings.GetString("LID_PVP_THROTTLE_TITLE"), Strings.GetString("LID_PVP_THROTTLE_MESSAGE"),null);
            }
            else
            {
                // TryToFindOpponent hands FindOpponent the currency, price and conversion flag to
                // use. The second callback handles refusal: it clears the wait and lock and logs
                // the not-enough-money reason.
                Env.play.TryToFindOpponent(FindOpponent, () =>
                {
                    DialogWait.HideModal();
                    Env.gameAnalytics.PROG__MATCH_MAKING_FAIL(Calculator.FindOpponentFailReason.NOT_ENOUGH_MONEY);
                    _lockFind = false;
                });
            }
        }

        private void OnOpponentFound(Cmd_findOpponent.Response response)
        {
            DialogWait.HideModal();
            
            // A reply without opponent stats counts as not found.
            if (response.opponentStats == null)
            {
                Env.gameAnalytics.PROG__MATCH_MAKING_FAIL(Calculator.FindOpponentFailReason.NOT_FOUND);
                ShowNotFoundDialog();
            }
            else
            { 
                ScreensManager.Instance.SwitchTo<PVPMatchupScreen>(newScreen =>
                {
                    (newScreen as PVPMatchupScreen).Setup(response);
                });
                
            }

            // Re-enabled after every reply. Only the server branch of FindOpponent disables it
            // before sending.
            Env.netflow.EnableAutoResolver();
        }

        private static bool FreeFind()
        {
           return TutorialProps.PVPIsFree ? true : false;
        }

        private void InitWithoutPrice()
        {
            WithPrice.SetActive(false);
            WithoutPrice.SetActive(true);
        }

        private void InitWithPrice()
        {
            WithPrice.SetActive(true);
            WithoutPrice.SetActive(false);
            // At most one icon shows, and none if the currency is not sc, hc or tc. "n0" formats
            // with group separators and no decimals, so 12500 becomes 12,500 in an English
            // culture.
            SCIcon.gameObject.SetActive(_currency == CountableItem.Type.sc);
            HCIcon.gameObject.SetActive(_currency == CountableItem.Type.hc);
            TCIcon.gameObject.SetActive(_currency == CountableItem.Type.tc);
            Price.nonLocalizedText = _price.ToString("n0");
        }

        private void FindOpponent(CountableItem.Type currency, int price, bool withConversion)  
        {
            // The lock is released as soon as a search begins, before any reply.
            _lockFind = false;

            // With a current walled-garden bot, the duel data and opponent are built and stored
            // locally and the bot's victory points are registered. The reply then goes through the
            // same OnOpponentFound path as a server reply.
            var curBot = Env.play.rules.GetCurrentWalledGardenBot();

            if (curBot != null)
            {
                Env.play.FindWGOpponent(currency, price, withConversion, () =>
                {
                    var response = new Cmd_findOpponent.Response();
                    response.duelData = Env.play.rules.CreateWalledGardenDuelData(curBot);
                    response.opponentStats = Env.play.rules.CreateWalledGardenOpponent(curBot);
                    response.opponentStats.name = Env.play.GetPVPWalledGardenBotName(curBot);
                    Env.play.rules.StoreDuelData(response.duelData);
                    Calculator.SetOpponentVP(response.opponentStats.victoryPoints);
                    OnOpponentFound(response);
                });
            }
            else
            {
                Env.netflow.DisableAutoResolver();
                Env.play.FindOpponent(null, currency, price, withConversion, OnOpponentFound);
            }
        }

        private void ShowNotFoundDialog()
        {
            string title = Strings.GetString("LID_CANNOT_FIND_OPPONENT_TITLE");
            string msg = Strings.GetString("LID_CANNOT_FIND_OPPONENT_MESSAGE");
            StandardDialog.CreateOK(title, msg, null);
        }
    }
}
