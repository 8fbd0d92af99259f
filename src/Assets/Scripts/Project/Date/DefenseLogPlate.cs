/*
 * Builds a defense row from a Defense mail message. It decodes the mail body, fills the shared
 * fields, and decides whether the revenge button is shown. BattleLogPage later attaches brag text
 * to the row and reads DefenseWon and Message to match brags and pick which rows get the "nothing"
 * text. Tapping revenge forwards the stored message to the callback the page supplied.
 */
using Zenmetor.ContractKiller3.Game.Server;
using UnityEngine;
using Zenmetor.ContractKiller3.Graphics;
using System.Collections.Generic;
using zenmetor.Gluon;

namespace Zenmetor.ContractKiller3
{
    public class DefenseLogPlate : BaseLogPlate
    {
        public Transform InfoPlate;
        public GameObject BragPlate;
        public UISprite  Border;
        public GameObject RevengeButton;

        public LabelLocalization BragText;
        public Color BragTitleColor;
        
        /// <summary>
        /// Matched against the id in each brag body by BattleLogPage.AddBragMessages.
        /// </summary>
        public MailMessage Message                  { get; private set; }
        public bool        DefenseWon               { get; private set; }

        private System.Action<MailMessage> _onRevenge;
        
        private bool _fullMode      = true;
        
        /// <summary>
        /// Instantiates the prefab under the grid and decodes the body. The stolen currency shown
        /// is the sum of the supply and vault amounts. Revenge is offered only for a lost defense
        /// whose mail id is not already in revengedMails. A null revengedMails list counts as
        /// already revenged, so the button is hidden.
        /// </summary>
        public static DefenseLogPlate Create(Transform parent, MailMessage message, List<RevengedMailData> revengedMails, System.Action<MailMessage> onRevenge, UIScrollView scrollView)
        {
            var plateGO = Utils.LoadAndInstantiate("GUI/Menu/Prefabs/Social/DefenseLogPlate");
            Utils.PlaceUnderAndApplyLayer(plateGO, parent);

            var plate = plateGO.GetComponent<DefenseLogPlate>();
            var body = Zenmetor.JSON.JSONCodec.Decode<DefenseBody>(message.body);

            plate.Message = message;
            plate.InitCommon(message.fromPlayerInfo.nickName, message.createDate.ToUniversalTime(), body.hadWin, body.vp, body.tcSupplyStolen + body.tcVaultStolen, scrollView);

            var isRevengeAvailable = !body.hadWin;
            if(isRevengeAvailable)
            {
                var isAlreadyRevenged = (revengedMails == null) || revengedMails.Find(mail => mail.Id.Equals(message.id)) != null;
                isRevengeAvailable = !isAlreadyRevenged;
            }

            plate.DefenseWon = body.hadWin;
            plate.RevengeButton.SetActive(isRevengeAvailable);
            plate._onRevenge = onRevenge;

            plate.ToggleFullMode(false);
            
            return plate;
        }

        /// <summary>
        /// The format string colours the attacker's name with BragTitleColor, then switches back to
        /// white before the brag text.
        /// </summary>
        public void SetBragText(string text)
        {
            BragText.nonLocalizedText = Zenmetor.Localization.Strings.GetStringFormat("{0}{1} SAYS:{2} {3}",
                                                                                    UIUtil.ToNGUIString(BragTitleColor),
                                                                                    Name.nonLocalizedText,
                                                                                    UIUtil.ToNGUIString(Color.white),
                                                                                    text);
            ToggleFullMode(true);
        }

        /// <summary>
        /// Raises the callback given to Create with this row's mail message.
        /// </summary>
        public void OnRevengeTapped()
        {
            _onRevenge.InvokeEvent(Message);
        }

        /// <summary>
        /// Doubles the base height of 80 while _fullMode is set. BattleLogPage uses this value when
        /// stacking rows.
        /// </summary>
        public override float GetHeight()
        {
            return base.GetHeight() * (_fullMode ? 2 : 1);
        }

        void ToggleFullMode(bool full)
        {
            full = false;

            _fullMode  = full;

            var height = 76 * (full ? 2 : 1);

            // The widget height is 20 units taller than the border, and this holds the same margin
            // in both modes.
            gameObject.GetComponent<UIWidget>().height = height + 20;
            Border.height = height;

            InfoPlate.SetLocalY(full ? 36 : 0);
            BragPlate.SetActive(full);
        }
    }
}
